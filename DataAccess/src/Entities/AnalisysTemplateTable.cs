/*
 * Describes the AnalisysTemplate table of the MC_DB schema to SubSonic. The constructor registers
 * its four columns with their types, nullability, key flags and lengths, and the properties hand
 * them back. Each column is reachable three ways: as an instance IColumn looked up by name in the
 * registered list, as a static bare column name, and as a static backtick-quoted
 * schema.table.column string. The names are repeated as separate literals in the constructor and
 * in the properties, so a renamed column must be changed in every place.
 */
using System;
using System.Linq.Expressions;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Linq.Structure;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the AnalisysTemplate class.
/// </summary>
public class AnalisysTemplateTable: DatabaseTable {
    
    /// <summary>
    /// The base class receives the table name. ClassName names the entity type mapped to rows,
    /// which here is the same as the table name.
    /// </summary>
    public AnalisysTemplateTable(IDataProvider provider):base("AnalisysTemplate",provider){
        ClassName = "AnalisysTemplate";
        SchemaName = "MC_DB";
        // Id is the auto-incremented Int64 key, so the database supplies its value on insert.
        // MaxLength 0 is what the numeric columns carry, since they have no length.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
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
        
        
        Columns.Add(new DatabaseColumn("DeviceModelName", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // IdResource is the only nullable column here and holds a 64-bit id like Id.
        Columns.Add(new DatabaseColumn("IdResource", this) {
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
	
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`AnalisysTemplate`.`Id`";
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
	
	public static string NameColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`AnalisysTemplate`.`Name`";
	    }
	    
	}
	  
	   
	public  IColumn DeviceModelName{
	    get{
	        return GetColumn("DeviceModelName");
	    }
	}
	
	public static string DeviceModelNameColumn
	{
	    get{
	        return "DeviceModelName";
	    }
	    
	}
	
	public static string DeviceModelNameColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`AnalisysTemplate`.`DeviceModelName`";
	    }
	    
	}
	  
	   
	public  IColumn IdResource{
	    get{
	        return GetColumn("IdResource");
	    }
	}
	
	public static string IdResourceColumn
	{
	    get{
	        return "IdResource";
	    }
	    
	}
	
	public static string IdResourceColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`AnalisysTemplate`.`IdResource`";
	    }
	    
	}
	  
	
	#endregion
}
}
