/*
 * Describes the MC_DB.ReactionMix table to SubSonic with five columns: an auto-incremented Int64
 * key, two required 255-character AnsiString columns Name1 and Designation, a required IdMethodic
 * foreign key and an optional Name2. The constructor registers the columns in that order. The
 * Props region returns each as an IColumn looked up by name, along with static bare and qualified
 * name strings for building queries without an instance.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the ReactionMix class.
/// </summary>
public class ReactionMixTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.ReactionMix.
    /// </summary>
    public ReactionMixTable(IDataProvider provider):base("ReactionMix",provider){
        ClassName = "ReactionMix";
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
        
        
        // Designation is required like Name1, so inserts must set both strings; each holds up to
        // 255 non-Unicode characters.
        Columns.Add(new DatabaseColumn("Designation", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // This has the same column name and type as IdMethodic in other tables of this set, but
        // its qualified name below still names ReactionMix.
        Columns.Add(new DatabaseColumn("IdMethodic", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // Name2 is the only nullable column in this table.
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
	
	public static string IdColumnQualifiedName
	{
	    get{
	        // This is a fixed literal in MySQL backtick quoting, so renaming the schema or the
	        // table needs edits to every qualified string here.
	        return "`MC_DB`.`ReactionMix`.`Id`";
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
	        return "`MC_DB`.`ReactionMix`.`Name1`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// GetColumn finds the column by the exact string used in the constructor.
	/// </summary>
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
	        return "`MC_DB`.`ReactionMix`.`Designation`";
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
	        return "`MC_DB`.`ReactionMix`.`IdMethodic`";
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
	        return "`MC_DB`.`ReactionMix`.`Name2`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
