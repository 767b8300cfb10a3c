/*
 * Describes the MC_DB.User table to SubSonic, with rows mapped to class name User. The constructor
 * registers eight columns with their type, nullability, key flags and length, and each column then
 * gets three accessors: an IColumn fetched by name through GetColumn, a static plain column name,
 * and a static schema-qualified, backtick-quoted name for building queries. The accessor strings
 * repeat the names given to DatabaseColumn, so renaming a column means changing all three places.
 */
using System;
using SubSonic.Schema;
using System.Data;
using SubSonic.DataProviders;

namespace DataAccess.Entities{
    public partial class UserTable: DatabaseTable { 
    
      public UserTable(IDataProvider provider):base("User",provider){
        ClassName = "User";
		SchemaName = "MC_DB";

        // Id is the primary key and auto-incremented, so inserts leave its value to the database;
        // it is also flagged as a foreign key.
        Columns.Add(new DatabaseColumn("Id", this) { 
			IsPrimaryKey = true, 
			DataType = DbType.Int64, 
			IsNullable = false, 
			AutoIncrement = true, 
			IsForeignKey = true, 
			MaxLength = 0
		});

        // Name, Surname and Initial are optional text of up to 255 characters.
        Columns.Add(new DatabaseColumn("Name", this) { 
			IsPrimaryKey = false, 
			DataType = DbType.AnsiString, 
			IsNullable = true, 
			AutoIncrement = false, 
			IsForeignKey = false, 
			MaxLength = 255
		});

        Columns.Add(new DatabaseColumn("Surname", this) { 
			IsPrimaryKey = false, 
			DataType = DbType.AnsiString, 
			IsNullable = true, 
			AutoIncrement = false, 
			IsForeignKey = false, 
			MaxLength = 255
		});

        Columns.Add(new DatabaseColumn("Initial", this) { 
			IsPrimaryKey = false, 
			DataType = DbType.AnsiString, 
			IsNullable = true, 
			AutoIncrement = false, 
			IsForeignKey = false, 
			MaxLength = 255
		});

        // Login and Password are required, unlike the name parts, and share the 255-character
        // limit.
        Columns.Add(new DatabaseColumn("Login", this) { 
			IsPrimaryKey = false, 
			DataType = DbType.AnsiString, 
			IsNullable = false, 
			AutoIncrement = false, 
			IsForeignKey = false, 
			MaxLength = 255
		});

        Columns.Add(new DatabaseColumn("Password", this) { 
			IsPrimaryKey = false, 
			DataType = DbType.AnsiString, 
			IsNullable = false, 
			AutoIncrement = false, 
			IsForeignKey = false, 
			MaxLength = 255
		});

        // Rights and UserSystem are required text columns whose MaxLength is 0, as on the Int64
        // Id, rather than 255.
        Columns.Add(new DatabaseColumn("Rights", this) { 
			IsPrimaryKey = false, 
			DataType = DbType.AnsiString, 
			IsNullable = false, 
			AutoIncrement = false, 
			IsForeignKey = false, 
			MaxLength = 0
		});

        Columns.Add(new DatabaseColumn("UserSystem", this) { 
			IsPrimaryKey = false, 
			DataType = DbType.AnsiString, 
			IsNullable = false, 
			AutoIncrement = false, 
			IsForeignKey = false, 
			MaxLength = 0
		});

        }
    
        /// <summary>
        /// Each instance accessor resolves its column through GetColumn by the same string used in
        /// the constructor, so the two strings must match exactly.
        /// </summary>
        public IColumn Id{
            get{
                return this.GetColumn("Id");
            }
        }

        /// <summary>
        /// The static names need no table instance, so query code can refer to the column without a
        /// provider.
        /// </summary>
        public static string IdColumn{
	        get{
		        return "Id";
	        }
        }

        /// <summary>
        /// Qualified names also carry schema and table, which keeps a column unambiguous where
        /// joined tables share column names such as Id.
        /// </summary>
        public static string IdColumnQualifiedName{
	        get{
		        return "`MC_DB`.`User`.`Id`";
	        }
        }
        /// <summary>
        /// From here on each column repeats the same three-accessor pattern as Id.
        /// </summary>
        public IColumn Name{
            get{
                return this.GetColumn("Name");
            }
        }

        public static string NameColumn{
	        get{
		        return "Name";
	        }
        }

        public static string NameColumnQualifiedName{
	        get{
		        return "`MC_DB`.`User`.`Name`";
	        }
        }
        public IColumn Surname{
            get{
                return this.GetColumn("Surname");
            }
        }

        public static string SurnameColumn{
	        get{
		        return "Surname";
	        }
        }

        public static string SurnameColumnQualifiedName{
	        get{
		        return "`MC_DB`.`User`.`Surname`";
	        }
        }
        public IColumn Initial{
            get{
                return this.GetColumn("Initial");
            }
        }

        public static string InitialColumn{
	        get{
		        return "Initial";
	        }
        }

        public static string InitialColumnQualifiedName{
	        get{
		        return "`MC_DB`.`User`.`Initial`";
	        }
        }
        public IColumn Login{
            get{
                return this.GetColumn("Login");
            }
        }

        public static string LoginColumn{
	        get{
		        return "Login";
	        }
        }

        public static string LoginColumnQualifiedName{
	        get{
		        return "`MC_DB`.`User`.`Login`";
	        }
        }
        public IColumn Password{
            get{
                return this.GetColumn("Password");
            }
        }

        public static string PasswordColumn{
	        get{
		        return "Password";
	        }
        }

        public static string PasswordColumnQualifiedName{
	        get{
		        return "`MC_DB`.`User`.`Password`";
	        }
        }
        public IColumn Rights{
            get{
                return this.GetColumn("Rights");
            }
        }

        public static string RightsColumn{
	        get{
		        return "Rights";
	        }
        }

        public static string RightsColumnQualifiedName{
	        get{
		        return "`MC_DB`.`User`.`Rights`";
	        }
        }
        public IColumn UserSystem{
            get{
                return this.GetColumn("UserSystem");
            }
        }

        public static string UserSystemColumn{
	        get{
		        return "UserSystem";
	        }
        }

        /// <summary>
        /// Like the others, this qualified name hard-codes the MC_DB schema rather than reading
        /// SchemaName, so changing the schema in the constructor leaves it stale.
        /// </summary>
        public static string UserSystemColumnQualifiedName{
	        get{
		        return "`MC_DB`.`User`.`UserSystem`";
	        }
        }
    }
}
