/*
 * Declares the MC_DB ConfigurableParameter table to SubSonic, with eight columns built by the
 * constructor and reached through the properties that follow. Each column gets an instance IColumn
 * property that looks the column up by name in the registered list. It also gets two static
 * strings: the bare column name and the backtick-quoted schema.table.column form. Six columns are
 * required, while Value and Name2 accept null. The constructor, the GetColumn calls and the static
 * strings each repeat every name as a separate literal, so they have to be kept in step.
 */
using System;
using System.Linq.Expressions;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Linq.Structure;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the ConfigurableParameter class.
/// </summary>
public class ConfigurableParameterTable: DatabaseTable {
    
    /// <summary>
    /// The table name handed to the base constructor and ClassName are the same here, so lookups by
    /// table or by class use one name.
    /// </summary>
    public ConfigurableParameterTable(IDataProvider provider):base("ConfigurableParameter",provider){
        ClassName = "ConfigurableParameter";
        SchemaName = "MC_DB";
        // Id is an auto-incremented, non-nullable Int64 key, so inserts leave its value to the
        // database.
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
        
        
        // Type and IsSerieValue are required AnsiString columns registered with MaxLength 0, while
        // the other text columns record 255.
        Columns.Add(new DatabaseColumn("Type", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // IdMethodic is a required Int64 marked as a foreign key, as in ChannelSettingsTable, so
        // every parameter row has one.
        Columns.Add(new DatabaseColumn("IdMethodic", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // IsSerieValue is declared as AnsiString rather than a boolean DbType.
        Columns.Add(new DatabaseColumn("IsSerieValue", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // Value is nullable with at most 255 characters, so a row may exist with no value set.
        Columns.Add(new DatabaseColumn("Value", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // Name2 is the second nullable column and the last one registered.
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
	  
	   
	/// <summary>
	/// Id and the other instance properties call GetColumn on each access rather than caching the
	/// column.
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
	
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ConfigurableParameter`.`Id`";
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
	        return "`MC_DB`.`ConfigurableParameter`.`Name1`";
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
	        return "`MC_DB`.`ConfigurableParameter`.`Designation`";
	    }
	    
	}
	  
	   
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
	        return "`MC_DB`.`ConfigurableParameter`.`Type`";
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
	        return "`MC_DB`.`ConfigurableParameter`.`IdMethodic`";
	    }
	    
	}
	  
	   
	public  IColumn IsSerieValue{
	    get{
	        return GetColumn("IsSerieValue");
	    }
	}
	
	/// <summary>
	/// The static name properties need no instance, so they can be used when no table object or
	/// provider is at hand.
	/// </summary>
	public static string IsSerieValueColumn
	{
	    get{
	        return "IsSerieValue";
	    }
	    
	}
	
	public static string IsSerieValueColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ConfigurableParameter`.`IsSerieValue`";
	    }
	    
	}
	  
	   
	public  IColumn Value{
	    get{
	        return GetColumn("Value");
	    }
	}
	
	public static string ValueColumn
	{
	    get{
	        return "Value";
	    }
	    
	}
	
	/// <summary>
	/// Like every QualifiedName string, this one is fixed text and does not follow changes to
	/// SchemaName or the table name.
	/// </summary>
	public static string ValueColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ConfigurableParameter`.`Value`";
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
	        return "`MC_DB`.`ConfigurableParameter`.`Name2`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
