/*
 * Registers the MC_DB Biomaterial table with SubSonic and exposes its five columns. The
 * constructor builds the column list once per instance. Each instance IColumn property looks its
 * column up again by the same literal name, while the static properties return fixed strings that
 * need no instance. Name1, Designation and SystemType are required text columns, and Name2 is the
 * optional one.
 */
using System;
using System.Linq.Expressions;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Linq.Structure;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the Biomaterial class.
/// </summary>
public class BiomaterialTable: DatabaseTable {
    
    /// <summary>
    /// The table name goes to the base constructor together with the provider. ClassName and
    /// SchemaName complete the mapping before the columns are added.
    /// </summary>
    public BiomaterialTable(IDataProvider provider):base("Biomaterial",provider){
        ClassName = "Biomaterial";
        SchemaName = "MC_DB";
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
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
        
        
        // SystemType is a required AnsiString registered with MaxLength 0, unlike the 255 given to
        // the other text columns.
        Columns.Add(new DatabaseColumn("SystemType", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // Name2 is the only nullable column, so rows may be inserted without it.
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
	
	/// <summary>
	/// The qualified names are hard-coded, so changing SchemaName or the table name in the
	/// constructor does not update them.
	/// </summary>
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Biomaterial`.`Id`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// GetColumn searches the Columns list filled by the constructor, so this literal must stay
	/// equal to the one passed to DatabaseColumn.
	/// </summary>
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
	        return "`MC_DB`.`Biomaterial`.`Name1`";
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
	        return "`MC_DB`.`Biomaterial`.`Designation`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Like the other instance properties, this returns the registered column object, not a value
	/// from any row.
	/// </summary>
	public  IColumn SystemType{
	    get{
	        return GetColumn("SystemType");
	    }
	}
	
	public static string SystemTypeColumn
	{
	    get{
	        return "SystemType";
	    }
	    
	}
	
	public static string SystemTypeColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Biomaterial`.`SystemType`";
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
	        return "`MC_DB`.`Biomaterial`.`Name2`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
