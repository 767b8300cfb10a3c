/*
 * Maps one series-value row (Id, IdSerie, IdConfParam, Value) to an active-record object that can
 * load, insert, update and delete itself. Static query methods build a fresh repository on each
 * call from a connection string, or from the default database when none is given. Instances keep
 * their own repository and table metadata, both set by Init. Property setters record changed
 * columns only after the record counts as loaded, and Update skips the repository when nothing is
 * recorded. In test mode a single static in-memory repository stands in for the database and is
 * shared by all instances and static calls.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using SubSonic.Extensions;
using SubSonic.Repository;
using SubSonic.Schema;
using System.Collections.Generic;
using SubSonic.DataProviders;
using System.Linq.Expressions;

namespace DataAccess.Entities{
	public class SerieValue : IBasicRecord, IActiveRecord, INotifyPropertyChanged
    {
        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot cause a NullReferenceException.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #region // Test Mode Support

        /// <summary>
        /// Static, so every test-mode instance and every test-mode GetRepo call read and write the
        /// same item list.
        /// </summary>
        static TestRepository<SerieValue> testRepo;
		public bool TestMode = false;
        /// <summary>
        /// Creates the repository only when none exists; ResetTestRepo clears it first so that a
        /// new, empty one is built.
        /// </summary>
        static void SetTestRepo() { testRepo = testRepo ?? new TestRepository<SerieValue>(new MethodicConstructorDB()); }
        public static void ResetTestRepo() { testRepo = null; SetTestRepo(); }
        /// <summary>
        /// Replaces the item list with the caller's list object, so later Setup(item) calls append
        /// to that same list.
        /// </summary>
        public static void Setup(List<SerieValue> testlist) { SetTestRepo(); testRepo._items = testlist; }
        public static void Setup(SerieValue item) { SetTestRepo(); testRepo._items.Add(item); }
        /// <summary>
        /// Adds testItems default-constructed records; zero or a negative count adds nothing.
        /// </summary>
        public static void Setup(int testItems) { SetTestRepo();for (int i = 0; i < testItems; i++)
        {
            SerieValue item = new SerieValue();
            testRepo._items.Add(item);
        } }

        #endregion
		#region // Metadata Interface Methods

        public bool IsNew() { return isNew; }
        public bool IsNewProperty { get { return isNew; } }

        public void SetIsNew(bool state) { isNew = state; }
        public bool IsLoaded() { return isLoaded; }

        public void SetIsLoaded(bool state) { isLoaded = state; }

        public bool IsDirty() { return dirtyColumns.Count > 0; }
        public List<IColumn> GetDirtyColumns() { return dirtyColumns; }

        IRepository<SerieValue> repo;
		ITable tbl;
		
		bool isNew = true;
		bool isLoaded = false;
		/// <summary>
		/// Filled by the property setters, with each column at most once, and only while isLoaded
		/// is true; values assigned to a new record before Add are not recorded.
		/// </summary>
		List<IColumn> dirtyColumns;
		readonly MethodicConstructorDB db;


        // Constructors
		public SerieValue(string connectionString, string providerName)
		{
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
		}
		
		void Init()
        {
            // Case-insensitive, so a connection string of "TEST" also selects the in-memory
            // repository.
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            if (TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<SerieValue>(db);
            }
            // tbl must be set before any property setter runs, because each setter looks up its
            // column metadata here.
            tbl = repo.GetTable();
			isNew = true;
		}

        public SerieValue()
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
		/// Chains to the parameterless constructor so repo and tbl exist before loading; isLoaded
		/// reports whether the repository found a match, and isNew is left as Init set it.
		/// </summary>
		public SerieValue(Expression<Func<SerieValue, bool>> expression) : this()
        {
            isLoaded = repo.Load(this, expression);
        }

        #endregion

		
        #region // Querying

        /// <summary>
        /// A null or empty connection string selects the default database, and providerName is then
        /// ignored.
        /// </summary>
        internal static IRepository<SerieValue> GetRepo(string connectionString, string providerName)
		{
            MethodicConstructorDB _db;
            IRepository<SerieValue> _repo;
            if (string.IsNullOrEmpty(connectionString))
            {
                _db = new MethodicConstructorDB();
            }
            else
            {
                _db = new MethodicConstructorDB(connectionString, providerName);
            }
            if (_db.TestMode)
            {
                SetTestRepo();
                _repo = testRepo;
            }
            else
            {
               _repo = new SubSonicRepository<SerieValue>(_db);
            }
            return _repo;
		}
        internal static IRepository<SerieValue> GetRepo()
        {
            return GetRepo("", "");
        }

        /// <summary>
        /// A found record is marked loaded and not new, so later setters record dirty columns and
        /// Save updates it instead of inserting it.
        /// </summary>
        static SerieValue SingleOrDefault(IRepository<SerieValue> repo, Expression<Func<SerieValue, bool>> expression)
        {
            var result = repo.Find(expression).FirstOrDefault();
            if (result != null)
            {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            return null;
        }
		public static SerieValue SingleOrDefault(Expression<Func<SerieValue, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }
        public static SerieValue SingleOrDefault(Expression<Func<SerieValue, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
			 return SingleOrDefault(repo, expression);
        }
        /// <summary>
        /// When nothing matches, the fresh record comes from the parameterless constructor and so
        /// uses the default database, even in the overload that takes a connection string; isNew is
        /// true, so Save inserts it.
        /// </summary>
        static SerieValue SingleOrNew(IRepository<SerieValue> repo, Expression<Func<SerieValue, bool>> expression)
        {
            var result = repo.Find(expression).FirstOrDefault();
            if (result != null)
            {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            var single = new SerieValue();
            return single;
        }
        public static SerieValue SingleOrNew(Expression<Func<SerieValue, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }
        public static SerieValue SingleOrNew(Expression<Func<SerieValue, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString,providerName);
			return SingleOrNew(repo, expression);
        }
        /// <summary>
        /// Applies the predicate with Any to the queryable returned by All.
        /// </summary>
        public static bool Exists(Expression<Func<SerieValue, bool>> expression, string connectionString, string providerName) { return SerieValue.All(connectionString, providerName).Any(expression); }
        public static bool Exists(Expression<Func<SerieValue, bool>> expression) { return SerieValue.All().Any(expression); }

		public static IList<SerieValue> Find(Expression<Func<SerieValue, bool>> expression)
        {
            var repo = GetRepo();
            return repo.Find(expression).ToList();
        }
        public static IList<SerieValue> Find(Expression<Func<SerieValue, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }
        public static IQueryable<SerieValue> All(string connectionString, string providerName) { return GetRepo(connectionString, providerName).GetAll(); }
        public static IQueryable<SerieValue> All() { return GetRepo().GetAll(); }

		/// <summary>
		/// Passes sorting and paging straight to the repository built for the given connection.
		/// </summary>
		public static PagedList<SerieValue> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
			return GetRepo(connectionString,providerName).GetPaged(sortBy, pageIndex, pageSize); 
		}
        public static PagedList<SerieValue> GetPaged(string sortBy, int pageIndex, int pageSize) 
        { 
			return GetRepo().GetPaged(sortBy, pageIndex, pageSize); 
		}
        public static PagedList<SerieValue> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
			return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize); 
		}
        public static PagedList<SerieValue> GetPaged(int pageIndex, int pageSize) 
        {
			return GetRepo().GetPaged(pageIndex, pageSize); 
		}
		
       #endregion
		#region // Object interface Implementation
		
		public string KeyName() { return "Id"; }
		public object KeyValue() { return this.Id; }
		
		/// <summary>
		/// Null and DBNull are ignored; any other value is converted to long and written through
		/// the Id property, so the change raises PropertyChanged. For example, a decimal 42
		/// returned by an insert becomes 42L.
		/// </summary>
		public void SetKeyValue(object value) 
		{
			if (value != null && value != DBNull.Value) 
			{
				var convertedValue = value.ChangeTypeTo<long>();
				this.GetType().GetProperty(KeyName()).SetValue(this, convertedValue, null);
			}
		} 

		/// <summary>
		/// Falls back to object's ToString, the type name, when Value is null.
		/// </summary>
		public override string ToString() 
		{
			if(this.Value!=null)
			{
				return this.Value.ToString() ;
			}
			return base.ToString();
		}
		
		/// <summary>
		/// Casting to object in the null checks keeps them from calling this operator again.
		/// </summary>
		public static bool operator ==(SerieValue a, SerieValue b)
        {
             // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            { return true; }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {return false;}

            return a.Equals(b);
		}

		public static bool operator !=(SerieValue a, SerieValue b)
        {  return !(a == b);  }

		/// <summary>
		/// Compares by key only when this record is not new. For example, two loaded records with
		/// Id 7 are equal even if their Value differs, while a new record compares by reference.
		/// </summary>
		public override bool Equals(object obj)
        {
          if (obj is SerieValue && KeyValue() != null && !isNew)
                {
                    return this.KeyValue().Equals(((SerieValue)obj).KeyValue());
                }
                return base.Equals(obj);
        }
		
		/// <summary>
		/// Follows the same rule as Equals: the key's hash for persisted records, the reference
		/// hash otherwise.
		/// </summary>
		public override int GetHashCode() 
		{
			if (!isNew && KeyValue() != null) { return KeyValue().GetHashCode(); }
			return base.GetHashCode();
		}
		
		#endregion
		#region // Abstract Accessor Implementation
		/// <summary>
		/// Returns an empty string when Value is null, whereas ToString returns the type name.
		/// </summary>
		public string DescriptorValue() 
		{
			if(this.Value!=null)
			{
				return this.Value.ToString() ;
			}
			return String.Empty;
		}
		public string DescriptorColumn() 
		{
			return "Value";
		}
		public static string GetKeyColumn()
        {
            return "Id";
        }
		public static string GetDescriptorColumn()
        {
            return "Value";
        }
		#endregion
		#region // Columns Struct
		        ConfigurableParameter confParamDbColumn;
        /// <summary>
        /// Cached; it is fetched again through the default-database lookup whenever the cached
        /// object's Id no longer matches IdConfParam. If no row matches, it returns null and
        /// queries again on every get. Assigning null stores -1 as the foreign key.
        /// </summary>
        public ConfigurableParameter ConfParam
        {
            get
            {
                if (confParamDbColumn == null || (confParamDbColumn.Id != idConfParamDbColumn))
                {
                    confParamDbColumn = ConfigurableParameter.SingleOrDefault(x => x.Id == idConfParamDbColumn);
                }
                return confParamDbColumn;
            }
            set
            {
                if (value == null)
                {
                    this.IdConfParam = -1;
                    this.confParamDbColumn = null;
                }
                else
                {    
                    this.IdConfParam = value.Id;
                    confParamDbColumn = value;
                }
            }
        }
        ReagentSerie serieDbColumn;
        /// <summary>
        /// Same caching and null rules as ConfParam, keyed on IdSerie.
        /// </summary>
        public ReagentSerie Serie
        {
            get
            {
                if (serieDbColumn == null || (serieDbColumn.Id != idSerieDbColumn))
                {
                    serieDbColumn = ReagentSerie.SingleOrDefault(x => x.Id == idSerieDbColumn);
                }
                return serieDbColumn;
            }
            set
            {
                if (value == null)
                {
                    this.IdSerie = -1;
                    this.serieDbColumn = null;
                }
                else
                {    
                    this.IdSerie = value.Id;
                    serieDbColumn = value;
                }
            }
        }
		long idDbColumn;
		
		/// <summary>
		/// Each column setter follows the same steps: act only on a real change, find the column's
		/// metadata by name, store the value, record the column as dirty if the record is loaded,
		/// then raise PropertyChanged.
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
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
					idDbColumn = value;
					if (col != null)
                    {
						// The Any check keeps each column at most once in dirtyColumns.
						if(!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) { dirtyColumns.Add(col); }
                    }
					OnPropertyChanged("Id");
				}
			}
		}
		long idSerieDbColumn;
		
		public long IdSerie
		{
			get 
			{ 
				return idSerieDbColumn; 
			}
			set
			{
				if (idSerieDbColumn != value) 
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdSerie");
					idSerieDbColumn = value;
					if (col != null)
                    {
						if(!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) { dirtyColumns.Add(col); }
                    }
					OnPropertyChanged("IdSerie");
				}
			}
		}
		long idConfParamDbColumn;
		
		public long IdConfParam
		{
			get 
			{ 
				return idConfParamDbColumn; 
			}
			set
			{
				if (idConfParamDbColumn != value) 
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdConfParam");
					idConfParamDbColumn = value;
					if (col != null)
                    {
						if(!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) { dirtyColumns.Add(col); }
                    }
					OnPropertyChanged("IdConfParam");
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
				if (valueDbColumn != value) 
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Value");
					valueDbColumn = value;
					if (col != null)
                    {
						if(!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) { dirtyColumns.Add(col); }
                    }
					OnPropertyChanged("Value");
				}
			}
		}
		#endregion
		#region // SubSonic Helper Methods
		
		/// <summary>
		/// In test mode it returns an empty command from the provider instead of one built from
		/// this record.
		/// </summary>
		public DbCommand GetUpdateCommand() 
        {
            if (TestMode) return db.DataProvider.CreateCommand(); //dummy command object for testing
            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
		}
				
		public DbCommand GetInsertCommand() 
        {
            if (TestMode) return db.DataProvider.CreateCommand(); //dummy command object for testing
            return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
		}
				
		public DbCommand GetDeleteCommand() 
        {
            if (TestMode) return db.DataProvider.CreateCommand(); //dummy command object for testing
            return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
		}
		
		/// <summary>
		/// Uses the provider of the database chosen at construction.
		/// </summary>
		public void Update() { Update(db.DataProvider);} 
		public void Update(IDataProvider provider) 
        { 
            // Without dirty columns nothing is sent, so a record that was never marked loaded does
            // not update through this path.
            if (dirtyColumns.Count > 0) repo.Update(this, provider); 
        }
				
		public void Add() { Add(db.DataProvider); }
		public void Add(IDataProvider provider) 
        { 
			// The repository returns the new key, which is stored in Id. The flags are set
			// afterwards, so assigning the key does not mark Id as dirty, while later edits are
			// recorded.
			SetKeyValue(repo.Add(this, provider));
			isNew = false;
            isLoaded = true;
		}
		
		public void Save() { Save(db.DataProvider); }
		public void Save(IDataProvider provider) 
        { 
			// isNew picks between insert and update; records returned by SingleOrDefault or Load
			// go to Update.
			if (isNew) {Add(provider);} else {Update(provider);}
		}

		/// <summary>
		/// Deletes by the current key and returns the count reported by the repository.
		/// </summary>
		public int Delete(IDataProvider provider) 
        {
            int result = repo.Delete(KeyValue());

            return result;
		}
		public void Delete() { Delete(db.DataProvider); }

		/// <summary>
		/// Deletes every row matching the predicate through the default-database repository.
		/// </summary>
		public static int Delete(Expression<Func<SerieValue, bool>> expression)
        {
            var repo = GetRepo();
            return repo.DeleteMany(expression);
        }

		public void Load(IDataReader rdr) { Load(rdr, true); }
		/// <summary>
		/// Reads only the first row. A failure while copying it clears isLoaded and rethrows. An
		/// empty reader clears isLoaded and leaves isNew unchanged. With closeReader set, the
		/// reader is disposed after a row is loaded or when there is none.
		/// </summary>
		public void Load(IDataReader rdr, bool closeReader) 
		{
			if (rdr.Read()) 
			{
				try 
				{
					rdr.Load(this);
					isNew = false;
                    isLoaded = true;
				}
				catch 
				{
                    isLoaded = false;
					throw;
				}
			}
            else
            {
                isLoaded = false;
            }
			if(closeReader) rdr.Dispose();
		}
		#endregion

    }
}
