/*
 * Describes the MC_DB.TestAvailableValue table to SubSonic. Rows are linked through two required
 * Int64 columns flagged as foreign keys, IdTest and IdEnumerableValue, and carry a required
 * Designation string. Column metadata is registered once in the constructor. The Props region then
 * offers an IColumn lookup per column on an instance, plus static bare and qualified names for use
 * without one.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the TestAvailableValue class.
/// </summary>
public class TestAvailableValueTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.TestAvailableValue.
    /// </summary>
    public TestAvailableValueTable(IDataProvider provider):base("TestAvailableValue",provider){
        ClassName = "TestAvailableValue";
        SchemaName = "MC_DB";
        // No column here is nullable; Id is the auto-incremented primary key, so only IdTest,
        // IdEnumerableValue and Designation come from the caller on insert.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdTest", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdEnumerableValue", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // Designation is non-Unicode text with a declared maximum of 255 characters.
        Columns.Add(new DatabaseColumn("Designation", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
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
	        return "`MC_DB`.`TestAvailableValue`.`Id`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Returns the IColumn registered under IdTest; the getter and the constructor must use the
	/// same spelling for the lookup to find it.
	/// </summary>
	public  IColumn IdTest{
	    get{
	        return GetColumn("IdTest");
	    }
	}
	
	public static string IdTestColumn
	{
	    get{
	        return "IdTest";
	    }
	    
	}
	
	public static string IdTestColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`TestAvailableValue`.`IdTest`";
	    }
	    
	}
	  
	   
	public  IColumn IdEnumerableValue{
	    get{
	        return GetColumn("IdEnumerableValue");
	    }
	}
	
	public static string IdEnumerableValueColumn
	{
	    get{
	        return "IdEnumerableValue";
	    }
	    
	}
	
	/// <summary>
	/// The qualified form of IdEnumerableValueColumn, hard-coded with the MC_DB schema and
	/// TestAvailableValue table rather than built from SchemaName.
	/// </summary>
	public static string IdEnumerableValueColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`TestAvailableValue`.`IdEnumerableValue`";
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
	
	/// <summary>
	/// The last name string of this table, wrapped the same way as the others.
	/// </summary>
	public static string DesignationColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`TestAvailableValue`.`Designation`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
