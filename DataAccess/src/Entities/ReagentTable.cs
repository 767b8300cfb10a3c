/*
 * Describes the MC_DB.Reagent table to SubSonic with seven columns. These are an auto-incremented
 * Int64 key, required Name1 and Designation strings of up to 255 characters, a required IdMethodic
 * foreign key, required Int32 Type and RequireConstraint columns, and an optional Name2. The
 * constructor registers the columns, and the Props region gives each back as an IColumn found by
 * name. It also offers static bare and backtick-qualified name strings that work without an
 * instance. Each getter string must match its constructor entry exactly, because the lookup is by
 * name.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the Reagent class.
/// </summary>
public class ReagentTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.Reagent.
    /// </summary>
    public ReagentTable(IDataProvider provider):base("Reagent",provider){
        ClassName = "Reagent";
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
        
        
        Columns.Add(new DatabaseColumn("IdMethodic", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // Type is a required Int32, and the numbers it may hold are not constrained by this
        // description.
        Columns.Add(new DatabaseColumn("Type", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("Designation", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // RequireConstraint is stored as a required Int32 rather than a boolean type, so callers
        // read and write a number.
        Columns.Add(new DatabaseColumn("RequireConstraint", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // Name2 is the only nullable column, so Name1 and Designation must both be set.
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
	        // This is a fixed literal in MySQL backtick quoting, and it does not follow later
	        // changes to SchemaName or the table name.
	        return "`MC_DB`.`Reagent`.`Id`";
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
	        return "`MC_DB`.`Reagent`.`Name1`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Returns the column description, not a row value; query code can use it or the static names
	/// below to refer to IdMethodic.
	/// </summary>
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
	        return "`MC_DB`.`Reagent`.`IdMethodic`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Inside ReagentTable the simple name Type binds to this IColumn property, so any code added
	/// to the class that needs System.Type must write it in full.
	/// </summary>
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
	        return "`MC_DB`.`Reagent`.`Type`";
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
	        return "`MC_DB`.`Reagent`.`Designation`";
	    }
	    
	}
	  
	   
	public  IColumn RequireConstraint{
	    get{
	        return GetColumn("RequireConstraint");
	    }
	}
	
	public static string RequireConstraintColumn
	{
	    get{
	        return "RequireConstraint";
	    }
	    
	}
	
	public static string RequireConstraintColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Reagent`.`RequireConstraint`";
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
	        return "`MC_DB`.`Reagent`.`Name2`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
