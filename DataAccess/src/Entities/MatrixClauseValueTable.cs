/*
 * Describes the MatrixClauseValue table of MC_DB to SubSonic. The constructor registers five
 * columns, and the properties expose each of them in three ways: a GetColumn lookup by name, the
 * bare name, and a fixed backtick-quoted schema.table.column string. The lookup only works while
 * the name in each property matches the name used in the constructor.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the MatrixClauseValue class.
/// </summary>
public class MatrixClauseValueTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.MatrixClauseValue.
    /// </summary>
    public MatrixClauseValueTable(IDataProvider provider):base("MatrixClauseValue",provider){
        ClassName = "MatrixClauseValue";
        SchemaName = "MC_DB";
        // Id is the auto-increment primary key and is filled by the database on insert.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // IdMatrixRecord and IdMatrixClauseColumn are the two non-nullable references, so every
        // value row must name both a record and a clause column.
        Columns.Add(new DatabaseColumn("IdMatrixRecord", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // ClauseValue holds free text of up to 255 ANSI characters and may be null.
        // IdAvailableValue below is a separate nullable reference, so a row can carry text, a
        // reference, both or neither.
        Columns.Add(new DatabaseColumn("ClauseValue", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        Columns.Add(new DatabaseColumn("IdAvailableValue", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdMatrixClauseColumn", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
    }
    
    
	#region Props
	  
	   
	/// <summary>
	/// Resolves the column by the name registered in the constructor.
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
	        return "`MC_DB`.`MatrixClauseValue`.`Id`";
	    }
	    
	}
	  
	   
	public  IColumn IdMatrixRecord{
	    get{
	        return GetColumn("IdMatrixRecord");
	    }
	}
	
	public static string IdMatrixRecordColumn
	{
	    get{
	        return "IdMatrixRecord";
	    }
	    
	}
	
	public static string IdMatrixRecordColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseValue`.`IdMatrixRecord`";
	    }
	    
	}
	  
	   
	public  IColumn ClauseValue{
	    get{
	        return GetColumn("ClauseValue");
	    }
	}
	
	public static string ClauseValueColumn
	{
	    get{
	        return "ClauseValue";
	    }
	    
	}
	
	public static string ClauseValueColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseValue`.`ClauseValue`";
	    }
	    
	}
	  
	   
	public  IColumn IdAvailableValue{
	    get{
	        return GetColumn("IdAvailableValue");
	    }
	}
	
	public static string IdAvailableValueColumn
	{
	    get{
	        return "IdAvailableValue";
	    }
	    
	}
	
	public static string IdAvailableValueColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseValue`.`IdAvailableValue`";
	    }
	    
	}
	  
	   
	public  IColumn IdMatrixClauseColumn{
	    get{
	        return GetColumn("IdMatrixClauseColumn");
	    }
	}
	
	/// <summary>
	/// The column is itself named IdMatrixClauseColumn, so the usual Column suffix doubles the
	/// word. Callers must use the name exactly as spelled.
	/// </summary>
	public static string IdMatrixClauseColumnColumn
	{
	    get{
	        return "IdMatrixClauseColumn";
	    }
	    
	}
	
	/// <summary>
	/// This is a fixed string and does not follow changes to SchemaName or the table name.
	/// </summary>
	public static string IdMatrixClauseColumnColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseValue`.`IdMatrixClauseColumn`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
