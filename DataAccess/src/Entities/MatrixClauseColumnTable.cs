/*
 * Describes the MatrixClauseColumn table of the MC_DB schema to SubSonic. The constructor
 * registers seven columns on the base DatabaseTable with their types, nullability and key flags,
 * and the properties then expose those columns. Each instance property looks its column up by name
 * through GetColumn, so it only finds what the constructor added under exactly that name. The
 * static pairs return the bare column name and a backtick-quoted schema.table.column name as fixed
 * strings, which can be used without an instance or a provider. Renaming a column therefore means
 * changing the constructor entry, the lookup string and both static strings together.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the MatrixClauseColumn class.
/// </summary>
public class MatrixClauseColumnTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.MatrixClauseColumn.
    /// </summary>
    public MatrixClauseColumnTable(IDataProvider provider):base("MatrixClauseColumn",provider){
        // The base call receives only the table name and the provider. The class name and the
        // schema are set here, and they match the MC_DB prefix that is hard-coded in the qualified
        // names below.
        ClassName = "MatrixClauseColumn";
        SchemaName = "MC_DB";
        // Id is the only primary key and the only auto-increment column, so inserts leave its
        // value to the database. MaxLength stays 0 for every Int64 column in this table.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // IdMatrixSource is the single required reference because it is not nullable, so every row
        // must point to a source. The four other Id columns below accept null.
        Columns.Add(new DatabaseColumn("IdMatrixSource", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdReactionMix", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // The positive and negative threshold references are two independent nullable columns, so
        // a row may carry either one, both or neither.
        Columns.Add(new DatabaseColumn("IdPositiveThreasholdValue", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdNegativeThreasholdValue", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdChannel", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // ChannelName is the only text column here. It is stored as non-Unicode AnsiString and is
        // limited to 255 characters.
        Columns.Add(new DatabaseColumn("ChannelName", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
    }
    
    
	#region Props
	  
	   
	/// <summary>
	/// Looks up the column registered in the constructor under this exact name. The lookup runs
	/// again on every get; the result is not held in a field.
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
	
	/// <summary>
	/// This fixed string does not follow SchemaName or the table name set in the constructor, so
	/// changing either of them requires editing this text as well.
	/// </summary>
	public static string IdColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseColumn`.`Id`";
	    }
	    
	}
	  
	   
	public  IColumn IdMatrixSource{
	    get{
	        return GetColumn("IdMatrixSource");
	    }
	}
	
	public static string IdMatrixSourceColumn
	{
	    get{
	        return "IdMatrixSource";
	    }
	    
	}
	
	public static string IdMatrixSourceColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseColumn`.`IdMatrixSource`";
	    }
	    
	}
	  
	   
	public  IColumn IdReactionMix{
	    get{
	        return GetColumn("IdReactionMix");
	    }
	}
	
	public static string IdReactionMixColumn
	{
	    get{
	        return "IdReactionMix";
	    }
	    
	}
	
	public static string IdReactionMixColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseColumn`.`IdReactionMix`";
	    }
	    
	}
	  
	   
	public  IColumn IdPositiveThreasholdValue{
	    get{
	        return GetColumn("IdPositiveThreasholdValue");
	    }
	}
	
	public static string IdPositiveThreasholdValueColumn
	{
	    get{
	        return "IdPositiveThreasholdValue";
	    }
	    
	}
	
	public static string IdPositiveThreasholdValueColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseColumn`.`IdPositiveThreasholdValue`";
	    }
	    
	}
	  
	   
	public  IColumn IdNegativeThreasholdValue{
	    get{
	        return GetColumn("IdNegativeThreasholdValue");
	    }
	}
	
	public static string IdNegativeThreasholdValueColumn
	{
	    get{
	        return "IdNegativeThreasholdValue";
	    }
	    
	}
	
	public static string IdNegativeThreasholdValueColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseColumn`.`IdNegativeThreasholdValue`";
	    }
	    
	}
	  
	   
	public  IColumn IdChannel{
	    get{
	        return GetColumn("IdChannel");
	    }
	}
	
	public static string IdChannelColumn
	{
	    get{
	        return "IdChannel";
	    }
	    
	}
	
	public static string IdChannelColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseColumn`.`IdChannel`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Like the other instance properties, this one depends on the constructor having added a
	/// column named ChannelName; the two static strings below need no instance.
	/// </summary>
	public  IColumn ChannelName{
	    get{
	        return GetColumn("ChannelName");
	    }
	}
	
	public static string ChannelNameColumn
	{
	    get{
	        return "ChannelName";
	    }
	    
	}
	
	public static string ChannelNameColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`MatrixClauseColumn`.`ChannelName`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
