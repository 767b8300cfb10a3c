/*
 * Defines for SubSonic the MC_DB EnumerableValue table with four columns: the key Id, the required
 * text columns Value1 and Designation, and the optional Value2. The constructor fills the Columns
 * list. The properties return those column objects by name, or the bare and backtick-quoted names
 * as static strings.
 */
using System;
using System.Linq.Expressions;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Linq.Structure;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the EnumerableValue class.
/// </summary>
public class EnumerableValueTable: DatabaseTable {
    
    public EnumerableValueTable(IDataProvider provider):base("EnumerableValue",provider){
        ClassName = "EnumerableValue";
        SchemaName = "MC_DB";
        // Id is the auto-incremented, non-nullable Int64 primary key, with MaxLength 0 as a
        // numeric column.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // Value1 and Designation are required and limited to 255 characters.
        Columns.Add(new DatabaseColumn("Value1", this) {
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
        
        
        // Value2 alone accepts null.
        Columns.Add(new DatabaseColumn("Value2", this) {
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
	/// The quoted form joins schema, table and column in that order, each in backticks, as fixed
	/// text that does not follow later changes to SchemaName.
	/// </summary>
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`EnumerableValue`.`Id`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// GetColumn finds the column by the same literal used in the constructor, so both must stay
	/// equal.
	/// </summary>
	public  IColumn Value1{
	    get{
	        return GetColumn("Value1");
	    }
	}
	
	public static string Value1Column
	{
	    get{
	        return "Value1";
	    }
	    
	}
	
	public static string Value1ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`EnumerableValue`.`Value1`";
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
	        return "`MC_DB`.`EnumerableValue`.`Designation`";
	    }
	    
	}
	  
	   
	public  IColumn Value2{
	    get{
	        return GetColumn("Value2");
	    }
	}
	
	/// <summary>
	/// This is static, so the bare column name is available without constructing the table or a
	/// provider.
	/// </summary>
	public static string Value2Column
	{
	    get{
	        return "Value2";
	    }
	    
	}
	
	public static string Value2ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`EnumerableValue`.`Value2`";
	    }
	    
	}
	  
	
	#endregion
}
}
