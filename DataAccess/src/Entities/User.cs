/*
 * Maps the User table to an active-record object that can query, load, insert, update and delete
 * its own row through a SubSonic repository. The static query methods all get a repository from
 * GetRepo. GetRepo returns either a shared static test repository or a new SubSonicRepository for
 * the requested database. Each instance picks its repository in Init when it is constructed. Once
 * an instance is marked loaded, its property setters record changed columns in dirtyColumns. Save
 * uses isNew to choose between Add and Update, and Update writes only when some column is dirty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Linq.Expressions;
using System.Xml.Serialization;
using SubSonic.Schema;
using System.Data.Common;
using SubSonic.DataProviders;
using SubSonic.Query;
using SubSonic.Extensions;
using SubSonic.Repository;

namespace DataAccess.Entities{
    /// <summary>
    /// Active record for the User table.
    /// </summary>
    public class User : IBasicNamedRecord, INotifyPropertyChanged, IActiveRecord
    {
        /// <summary>
        /// Shared by every test-mode instance and every static query in test mode. SetTestRepo
        /// creates it lazily, so items added through Setup stay visible to later queries until
        /// ResetTestRepo replaces it.
        /// </summary>
        private static TestRepository<User> testRepo;
        /// <summary>
        /// Init sets this to true when the connection string equals "test", ignoring case. When
        /// true, the instance uses testRepo, and the Get*Command methods return bare provider
        /// commands.
        /// </summary>
        public bool TestMode = false;
        /// <summary>
        /// Chosen once in Init. Update, Add, the instance Delete and the expression constructor all
        /// go through this repository rather than calling GetRepo again.
        /// </summary>
        private IRepository<User> repo;
        /// <summary>
        /// Schema taken from repo.GetTable in Init. Every property setter searches its Columns by
        /// name to find the column to mark dirty, so setters need Init to have run first.
        /// </summary>
        private ITable tbl;
        /// <summary>
        /// Init sets this to true. It becomes false after Add, after a successful Load, or when
        /// SingleOrDefault or SingleOrNew finds a row. Save branches on it, and Equals and
        /// GetHashCode compare by key only when it is false.
        /// </summary>
        private bool isNew;
        /// <summary>
        /// Gates dirty tracking: while it is false, setters change values without recording
        /// columns. Add, Load, the expression constructor, SingleOrDefault and SingleOrNew set it.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Holds distinct columns changed since the object was marked loaded. A column is added at
        /// most once, because each setter checks Any before calling Add.
        /// </summary>
        private List<IColumn> dirtyColumns;
        /// <summary>
        /// Connection and provider wrapper built by the constructor. Its DataProvider is the
        /// default provider for Update, Add, Save and Delete.
        /// </summary>
        private readonly MethodicConstructorDB db;

        /// <summary>
        /// Backing fields for the eight column properties. Apart from UserMethodicGroups reading
        /// idDbColumn, only the property getters and setters touch them in this class.
        /// </summary>
        private long idDbColumn;
        private string nameDbColumn;
        private string surnameDbColumn;
        private string initialDbColumn;
        private string loginDbColumn;
        private string passwordDbColumn;
        private int rightsDbColumn;
        private int userSystemDbColumn;
        
        #region Event Handler Stuff
        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raises the <see cref="E:PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The null check lets a setter raise the event safely when nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Keeps an existing test repository, so repeated Setup calls add to the same item list.
        /// The repository is built on a default-constructed MethodicConstructorDB.
        /// </summary>
        private static void SetTestRepo()
        {
            testRepo = testRepo ?? new TestRepository<User>(new DataAccess.Entities.MethodicConstructorDB());
        }

        /// <summary>
        /// Nulling the field first is what forces a fresh repository, because the ?? in SetTestRepo
        /// would otherwise keep the old one.
        /// </summary>
        public static void ResetTestRepo()
        {
            testRepo = null;
            SetTestRepo();
        }

        /// <summary>
        /// Assigns the caller's list as the item list. Because this is a reference assignment,
        /// later changes the caller makes to testlist are seen by test-mode queries.
        /// </summary>
        public static void Setup(List<User> testlist)
        {
            SetTestRepo();
            testRepo._items = testlist;
        }

        /// <summary>
        /// Appends one item to whatever the shared test repository already holds.
        /// </summary>
        public static void Setup(User item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }

        /// <summary>
        /// Adds testItems default-constructed users, so zero or a negative count adds none. Each
        /// new User() runs Init, which builds its own default database wrapper.
        /// </summary>
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for (int i = 0; i < testItems; i++)
            {
                User obj = new User();
                testRepo._items.Add(obj);
            }
        }

        #endregion

        #region ' Exists overloads '
        
        /// <summary>
        /// Determines whether the specified expression exists.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>
        ///     <c>true</c> if the specified expression exists; otherwise, <c>false</c>.
        /// </returns>
        public static bool Exists(Expression<Func<User, bool>> expression, string connectionString, string providerName)
        {
            // All returns an unexecuted query, so the expression is handed to the query provider
            // as part of the Any call.
            return User.All(connectionString, providerName).Any(expression);
        }
        /// <summary>
        /// Determines whether the specified expression exists.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>
        ///     <c>true</c> if the specified expression exists; otherwise, <c>false</c>.
        /// </returns>
        public static bool Exists(Expression<Func<User, bool>> expression)
        {
            // Same check as the overload above, but on the default connection because All() passes
            // empty strings to GetRepo.
            return User.All().Any(expression);
        }
        
        #endregion

        #region ' Find overloads '
        /// <summary>
        /// Finds the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public static IList<User> Find(Expression<Func<User, bool>> expression)
        {
            // ToList runs the query immediately, so the caller gets a materialised list rather
            // than a deferred query.
            IRepository<User> repo = User.GetRepo();
            return repo.Find(expression).ToList();
        }
        /// <summary>
        /// Finds the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public static IList<User> Find(Expression<Func<User, bool>> expression, string connectionString, string providerName)
        {
            IRepository<User> repo = User.GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }
        #endregion

        #region ' GetAll / GetPaged overloads '
        /// <summary>
        /// Alls this instance.
        /// </summary>
        /// <returns></returns>
        public static IQueryable<User> All(string connectionString, string providerName)
        {
            // The query is returned unexecuted. Filters or ordering a caller adds are composed
            // into it before it runs.
            return User.GetRepo(connectionString, providerName).GetAll();
        }
        /// <summary>
        /// Alls this instance.
        /// </summary>
        /// <returns></returns>
        public static IQueryable<User> All()
        {
            return User.GetRepo().GetAll();
        }
        /// <summary>
        /// Gets the paged.
        /// </summary>
        /// <param name="sortBy">The sort by.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        public static PagedList<User> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            // sortBy, pageIndex and pageSize go straight to the repository's GetPaged without any
            // checking here.
            return User.GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        /// <summary>
        /// Gets the paged.
        /// </summary>
        /// <param name="sortBy">The sort by.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        public static PagedList<User> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return User.GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        /// <summary>
        /// Gets the paged.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        public static PagedList<User> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return User.GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
        /// <summary>
        /// Gets the paged.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        public static PagedList<User> GetPaged(int pageIndex, int pageSize)
        {
            return User.GetRepo().GetPaged(pageIndex, pageSize);
        }
        #endregion
        #region Props
  
        /// <summary>
        /// Every column setter follows this pattern. An unchanged value returns silently. Otherwise
        /// the setter looks up the column, assigns the field, records the column if loaded and not
        /// yet listed, then raises PropertyChanged. For example, on a loaded user, setting Id from
        /// 3 to 4 adds the Id column once, and setting it to 5 afterwards adds nothing more.
        /// </summary>
        public long Id 
	    {
		    get
		    {
			    return idDbColumn;
		    }
            set
		    {
			    if (idDbColumn != value)
                 {
                    // Enumerable.SingleOrDefault throws if the table schema lists two columns with
                    // the same name. It yields null if there is none, in which case only the value
                    // and the event change.
                    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Id");
                    idDbColumn = value;
                    if (col != null)
                    {
                        //if we're loading from the database or this is a new object, we don't need to
                        //mark the column as dirty
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    this.OnPropertyChanged("Id");
                    
                    
                }
		    }
	    }
	      
        /// <summary>
        /// ToString and DescriptorValue both read this value. The != comparison is string equality,
        /// so setting an equal string from another source does not mark the column dirty.
        /// </summary>
        public string Name 
	    {
		    get
		    {
			    return nameDbColumn;
		    }
            set
		    {
			    if (nameDbColumn != value)
                 {
                    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Name");
                    nameDbColumn = value;
                    if (col != null)
                    {
                        //if we're loading from the database or this is a new object, we don't need to
                        //mark the column as dirty
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    this.OnPropertyChanged("Name");
                    
                    
                }
		    }
	    }
	      
        public string Surname 
	    {
		    get
		    {
			    return surnameDbColumn;
		    }
            set
		    {
			    if (surnameDbColumn != value)
                 {
                    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Surname");
                    surnameDbColumn = value;
                    if (col != null)
                    {
                        //if we're loading from the database or this is a new object, we don't need to
                        //mark the column as dirty
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    this.OnPropertyChanged("Surname");
                    
                    
                }
		    }
	    }
	      
        /// <summary>
        /// Same change tracking as Id. A null value and an empty string count as different, so
        /// switching between them marks the column dirty.
        /// </summary>
        public string Initial 
	    {
		    get
		    {
			    return initialDbColumn;
		    }
            set
		    {
			    if (initialDbColumn != value)
                 {
                    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Initial");
                    initialDbColumn = value;
                    if (col != null)
                    {
                        //if we're loading from the database or this is a new object, we don't need to
                        //mark the column as dirty
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    this.OnPropertyChanged("Initial");
                    
                    
                }
		    }
	    }
	      
        public string Login 
	    {
		    get
		    {
			    return loginDbColumn;
		    }
            set
		    {
			    if (loginDbColumn != value)
                 {
                    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Login");
                    loginDbColumn = value;
                    if (col != null)
                    {
                        //if we're loading from the database or this is a new object, we don't need to
                        //mark the column as dirty
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    this.OnPropertyChanged("Login");
                    
                    
                }
		    }
	    }
	      
        /// <summary>
        /// Same change tracking as Id. The value is held and compared as the plain string it was
        /// given.
        /// </summary>
        public string Password 
	    {
		    get
		    {
			    return passwordDbColumn;
		    }
            set
		    {
			    if (passwordDbColumn != value)
                 {
                    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Password");
                    passwordDbColumn = value;
                    if (col != null)
                    {
                        //if we're loading from the database or this is a new object, we don't need to
                        //mark the column as dirty
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    this.OnPropertyChanged("Password");
                    
                    
                }
		    }
	    }
	      
        /// <summary>
        /// Same change tracking as Id. The int comparison means that assigning the current value
        /// again neither dirties the column nor raises the event.
        /// </summary>
        public int Rights 
	    {
		    get
		    {
			    return rightsDbColumn;
		    }
            set
		    {
			    if (rightsDbColumn != value)
                 {
                    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Rights");
                    rightsDbColumn = value;
                    if (col != null)
                    {
                        //if we're loading from the database or this is a new object, we don't need to
                        //mark the column as dirty
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    this.OnPropertyChanged("Rights");
                    
                    
                }
		    }
	    }
	      
        public int UserSystem 
	    {
		    get
		    {
			    return userSystemDbColumn;
		    }
            set
		    {
			    if (userSystemDbColumn != value)
                 {
                    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "UserSystem");
                    userSystemDbColumn = value;
                    if (col != null)
                    {
                        //if we're loading from the database or this is a new object, we don't need to
                        //mark the column as dirty
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    this.OnPropertyChanged("UserSystem");
                    
                    
                }
		    }
	    }

        #endregion
        
       #region ' System Props '

        public bool IsNew()
        {
            return this.isNew;
        }
        /// <summary>
        /// Reads the same flag as IsNew(), exposed as a property.
        /// </summary>
        public bool IsNewProperty
        {
            get
            {
                return this.isNew;
            }
        }
        /// <summary>
        /// The lookup methods call this to mark fetched rows as existing. Changing it changes
        /// whether Save calls Add or Update.
        /// </summary>
        public void SetIsNew(bool state)
        {
            this.isNew = state;
        }
        public bool IsLoaded()
        {
            return this.isLoaded;
        }
        public void SetIsLoaded(bool state)
        {
            this.isLoaded = state;
        }
        /// <summary>
        /// True as soon as any column has been recorded by a setter.
        /// </summary>
        public bool IsDirty()
        {
            return this.dirtyColumns.Count > 0;
        }
        /// <summary>
        /// Returns the live list rather than a copy. A caller that changes it changes whether
        /// Update writes.
        /// </summary>
        public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }
        #endregion
        
        #region ' Foreign Keys '
        
        /// <summary>
        /// Builds a new query on each access through UserMethodicGroup's default repository. It
        /// filters on this user's current Id.
        /// </summary>
        public IQueryable<UserMethodicGroup> UserMethodicGroups
        {
            get
            {
                IRepository<UserMethodicGroup> repo = UserMethodicGroup.GetRepo();
                return repo.GetAll().Where(items => items.IdUser == this.idDbColumn);
            }
        }
        #endregion

        #region ' Constructors '
        
        /// <summary>
        /// Builds the database wrapper from the given connection before Init, because Init reads
        /// its connection string to decide on test mode.
        /// </summary>
        public User(string connectionString, string providerName)
        {
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }

        /// <summary>
        /// The order matters here. TestMode must be known before the repository is chosen, and tbl
        /// needs the repository. For example, a connection string of "TEST" selects the shared test
        /// repository.
        /// </summary>
        private void Init()
        {
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            if (TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<User>(db);
            }
            // Both repository kinds supply the schema. Setters depend on it being non-null.
            tbl = repo.GetTable();
            isNew = true;
        }

        /// <summary>
        /// Uses the default database wrapper; everything else is the same as the connection-string
        /// constructor.
        /// </summary>
        public User()
        {
            db = new MethodicConstructorDB();
            Init();
        }

        /// <summary>
        /// Exposes the schema columns that the setters search.
        /// </summary>
        public IList<IColumn> Columns
        {
            get { return tbl.Columns; }
        }

        /// <summary>
        /// Loads the first match through the instance repository and stores whether a row was found
        /// in isLoaded. isNew keeps the true value set by Init.
        /// </summary>
        public User(Expression<Func<User, bool>> expression) : this()
        {
            isLoaded = repo.Load(this, expression);
        }
        #endregion

        #region ' Query Accessors '

        /// <summary>
        /// A null or empty connection string falls back to the default database wrapper, and
        /// providerName is then ignored. Outside test mode, each call builds a new wrapper and
        /// repository.
        /// </summary>
        internal static IRepository<User> GetRepo(string connectionString, string providerName)
        {
            MethodicConstructorDB db;
            if (String.IsNullOrEmpty(connectionString))
            {
                db = new MethodicConstructorDB();
            }
            else
            {
                db = new MethodicConstructorDB(connectionString, providerName);
            }

            IRepository<User> repo;
            if (db.TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<User>(db);
            }
            return repo;
        }

        internal static IRepository<User> GetRepo()
        {
            // Passing empty strings selects the default database wrapper through the IsNullOrEmpty
            // branch above.
            return GetRepo("", "");
        }

        /// <summary>
        /// Takes the first match, so several matching rows return one user instead of throwing. The
        /// match is marked loaded and not new, so later setters track changes and Save updates
        /// rather than inserts.
        /// </summary>
        private static User SingleOrDefault(IRepository<User> repo, Expression<Func<User, bool>> expression)
        {
            var results = repo.Find(expression);
            var result = results.FirstOrDefault();
            if (result != null)
            {
                result.SetIsLoaded(true);
                result.SetIsNew(false); 
                return result;
            }
            return null;
        }


        public static User SingleOrDefault(Expression<Func<User, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }

        public static User SingleOrDefault(Expression<Func<User, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }


        /// <summary>
        /// With no match, this returns a fresh default-connection user. None of its fields are
        /// filled from the expression, and it stays new so Save inserts it.
        /// </summary>
        private static User SingleOrNew(IRepository<User> repo, Expression<Func<User, bool>> expression)
        {
            var results = repo.Find(expression);
            var result = results.FirstOrDefault();
            if (result != null)
            {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            result = new User();
            return result;
        }

        public static User SingleOrNew(Expression<Func<User, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }

        public static User SingleOrNew(Expression<Func<User, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }

        #endregion

        #region ' Key-based Accessors '
        /// <summary>
        /// SetKeyValue uses this name to find the key property by reflection.
        /// </summary>
        public string KeyName()
        {
            return "Id";
        }

        public object KeyValue()
        {
            return this.Id;
        }

        /// <summary>
        /// Null and DBNull inputs leave the key as it is. Other values are converted to long, so an
        /// inserted key returned as the int 42 becomes 42L. The value is then set through the Id
        /// property, so the setter's tracking and event apply.
        /// </summary>
        public void SetKeyValue(object value)
        {
            if (value != null && value != DBNull.Value)
            {
                var convertedValue =  value.ChangeTypeTo<long>();
                this.GetType().GetProperty(this.KeyName()).SetValue(this, convertedValue, null);
            }
        }
        #endregion
        #region ' ToString Overrides '
        /// <summary>
        /// Falls back to object's ToString, which returns the type's full name when Name is null.
        /// </summary>
        public override string ToString()
        {
            if(this.Name!=null)
            {
                return this.Name.ToString();
            }
            return base.ToString();
        }
        #endregion

        #region ' Operator overrides '
        /// <summary>
        /// The object casts avoid recursing into this operator. Two null references are equal by
        /// the ReferenceEquals check; one null makes the result false.
        /// </summary>
        public static bool operator ==(User a, User b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(User a, User b)
        {
            return !(a == b);
        }

        #endregion

        #region ' Equals and GetHashCode overrides '
        /// <summary>
        /// Users that are not new compare by boxed long key, so two loaded users with Id 5 are
        /// equal. A new user falls back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is User && this.KeyValue() != null && !isNew)
            {
                return this.KeyValue().Equals(((User)obj).KeyValue());
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Mirrors Equals. The hash switches from reference-based to key-based when isNew becomes
        /// false.
        /// </summary>
        public override int GetHashCode()
        {
            if (!isNew && this.KeyValue() != null)
            {
                return this.KeyValue().GetHashCode();
            }
            return base.GetHashCode();
        }
        #endregion
        # region ' Descriptor '
        /// <summary>
        /// Returns an empty string rather than a type name when Name is null, unlike ToString.
        /// </summary>
        public string DescriptorValue()
        {
            if(this.Name!=null)
            {
                return this.Name.ToString();
            }
            return String.Empty;
        }

        public string DescriptorColumn()
        {
            return "Name";
        }
        /// <summary>
        /// Static forms of KeyName and DescriptorColumn that do not need an instance.
        /// </summary>
        public static string GetKeyColumn()
        {
            return "Id";
        }
        public static string GetDescriptorColumn()
        {
            return "Name";
        }
        #endregion

        #region ' Update/Insert methods '
		
		/// <summary>
		/// In test mode this returns an empty command from the provider. Otherwise it builds an
		/// update query for db.Provider and converts it to a DbCommand.
		/// </summary>
		public DbCommand GetUpdateCommand()
        {
            if (this.TestMode)
                return this.db.DataProvider.CreateCommand();
            else
                return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }

	    public DbCommand GetInsertCommand()
        {
            if (this.TestMode)
                return this.db.DataProvider.CreateCommand();
            else
                return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }

        public DbCommand GetDeleteCommand()
        {
            if (this.TestMode)
                return this.db.DataProvider.CreateCommand();
            else
                return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }

		public void Update()
		{
			Update(this.db.DataProvider);
		}
		/// <summary>
		/// With no dirty columns this does nothing. A loaded object with no changes therefore never
		/// reaches the repository.
		/// </summary>
		public void Update(IDataProvider provider)
		{
			if(this.dirtyColumns.Count > 0)
                this.repo.Update(this, provider);
		}
		public void Add()
		{
			Add(this.db.DataProvider);
		}
		/// <summary>
		/// The repository's return value is stored as the key. Because isLoaded is still false for
		/// a new object at that moment, setting Id here does not mark it dirty.
		/// </summary>
		public void Add(IDataProvider provider)
		{
            this.SetKeyValue(this.repo.Add(this, provider));
            this.isNew = false;
            this.isLoaded = true;
		}
		public void Save()
		{
			Save(this.db.DataProvider);
		}
		/// <summary>
		/// isNew decides the path. A user returned by SingleOrDefault is updated, while one built
		/// by new User() is inserted.
		/// </summary>
		public void Save(IDataProvider provider)
		{
			if(this.isNew)
			{
				this.Add(provider);
			}
			else
			{
                this.Update(provider);
			}
		}
		#endregion
		
		#region ' Delete Methods '
		/// <summary>
		/// Deletes by this object's key through the instance repository and returns the
		/// repository's result.
		/// </summary>
		public int Delete(IDataProvider provider)
		{
			int result = this.repo.Delete(this.KeyValue());
			return result;
		}
		public void Delete()
		{
			this.Delete(this.db.DataProvider);
		}

        /// <summary>
        /// Runs DeleteMany on the default-connection repository and returns its result.
        /// </summary>
        public static int Delete(Expression<Func<User, bool>> expression)
        {
            var repo = User.GetRepo();
            return repo.DeleteMany(expression);
        }
        #endregion
    
        #region ' Load from IDataReader '

        /// <summary>
        /// Closes the reader after reading by default.
        /// </summary>
        public void Load(IDataReader rdr)
        {
            Load(rdr, true);
        }

        /// <summary>
        /// Reads only the first row. A failure during loading sets isLoaded to false and rethrows
        /// with the original stack, which skips disposing the reader. When no row is found,
        /// isLoaded becomes false and isNew is left unchanged.
        /// </summary>
        public void Load(IDataReader rdr, bool closeReader)
        {
            if (rdr.Read())
            {
                try
                {
                    rdr.Load(this);
                    this.isNew = false;
                    this.isLoaded = true;
                }
                catch
                {
                    this.isLoaded = false;
                    throw;
                }
            }
            else
            {
                //No rows loaded
                this.isLoaded = false;
            }

            if (closeReader)
                rdr.Dispose();
        }
        #endregion
    }
}
