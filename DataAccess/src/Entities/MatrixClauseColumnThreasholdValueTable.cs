/*
 * Describes the MatrixClauseColumnThreasholdValue table of MC_DB to SubSonic. The constructor
 * registers four columns, and each column is then reachable through a name-based GetColumn lookup
 * and through two static strings. The spellings are identical across the constructor, the lookups
 * and the static strings, so all of them must stay in step when anything is renamed.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the MatrixClauseColumnThreasholdValue class.
/// </summary>
public class MatrixClauseColumnThreasholdValueTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.MatrixClauseColumnThreasholdValue.
    /// </summary>
    public MatrixClauseColumnThreasholdValueTable(IDataProvider provider):base("MatrixClauseColumnThreasholdValue",provider){
        ClassName = "MatrixClauseColumnThreasholdValue";
        SchemaName = "MC_DB";
        // Id is the auto-increment primary key, so the database assigns its value on insert.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // ThreasholdValue is the only floating-point column (DbType.Double). It is nullable, so a
        // row can exist without a value set.
        Columns.Add(new DatabaseColumn("ThreasholdValue", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Double, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // Both references, this one and IdConfigurableParameter below, are nullable, so a row
        // requires neither a result function parameter nor a configurable parameter.
        Columns.Add(new DatabaseColumn("IdResultFunctionParameter", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdConfigurableParameter", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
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
	
	/// <summary>
	/// The backtick-quoted form joins schema, table and column as literal text; it is not built
	/// from SchemaName at run time.
	/// </summary>
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseColumnThreasholdValue`.`Id`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Returns the column added in the constructor under the same name.
	/// </summary>
	public  IColumn ThreasholdValue{
	    get{
	        return GetColumn("ThreasholdValue");
	    }
	}
	
	public static string ThreasholdValueColumn
	{
	    get{
	        return "ThreasholdValue";
	    }
	    
	}
	
	public static string ThreasholdValueColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseColumnThreasholdValue`.`ThreasholdValue`";
	    }
	    
	}
	  
	   
	public  IColumn IdResultFunctionParameter{
	    get{
	        return GetColumn("IdResultFunctionParameter");
	    }
	}
	
	public static string IdResultFunctionParameterColumn
	{
	    get{
	        return "IdResultFunctionParameter";
	    }
	    
	}
	
	public static string IdResultFunctionParameterColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseColumnThreasholdValue`.`IdResultFunctionParameter`";
	    }
	    
	}
	  
	   
	public  IColumn IdConfigurableParameter{
	    get{
	        return GetColumn("IdConfigurableParameter");
	    }
	}
	
	public static string IdConfigurableParameterColumn
	{
	    get{
	        return "IdConfigurableParameter";
	    }
	    
	}
	
	/// <summary>
	/// Like every QualifiedName here, this string repeats the schema and table name, so it has to
	/// be changed together with the constructor.
	/// </summary>
	public static string IdConfigurableParameterColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseColumnThreasholdValue`.`IdConfigurableParameter`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
