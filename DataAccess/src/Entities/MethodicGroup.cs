/*
 * An active-record entity for a table with the columns Id, Name1, Description and Name2. Each
 * instance loads its own data, tracks changes to it and writes itself back through a repository.
 * Init chooses that repository: the shared static in-memory test repository when the connection
 * string is "test", and a database-backed repository otherwise. The static query helpers make the
 * same choice through GetRepo. Property setters record changed columns only once the object is
 * marked loaded, and Save inserts while the object is new and updates afterwards. Equality and
 * hashing switch from identity to the key once the record stops being new.
 */
#pragma warning disable 1591

using System.Linq;
using SubSonic.Extensions;

namespace DataAccess.Entities
{
    public class MethodicGroup: IBasicRecord, SubSonic.Schema.IActiveRecord, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance and every static helper running in test mode. SetTestRepo
        /// creates it lazily, and it keeps its items until ResetTestRepo replaces it.
        /// </summary>
        static SubSonic.Repository.TestRepository<MethodicGroup> testRepo;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        static void SetTestRepo()
        {
            // Creates the repository only when none exists, so repeated calls keep the items
            // seeded earlier.
            testRepo = testRepo ?? new SubSonic.Repository.TestRepository<MethodicGroup>(new MethodicConstructorDB());
        }
        /// <summary>
        /// Discards the shared repository and builds an empty one, so every item seeded by earlier
        /// Setup calls is lost.
        /// </summary>
        public static void ResetTestRepo()
        {
            testRepo = null;
            SetTestRepo();
        }
        public static void Setup(System.Collections.Generic.List<MethodicGroup> testlist)
        {
            SetTestRepo();
            // Assigns the caller's list reference itself, so items the caller adds to that list
            // later also appear in test queries.
            testRepo._items = testlist;
        }
        public static void Setup(MethodicGroup item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }
        /// <summary>
        /// Adds testItems default-constructed records. Zero or a negative count adds nothing.
        /// </summary>
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for (int i = 0; i < testItems; i++)
            {
                MethodicGroup item = new MethodicGroup();
                testRepo._items.Add(item);
            }
        }
        /// <summary>
        /// Set by Init when the provider's connection string equals "test", ignoring case.
        /// </summary>
        public bool TestMode;
        SubSonic.Repository.IRepository<MethodicGroup> repo;
        SubSonic.Schema.ITable tbl;

		/// <summary>
		/// Starts true in Init. Add, a successful Load, and the found path of SingleOrDefault and
		/// SingleOrNew set it to false.
		/// </summary>
		bool isNew;
		bool isLoaded;
		/// <summary>
		/// Columns changed since the record was loaded, each listed at most once by name. IsDirty
		/// and Update read this list.
		/// </summary>
		System.Collections.Generic.List<SubSonic.Schema.IColumn> dirtyColumns;
        readonly MethodicConstructorDB db;

        public bool IsNew()
        {
            return isNew;
        }
        public bool IsNewProperty { get { return isNew; } }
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
			return dirtyColumns.Count > 0;
		}
		public System.Collections.Generic.List<SubSonic.Schema.IColumn> GetDirtyColumns()
		{
			return dirtyColumns;
		}

        public MethodicGroup(string connectionString, string providerName)
        {
            db = new MethodicConstructorDB(connectionString, providerName);
			Init();
        }

		/// <summary>
		/// Every constructor must call this before any property setter runs, because the setters
		/// read tbl and dirtyColumns.
		/// </summary>
		void Init()
		{
			TestMode = db.DataProvider.ConnectionString.Equals("test", System.StringComparison.InvariantCultureIgnoreCase);
			dirtyColumns = new System.Collections.Generic.List<SubSonic.Schema.IColumn>();
			if (TestMode)
			{
				SetTestRepo();
				repo = testRepo;
			}
			else repo = new SubSonic.Repository.SubSonicRepository<MethodicGroup>(db);
			// The setters look columns up by name in this table to decide what to mark dirty.
			tbl = repo.GetTable();
			isNew = true;
		}

        public MethodicGroup()
        {
            db = new MethodicConstructorDB();
			Init();
        }

		public System.Collections.Generic.IList<SubSonic.Schema.IColumn> Columns { get { return tbl.Columns; } }

        /// <summary>
        /// Runs the parameterless constructor first so repo exists, then asks the repository to
        /// fill this object. isLoaded records whether a matching row was found.
        /// </summary>
        public MethodicGroup(System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression) : this()
        {
            isLoaded = repo.Load(this, expression);
            if (isLoaded)
            {
            }
        }

        /// <summary>
        /// A null or empty connection string falls back to the default database settings. Test mode
        /// is read from the database object's TestMode flag, not from a string comparison here.
        /// </summary>
        internal static SubSonic.Repository.IRepository<MethodicGroup> GetRepo(string connectionString, string providerName)
        {
			MethodicConstructorDB _db;
			if (string.IsNullOrEmpty(connectionString))
			{
				_db = new MethodicConstructorDB();
			}
			else
			{
				_db = new MethodicConstructorDB(connectionString, providerName);
			}
			SubSonic.Repository.IRepository<MethodicGroup> _repo;
			if (_db.TestMode)
			{
                SetTestRepo();
				_repo = testRepo;
			}
			else _repo = new SubSonic.Repository.SubSonicRepository<MethodicGroup>(_db);
			return _repo;
		}
        internal static SubSonic.Repository.IRepository<MethodicGroup> GetRepo()
        {
			return GetRepo("", "");
		}

		/// <summary>
		/// Takes the first match and raises no error when several rows match. A found record is
		/// marked loaded and not new, so later setters track changes and Save updates rather than
		/// inserts.
		/// </summary>
		static MethodicGroup SingleOrDefault(SubSonic.Repository.IRepository<MethodicGroup> repo, System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression)
        {
			var result = System.Linq.Queryable.FirstOrDefault(repo.Find(expression));
            if (result != null)
            {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            return null;
        }

        public static MethodicGroup SingleOrDefault(System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression)
        {
			var repo = GetRepo();
			return SingleOrDefault(repo, expression);
		}
        public static MethodicGroup SingleOrDefault(System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression, string connectionString, string providerName)
        {
			var repo = GetRepo(connectionString, providerName);
			return SingleOrDefault(repo, expression);
		}

		/// <summary>
		/// When nothing matches, returns a record built by the parameterless constructor, which is
		/// new and not loaded, so Save on it inserts.
		/// </summary>
		static MethodicGroup SingleOrNew(SubSonic.Repository.IRepository<MethodicGroup> repo, System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression)
        {
            var result = System.Linq.Queryable.FirstOrDefault(repo.Find(expression));
            if (result != null)
            {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }

            result = new MethodicGroup();
            return result;
        }

        public static MethodicGroup SingleOrNew(System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression)
        {
			var repo = GetRepo();
			return SingleOrNew(repo, expression);
		}
        public static MethodicGroup SingleOrNew(System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression, string connectionString, string providerName)
        {
			var repo = GetRepo(connectionString, providerName);
			return SingleOrNew(repo, expression);
		}

        /// <summary>
        /// Applies the expression as an Any over the full query, so the match count stops at the
        /// first hit.
        /// </summary>
        public static bool Exists(System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression, string connectionString, string providerName)
        {
			return System.Linq.Queryable.Any(All(connectionString, providerName), expression);
        }
        public static bool Exists(System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression)
        {
			return System.Linq.Queryable.Any(All(), expression);
        }

		/// <summary>
		/// Runs the query immediately and copies the results into a list.
		/// </summary>
		public static System.Collections.Generic.IList<MethodicGroup> Find(System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression)
        {
			var repo = GetRepo();
			return System.Linq.Enumerable.ToList(repo.Find(expression));
		}
		public static System.Collections.Generic.IList<MethodicGroup> Find(System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression, string connectionString, string providerName)
        {
			var repo = GetRepo(connectionString, providerName);
			return System.Linq.Enumerable.ToList(repo.Find(expression));
		}

        public static System.Linq.IQueryable<MethodicGroup> All(string connectionString, string providerName)
        {
			return GetRepo(connectionString, providerName).GetAll();
		}
		public static System.Linq.IQueryable<MethodicGroup> All()
        {
			return GetRepo().GetAll();
		}

		/// <summary>
		/// The sorting and paging themselves happen in the repository.
		/// </summary>
		public static SubSonic.Schema.PagedList<MethodicGroup> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
			return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
		}
		public static SubSonic.Schema.PagedList<MethodicGroup> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
			return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
		}

		public static SubSonic.Schema.PagedList<MethodicGroup> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
			return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
		}
		public static SubSonic.Schema.PagedList<MethodicGroup> GetPaged(int pageIndex, int pageSize)
        {
			return GetRepo().GetPaged(pageIndex, pageSize);
		}

        public string KeyName()
        {
            return "Id";
        }

        public object KeyValue()
        {
            return Id;
        }

        /// <summary>
        /// Null and DBNull are ignored and leave Id unchanged. Other values are converted to long
        /// and assigned through the property named by KeyName, so the Id setter runs and raises
        /// PropertyChanged. For example, a returned 42 becomes Id 42L.
        /// </summary>
        public void SetKeyValue(object value)
        {
            if (value != null && value != System.DBNull.Value)
            {
                var settable = value.ChangeTypeTo<long>();
                this.GetType().GetProperty(KeyName()).SetValue(this, settable, null);
            }
        }

        /// <summary>
        /// Uses Name1 when it is set. Otherwise object.ToString gives the type's full name.
        /// </summary>
        public override string ToString()
        {
            if (Name1 != null)
            {
                return Name1.ToString();
            }
            return base.ToString();
        }

		/// <summary>
		/// Two references to the same object, or two nulls, compare equal. Exactly one null
		/// compares unequal. Anything else defers to Equals.
		/// </summary>
		public static bool operator ==(MethodicGroup a, MethodicGroup b)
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
			return a.Equals(b);
		}

		public static bool operator !=(MethodicGroup a, MethodicGroup b)
		{
			return !(a == b);
		}

		/// <summary>
		/// KeyValue returns a boxed long, which is never null, so isNew decides the branch. For a
		/// record that is not new, another record with the same Id (say 5) is equal. A new record
		/// compares by reference.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is MethodicGroup && KeyValue() != null && !isNew)
			{
				return KeyValue().Equals(((MethodicGroup)obj).KeyValue());
			}
			return base.Equals(obj);
		}

		/// <summary>
		/// Matches Equals: records that are not new hash by key, new ones by identity. A record's
		/// hash therefore changes when Add or Load clears isNew.
		/// </summary>
		public override int GetHashCode()
		{
			if (!isNew && KeyValue() != null)
			{
				return KeyValue().GetHashCode();
			}
			return base.GetHashCode();
		}

        /// <summary>
        /// Returns an empty string rather than null when Name1 is unset.
        /// </summary>
        public string DescriptorValue()
        {
            if (Name1 != null)
            {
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

		/// <summary>
		/// Builds a deferred query over every Methodic row. The lambda captures this, so Id is read
		/// when the query runs, not when the property is read.
		/// </summary>
		public System.Linq.IQueryable<Entities.Methodic> Methodics
        {
            get
            {
				var repo = Methodic.GetRepo();
                return System.Linq.Queryable.Where(repo.GetAll(), items => items.IdMethodicGroup == this.idDbColumn);
            }
        }

		/// <summary>
		/// Deferred query over UserMethodicGroup rows whose IdMethodicGroup matches this record's
		/// Id, evaluated the same way as Methodics.
		/// </summary>
		public System.Linq.IQueryable<Entities.UserMethodicGroup> UserMethodicGroups
        {
            get
            {
				var repo = UserMethodicGroup.GetRepo();
                return System.Linq.Queryable.Where(repo.GetAll(), items => items.IdMethodicGroup == this.idDbColumn);
            }
        }

		private long idDbColumn;
		public long Id
		{
			get
			{
				return idDbColumn;
			}
			set
			{
				// Assigning the current value does nothing. A real change is marked dirty only on
				// a loaded record, so a new record never becomes dirty and must be saved through
				// Add. PropertyChanged fires after the field holds the new value.
				if (idDbColumn != value)
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
                    if (col != null)
                    {
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
					idDbColumn = value;
					OnPropertyChanged("Id");
				}
			}
		}

		private string name1DbColumn;
		public string Name1
		{
			get
			{
				return name1DbColumn;
			}
			set
			{
				// String != compares text, so assigning equal text in a different string instance
				// raises no event and marks nothing dirty.
				if (name1DbColumn != value)
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Name1");
                    if (col != null)
                    {
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
					name1DbColumn = value;
					OnPropertyChanged("Name1");
				}
			}
		}

		private string descriptionDbColumn;
		public string Description
		{
			get
			{
				return descriptionDbColumn;
			}
			set
			{
				// Same change tracking as Name1, but for the Description column.
				if (descriptionDbColumn != value)
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Description");
                    if (col != null)
                    {
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
					descriptionDbColumn = value;
					OnPropertyChanged("Description");
				}
			}
		}

		private string name2DbColumn;
		public string Name2
		{
			get
			{
				return name2DbColumn;
			}
			set
			{
				// Same change tracking as Name1, but for the Name2 column.
				if (name2DbColumn != value)
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Name2");
                    if (col != null)
                    {
                        if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
					name2DbColumn = value;
					OnPropertyChanged("Name2");
				}
			}
		}

		public System.Data.Common.DbCommand GetUpdateCommand()
		{
			// In test mode this returns a blank command from the provider instead of generating
			// SQL.
			if (TestMode) return db.DataProvider.CreateCommand();
			return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
		}
		public System.Data.Common.DbCommand GetInsertCommand()
		{
			if (TestMode) return db.DataProvider.CreateCommand();
			return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
		}
		public System.Data.Common.DbCommand GetDeleteCommand()
		{
			if (TestMode) return db.DataProvider.CreateCommand();
			return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
		}

        public void Update()
        {
            Update(db.DataProvider);
        }

		/// <summary>
		/// Skips the repository call entirely when no column is dirty, so an unchanged record
		/// writes nothing.
		/// </summary>
		public void Update(SubSonic.DataProviders.IDataProvider provider)
		{
			if (dirtyColumns.Count > 0) repo.Update(this, provider);
		}

        public void Add()
        {
            Add(db.DataProvider);
        }

        /// <summary>
        /// The repository returns the generated key, which is stored through SetKeyValue. The flags
        /// then change so the next Save updates and setters start tracking changes.
        /// </summary>
        public void Add(SubSonic.DataProviders.IDataProvider provider)
        {
			SetKeyValue(repo.Add(this, provider));
			isNew = false;
			isLoaded = true;
		}
        public void Save()
        {
            Save(db.DataProvider);
        }
        /// <summary>
        /// isNew alone chooses the path. A record constructed directly and never loaded always
        /// inserts.
        /// </summary>
        public void Save(SubSonic.DataProviders.IDataProvider provider)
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
		/// Deletes by the current key and returns the repository's result.
		/// </summary>
		public int Delete(SubSonic.DataProviders.IDataProvider provider)
		{
			int result = repo.Delete(KeyValue());
			return result;
		}
        public void Delete()
        {
            Delete(db.DataProvider);
        }

        /// <summary>
        /// Removes every row matching the expression, using the default database settings.
        /// </summary>
        public static int Delete(System.Linq.Expressions.Expression<System.Func<MethodicGroup, bool>> expression)
        {
			var repo = GetRepo();
			return repo.DeleteMany(expression);
        }
        public void Load(System.Data.IDataReader rdr)
        {
            Load(rdr, true);
        }
        /// <summary>
        /// Reads only the first row. If mapping it throws, the record is marked not loaded and the
        /// exception propagates before the reader would be disposed.
        /// </summary>
        public void Load(System.Data.IDataReader rdr, bool closeReader)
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
                // No row means not loaded. isNew keeps its previous value.
                isLoaded = false;
            }

            if (closeReader) rdr.Dispose();
        }
    }
}
#pragma warning restore 1591
