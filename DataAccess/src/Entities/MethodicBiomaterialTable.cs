/*
 * Describes the MC_DB.MethodicBiomaterial table to SubSonic as three required Int64 columns: an
 * auto-incremented primary key Id, plus IdMethodic and IdBiomaterial, which are both flagged as
 * foreign keys. The constructor registers the columns by name, and the Props region reads them
 * back. Each instance property calls GetColumn with the same string the constructor used. The
 * static pairs give the bare and the schema-qualified column name without needing an instance or a
 * provider. Renaming a column therefore means changing the constructor entry, its getter and both
 * static strings together.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the MethodicBiomaterial class.
/// </summary>
public class MethodicBiomaterialTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.MethodicBiomaterial.
    /// </summary>
    public MethodicBiomaterialTable(IDataProvider provider):base("MethodicBiomaterial",provider){
        ClassName = "MethodicBiomaterial";
        SchemaName = "MC_DB";
        // AutoIncrement marks Id as a value the database generates on insert rather than one the
        // caller supplies.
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
        
        
        Columns.Add(new DatabaseColumn("IdBiomaterial", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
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
	
	public static string IdColumnQualifiedName
	{
	    get{
	        // This is a fixed literal in MySQL backtick quoting, and it does not read SchemaName
	        // or the base table name.
	        return "`MC_DB`.`MethodicBiomaterial`.`Id`";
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
	        return "`MC_DB`.`MethodicBiomaterial`.`IdMethodic`";
	    }
	    
	}
	  
	   
	public  IColumn IdBiomaterial{
	    get{
	        return GetColumn("IdBiomaterial");
	    }
	}
	
	public static string IdBiomaterialColumn
	{
	    get{
	        return "IdBiomaterial";
	    }
	    
	}
	
	public static string IdBiomaterialColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MethodicBiomaterial`.`IdBiomaterial`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
