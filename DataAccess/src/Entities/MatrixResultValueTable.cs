/*
 * Describes the MatrixResultValue table of MC_DB to SubSonic, the widest table here with eight
 * columns. The constructor registers them in the order they are added, and each column is then
 * reachable through a GetColumn lookup by name and through two static strings: the bare name and a
 * backtick-quoted schema.table.column form. The static strings are literals, so they do not change
 * when SchemaName or the column list changes, and a renamed column must be updated in all three
 * places and in the constructor.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the MatrixResultValue class.
/// </summary>
public class MatrixResultValueTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.MatrixResultValue.
    /// </summary>
    public MatrixResultValueTable(IDataProvider provider):base("MatrixResultValue",provider){
        ClassName = "MatrixResultValue";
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
        
        
        // TestValue1 and TestValue2 are stored as AnsiString of up to 255 characters, not as
        // numbers, so code reading them gets text. Both may be null.
        Columns.Add(new DatabaseColumn("TestValue1", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // IdAvailableValue is an optional reference that sits beside the free-text test values.
        Columns.Add(new DatabaseColumn("IdAvailableValue", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // IdMatrixRecord and IdMatrixResultColumn are both non-nullable, so each value row must
        // point to one record and one result column.
        Columns.Add(new DatabaseColumn("IdMatrixRecord", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdMatrixResultColumn", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // IsError is an Int32 that cannot be null, so every insert must supply it, unlike the
        // error comment columns that follow.
        Columns.Add(new DatabaseColumn("IsError", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // ErrorComment1 and ErrorComment2 are nullable text of up to 255 ANSI characters each, so
        // either may be left empty.
        Columns.Add(new DatabaseColumn("ErrorComment1", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        Columns.Add(new DatabaseColumn("ErrorComment2", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // TestValue2 is added last, after the error comments, so it is not next to TestValue1 in
        // the list of registered columns.
        Columns.Add(new DatabaseColumn("TestValue2", this) {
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
	        return "`MC_DB`.`MatrixResultValue`.`Id`";
	    }
	    
	}
	  
	   
	public  IColumn TestValue1{
	    get{
	        return GetColumn("TestValue1");
	    }
	}
	
	public static string TestValue1Column
	{
	    get{
	        return "TestValue1";
	    }
	    
	}
	
	public static string TestValue1ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixResultValue`.`TestValue1`";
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
	        return "`MC_DB`.`MatrixResultValue`.`IdAvailableValue`";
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
	        return "`MC_DB`.`MatrixResultValue`.`IdMatrixRecord`";
	    }
	    
	}
	  
	   
	public  IColumn IdMatrixResultColumn{
	    get{
	        return GetColumn("IdMatrixResultColumn");
	    }
	}
	
	/// <summary>
	/// The column is itself named IdMatrixResultColumn, so the added Column suffix doubles the
	/// word. Callers must use the name exactly as spelled.
	/// </summary>
	public static string IdMatrixResultColumnColumn
	{
	    get{
	        return "IdMatrixResultColumn";
	    }
	    
	}
	
	public static string IdMatrixResultColumnColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixResultValue`.`IdMatrixResultColumn`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Returns the registered IsError column; its values are Int32, as declared in the constructor.
	/// </summary>
	public  IColumn IsError{
	    get{
	        return GetColumn("IsError");
	    }
	}
	
	public static string IsErrorColumn
	{
	    get{
	        return "IsError";
	    }
	    
	}
	
	public static string IsErrorColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixResultValue`.`IsError`";
	    }
	    
	}
	  
	   
	public  IColumn ErrorComment1{
	    get{
	        return GetColumn("ErrorComment1");
	    }
	}
	
	public static string ErrorComment1Column
	{
	    get{
	        return "ErrorComment1";
	    }
	    
	}
	
	public static string ErrorComment1ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixResultValue`.`ErrorComment1`";
	    }
	    
	}
	  
	   
	public  IColumn ErrorComment2{
	    get{
	        return GetColumn("ErrorComment2");
	    }
	}
	
	public static string ErrorComment2Column
	{
	    get{
	        return "ErrorComment2";
	    }
	    
	}
	
	public static string ErrorComment2ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixResultValue`.`ErrorComment2`";
	    }
	    
	}
	  
	   
	public  IColumn TestValue2{
	    get{
	        return GetColumn("TestValue2");
	    }
	}
	
	public static string TestValue2Column
	{
	    get{
	        return "TestValue2";
	    }
	    
	}
	
	public static string TestValue2ColumnQualifiedName
	{
	    get{
	        // Like every qualified name in this class, this string repeats the MC_DB schema as
	        // literal text.
	        return "`MC_DB`.`MatrixResultValue`.`TestValue2`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
