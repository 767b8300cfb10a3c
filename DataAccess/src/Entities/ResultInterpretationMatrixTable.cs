/*
 * Describes the MC_DB.ResultInterpretationMatrix table to SubSonic with four columns. They are an
 * auto-incremented Int64 Id, a required Int64 IdMethodic flagged as a foreign key, a required Name
 * of up to 255 ANSI characters, and an Int32 IsForReagents. Each column is exposed as an IColumn
 * looked up by name on an instance, plus static bare and backtick-qualified name strings.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the ResultInterpretationMatrix class.
/// </summary>
public class ResultInterpretationMatrixTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.ResultInterpretationMatrix.
    /// </summary>
    public ResultInterpretationMatrixTable(IDataProvider provider):base("ResultInterpretationMatrix",provider){
        ClassName = "ResultInterpretationMatrix";
        SchemaName = "MC_DB";
        // No column in this table is nullable, so inserts must supply IdMethodic, Name and
        // IsForReagents, while Id comes from auto-increment.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdMethodic", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("Name", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // IsForReagents is kept as Int32, not a boolean DbType, so its values travel as integers.
        Columns.Add(new DatabaseColumn("IsForReagents", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
    }
    
    
	#region Props
	  
	   
	/// <summary>
	/// This instance getter needs a constructed table, because GetColumn searches the Columns list
	/// the constructor filled.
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
	/// A literal in `schema`.`table`.`column` form, here MC_DB, ResultInterpretationMatrix and Id,
	/// kept in step by hand with SchemaName and the table name passed to the base constructor.
	/// </summary>
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultInterpretationMatrix`.`Id`";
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
	        return "`MC_DB`.`ResultInterpretationMatrix`.`IdMethodic`";
	    }
	    
	}
	  
	   
	public  IColumn Name{
	    get{
	        return GetColumn("Name");
	    }
	}
	
	public static string NameColumn
	{
	    get{
	        return "Name";
	    }
	    
	}
	
	/// <summary>
	/// Matches NameColumn wrapped in the schema and table prefix.
	/// </summary>
	public static string NameColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultInterpretationMatrix`.`Name`";
	    }
	    
	}
	  
	   
	public  IColumn IsForReagents{
	    get{
	        return GetColumn("IsForReagents");
	    }
	}
	
	public static string IsForReagentsColumn
	{
	    get{
	        return "IsForReagents";
	    }
	    
	}
	
	public static string IsForReagentsColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultInterpretationMatrix`.`IsForReagents`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
