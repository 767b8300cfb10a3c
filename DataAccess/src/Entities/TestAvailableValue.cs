/*
 * Maps one database row with an Id, a Designation and two foreign keys (IdTest and
 * IdEnumerableValue) onto a SubSonic active-record object that tracks its own changes. Each
 * instance picks its repository in Init: a shared static in-memory TestRepository when the
 * connection string is "test", otherwise a SubSonicRepository over its own database object. The
 * static finders resolve a repository the same way through GetRepo and mark found records as
 * loaded and not new. Property setters record dirty columns only once a record is loaded, and Save
 * chooses Add or Update from the isNew flag.
 */
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic.Repository;
using SubSonic.Schema;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;

namespace DataAccess.Entities
{
    /// <summary>
    /// Equality, hashing and the == operator are all keyed on Id once a record is no longer new.
    /// </summary>
    public class TestAvailableValue : IBasicRecord, IActiveRecord, INotifyPropertyChanged
    {
        /// <summary>
        /// One in-memory repository shared by every instance and static finder running in test
        /// mode; it lives until ResetTestRepo replaces it.
        /// </summary>
        static TestRepository<TestAvailableValue> testRepo;
        /// <summary>
        /// Set once in Init from the connection string; the Get*Command methods read it to skip
        /// building SQL.
        /// </summary>
        public bool TestMode;
        IRepository<TestAvailableValue> repo;
        ITable tbl;
        bool isNew;
        bool isLoaded;
        /// <summary>
        /// Columns changed since the record was loaded; Update writes nothing while this list is
        /// empty.
        /// </summary>
        List<IColumn> dirtyColumns;
        readonly MethodicConstructorDB db;

        #region INotifyPropertyChanged memebers

        public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raised by every property setter, and only when the value actually changes.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
        
        #endregion

        #region Test Repository

        /// <summary>
        /// Creates the shared test repository lazily, so repeated calls keep whatever items earlier
        /// Setup calls added.
        /// </summary>
        static void SetTestRepo()
        {
            testRepo = testRepo ?? new TestRepository<TestAvailableValue>(new MethodicConstructorDB());
        }

        /// <summary>
        /// Drops the shared repository and builds a fresh, empty one, so state from earlier tests
        /// does not leak into the next.
        /// </summary>
        public static void ResetTestRepo()
        {
            testRepo = null;
            SetTestRepo();
        }

        /// <summary>
        /// Replaces the whole item list with the given list rather than appending to it.
        /// </summary>
        public static void Setup(List<TestAvailableValue> testlist)
        {
            SetTestRepo();
            testRepo._items = testlist;
        }

        /// <summary>
        /// Appends to the existing items, so it can follow the list overload to add one more
        /// record.
        /// </summary>
        public static void Setup(TestAvailableValue item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }

        /// <summary>
        /// Appends default-constructed records, e.g. Setup(3) adds three records with Id 0 and a
        /// null Designation.
        /// </summary>
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for (int i = 0; i < testItems; i++)
            {
                var item = new TestAvailableValue();
                testRepo._items.Add(item);
            }
        }

        #endregion

        #region Ctors and Default Repository

        public bool IsNew() { return isNew; }
        public bool IsNewProperty { get { return isNew; } }
        public void SetIsNew(bool state) { isNew = state; }

        public bool IsLoaded() { return isLoaded; }
        public void SetIsLoaded(bool state) { isLoaded = state; }

        /// <summary>
        /// A record that was never loaded stays clean however its properties change, because
        /// setters add dirty columns only when isLoaded is true.
        /// </summary>
        public bool IsDirty() { return dirtyColumns.Count > 0; }
        public List<IColumn> GetDirtyColumns() { return dirtyColumns; }

        /// <summary>
        /// Binds this instance to a specific database instead of the default one; Init then decides
        /// between test and live mode from that connection.
        /// </summary>
        public TestAvailableValue(string connectionString, string providerName)
        {
            db = new MethodicConstructorDB(connectionString, providerName); 
            Init();
        }

        private void Init()
        {
            // A connection string of exactly "test", in any letter case, switches the instance to
            // the shared in-memory repository.
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);

            dirtyColumns = new List<IColumn>();

            // Test mode has to be known before repo is assigned, because the table schema below is
            // read from whichever repository is chosen.
            if (TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<TestAvailableValue>(db);
            }

            // The table is needed by every property setter to look up the column it marks dirty,
            // so Init must run before any property is set.
            tbl = repo.GetTable();
            isNew = true;
        }

        public TestAvailableValue()
        {
            db = new MethodicConstructorDB();
            Init();
        }

        /// <summary>
        /// Exposes the column schema of the repository chosen in Init.
        /// </summary>
        public IList<IColumn> Columns { get { return tbl.Columns; } }

        /// <summary>
        /// Runs the parameterless constructor first so repo exists, then fills this instance from
        /// the first row matching the expression; isLoaded reports whether a row was found.
        /// </summary>
        public TestAvailableValue(Expression<Func<TestAvailableValue, bool>> expression) : this()
        {
            isLoaded = repo.Load(this, expression);
        }

        #endregion

        #region Custom Finders

        /// <summary>
        /// Resolves the repository used by all static finders; each call builds a new database
        /// object, and in test mode every call returns the same shared repository.
        /// </summary>
        internal static IRepository<TestAvailableValue> GetRepo(string connectionString, string providerName)
        {
            MethodicConstructorDB _db;
            // A null or empty connection string falls back to the default database, and
            // providerName is then ignored.
            if (string.IsNullOrEmpty(connectionString))
            {
                _db = new MethodicConstructorDB();
            }
            else
            {
                _db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<TestAvailableValue> _repo;
            // Here test mode is read from the database object, not from the connection-string
            // comparison that Init performs.
            if (_db.TestMode)
            {
                SetTestRepo();
                _repo = testRepo;
            }
            else
            {
                _repo = new SubSonicRepository<TestAvailableValue>(_db);
            }
            return _repo;
        }

        internal static IRepository<TestAvailableValue> GetRepo()
        {
            return GetRepo("", "");
        }

        /// <summary>
        /// Takes the first match only, so several matching rows do not raise an error; the result
        /// is flagged as loaded and not new so later changes are tracked and Save updates instead
        /// of inserting.
        /// </summary>
        private static TestAvailableValue SingleOrDefault(IRepository<TestAvailableValue> repo, Expression<Func<TestAvailableValue, bool>> expression)
        {
            TestAvailableValue single = repo.Find(expression).FirstOrDefault();
            if (single != null)
            {
                single.SetIsLoaded(true);
                single.SetIsNew(false);

                return single;
            }
            return null;
        }

        public static TestAvailableValue SingleOrDefault(Expression<Func<TestAvailableValue, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }

        public static TestAvailableValue SingleOrDefault(Expression<Func<TestAvailableValue, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }

        /// <summary>
        /// Same lookup as SingleOrDefault, but when no row matches it returns an unsaved record so
        /// the caller can fill it and call Save to insert it.
        /// </summary>
        private static TestAvailableValue SingleOrNew(IRepository<TestAvailableValue> repo, Expression<Func<TestAvailableValue, bool>> expression)
        {
            TestAvailableValue single = repo.Find(expression).FirstOrDefault();
            if (single != null)
            {
                single.SetIsLoaded(true);
                single.SetIsNew(false);

                return single;
            }

            // The fallback is built with the parameterless constructor, so it is bound to the
            // default database settings.
            single = new TestAvailableValue();
            return single;
        }

        public static TestAvailableValue SingleOrNew(Expression<Func<TestAvailableValue, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }

        public static TestAvailableValue SingleOrNew(Expression<Func<TestAvailableValue, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }

        /// <summary>
        /// Runs Any on the repository's queryable, so the test goes to the repository rather than
        /// loading every row first.
        /// </summary>
        public static bool Exists(Expression<Func<TestAvailableValue, bool>> expression, string connectionString, string providerName)
        {
            return TestAvailableValue.All(connectionString, providerName).Any(expression);
        }

        public static bool Exists(Expression<Func<TestAvailableValue, bool>> expression)
        {
            return TestAvailableValue.All().Any(expression);
        }

        /// <summary>
        /// ToList runs the query at once and returns a detached list; unlike SingleOrDefault, the
        /// returned records are not flagged as loaded.
        /// </summary>
        public static IList<TestAvailableValue> Find(Expression<Func<TestAvailableValue, bool>> expression)
        {
            var repo = GetRepo();
            return repo.Find(expression).ToList();
        }

        public static IList<TestAvailableValue> Find(Expression<Func<TestAvailableValue, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }

        /// <summary>
        /// Returns an unexecuted query, so callers can add filters that the repository evaluates.
        /// </summary>
        public static IQueryable<TestAvailableValue> All(string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetAll();
        }

        public static IQueryable<TestAvailableValue> All()
        {
            return GetRepo().GetAll();
        }

        /// <summary>
        /// Passes sorting and paging straight to the repository's GetPaged.
        /// </summary>
        public static PagedList<TestAvailableValue> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }

        public static PagedList<TestAvailableValue> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }

        public static PagedList<TestAvailableValue> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }

        public static PagedList<TestAvailableValue> GetPaged(int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }

        #endregion

        #region Housekeeping methods

        public string KeyName()
        {
            return "Id";
        }

        public object KeyValue()
        {
            return this.Id;
        }

        /// <summary>
        /// Null and DBNull leave Id unchanged; any other value is converted to long, e.g. the
        /// string "42" becomes 42L.
        /// </summary>
        public void SetKeyValue(object value)
        {
            if (value != null && value != DBNull.Value)
            {
                var convertedValue = value.ChangeTypeTo<long>();   
                // Setting through the Id property rather than the field runs its setter, so the
                // change raises PropertyChanged and can mark the column dirty.
                this.GetType().GetProperty(KeyName()).SetValue(this, convertedValue, null);
            }
        }
        
        /// <summary>
        /// Falls back to the default object text when Designation is null.
        /// </summary>
        public override string ToString()
        {
            if (this.Designation != null)
            {
                return this.Designation.ToString();
            }
            return base.ToString();
        }

        /// <summary>
        /// The casts to object below compare references directly, so the null checks do not call
        /// this operator again.
        /// </summary>
        public static bool operator ==(TestAvailableValue a, TestAvailableValue b)
        {
            if (object.ReferenceEquals(a, b)) 
            { 
                return true; 
            }
            // if one is null, but not both, return false.
            if(((object) a == null) || ((object) b == null))
            { 
                return false; 
            }
            return a.Equals(b);
        }

        public static bool operator !=(TestAvailableValue a, TestAvailableValue b)
        {
            return !(a == b);
        }

        /// <summary>
        /// A loaded record with Id 42 equals any other record with Id 42, even a different
        /// instance; a record that is still new compares by reference only.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TestAvailableValue && this.KeyValue() != null && !this.isNew)
            {
                return this.KeyValue().Equals(((TestAvailableValue)obj).KeyValue());
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Hashes the key under the same condition Equals uses, so records that compare equal by
        /// key also hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (!this.isNew && this.KeyValue() != null)
            {
                return this.KeyValue().GetHashCode();
            }
            return base.GetHashCode();
        }

        /// <summary>
        /// Used as the display text of the record; a null Designation yields an empty string rather
        /// than null.
        /// </summary>
        public string DescriptorValue()
        {
            if (this.Designation != null)
            {
                return this.Designation.ToString();
            }
            return string.Empty;
        }

        public string DescriptorColumn() { return "Designation"; }

        public static string GetKeyColumn() { return "Id"; }
        public static string GetDescriptorColumn() { return "Designation"; }
        #endregion

        #region Foreign Keys

		/// <summary>
		/// Cached related record, fetched lazily through IdEnumerableValue.
		/// </summary>
		EnumerableValue enumerableValueDbColumn;
        public EnumerableValue EnumerableValue
		{
			get
			{
                // Queries again whenever the cache is empty or out of step with the key, e.g.
                // after IdEnumerableValue changes from 5 to 7 the cached Id 5 no longer matches
                // and record 7 is fetched.
                if (enumerableValueDbColumn == null || enumerableValueDbColumn.Id != idEnumerableValueDbColumn)
                {
				    enumerableValueDbColumn = EnumerableValue.SingleOrDefault(x => x.Id == idEnumerableValueDbColumn);
                }
				return enumerableValueDbColumn;
			}
			set
            {
                // Clearing the relation stores -1 in the key column rather than 0.
                if (value == null)
                {
                    IdEnumerableValue = -1;
                    enumerableValueDbColumn = null;
                }
                else
                {
                    IdEnumerableValue = value.Id;
                    enumerableValueDbColumn = value;
                }
            }
		}	
		Test testDbColumn;
        public Test Test
		{
			get
			{
                // Same lazy caching as EnumerableValue: a key change through IdTest makes the next
                // read fetch the matching Test again.
                if (testDbColumn == null || testDbColumn.Id != idTestDbColumn)
                {
				    testDbColumn = Test.SingleOrDefault(x => x.Id == idTestDbColumn);
                }
				return testDbColumn;
			}
			set
            {
                if (value == null)
                {
                    // Clearing the relation stores -1 in IdTest.
                    IdTest = -1;
                    testDbColumn = null;
                }
                else
                {
                    IdTest = value.Id;
                    testDbColumn = value;
                }
            }
		}	
        #endregion


        /// <summary>
        /// Backing field for the primary key, also written through SetKeyValue after Add.
        /// </summary>
        long idDbColumn;
        public long Id {
            get { return idDbColumn; }
            set
            {
                if (idDbColumn != value)
                {
                    idDbColumn = value;
                    // SingleOrDefault throws if the table ever held two columns with this name; a
                    // missing column only skips dirty tracking.
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
                    if (col != null)
                    {
                       // The Any check keeps each column in the dirty list once, however often it
                       // changes.
                       if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    // Raised even when the record is not loaded and nothing was marked dirty.
                    OnPropertyChanged("Id");
                }
            }
        }
  
        /// <summary>
        /// Foreign key read by the Test property to refresh its cache.
        /// </summary>
        long idTestDbColumn;
        public long IdTest {
            get { return idTestDbColumn; }
            set
            {
                if (idTestDbColumn != value)
                {
                    idTestDbColumn = value;
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdTest");
                    if (col != null)
                    {
                       if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("IdTest");
                }
            }
        }
  
        /// <summary>
        /// Foreign key read by the EnumerableValue property to refresh its cache.
        /// </summary>
        long idEnumerableValueDbColumn;
        public long IdEnumerableValue {
            get { return idEnumerableValueDbColumn; }
            set
            {
                if (idEnumerableValueDbColumn != value)
                {
                    idEnumerableValueDbColumn = value;
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdEnumerableValue");
                    if (col != null)
                    {
                       if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("IdEnumerableValue");
                }
            }
        }
  
        string designationDbColumn;
        public string Designation {
            get { return designationDbColumn; }
            set
            {
                // String comparison is by value, so assigning an equal string marks nothing dirty
                // and raises no event.
                if (designationDbColumn != value)
                {
                    designationDbColumn = value;
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "Designation");
                    if (col != null)
                    {
                       if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                        {
                            dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("Designation");
                }
            }
        }

        #region Save/Add/Update/Delete/Load

        /// <summary>
        /// In test mode no SQL is built; a bare command created by the provider is returned
        /// instead.
        /// </summary>
        public DbCommand GetUpdateCommand()
        {
            if (TestMode) return db.DataProvider.CreateCommand();
            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }

        public DbCommand GetInsertCommand()
        {
            if (TestMode) return db.DataProvider.CreateCommand();
            return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }

        public DbCommand GetDeleteCommand()
        {
            if (TestMode) return db.DataProvider.CreateCommand();
            return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }

        public void Update()
        {
            Update(db.DataProvider);
        }

        public void Update(IDataProvider provider)
        {
            // Skipped entirely when nothing is dirty, so saving an unchanged loaded record sends
            // nothing to the repository.
            if (dirtyColumns.Count > 0) repo.Update(this, provider);
        }

        public void Add()
        {
            Add(db.DataProvider);
        }

        public void Add(IDataProvider provider)
        {
            // The repository returns the new key, which goes through SetKeyValue so Id holds the
            // generated value.
            SetKeyValue(repo.Add(this, provider));
            // Clearing isNew makes the next Save update, and setting isLoaded lets later property
            // changes be tracked as dirty.
            isNew = false;
            isLoaded = true;
        }

        public void Save()
        {
            Save(db.DataProvider);
        }

        /// <summary>
        /// New records are inserted and all others updated, so a record built from scratch must not
        /// be marked not-new before its first Save.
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
        /// Deletes by the current key value through the instance's repository.
        /// </summary>
        public int Delete(IDataProvider provider)
        {
            var d = repo.Delete(KeyValue());
            return d;
        }

        public void Delete()
        {
            this.Delete(db.DataProvider);
        }

        /// <summary>
        /// Deletes every row matching the expression through the default repository and returns the
        /// repository's count.
        /// </summary>
        public static int Delete(Expression<Func<TestAvailableValue, bool>> expression)
        {
            var repo = GetRepo();
            return repo.DeleteMany(expression);
        }

        public void Load(IDataReader rdr)
        {
            Load(rdr, true);
        }

        /// <summary>
        /// Reads at most one row; an empty reader leaves the record unloaded and keeps isNew as it
        /// was.
        /// </summary>
        public void Load(IDataReader rdr, bool closeReader)
        {
            if (rdr.Read())
            {
                // On a mapping failure isLoaded is cleared before the exception is rethrown, so a
                // half-filled record is not reported as loaded.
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
            // Passing false lets the caller keep reading further rows from the same reader.
            if (closeReader)
                rdr.Dispose();
        }
        #endregion
    }
}
