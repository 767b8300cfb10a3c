/*
 * Describes the MatrixResultColumn table of MC_DB to SubSonic. The constructor registers five
 * columns with their types, nullability and key flags on the base DatabaseTable. The instance
 * properties fetch those columns by name through GetColumn, and the static properties return the
 * bare and the backtick-quoted column names as fixed text. A column renamed in one place must be
 * renamed in all four places: the constructor entry, the lookup and the two static strings.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the MatrixResultColumn class.
/// </summary>
public class MatrixResultColumnTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.MatrixResultColumn.
    /// </summary>
    public MatrixResultColumnTable(IDataProvider provider):base("MatrixResultColumn",provider){
        ClassName = "MatrixResultColumn";
        SchemaName = "MC_DB";
        // Id is the auto-increment primary key and is assigned by the database.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // IdMatrix and IdTest are the required references, so every result column must name a
        // matrix and a test.
        Columns.Add(new DatabaseColumn("IdMatrix", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // IdReagent and IdMatrixAutoFill below are nullable, so a result column may exist without
        // a reagent or an auto-fill link.
        Columns.Add(new DatabaseColumn("IdReagent", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdTest", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdMatrixAutoFill", this) {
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
	/// The schema and table names are written into this string, not read from the instance.
	/// </summary>
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixResultColumn`.`Id`";
	    }
	    
	}
	  
	   
	public  IColumn IdMatrix{
	    get{
	        return GetColumn("IdMatrix");
	    }
	}
	
	public static string IdMatrixColumn
	{
	    get{
	        return "IdMatrix";
	    }
	    
	}
	
	public static string IdMatrixColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixResultColumn`.`IdMatrix`";
	    }
	    
	}
	  
	   
	public  IColumn IdReagent{
	    get{
	        return GetColumn("IdReagent");
	    }
	}
	
	public static string IdReagentColumn
	{
	    get{
	        return "IdReagent";
	    }
	    
	}
	
	public static string IdReagentColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixResultColumn`.`IdReagent`";
	    }
	    
	}
	  
	   
	public  IColumn IdTest{
	    get{
	        return GetColumn("IdTest");
	    }
	}
	
	public static string IdTestColumn
	{
	    get{
	        return "IdTest";
	    }
	    
	}
	
	public static string IdTestColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixResultColumn`.`IdTest`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Resolves through GetColumn and depends on the matching constructor entry.
	/// </summary>
	public  IColumn IdMatrixAutoFill{
	    get{
	        return GetColumn("IdMatrixAutoFill");
	    }
	}
	
	public static string IdMatrixAutoFillColumn
	{
	    get{
	        return "IdMatrixAutoFill";
	    }
	    
	}
	
	public static string IdMatrixAutoFillColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixResultColumn`.`IdMatrixAutoFill`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
