/*
 * Describes the MC_DB.ResultCalculationFunction table to SubSonic with three Int64 columns: an
 * auto-incremented Id key, and IdMethodic and IdResource, both flagged as foreign keys. Instance
 * properties return the registered IColumn by name through GetColumn. Static properties give the
 * bare and the schema-qualified column names as constant strings.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the ResultCalculationFunction class.
/// </summary>
public class ResultCalculationFunctionTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.ResultCalculationFunction.
    /// </summary>
    public ResultCalculationFunctionTable(IDataProvider provider):base("ResultCalculationFunction",provider){
        ClassName = "ResultCalculationFunction";
        SchemaName = "MC_DB";
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdMethodic", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // IdResource is the only nullable column of this table, so a row may have no value there,
        // while IdMethodic must be set.
        Columns.Add(new DatabaseColumn("IdResource", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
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
	        return "`MC_DB`.`ResultCalculationFunction`.`Id`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// GetColumn looks the column up by the same string passed to Columns.Add, so the two literals
	/// must stay identical.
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
	
	/// <summary>
	/// A fixed literal, not derived from SchemaName, so renaming the schema or table means changing
	/// this string by hand.
	/// </summary>
	public static string IdMethodicColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultCalculationFunction`.`IdMethodic`";
	    }
	    
	}
	  
	   
	public  IColumn IdResource{
	    get{
	        return GetColumn("IdResource");
	    }
	}
	
	public static string IdResourceColumn
	{
	    get{
	        return "IdResource";
	    }
	    
	}
	
	public static string IdResourceColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`ResultCalculationFunction`.`IdResource`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
