/*
 * Describes the MC_DB.Methodic table to SubSonic; at fifteen columns it is the widest table in
 * this set. The constructor registers each column with its type, nullability, length and key
 * flags. The Props region exposes every column three ways: as an IColumn fetched by name from this
 * instance, as the bare name, and as the backtick-qualified MySQL name in static strings. Besides
 * Id there are four foreign-key columns: IdMethodicGroup and IdMethodicCmptGroup are required, and
 * IdResource and IdFilterFunction are nullable. Status and the Is-prefixed columns are plain Int32
 * values, so what each number means is not fixed here.
 */
using System;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
/// <summary>
/// Strongly-typed collection for the Methodic class.
/// </summary>
public class MethodicTable: DatabaseTable {
    
    /// <summary>
    /// Describes MC_DB.Methodic.
    /// </summary>
    public MethodicTable(IDataProvider provider):base("Methodic",provider){
        // ClassName names the mapped entity class, while the table name comes from the base
        // constructor argument; here both read Methodic.
        ClassName = "Methodic";
        SchemaName = "MC_DB";
        // Id is the auto-incremented Int64 key, so the database supplies its value on insert.
        Columns.Add(new DatabaseColumn("Id", this) {
            IsPrimaryKey = true, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =true, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // Name1 is required and limited to 255 non-Unicode characters, while Name2 and both short
        // names further down are optional.
        Columns.Add(new DatabaseColumn("Name1", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // Code may be null, and nothing in this description makes it unique.
        Columns.Add(new DatabaseColumn("Code", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // ShortName1 is optional and, like the other name columns, capped at 255 characters.
        Columns.Add(new DatabaseColumn("ShortName1", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        // Status is a required Int32, and no allowed values or ranges are declared at this level.
        Columns.Add(new DatabaseColumn("Status", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // Both group references are non-nullable, so a Methodic row must carry a value for each.
        Columns.Add(new DatabaseColumn("IdMethodicGroup", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdMethodicCmptGroup", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // Version is a required Int64, but unlike the Id-prefixed columns it is not flagged as a
        // foreign key.
        Columns.Add(new DatabaseColumn("Version", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // This column is stored as Int32 rather than a boolean type, so callers read and write a
        // number here.
        Columns.Add(new DatabaseColumn("IsAllowReuseCalibration", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // LastStatusChangeDate is non-nullable, so every insert must supply a DateTime.
        Columns.Add(new DatabaseColumn("LastStatusChangeDate", this) {
            IsPrimaryKey = false, 
            DataType = DbType.DateTime, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // IdResource and IdFilterFunction are the only nullable foreign keys in this table, so a
        // row may leave either reference empty.
        Columns.Add(new DatabaseColumn("IdResource", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        Columns.Add(new DatabaseColumn("IdFilterFunction", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int64, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = true, 
            MaxLength = 0
        });
        
        
        // This uses the same Int32 representation as IsAllowReuseCalibration. The spelling must
        // match exactly across the constructor, the getter and both static strings, because
        // lookups compare names.
        Columns.Add(new DatabaseColumn("IsUseIntermideateProcessing", this) {
            IsPrimaryKey = false, 
            DataType = DbType.Int32, 
            IsNullable = false, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 0
        });
        
        
        // Name2 and ShortName2 mirror Name1 and ShortName1 in type and length, but both are
        // nullable, whereas Name1 is required.
        Columns.Add(new DatabaseColumn("Name2", this) {
            IsPrimaryKey = false, 
            DataType = DbType.AnsiString, 
            IsNullable = true, 
            AutoIncrement =false, 
            IsForeignKey = false, 
            MaxLength = 255
        });
        
        
        Columns.Add(new DatabaseColumn("ShortName2", this) {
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
	/// Each instance getter in this region calls GetColumn with a string literal. A typo there is
	/// not caught at compile time and only shows up when the lookup runs.
	/// </summary>
	public  IColumn Id{
	    get{
	        return GetColumn("Id");
	    }
	}
	
	/// <summary>
	/// Static name strings need no table instance, so query code can name columns before a provider
	/// exists.
	/// </summary>
	public static string IdColumn
	{
	    get{
	        return "Id";
	    }
	    
	}
	
	public static string IdColumnQualifiedName
	{
	    get{
	        // The qualified form is schema, table and column, each in MySQL backticks. It is a
	        // fixed literal, not computed from SchemaName.
	        return "`MC_DB`.`Methodic`.`Id`";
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
	        return "`MC_DB`.`Methodic`.`Name1`";
	    }
	    
	}
	  
	   
	public  IColumn Code{
	    get{
	        return GetColumn("Code");
	    }
	}
	
	public static string CodeColumn
	{
	    get{
	        return "Code";
	    }
	    
	}
	
	public static string CodeColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Methodic`.`Code`";
	    }
	    
	}
	  
	   
	public  IColumn ShortName1{
	    get{
	        return GetColumn("ShortName1");
	    }
	}
	
	public static string ShortName1Column
	{
	    get{
	        return "ShortName1";
	    }
	    
	}
	
	public static string ShortName1ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Methodic`.`ShortName1`";
	    }
	    
	}
	  
	   
	public  IColumn Status{
	    get{
	        return GetColumn("Status");
	    }
	}
	
	public static string StatusColumn
	{
	    get{
	        return "Status";
	    }
	    
	}
	
	public static string StatusColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Methodic`.`Status`";
	    }
	    
	}
	  
	   
	public  IColumn IdMethodicGroup{
	    get{
	        return GetColumn("IdMethodicGroup");
	    }
	}
	
	public static string IdMethodicGroupColumn
	{
	    get{
	        return "IdMethodicGroup";
	    }
	    
	}
	
	/// <summary>
	/// Qualified names of foreign-key columns still name this table, not the referenced one,
	/// because the literal is built from MC_DB, Methodic and the column.
	/// </summary>
	public static string IdMethodicGroupColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Methodic`.`IdMethodicGroup`";
	    }
	    
	}
	  
	   
	public  IColumn IdMethodicCmptGroup{
	    get{
	        return GetColumn("IdMethodicCmptGroup");
	    }
	}
	
	public static string IdMethodicCmptGroupColumn
	{
	    get{
	        return "IdMethodicCmptGroup";
	    }
	    
	}
	
	public static string IdMethodicCmptGroupColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Methodic`.`IdMethodicCmptGroup`";
	    }
	    
	}
	  
	   
	public  IColumn Version{
	    get{
	        return GetColumn("Version");
	    }
	}
	
	public static string VersionColumn
	{
	    get{
	        return "Version";
	    }
	    
	}
	
	public static string VersionColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Methodic`.`Version`";
	    }
	    
	}
	  
	   
	/// <summary>
	/// Returns the column description registered in the constructor, not any row's value.
	/// </summary>
	public  IColumn IsAllowReuseCalibration{
	    get{
	        return GetColumn("IsAllowReuseCalibration");
	    }
	}
	
	public static string IsAllowReuseCalibrationColumn
	{
	    get{
	        return "IsAllowReuseCalibration";
	    }
	    
	}
	
	public static string IsAllowReuseCalibrationColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Methodic`.`IsAllowReuseCalibration`";
	    }
	    
	}
	  
	   
	public  IColumn LastStatusChangeDate{
	    get{
	        return GetColumn("LastStatusChangeDate");
	    }
	}
	
	public static string LastStatusChangeDateColumn
	{
	    get{
	        return "LastStatusChangeDate";
	    }
	    
	}
	
	public static string LastStatusChangeDateColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Methodic`.`LastStatusChangeDate`";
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
	        return "`MC_DB`.`Methodic`.`IdResource`";
	    }
	    
	}
	  
	   
	public  IColumn IdFilterFunction{
	    get{
	        return GetColumn("IdFilterFunction");
	    }
	}
	
	public static string IdFilterFunctionColumn
	{
	    get{
	        return "IdFilterFunction";
	    }
	    
	}
	
	public static string IdFilterFunctionColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Methodic`.`IdFilterFunction`";
	    }
	    
	}
	  
	   
	public  IColumn IsUseIntermideateProcessing{
	    get{
	        return GetColumn("IsUseIntermideateProcessing");
	    }
	}
	
	public static string IsUseIntermideateProcessingColumn
	{
	    get{
	        return "IsUseIntermideateProcessing";
	    }
	    
	}
	
	public static string IsUseIntermideateProcessingColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Methodic`.`IsUseIntermideateProcessing`";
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
	        return "`MC_DB`.`Methodic`.`Name2`";
	    }
	    
	}
	  
	   
	public  IColumn ShortName2{
	    get{
	        return GetColumn("ShortName2");
	    }
	}
	
	public static string ShortName2Column
	{
	    get{
	        return "ShortName2";
	    }
	    
	}
	
	public static string ShortName2ColumnQualifiedName
	{
	    get{
	        return "`MC_DB`.`Methodic`.`ShortName2`";
	    }
	    
	}
	  
	
	#endregion
	
	
	
}
}
