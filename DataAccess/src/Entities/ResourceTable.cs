/*
 * Describes the MC_DB.Resource table to SubSonic. The constructor registers its two columns, Id
 * and Name. The properties then expose them in two ways: as IColumn objects looked up on an
 * instance, or as static name strings usable without one.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the Resource class.
/// </summary>
public class ResourceTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.Resource.
    /// </summary>
    public ResourceTable(IDataProvider provider):base("Resource",provider){
        ClassName = "Resource";
        SchemaName = "MC_DB";
        // Id is a non-nullable, auto-incremented Int64 key; MaxLength 0 is used for the non-string
        // columns.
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
	/// A literal rather than a string built from SchemaName and the table name, so renaming either
	/// means editing this string too.
	/// </summary>
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Resource`.`Id`";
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
	        return "`MC_DB`.`Resource`.`Name`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
