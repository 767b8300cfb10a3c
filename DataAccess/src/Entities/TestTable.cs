/*
 * Describes the MC_DB.Test table to SubSonic with nine columns. They are an auto-incremented Int64
 * Id; the required Name1, Designation, Type and IdMethodic; and the optional
 * IdResultCalculationFunction, Unit1, Name2 and Unit2. The constructor registers them in that
 * order on the instance's Columns. Each column then has an instance IColumn getter that looks it
 * up by name, and two static strings that need no instance: the bare name and the backtick-quoted
 * schema.table.column name.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the Test class.
/// </summary>
public class TestTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.Test.
    /// </summary>
    public TestTable(IDataProvider provider):base("Test",provider){
        // ClassName and SchemaName are set before any column is added; SchemaName MC_DB is the
        // prefix repeated in every qualified-name literal below.
        ClassName = "Test";
        SchemaName = "MC_DB";
        // Id is the non-nullable, auto-incremented Int64 primary key, so the database supplies it
        // on insert.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // Name1 and Designation are required ANSI strings of at most 255 characters; every text
        // column of this table uses that size.
        Columns.Add(new DatabaseColumn("Name1", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        Columns.Add(new DatabaseColumn("Designation", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // Type is a required Int32 with no foreign-key flag.
        Columns.Add(new DatabaseColumn("Type", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // IdMethodic is required and flagged as a foreign key. IdResultCalculationFunction below
        // is also a foreign key but is nullable, so a Test row may exist without one.
        Columns.Add(new DatabaseColumn("IdMethodic", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdResultCalculationFunction", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // Unit1, Name2 and Unit2 are the optional text columns; Name1 is required but Name2 may be
        // null, so code reading the second name must allow for null.
        Columns.Add(new DatabaseColumn("Unit1", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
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
        
        
        Columns.Add(new DatabaseColumn("Unit2", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
    }
    
    
	#region Props
	  
	   
	/// <summary>
	/// Instance getters depend on the Columns list filled by the constructor and on exact name
	/// matches with the Columns.Add literals.
	/// </summary>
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
	
	/// <summary>
	/// For this column the schema is MC_DB, the table Test and the column Id, each in backticks and
	/// joined by dots.
	/// </summary>
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Test`.`Id`";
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
	        return "`MC_DB`.`Test`.`Name1`";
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
	        return "`MC_DB`.`Test`.`Designation`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Returns the Int32 column registered above; the property is named after the column and is not
	/// a System.Type.
	/// </summary>
	public  IColumn Type{
	    get{
	        return GetColumn("Type");
	    }
	}
	
	public static string TypeColumn
	{
	    get{
	        return "Type";
	    }
	    
	}
	
	public static string TypeColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Test`.`Type`";
	    }
	    
	}
	  
	   
	public  IColumn IdMethodic{
	    get{
	        return GetColumn("IdMethodic");
	    }
	}
	
	public static string IdMethodicColumn
	{
	    get{
	        return "IdMethodic";
	    }
	    
	}
	
	public static string IdMethodicColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Test`.`IdMethodic`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Returns the nullable foreign-key column, so values read through it may be null.
	/// </summary>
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
	        return "`MC_DB`.`Test`.`IdResultCalculationFunction`";
	    }
	    
	}
	  
	   
	public  IColumn Unit1{
	    get{
	        return GetColumn("Unit1");
	    }
	}
	
	public static string Unit1Column
	{
	    get{
	        return "Unit1";
	    }
	    
	}
	
	public static string Unit1ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Test`.`Unit1`";
	    }
	    
	}
	  
	   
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
	
	public static string Name2ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Test`.`Name2`";
	    }
	    
	}
	  
	   
	public  IColumn Unit2{
	    get{
	        return GetColumn("Unit2");
	    }
	}
	
	public static string Unit2Column
	{
	    get{
	        return "Unit2";
	    }
	    
	}
	
	/// <summary>
	/// A literal string, so renaming the table, schema or column must be repeated here by hand.
	/// </summary>
	public static string Unit2ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Test`.`Unit2`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
