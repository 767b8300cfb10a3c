/*
 * Describes the MC_DB ReagentSeries table to SubSonic while naming its entity class ReagentSerie,
 * so the table name and the class name differ by one letter. The constructor registers six
 * columns: an auto-incremented Int64 key, a required 255-character Serie string, a required
 * IdMethodic foreign key, an optional DateRegistered, a required DateBefore and a required Int32
 * IsTestSerie. The Props region returns each column as an IColumn looked up by name and offers
 * static bare and qualified name strings. The qualified strings use the table name, not the class
 * name.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the ReagentSerie class.
/// </summary>
public class ReagentSerieTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.ReagentSeries.
    /// </summary>
    public ReagentSerieTable(IDataProvider provider):base("ReagentSeries",provider){
        // ClassName is the singular ReagentSerie, while the base constructor received
        // ReagentSeries, and SQL-facing names must use the latter.
        ClassName = "ReagentSerie";
        SchemaName = "MC_DB";
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("Serie", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        Columns.Add(new DatabaseColumn("IdMethodic", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // DateRegistered may be null, while DateBefore below is required, so only DateBefore is
        // guaranteed to hold a DateTime.
        Columns.Add(new DatabaseColumn("DateRegistered", this) {
            IsPrimaryKey = false, 
            DataType = DbType.DateTime, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("DateBefore", this) {
            IsPrimaryKey = false, 
            DataType = DbType.DateTime, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // IsTestSerie is a required Int32 rather than a boolean type, so callers handle it as a
        // number.
        Columns.Add(new DatabaseColumn("IsTestSerie", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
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
	        // This uses ReagentSeries, the table name; writing the class name ReagentSerie here
	        // would not match this table.
	        return "`MC_DB`.`ReagentSeries`.`Id`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// The property and the column are both the singular Serie, inside the table named
	/// ReagentSeries.
	/// </summary>
	public  IColumn Serie{
	    get{
	        return GetColumn("Serie");
	    }
	}
	
	public static string SerieColumn
	{
	    get{
	        return "Serie";
	    }
	    
	}
	
	public static string SerieColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ReagentSeries`.`Serie`";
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
	        return "`MC_DB`.`ReagentSeries`.`IdMethodic`";
	    }
	    
	}
	  
	   
	public  IColumn DateRegistered{
	    get{
	        return GetColumn("DateRegistered");
	    }
	}
	
	public static string DateRegisteredColumn
	{
	    get{
	        return "DateRegistered";
	    }
	    
	}
	
	public static string DateRegisteredColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ReagentSeries`.`DateRegistered`";
	    }
	    
	}
	  
	   
	public  IColumn DateBefore{
	    get{
	        return GetColumn("DateBefore");
	    }
	}
	
	public static string DateBeforeColumn
	{
	    get{
	        return "DateBefore";
	    }
	    
	}
	
	/// <summary>
	/// Qualified strings are fixed literals and do not follow SchemaName or the base table name if
	/// those change.
	/// </summary>
	public static string DateBeforeColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ReagentSeries`.`DateBefore`";
	    }
	    
	}
	  
	   
	public  IColumn IsTestSerie{
	    get{
	        return GetColumn("IsTestSerie");
	    }
	}
	
	public static string IsTestSerieColumn
	{
	    get{
	        return "IsTestSerie";
	    }
	    
	}
	
	public static string IsTestSerieColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ReagentSeries`.`IsTestSerie`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
