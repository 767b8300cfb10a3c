/*
 * Describes the MC_DB.SerieValue table to SubSonic. It has an auto-incremented Int64 Id, two
 * required Int64 columns flagged as foreign keys (IdSerie and IdConfParam), and an optional text
 * column, Value. The constructor fills Columns, the instance properties fetch those columns back
 * by name, and the static properties supply bare and qualified names as constants.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the SerieValue class.
/// </summary>
public class SerieValueTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.SerieValue.
    /// </summary>
    public SerieValueTable(IDataProvider provider):base("SerieValue",provider){
        ClassName = "SerieValue";
        SchemaName = "MC_DB";
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // IdSerie and IdConfParam are both non-nullable, so a row always carries both references.
        Columns.Add(new DatabaseColumn("IdSerie", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdConfParam", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // Value is ANSI text of up to 255 characters and is the only nullable column, so callers
        // read and write it as a string that may be null.
        Columns.Add(new DatabaseColumn("Value", this) {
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
	/// GetColumn matches the name given to Columns.Add, so renaming a column means changing both
	/// literals together.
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
	        return "`MC_DB`.`SerieValue`.`Id`";
	    }
	    
	}
	  
	   
	public  IColumn IdSerie{
	    get{
	        return GetColumn("IdSerie");
	    }
	}
	
	public static string IdSerieColumn
	{
	    get{
	        return "IdSerie";
	    }
	    
	}
	
	public static string IdSerieColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`SerieValue`.`IdSerie`";
	    }
	    
	}
	  
	   
	public  IColumn IdConfParam{
	    get{
	        return GetColumn("IdConfParam");
	    }
	}
	
	public static string IdConfParamColumn
	{
	    get{
	        return "IdConfParam";
	    }
	    
	}
	
	public static string IdConfParamColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`SerieValue`.`IdConfParam`";
	    }
	    
	}
	  
	   
	public  IColumn Value{
	    get{
	        return GetColumn("Value");
	    }
	}
	
	/// <summary>
	/// Static, so query code can use it before any table object exists.
	/// </summary>
	public static string ValueColumn
	{
	    get{
	        return "Value";
	    }
	    
	}
	
	/// <summary>
	/// A backtick-quoted literal whose parts for Value are MC_DB, SerieValue and Value, joined by
	/// dots.
	/// </summary>
	public static string ValueColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`SerieValue`.`Value`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
