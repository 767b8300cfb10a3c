/*
 * Maps one row of a configurable-parameter table to an active-record object that can load, query,
 * insert, update and delete itself through a repository. Each instance builds its own database
 * object and, in Init, picks either a shared static test repository or a SubSonicRepository; the
 * static query helpers go through GetRepo to make the same choice. Property setters record changed
 * columns in dirtyColumns, but only once the object is marked loaded. Update writes only when that
 * list is non-empty, and Save sends new objects to Add and the rest to Update. Load fills the
 * object from the first row of a data reader.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using SubSonic;
using SubSonic.Extensions;
using SubSonic.Repository;
using System.Data;
using SubSonic.Schema;
using SubSonic.DataProviders;
using System.Data.Common;
using SubSonic.Query;

namespace DataAccess.Entities
{
    public class ConfigurableParameter: IBasicRecord,  IActiveRecord, INotifyPropertyChanged
    {

        #region Property Changed Notification
        /// <summary>
        /// Raised by every property setter after its backing field changes, with the property name
        /// as the argument.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Test Repo and test helpers
        /// <summary>
        /// Static, so every instance running in test mode and every static helper in test mode
        /// share this one in-memory repository.
        /// </summary>
        private static TestRepository<ConfigurableParameter> testRepo;
        public bool TestMode;

        /// <summary>
        /// Creates the test repository only when none exists yet, so calling it again keeps the
        /// items already set up.
        /// </summary>
        private static void SetTestRepo()
        {
            testRepo = testRepo ?? new TestRepository<ConfigurableParameter>(new MethodicConstructorDB());
        }

        /// <summary>
        /// Throws away the shared test repository and its items, then builds an empty one.
        /// </summary>
        public static void ResetTestRepo() {
            testRepo = null;
            SetTestRepo();
        }

        /// <summary>
        /// Replaces the repository's item list with the caller's list itself, so later changes to
        /// that list show up in test queries.
        /// </summary>
        public static void Setup(List<ConfigurableParameter> testlist)
        {
            SetTestRepo();
            testRepo._items = testlist;
        } 

        public static void Setup(ConfigurableParameter item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }

        /// <summary>
        /// Adds testItems default-constructed instances. For example, 3 adds three objects whose
        /// fields all hold default values; zero or a negative count adds nothing.
        /// </summary>
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for(int i = 0; i < testItems; i++){
                var item = new ConfigurableParameter();
                testRepo._items.Add(item);
            }
        }
        #endregion
        #region Local time repo and init

        /// <summary>
        /// Set once in Init, either to the shared test repository or to a SubSonicRepository over
        /// this instance's db.
        /// </summary>
        private IRepository<ConfigurableParameter> repo;
        private ITable tbl;
        private bool isNew;
        private bool isLoaded;
        /// <summary>
        /// Columns changed since the object was loaded or last updated; each column appears at most
        /// once.
        /// </summary>
        private List<IColumn> dirtyColumns;

        public bool IsNew()
        {
            return isNew;       
        }

        public bool IsNewProperty
        {
            get { return isNew; }
        }

        public void SetIsNew(bool state)
        {
            isNew = state;
        }

        public bool IsLoaded()
        {
            return isLoaded;
        }

        public void SetIsLoaded(bool state)
        {
            isLoaded = state;
        }

        public bool IsDirty()
        {
            // True once any setter has recorded a column; this is the same test Update uses to
            // decide whether to write.
            return dirtyColumns.Count > 0;
        }

        public List<IColumn> GetDirtyColumns()
        {
            // Returns the live list rather than a copy, so a caller who edits it changes what
            // Update sees and what it clears.
            return dirtyColumns;
        }

        readonly MethodicConstructorDB db;

        public ConfigurableParameter(string connectionString, string providerName)
        {
            // This constructor always builds the database from the arguments; unlike GetRepo, it
            // does not fall back to the default database when the string is empty.
            db= new MethodicConstructorDB(connectionString, providerName);

            Init();
        }
        
        /// <summary>
        /// Must run in every constructor before any property is set, because the setters use tbl
        /// and dirtyColumns.
        /// </summary>
        private void Init()
        {
            // Test mode is chosen only when the provider's connection string is exactly "test",
            // ignoring case.
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);

            dirtyColumns = new List<IColumn>();
            
            if (TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<ConfigurableParameter>(db);
            }
            
            // The table schema is what setters search by column name to mark columns dirty.
            tbl = repo.GetTable();
            // A fresh object counts as new, so Save on it goes to Add until a load or an Add
            // clears the flag.
            isNew = true;
        }
        
        public ConfigurableParameter()
        {
            db = new MethodicConstructorDB();
            Init();
        }
        
        public IList<IColumn> Columns
        {
            get
            {
                return tbl.Columns;
            }
        }

        /// <summary>
        /// Runs the default constructor first, so repo is ready, then lets the repository fill this
        /// instance; isLoaded keeps the bool that repo.Load returns.
        /// </summary>
        public ConfigurableParameter(Expression<Func<ConfigurableParameter, bool>> expression) : this()
        {
            isLoaded = repo.Load(this, expression);
        }
        
        #endregion
        
        #region Schema accessor
        
        /// <summary>
        /// An empty or null connection string uses the default database and ignores providerName.
        /// Otherwise both arguments are used. A database that reports TestMode gets the shared test
        /// repository.
        /// </summary>
        internal static IRepository<ConfigurableParameter> GetRepo(string connectionString, string providerName)
        {

            MethodicConstructorDB db;
            if (string.IsNullOrEmpty(connectionString))
            {
                db = new MethodicConstructorDB();

            }
            else
            {
                db = new MethodicConstructorDB(connectionString, providerName);
            }

            IRepository<ConfigurableParameter> repo;
            if (db.TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<ConfigurableParameter>(db);
            }
            return repo;
        }
        
        internal static IRepository<ConfigurableParameter> GetRepo()
        {
            return GetRepo("", "");
        }
        
        /// <summary>
        /// Takes only the first match, so several matching rows do not raise an error. The found
        /// object is marked loaded and not new, so later setter calls record dirty columns and Save
        /// takes the Update path.
        /// </summary>
        private static ConfigurableParameter SingleOrDefault(IRepository<ConfigurableParameter> repo, Expression<Func<ConfigurableParameter, bool>> expression)
        {
            var results = repo.Find(expression).FirstOrDefault();
            if (results != null)
            {
                results.SetIsLoaded(true);
                results.SetIsNew(false);
                return results;
            }
            return null;
        }
        
        public static ConfigurableParameter SingleOrDefault(Expression<Func<ConfigurableParameter, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }
        
        public static ConfigurableParameter SingleOrDefault(Expression<Func<ConfigurableParameter, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }
        
        /// <summary>
        /// Same lookup as SingleOrDefault, but when nothing matches it returns a new
        /// default-constructed instance. Nothing from the expression is copied into that instance,
        /// and it stays marked new.
        /// </summary>
        private static ConfigurableParameter SingleOrNew(IRepository<ConfigurableParameter> repo, Expression<Func<ConfigurableParameter, bool>> expression)
        {
            var results = repo.Find(expression).FirstOrDefault();
            if (results != null)
            {
                results.SetIsLoaded(true);
                results.SetIsNew(false);
                return results;
            }
            var single = new ConfigurableParameter();
            return single;
        }
        
        public static ConfigurableParameter SingleOrNew(Expression<Func<ConfigurableParameter, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }
        
        public static ConfigurableParameter SingleOrNew(Expression<Func<ConfigurableParameter, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }
        
        /// <summary>
        /// Builds the query through All and applies Any, so the check runs against whichever
        /// repository GetRepo picks.
        /// </summary>
        public static bool Exists(Expression<Func<ConfigurableParameter, bool>> expression, string connectionString, string providerName) {
            return ConfigurableParameter.All(connectionString, providerName).Any(expression);
        }
        
        public static bool Exists(Expression<Func<ConfigurableParameter, bool>> expression)
        {
            return ConfigurableParameter.All().Any(expression);
        }
        
        /// <summary>
        /// Unlike SingleOrDefault, the objects returned here are not flagged as loaded or not new.
        /// </summary>
        public static IList<ConfigurableParameter> Find(Expression<Func<ConfigurableParameter, bool>> expression) {
            var repo = GetRepo();
            return repo.Find(expression).ToList();
        }

        public static IList<ConfigurableParameter> Find(Expression<Func<ConfigurableParameter, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }
        
        /// <summary>
        /// Returns a deferred query; nothing is read until the caller enumerates it.
        /// </summary>
        public static IQueryable<ConfigurableParameter> All(string connectionString, string providerName){
            return GetRepo(connectionString, providerName).GetAll();
        }
        
        public static IQueryable<ConfigurableParameter> All()
        {
            return GetRepo().GetAll();
        }

        public static PagedList<ConfigurableParameter> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        
        public static PagedList<ConfigurableParameter> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        
        public static PagedList<ConfigurableParameter> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
        
        public static PagedList<ConfigurableParameter> GetPaged(int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        
        #endregion
        
        #region Keys
        
        public string KeyName()
        {
            return "Id";
        } 
        
        public object KeyValue()
        {
            return this.Id;
        }

        /// <summary>
        /// Null and DBNull leave Id unchanged. Any other value is converted to long and assigned by
        /// reflection through the property named by KeyName, so it passes through the Id setter and
        /// its dirty tracking.
        /// </summary>
        public void SetKeyValue(object value)
        {
            if(value!=null && value!= DBNull.Value){
                var settable = value.ChangeTypeTo<long>();
                this.GetType().GetProperty(this.KeyName()).SetValue(this,settable,null);
            }
        }      
        #endregion
        
        #region string helpers
        /// <summary>
        /// Falls back to the default object text when Name1 is null.
        /// </summary>
        public override string ToString()
        {
            if(Name1 != null) {
                return Name1.ToString();
            }
            return base.ToString();
        }
        #region Equality
		/// <summary>
		/// Two nulls, or the same reference, compare equal. Exactly one null compares unequal.
		/// Otherwise the test is left to Equals.
		/// </summary>
		public static bool operator ==(ConfigurableParameter a, ConfigurableParameter b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

			return a.Equals((object)b);
        }

		public static bool operator !=(ConfigurableParameter a, ConfigurableParameter b)
        {
            return !(a == b);
        }

		/// <summary>
		/// Compares by key only when this object is not new. For example, two loaded instances both
		/// with Id 5 are equal. A new instance falls back to reference equality. Id is a long, so
		/// KeyValue is never null here.
		/// </summary>
		public override bool Equals(object obj)
        {
            if (obj is ConfigurableParameter && this.KeyValue() != null && !this.isNew)
            {
                return this.KeyValue().Equals(((ConfigurableParameter)obj).KeyValue());
            }

            return base.Equals(obj);
        }

		/// <summary>
		/// Agrees with Equals: objects that are not new hash by Id, and new ones by reference. An
		/// object's hash changes when Add or a load clears isNew, so it should not sit in a hash
		/// set across that change.
		/// </summary>
		public override int GetHashCode()
        {
            if(!isNew && this.KeyValue() != null)
            {
                return this.KeyValue().GetHashCode();
            }else
            {
                return base.GetHashCode();
            }
        }
        #endregion


        /// <summary>
        /// Returns an empty string instead of the type name when Name1 is null.
        /// </summary>
        public string DescriptorValue()
        {
            if(Name1 != null) {
                return Name1.ToString();
            }
            return string.Empty;
        }

        public string DescriptorColumn()
        {
            return "Name1";
        }

        public static string GetKeyColumn()
        {
            return "Id";
        }

        public static string GetDescriptorColumn()
        {
            return "Name1";
        }
        
        #endregion
        
        #region Foreign Keys

        /// <summary>
        /// Cached related Methodic, filled the first time the Methodic property is read.
        /// </summary>
        Methodic methodicDbColumn;
        
        public Methodic Methodic 
        {
            get
            {
                // Reloads when nothing is cached or when IdMethodic has changed since the cache
                // was filled. For example, after IdMethodic goes from 3 to 7, the next read looks
                // up Id 7.
                if (methodicDbColumn == null || methodicDbColumn.Id != idMethodicDbColumn)
                    methodicDbColumn = Methodic.SingleOrDefault(x => x.Id == idMethodicDbColumn);
                return methodicDbColumn;
            }
            set
            {
                if(value == null)
                {
                    // Clearing the relation stores -1 in IdMethodic and empties the cache.
                    IdMethodic = -1;
                    methodicDbColumn = null;
                }
                else
                {
                    IdMethodic = value.Id;
                    methodicDbColumn = value;
                }
    
            }
        }

        /// <summary>
        /// Each read builds a new deferred query over the other entity's default repository,
        /// filtered by this object's current Id.
        /// </summary>
        public IQueryable<MatrixClauseColumnThreasholdValue> MatricesClauseColumnThreasholdValue
        {
            get
            {

            IRepository<MatrixClauseColumnThreasholdValue> repo = MatrixClauseColumnThreasholdValue.GetRepo();
            return repo.GetAll().Where(items => items.IdConfigurableParameter == idDbColumn);
            }
        }

        /// <summary>
        /// Also filtered by this object's Id, but through the IdConfParam column of SerieValue.
        /// </summary>
        public IQueryable<SerieValue> SerieValues
        {
            get
            {

            IRepository<SerieValue> repo = SerieValue.GetRepo();
            return repo.GetAll().Where(items => items.IdConfParam == idDbColumn);
            }
        }

        #endregion
        
		#region Ordinators
        #endregion
        #region Properties
        
	    
        /// <summary>
        /// Backing field for the key; the Methodic lookup and both child queries read it directly.
        /// </summary>
        long idDbColumn;
	    
	    public long Id
        {
		    get
		    {
			    return idDbColumn;
		    }
            set
            {
				// Pattern shared by every property: assigning the same value does nothing. A
				// change stores the value, adds the matching schema column to dirtyColumns once,
				// and only when the object is loaded, then raises PropertyChanged. Changes made
				// before loading are therefore not written by Update.
				if(idDbColumn != value) {
	                var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Id");
	                idDbColumn = value;
	                if(col != null) {
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							dirtyColumns.Add(col);
						}
	                }
	                this.OnPropertyChanged("Id");
				}
            }
        }
	    
        string name1DbColumn;
	    
	    public string Name1
        {
		    get
		    {
			    return name1DbColumn;
		    }
            set
            {
				// Same rule as Id; if no schema column is named Name1, the value still changes but
				// nothing is marked dirty.
				if(name1DbColumn != value) {
	                var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Name1");
	                name1DbColumn = value;
	                if(col != null) {
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							dirtyColumns.Add(col);
						}
	                }
	                this.OnPropertyChanged("Name1");
				}
            }
        }
	    
        string designationDbColumn;
	    
	    public string Designation
        {
		    get
		    {
			    return designationDbColumn;
		    }
            set
            {
				// A change made while isLoaded is false leaves dirtyColumns untouched.
				if(designationDbColumn != value) {
	                var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Designation");
	                designationDbColumn = value;
	                if(col != null) {
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							dirtyColumns.Add(col);
						}
	                }
	                this.OnPropertyChanged("Designation");
				}
            }
        }
	    
        int typeDbColumn;
	    
	    public int Type
        {
		    get
		    {
			    return typeDbColumn;
		    }
            set
            {
				// Same pattern as Id; a repeated assignment raises no event.
				if(typeDbColumn != value) {
	                var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Type");
	                typeDbColumn = value;
	                if(col != null) {
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							dirtyColumns.Add(col);
						}
	                }
	                this.OnPropertyChanged("Type");
				}
            }
        }
	    
        long idMethodicDbColumn;
	    
	    public long IdMethodic
        {
		    get
		    {
			    return idMethodicDbColumn;
		    }
            set
            {
				// Changing this key does not clear the cached Methodic; the Methodic getter
				// notices the mismatch on its next read.
				if(idMethodicDbColumn != value) {
	                var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IdMethodic");
	                idMethodicDbColumn = value;
	                if(col != null) {
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							dirtyColumns.Add(col);
						}
	                }
	                this.OnPropertyChanged("IdMethodic");
				}
            }
        }
	    
        int isSerieValueDbColumn;
	    
	    public int IsSerieValue
        {
		    get
		    {
			    return isSerieValueDbColumn;
		    }
            set
            {
				// Same pattern as Id, for the IsSerieValue column.
				if(isSerieValueDbColumn != value) {
	                var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IsSerieValue");
	                isSerieValueDbColumn = value;
	                if(col != null) {
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							dirtyColumns.Add(col);
						}
	                }
	                this.OnPropertyChanged("IsSerieValue");
				}
            }
        }
	    
        string valueDbColumn;
	    
	    public string Value
        {
		    get
		    {
			    return valueDbColumn;
		    }
            set
            {
				// Same pattern as Id, for the Value column.
				if(valueDbColumn != value) {
	                var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Value");
	                valueDbColumn = value;
	                if(col != null) {
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							dirtyColumns.Add(col);
						}
	                }
	                this.OnPropertyChanged("Value");
				}
            }
        }
	    
        string name2DbColumn;
	    
	    public string Name2
        {
		    get
		    {
			    return name2DbColumn;
		    }
            set
            {
				// Same pattern as Id, for the Name2 column.
				if(name2DbColumn != value) {
	                var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Name2");
	                name2DbColumn = value;
	                if(col != null) {
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							dirtyColumns.Add(col);
						}
	                }
	                this.OnPropertyChanged("Name2");
				}
            }
        }
        #endregion
		#region Aggregates
        #endregion
        #region Query Accessor
        
        /// <summary>
        /// In test mode, returns an empty command from the provider instead of building SQL from
        /// the object's values.
        /// </summary>
        public DbCommand GetUpdateCommand()
        {
            if (TestMode)
                return db.DataProvider.CreateCommand();

            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }
        
        /// <summary>
        /// Test mode gets an empty command; otherwise the insert is built from the current property
        /// values.
        /// </summary>
        public DbCommand GetInsertCommand()
        {
            if (TestMode)
                return db.DataProvider.CreateCommand();

            return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }
        
        /// <summary>
        /// Test mode gets an empty command; otherwise the delete query is built from this object
        /// through db.Provider.
        /// </summary>
        public DbCommand GetDeleteCommand()
        {
            if (TestMode)
                return db.DataProvider.CreateCommand();

            return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }
        #endregion
        #region Update/Insert

        public void Update()
        {
            Update(db.DataProvider);
        }

        /// <summary>
        /// Writes nothing when no column is dirty. After a write the list is cleared, so a second
        /// Update with no new changes does nothing.
        /// </summary>
        public void Update(IDataProvider provider){
            if (dirtyColumns.Count > 0)
            {
                repo.Update(this, provider);
                dirtyColumns.Clear();
            }
        }
        
        public void Add()
        {
            Add(db.DataProvider);
        }
        
        /// <summary>
        /// Stores the key returned by repo.Add through SetKeyValue. That runs before isLoaded is
        /// set, so assigning the new Id does not mark it dirty. The flags then make the next Save
        /// an update.
        /// </summary>
        public void Add(IDataProvider provider){
            this.SetKeyValue(repo.Add(this, provider));
            isNew = false;
            isLoaded = true;
        }

        public void Save()
        {
            Save(db.DataProvider);
        }

        /// <summary>
        /// isNew decides the path: true goes to Add and false to Update, so a loaded object with no
        /// changes writes nothing.
        /// </summary>
        public void Save(IDataProvider provider)
        {
            if (isNew)
            {
                Add(provider);
            }
            else
            {
                Update(provider);
            }
        }

        /// <summary>
        /// Deletes by the current key value and returns the count that repo.Delete reports.
        /// </summary>
        public int Delete(IDataProvider provider)
        {
            var result = repo.Delete(this.KeyValue());
            return result;
        }

        public void Delete()
        {
            this.Delete(db.DataProvider);
        }

        /// <summary>
        /// Deletes every row matching the expression through the default repository.
        /// </summary>
        public static int Delete(Expression<Func<ConfigurableParameter, bool>> expression) {
            var repo = GetRepo();
            return repo.DeleteMany(expression);
        }
        #endregion

#region Custom Load

        
        public void Load(IDataReader rdr) {
            Load(rdr, true);
        }

        /// <summary>
        /// Reads only the first row, and any further rows are ignored. An empty reader leaves
        /// isLoaded false and does not change isNew. By default the reader is disposed afterwards.
        /// </summary>
        public void Load(IDataReader rdr, bool closeReader)
        {
            if (rdr.Read())
            {
                try
                {
                    // Values are copied while isLoaded is still false, so these assignments add
                    // nothing to dirtyColumns.
                    rdr.Load(this);
                    isNew = false;
                    isLoaded = true;
                }
                catch
                {
                    // A failed copy leaves the object marked not loaded, and the exception is
                    // rethrown. The reader is not disposed on this path.
                    isLoaded = false;
                    throw;
                }
            } else {
                isLoaded = false;
            }
            if(closeReader)
                rdr.Dispose();
        }

#endregion	
	}
}
