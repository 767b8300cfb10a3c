/*
 * Describes to SubSonic the ChannelSettings table in MC_DB, whose rows map to the ChannelSetting
 * class, and exposes its four columns. The constructor registers Id, ChannelName,
 * CalculationSettings and IdMethodic, all non-nullable. The properties below return each column
 * object, its bare name, or its backtick-quoted schema.table.column name.
 */
using System;
using System.Linq.Expressions;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Linq.Structure;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the ChannelSetting class.
/// </summary>
public class ChannelSettingsTable: DatabaseTable {
    
    public ChannelSettingsTable(IDataProvider provider):base("ChannelSettings",provider){
        // The class name is singular while the table name passed to the base is plural. Code that
        // looks up the entity by class must use ChannelSetting, and SQL text must use
        // ChannelSettings.
        ClassName = "ChannelSetting";
        SchemaName = "MC_DB";
        // Unlike the Id columns in the other tables here, this key is not flagged as a foreign
        // key.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("ChannelName", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // CalculationSettings is required and allows up to 10000 characters, far more than the 255
        // of the other text columns.
        Columns.Add(new DatabaseColumn("CalculationSettings", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 10000
        });
        
        
        // IdMethodic is a required Int64 flagged as a foreign key, so every channel setting row
        // carries a value for it.
        Columns.Add(new DatabaseColumn("IdMethodic", this) {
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
	        return "`MC_DB`.`ChannelSettings`.`Id`";
	    }
	    
	}
	  
	   
	public  IColumn ChannelName{
	    get{
	        return GetColumn("ChannelName");
	    }
	}
	
	public static string ChannelNameColumn
	{
	    get{
	        return "ChannelName";
	    }
	    
	}
	
	public static string ChannelNameColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ChannelSettings`.`ChannelName`";
	    }
	    
	}
	  
	   
	public  IColumn CalculationSettings{
	    get{
	        return GetColumn("CalculationSettings");
	    }
	}
	
	public static string CalculationSettingsColumn
	{
	    get{
	        return "CalculationSettings";
	    }
	    
	}
	
	public static string CalculationSettingsColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ChannelSettings`.`CalculationSettings`";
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
	        return "`MC_DB`.`ChannelSettings`.`IdMethodic`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
