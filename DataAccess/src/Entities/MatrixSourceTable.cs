/*
 * Describes the MatrixSource table of MC_DB to SubSonic. The constructor registers five columns on
 * the base DatabaseTable, and the properties expose each one through a GetColumn lookup by name
 * and through static plain and backtick-quoted name strings. Apart from Id, every column here is
 * nullable, so a source row needs nothing beyond its key.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the MatrixSource class.
/// </summary>
public class MatrixSourceTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.MatrixSource.
    /// </summary>
    public MatrixSourceTable(IDataProvider provider):base("MatrixSource",provider){
        ClassName = "MatrixSource";
        SchemaName = "MC_DB";
        // Id is the auto-increment primary key, so the database chooses its value on insert.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // DeviceResultName is the only text column here, limited to 255 ANSI characters, and it
        // may be null.
        Columns.Add(new DatabaseColumn("DeviceResultName", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // IdResultFunctionParameter, IdTest and IdMatrix are all nullable references, so a source
        // may be tied to any of them or to none.
        Columns.Add(new DatabaseColumn("IdResultFunctionParameter", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdTest", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdMatrix", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
    }
    
    
	#region Props
	  
	   
	/// <summary>
	/// Fetches the column by the name that the constructor registered.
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
	        return "`MC_DB`.`MatrixSource`.`Id`";
	    }
	    
	}
	  
	   
	public  IColumn DeviceResultName{
	    get{
	        return GetColumn("DeviceResultName");
	    }
	}
	
	public static string DeviceResultNameColumn
	{
	    get{
	        return "DeviceResultName";
	    }
	    
	}
	
	public static string DeviceResultNameColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixSource`.`DeviceResultName`";
	    }
	    
	}
	  
	   
	public  IColumn IdResultFunctionParameter{
	    get{
	        return GetColumn("IdResultFunctionParameter");
	    }
	}
	
	public static string IdResultFunctionParameterColumn
	{
	    get{
	        return "IdResultFunctionParameter";
	    }
	    
	}
	
	public static string IdResultFunctionParameterColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixSource`.`IdResultFunctionParameter`";
	    }
	    
	}
	  
	   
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
	        return "`MC_DB`.`MatrixSource`.`IdTest`";
	    }
	    
	}
	  
	   
	public  IColumn IdMatrix{
	    get{
	        return GetColumn("IdMatrix");
	    }
	}
	
	public static string IdMatrixColumn
	{
	    get{
	        return "IdMatrix";
	    }
	    
	}
	
	/// <summary>
	/// This fixed string must be edited by hand if the schema or table name changes, because it is
	/// not derived from the instance.
	/// </summary>
	public static string IdMatrixColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixSource`.`IdMatrix`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
