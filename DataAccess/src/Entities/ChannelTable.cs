/*
 * Describes the MC_DB.Channel table to SubSonic. The constructor registers six column definitions
 * on the base table, and the instance properties fetch those definitions back by name. The static
 * properties give the bare column names and their backtick-quoted schema.table.column forms for
 * building queries from text.
 */
using System;
using System.Linq.Expressions;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Linq.Structure;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the Channel class.
/// </summary>
public class ChannelTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.Channel; each channel must reference a reaction mix through IdReactionMix.
    /// </summary>
    public ChannelTable(IDataProvider provider):base("Channel",provider){
        // The entity class name matches the table name here, and SchemaName places the table in
        // MC_DB, the same schema written into every qualified name below.
        ClassName = "Channel";
        SchemaName = "MC_DB";
        // Id is the auto-increment primary key and is also flagged as a foreign key.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // Name is required and limited to 255 characters.
        Columns.Add(new DatabaseColumn("Name", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // Not nullable, so a Channel row cannot be saved without a reaction mix Id.
        Columns.Add(new DatabaseColumn("IdReactionMix", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // Stored as a string with no declared length; any parsing into a number or enum happens
        // outside this table.
        Columns.Add(new DatabaseColumn("CalibrationPriority", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // A flag kept as a string column rather than a boolean, so its values are set by the code
        // that writes it.
        Columns.Add(new DatabaseColumn("IsVKO", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // The only optional column of Channel, limited to 255 characters.
        Columns.Add(new DatabaseColumn("ChannelBinding", this) {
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
	/// Each IColumn property looks its column up by the exact name given in the constructor, so
	/// renaming one without the other breaks the lookup.
	/// </summary>
	public  IColumn Id{
	    get{
	        return GetColumn("Id");
	    }
	}
	
	/// <summary>
	/// Plain name for query builders that take a column name as a string.
	/// </summary>
	public static string IdColumn
	{
	    get{
	        return "Id";
	    }
	    
	}
	
	/// <summary>
	/// Qualified names quote each part in backticks so the text can go into SQL as is; they must
	/// change along with the schema or table name.
	/// </summary>
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Channel`.`Id`";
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
	        return "`MC_DB`.`Channel`.`Name`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Column object for the required reaction mix reference.
	/// </summary>
	public  IColumn IdReactionMix{
	    get{
	        return GetColumn("IdReactionMix");
	    }
	}
	
	public static string IdReactionMixColumn
	{
	    get{
	        return "IdReactionMix";
	    }
	    
	}
	
	public static string IdReactionMixColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Channel`.`IdReactionMix`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Column object for the calibration priority, which is stored as text.
	/// </summary>
	public  IColumn CalibrationPriority{
	    get{
	        return GetColumn("CalibrationPriority");
	    }
	}
	
	public static string CalibrationPriorityColumn
	{
	    get{
	        return "CalibrationPriority";
	    }
	    
	}
	
	public static string CalibrationPriorityColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Channel`.`CalibrationPriority`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Column object for the string-typed IsVKO flag.
	/// </summary>
	public  IColumn IsVKO{
	    get{
	        return GetColumn("IsVKO");
	    }
	}
	
	/// <summary>
	/// Bare name of the flag column, usable wherever a column name string is expected.
	/// </summary>
	public static string IsVKOColumn
	{
	    get{
	        return "IsVKO";
	    }
	    
	}
	
	public static string IsVKOColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Channel`.`IsVKO`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Column object for the optional ChannelBinding text.
	/// </summary>
	public  IColumn ChannelBinding{
	    get{
	        return GetColumn("ChannelBinding");
	    }
	}
	
	public static string ChannelBindingColumn
	{
	    get{
	        return "ChannelBinding";
	    }
	    
	}
	
	/// <summary>
	/// Last qualified name; all six follow the same `MC_DB`.`Channel`.`column` pattern.
	/// </summary>
	public static string ChannelBindingColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Channel`.`ChannelBinding`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
