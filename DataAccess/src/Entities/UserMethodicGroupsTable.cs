/*
 * Describes the MC_DB.UserMethodicGroups table to SubSonic as two Int64 columns, IdUser and
 * IdMethodicGroup, that together form the primary key and are both flagged as foreign keys. Each
 * column is exposed as an IColumn looked up by name and as static plain and backtick-qualified
 * name strings for building queries.
 */
using System;
using SubSonic.Schema;
using System.Data;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
    public partial class UserMethodicGroupsTable: DatabaseTable { 
    
      public UserMethodicGroupsTable(IDataProvider provider):base("UserMethodicGroups",provider){
        ClassName = "UserMethodicGroup";
		SchemaName = "MC_DB";

        // Key values are not auto-incremented and not nullable, so every insert must supply both
        // ids.
        Columns.Add(new DatabaseColumn("IdUser", this) { 
			IsPrimaryKey = true, 
			DataType = DbType.Int64, 
			IsNullable = false, 
			AutoIncrement = false, 
			IsForeignKey = true, 
			MaxLength = 0
		});

        Columns.Add(new DatabaseColumn("IdMethodicGroup", this) { 
			IsPrimaryKey = true, 
			DataType = DbType.Int64, 
			IsNullable = false, 
			AutoIncrement = false, 
			IsForeignKey = true, 
			MaxLength = 0
		});

        }
    
        public IColumn IdUser{
            get{
                return this.GetColumn("IdUser");
            }
        }

        public static string IdUserColumn{
	        get{
		        return "IdUser";
	        }
        }

        public static string IdUserColumnQualifiedName{
	        get{
		        // Must stay in step with the schema and table names set in the constructor.
		        return "`MC_DB`.`UserMethodicGroups`.`IdUser`";
	        }
        }
        public IColumn IdMethodicGroup{
            get{
                return this.GetColumn("IdMethodicGroup");
            }
        }

        public static string IdMethodicGroupColumn{
	        get{
		        return "IdMethodicGroup";
	        }
        }

        public static string IdMethodicGroupColumnQualifiedName{
	        get{
		        return "`MC_DB`.`UserMethodicGroups`.`IdMethodicGroup`";
	        }
        }
    }
}
