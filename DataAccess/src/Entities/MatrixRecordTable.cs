/*
 * Describes the two-column MatrixRecord table of MC_DB to SubSonic. The constructor registers Id
 * and IdMatrix, and the properties expose each column through a GetColumn lookup by name and
 * through static plain and backtick-quoted name strings.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the MatrixRecord class.
/// </summary>
public class MatrixRecordTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.MatrixRecord.
    /// </summary>
    public MatrixRecordTable(IDataProvider provider):base("MatrixRecord",provider){
        ClassName = "MatrixRecord";
        SchemaName = "MC_DB";
        // Id is the auto-increment primary key, so inserts leave its value to the database.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // IdMatrix is not nullable, so every record must belong to a matrix.
        Columns.Add(new DatabaseColumn("IdMatrix", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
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
	        return "`MC_DB`.`MatrixRecord`.`Id`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// The lookup string must equal the name passed to DatabaseColumn in the constructor.
	/// </summary>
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
	
	public static string IdMatrixColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixRecord`.`IdMatrix`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
