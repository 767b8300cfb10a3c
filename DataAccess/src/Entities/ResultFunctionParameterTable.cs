/*
 * Describes the MC_DB.ResultFunctionParameter table to SubSonic. The constructor registers ten
 * columns in order. The Props region exposes each column three ways: as an IColumn fetched from
 * the instance's Columns by name, as its bare name, and as its backtick-quoted schema.table.column
 * name. The instance getters work only once the constructor has filled Columns, whereas the static
 * strings need no instance. Rows carry text fields, four Int32 columns whose names start with Is,
 * and a required IdResultCalculationFunction column.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the ResultFunctionParameter class.
/// </summary>
public class ResultFunctionParameterTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.ResultFunctionParameter.
    /// </summary>
    public ResultFunctionParameterTable(IDataProvider provider):base("ResultFunctionParameter",provider){
        // ClassName and SchemaName are set before any column is added; SchemaName MC_DB is the
        // schema written into every qualified-name literal below.
        ClassName = "ResultFunctionParameter";
        SchemaName = "MC_DB";
        // Id is a non-nullable, auto-incremented Int64 primary key, so inserts leave its value to
        // the database.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // AnsiString maps to a non-Unicode string type; MaxLength 255 is the declared size, the
        // same as for Name1 and Name2.
        Columns.Add(new DatabaseColumn("Designation", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // Type is a plain Int32 with no foreign-key flag, so nothing here ties its values to
        // another table.
        Columns.Add(new DatabaseColumn("Type", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // IdResultCalculationFunction is flagged as a foreign key and is non-nullable, so every
        // parameter row must hold a value for it.
        Columns.Add(new DatabaseColumn("IdResultCalculationFunction", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // The four Is columns (IsForEachPoint, IsForEachChannel, IsShowWithResults,
        // IsForEachSample) are non-nullable Int32 rather than a boolean type, so callers read and
        // write integers for them.
        Columns.Add(new DatabaseColumn("IsForEachPoint", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IsForEachChannel", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IsShowWithResults", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IsForEachSample", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // Name1 is required text; Name2 below is the only nullable column in this table.
        Columns.Add(new DatabaseColumn("Name1", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        Columns.Add(new DatabaseColumn("Name2", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
    }
    
    
	#region Props
	  
	   
	public  IColumn Id{
	    get{
	        return GetColumn("Id");
	    }
	}
	
	public static string IdColumn
	{
	    get{
	        return "Id";
	    }
	    
	}
	
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultFunctionParameter`.`Id`";
	    }
	    
	}
	  
	   
	public  IColumn Designation{
	    get{
	        return GetColumn("Designation");
	    }
	}
	
	public static string DesignationColumn
	{
	    get{
	        return "Designation";
	    }
	    
	}
	
	public static string DesignationColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultFunctionParameter`.`Designation`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Each IColumn getter calls GetColumn with the literal used in Columns.Add; a spelling
	/// mismatch would make the lookup miss the column.
	/// </summary>
	public  IColumn Type{
	    get{
	        return GetColumn("Type");
	    }
	}
	
	/// <summary>
	/// Static name strings let callers build queries without a table instance; they repeat the
	/// constructor's literals rather than reading them back.
	/// </summary>
	public static string TypeColumn
	{
	    get{
	        return "Type";
	    }
	    
	}
	
	/// <summary>
	/// Qualified names follow `schema`.`table`.`column`; for this property that gives schema MC_DB,
	/// table ResultFunctionParameter and column Type.
	/// </summary>
	public static string TypeColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultFunctionParameter`.`Type`";
	    }
	    
	}
	  
	   
	public  IColumn IdResultCalculationFunction{
	    get{
	        return GetColumn("IdResultCalculationFunction");
	    }
	}
	
	public static string IdResultCalculationFunctionColumn
	{
	    get{
	        return "IdResultCalculationFunction";
	    }
	    
	}
	
	public static string IdResultCalculationFunctionColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultFunctionParameter`.`IdResultCalculationFunction`";
	    }
	    
	}
	  
	   
	public  IColumn IsForEachPoint{
	    get{
	        return GetColumn("IsForEachPoint");
	    }
	}
	
	public static string IsForEachPointColumn
	{
	    get{
	        return "IsForEachPoint";
	    }
	    
	}
	
	public static string IsForEachPointColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultFunctionParameter`.`IsForEachPoint`";
	    }
	    
	}
	  
	   
	public  IColumn IsForEachChannel{
	    get{
	        return GetColumn("IsForEachChannel");
	    }
	}
	
	public static string IsForEachChannelColumn
	{
	    get{
	        return "IsForEachChannel";
	    }
	    
	}
	
	public static string IsForEachChannelColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultFunctionParameter`.`IsForEachChannel`";
	    }
	    
	}
	  
	   
	public  IColumn IsShowWithResults{
	    get{
	        return GetColumn("IsShowWithResults");
	    }
	}
	
	public static string IsShowWithResultsColumn
	{
	    get{
	        return "IsShowWithResults";
	    }
	    
	}
	
	public static string IsShowWithResultsColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultFunctionParameter`.`IsShowWithResults`";
	    }
	    
	}
	  
	   
	public  IColumn IsForEachSample{
	    get{
	        return GetColumn("IsForEachSample");
	    }
	}
	
	public static string IsForEachSampleColumn
	{
	    get{
	        return "IsForEachSample";
	    }
	    
	}
	
	public static string IsForEachSampleColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultFunctionParameter`.`IsForEachSample`";
	    }
	    
	}
	  
	   
	public  IColumn Name1{
	    get{
	        return GetColumn("Name1");
	    }
	}
	
	public static string Name1Column
	{
	    get{
	        return "Name1";
	    }
	    
	}
	
	public static string Name1ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultFunctionParameter`.`Name1`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Returns the column registered as nullable, so values read through it can be null.
	/// </summary>
	public  IColumn Name2{
	    get{
	        return GetColumn("Name2");
	    }
	}
	
	public static string Name2Column
	{
	    get{
	        return "Name2";
	    }
	    
	}
	
	/// <summary>
	/// Like the other qualified names, this is a literal that must be edited by hand if the table
	/// or schema is renamed.
	/// </summary>
	public static string Name2ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultFunctionParameter`.`Name2`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
