/*
 * Describes the MC_DB.MethodicCmptGroup table to SubSonic. The constructor fixes the class and
 * schema names and registers five columns, and the Props region reads each one back by name. It
 * also exposes each column's bare and qualified names as static strings. Only Name1,
 * IdAnalisysTemplate and the auto-incremented Id are non-nullable, while Name2 and Description may
 * be null. Each IColumn getter finds its column only through the exact string the constructor
 * added, so the two must stay in step.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the MethodicCmptGroup class.
/// </summary>
public class MethodicCmptGroupTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.MethodicCmptGroup.
    /// </summary>
    public MethodicCmptGroupTable(IDataProvider provider):base("MethodicCmptGroup",provider){
        ClassName = "MethodicCmptGroup";
        SchemaName = "MC_DB";
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // AnsiString is a non-Unicode string type. Name1 holds at most 255 characters and, unlike
        // Name2 below, is required.
        Columns.Add(new DatabaseColumn("Name1", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // Description allows up to 1000 characters, four times the limit of the name columns, and
        // may be null.
        Columns.Add(new DatabaseColumn("Description", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 1000
        });
        
        
        // IdAnalisysTemplate is a required Int64 foreign key, so every row must carry a value for
        // it.
        Columns.Add(new DatabaseColumn("IdAnalisysTemplate", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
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
	        // The qualified name is a fixed literal in MySQL backtick quoting, built from schema,
	        // table and column. It does not follow later changes to SchemaName or to the base
	        // table name.
	        return "`MC_DB`.`MethodicCmptGroup`.`Id`";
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
	        return "`MC_DB`.`MethodicCmptGroup`.`Name1`";
	    }
	    
	}
	  
	   
	public  IColumn Description{
	    get{
	        return GetColumn("Description");
	    }
	}
	
	public static string DescriptionColumn
	{
	    get{
	        return "Description";
	    }
	    
	}
	
	public static string DescriptionColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MethodicCmptGroup`.`Description`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Looks up the column registered under this exact spelling in the constructor.
	/// </summary>
	public  IColumn IdAnalisysTemplate{
	    get{
	        return GetColumn("IdAnalisysTemplate");
	    }
	}
	
	public static string IdAnalisysTemplateColumn
	{
	    get{
	        return "IdAnalisysTemplate";
	    }
	    
	}
	
	public static string IdAnalisysTemplateColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MethodicCmptGroup`.`IdAnalisysTemplate`";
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
	        return "`MC_DB`.`MethodicCmptGroup`.`Name2`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
