/*
 * Maps one row of the ResultInterpretationMatrix table to an active-record object that loads,
 * tracks changes to and saves itself through a repository. Each constructor runs Init, which picks
 * either a shared static test repository or a SubSonic repository based on the connection string,
 * and reads the table schema used for change tracking. Property setters record changed columns
 * only after the record has been loaded. Save then calls Add or Update depending on the isNew
 * flag. Static helpers build a fresh repository on each call for queries, paging and bulk deletes,
 * and navigation properties query related tables by this record's Id.
 */
using System;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Linq.Expressions;
using SubSonic.Repository;
using System.Linq;

namespace DataAccess.Entities
{
    /// <summary>
    /// A class which represents the ResultInterpretationMatrix table.
    /// </summary>
    [Serializable]
    public class ResultInterpretationMatrix : IBasicNamedRecord, IBasicRecord, IActiveRecord, INotifyPropertyChanged
    {
        // Mock repo, used for testing
        private static TestRepository<ResultInterpretationMatrix> testRepo;
        /// <summary>
        /// True when the connection string is "test", compared case-insensitively; it routes data
        /// access to the in-memory test repository and makes the command getters return empty
        /// commands.
        /// </summary>
        public Boolean TestMode;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised only from setters whose value actually changed, so assigning the same value fires
        /// no notification.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Creates the shared test repository on first use and keeps it afterwards, so every
        /// test-mode instance and static helper in the process sees the same item list.
        /// </summary>
        static void SetTestRepo()
        {
            testRepo = testRepo ?? new TestRepository<ResultInterpretationMatrix>(new MethodicConstructorDB());
        }
        /// <summary>
        /// Drops the shared repository and builds a fresh one, which discards all items added by
        /// earlier Setup calls.
        /// </summary>
        public static void ResetTestRepo()
        {
            testRepo = null;
            SetTestRepo();
        }
        /// <summary>
        /// Replaces the test repository's item list with the given list itself, so later changes to
        /// that list are visible to queries.
        /// </summary>
        public static void Setup(List<ResultInterpretationMatrix> testlist)
        {
            SetTestRepo();
            testRepo._items = testlist;
        }
        public static void Setup(ResultInterpretationMatrix item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }
        /// <summary>
        /// Appends testItems default-constructed records, each with Id 0; zero or a negative count
        /// adds nothing.
        /// </summary>
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for (int i = 0; i < testItems; i++)
            {
                var item = new ResultInterpretationMatrix();
                testRepo._items.Add(item);
            } 
        }

        #region ' Foreign Keys '
        /// <summary>
        /// Cached related Methodic, filled lazily by the Methodic property.
        /// </summary>
        private Methodic methodicDbColumn;
        #endregion

        #region ' Dirty Record Tracking '
        /// <summary>
        /// Set to true by Init and cleared by Add, Load and the static finders; Save uses it to
        /// choose insert or update, and Equals and GetHashCode use it to decide whether the key is
        /// meaningful.
        /// </summary>
        private bool isNew;

        public bool IsNew()
        {
            return isNew;
        }

        public bool IsNewProperty
        {
            get
            {
                return isNew;
            }
        }

        public void SetIsNew(bool state)
        {
            isNew = state;
        }

        private bool isLoaded;
        public bool IsLoaded()
        {
            return isLoaded;
        }
        public void SetIsLoaded(bool state)
        {
            isLoaded = state;
        }

        /// <summary>
        /// Columns changed since loading, each held at most once; Update sends nothing while this
        /// list is empty.
        /// </summary>
        List<IColumn> dirtyColumns;
        public bool IsDirty()
        {
            return dirtyColumns.Count > 0;
        }

        public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }
        #endregion

        #region ' .ctors and Default Settings'
        private readonly MethodicConstructorDB db;
        public ResultInterpretationMatrix(string connectionString, string providerName)
        {
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }
        /// <summary>
        /// Must run before any property is set, because setters read tbl and dirtyColumns; for
        /// example, a connection string of "Test" selects the shared test repository.
        /// </summary>
        private void Init()
        {
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            if (TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            } else
            {
                repo = new SubSonicRepository<ResultInterpretationMatrix>(db);
            }
            tbl = repo.GetTable();

            isNew = true;
        }

        public ResultInterpretationMatrix()
        {
            db = new MethodicConstructorDB();
            Init();
        }

        public IList<IColumn> Columns
        {
            get { return tbl.Columns; }
        }
        /// <summary>
        /// Loads the first match into this instance; isLoaded records whether repo.Load reported
        /// success.
        /// </summary>
        public ResultInterpretationMatrix(Expression<Func<ResultInterpretationMatrix, bool>> expression)
            : this()
        {
            isLoaded = repo.Load(this, expression);
        }

        private SubSonic.Repository.IRepository<ResultInterpretationMatrix> repo;
        private ITable tbl;

        #endregion

        #region Repository Static Methods

        /// <summary>
        /// An empty or null connection string falls back to the default database, and providerName
        /// is then ignored; test mode is read from the created database object.
        /// </summary>
        internal static IRepository<ResultInterpretationMatrix> GetRepo(string connectionString, string providerName)
        {
            var _db = (string.IsNullOrEmpty(connectionString)) ? new MethodicConstructorDB() : new MethodicConstructorDB(connectionString, providerName);
            IRepository<ResultInterpretationMatrix> _repo;

            if (_db.TestMode)
            {
                SetTestRepo();
                _repo = testRepo;
            } else
            {
                _repo = new SubSonicRepository<ResultInterpretationMatrix>(_db);
            }
            return _repo;
        }
        internal static IRepository<ResultInterpretationMatrix> GetRepo()
        {
            return GetRepo("", "");
        }
        /// <summary>
        /// Marks a found record as loaded and not new, so later property changes are tracked and
        /// Save updates instead of inserting.
        /// </summary>
        static ResultInterpretationMatrix SingleOrDefault(IRepository<ResultInterpretationMatrix> repo, Expression<Func<ResultInterpretationMatrix, bool>> expression)
        {
            var result = repo.Find(expression).FirstOrDefault();
            if (result != null) {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            return null;
        }
        public static ResultInterpretationMatrix SingleOrDefault(Expression<Func<ResultInterpretationMatrix, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }
        public static ResultInterpretationMatrix SingleOrDefault(Expression<Func<ResultInterpretationMatrix, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }

        /// <summary>
        /// When nothing matches, returns a new unsaved record built with the parameterless
        /// constructor, which uses the default database and not the repository that was searched.
        /// </summary>
        static ResultInterpretationMatrix SingleOrNew(IRepository<ResultInterpretationMatrix> repo, Expression<Func<ResultInterpretationMatrix, bool>> expression)
        {
            var result = repo.Find(expression).FirstOrDefault();
            if (result != null) {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            } 
            result = new ResultInterpretationMatrix();
            return result;
        }
        public static ResultInterpretationMatrix SingleOrNew(Expression<Func<ResultInterpretationMatrix, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }
        public static ResultInterpretationMatrix SingleOrNew(Expression<Func<ResultInterpretationMatrix, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }

        /// <summary>
        /// Applies the predicate to the full queryable from All, so the query provider evaluates
        /// the filter.
        /// </summary>
        public static bool Exists(Expression<Func<ResultInterpretationMatrix, bool>> expression, string connectionString, string providerName)
        {
            return (ResultInterpretationMatrix.All(connectionString, providerName)).Any(expression);
        }
        public static bool Exists(Expression<Func<ResultInterpretationMatrix, bool>> expression)
        {
            return (ResultInterpretationMatrix.All()).Any(expression);
        }

        /// <summary>
        /// Materialises the results with ToList, so the query runs immediately, unlike All, which
        /// returns a deferred query.
        /// </summary>
        public static IList<ResultInterpretationMatrix> Find(Expression<Func<ResultInterpretationMatrix, bool>> expression)
        {
            var repo = GetRepo();
            return repo.Find(expression).ToList();
        }
        public static IList<ResultInterpretationMatrix> Find(Expression<Func<ResultInterpretationMatrix, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }

        public static IQueryable<ResultInterpretationMatrix> All(string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetAll();
        }
        public static IQueryable<ResultInterpretationMatrix> All()
        {
            return GetRepo().GetAll();
        }

        public static PagedList<ResultInterpretationMatrix> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }

        public static PagedList<ResultInterpretationMatrix> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }

        public static PagedList<ResultInterpretationMatrix> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }

        public static PagedList<ResultInterpretationMatrix> GetPaged(int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        #endregion

        #region ' Key '
        public string KeyName()
        {
            return "Id";
        }

        public object KeyValue()
        {
            return Id;
        }

        /// <summary>
        /// Null and DBNull are ignored; other values are converted to long and assigned through the
        /// Id property by reflection, so the setter's change tracking and notification run. For
        /// example, a boxed int 42 from an insert becomes Id 42.
        /// </summary>
        public void SetKeyValue(object value)
        {
            if (value != null && value != DBNull.Value)
            {
                var settable = value.ChangeTypeTo<long>();
                GetType().GetProperty(KeyName()).SetValue(this, settable, null);
            }
        }
        #endregion

        #region Props
        
	  
        /// <summary>
        /// Each setter in this region follows the same pattern: if the value differs, it stores it,
        /// adds the matching schema column to dirtyColumns once when the record is loaded, and
        /// raises PropertyChanged.
        /// </summary>
        [Bindable(true)]
        public long Id {
	        get { return idDbColumn;}
	        set
	        {
	            if (idDbColumn != value) {
                var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
                idDbColumn = value;
                // Changes on records that are not loaded are not tracked; for example, setting
                // Name twice on a loaded record adds the Name column only once.
                if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
                    dirtyColumns.Add(col);
                }
	            OnPropertyChanged("Id");
	            }
	        }
	    }
	       
        private long idDbColumn;
	  
        [Bindable(true)]
        public long IdMethodic {
	        get { return idMethodicDbColumn;}
	        set
	        {
	            if (idMethodicDbColumn != value) {
                var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdMethodic");
                idMethodicDbColumn = value;
                if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
                    dirtyColumns.Add(col);
                }
	            OnPropertyChanged("IdMethodic");
	            }
	        }
	    }
	       
        private long idMethodicDbColumn;
	  
        [Bindable(true)]
        public string Name {
	        get { return nameDbColumn;}
	        set
	        {
	            if (nameDbColumn != value) {
                var col = tbl.Columns.SingleOrDefault(x => x.Name == "Name");
                nameDbColumn = value;
                if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
                    dirtyColumns.Add(col);
                }
	            OnPropertyChanged("Name");
	            }
	        }
	    }
	       
        private string nameDbColumn;
	  
        /// <summary>
        /// Stored as an int and not a bool; this class does not check its range.
        /// </summary>
        [Bindable(true)]
        public int IsForReagents {
	        get { return isForReagentsDbColumn;}
	        set
	        {
	            if (isForReagentsDbColumn != value) {
                var col = tbl.Columns.SingleOrDefault(x => x.Name == "IsForReagents");
                isForReagentsDbColumn = value;
                if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
                    dirtyColumns.Add(col);
                }
	            OnPropertyChanged("IsForReagents");
	            }
	        }
	    }
	       
        private int isForReagentsDbColumn;
        #endregion

        #region ' Derived Properties '
        /// <summary>
        /// Each of these properties returns a deferred query for child rows whose IdMatrix equals
        /// this record's Id, using the child type's default repository; nothing is fetched until
        /// the query is enumerated.
        /// </summary>
        public IQueryable<MatrixBiomaterial> MatricesBiomaterial
        {
            get
            {
                var repo = MatrixBiomaterial.GetRepo();
                return repo.GetAll().Where(items => items.IdMatrix == idDbColumn);
            }
        }

        public IQueryable<MatrixRecord> MatricesRecord
        {
            get
            {
                var repo = MatrixRecord.GetRepo();
                return repo.GetAll().Where(items => items.IdMatrix == idDbColumn);
            }
        }

        public IQueryable<MatrixResultColumn> MatricesResultColumn
        {
            get
            {
                var repo = MatrixResultColumn.GetRepo();
                return repo.GetAll().Where(items => items.IdMatrix == idDbColumn);
            }
        }

        public IQueryable<MatrixSource> MatricesSource
        {
            get
            {
                var repo = MatrixSource.GetRepo();
                return repo.GetAll().Where(items => items.IdMatrix == idDbColumn);
            }
        }
        /// <summary>
        /// Fetches the Methodic again when none is cached or when IdMethodic no longer matches the
        /// cached one's Id, so changing IdMethodic directly is reflected on the next read.
        /// </summary>
        public Methodic Methodic
        {
            get
            {
                if (methodicDbColumn == null || methodicDbColumn.Id != idMethodicDbColumn)
                    methodicDbColumn = Methodic.SingleOrDefault(x => x.Id == idMethodicDbColumn);
                return methodicDbColumn;
            }
            set
            {
                // Clearing the reference stores -1 as the foreign key; both branches go through
                // IdMethodic, so a loaded record marks that column dirty.
                if (value == null)
                {
                    IdMethodic = -1;
                    methodicDbColumn = null;
                } else
                {
                    IdMethodic = value.Id;
                    methodicDbColumn = value;
                }
            }
        }
        #endregion

        #region ' String methods '
        public override string ToString()
        {
            if (Name != null)
                return Name.ToString();
            return base.ToString();
        }
        /// <summary>
        /// ReferenceEquals covers the case where both are null; the casts to object avoid calling
        /// this operator recursively.
        /// </summary>
        public static bool operator ==(ResultInterpretationMatrix a, ResultInterpretationMatrix b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Equals(b);
        }
        public static bool operator !=(ResultInterpretationMatrix a, ResultInterpretationMatrix b)
        {
            return !(a == b);
        }
        /// <summary>
        /// A saved or loaded record compares by Id with any other ResultInterpretationMatrix; while
        /// isNew is true it falls back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ResultInterpretationMatrix && KeyValue() != null && !isNew)
                return KeyValue().Equals(((ResultInterpretationMatrix)obj).KeyValue());
            return base.Equals(obj);
        }
        /// <summary>
        /// Follows Equals: hashes the Id once the record is no longer new, and uses the
        /// reference-based hash before that.
        /// </summary>
        public override int GetHashCode()
        {
            if (!isNew && KeyValue() != null)
                return KeyValue().GetHashCode();
            return base.GetHashCode();
        }
        /// <summary>
        /// Returns an empty string rather than null when Name is unset.
        /// </summary>
        public string DescriptorValue()
        {
            if (Name != null)
                return Name.ToString();
            return String.Empty;
        }

        public string DescriptorColumn()
        {
            return "Name";
        }
        public static string GetKeyColumn()
        {
            return "Id";
        }
        public static string GetDescriptorColumn()
        {
            return "Name";
        }
        #endregion

        #region ' Commands '
        /// <summary>
        /// In test mode these return an empty command from the provider; otherwise they build SQL
        /// for this record through the SubSonic query extensions.
        /// </summary>
        public DbCommand GetUpdateCommand()
        {
            if (TestMode)
                return db.DataProvider.CreateCommand();
            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetInsertCommand()
        {
            if (TestMode)
                return db.DataProvider.CreateCommand();
            return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetDeleteCommand()
        {
            if (TestMode)
                return db.DataProvider.CreateCommand();
            return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }
        #endregion

        #region ' Triggers '
        public void Update()
        {
            Update(db.DataProvider);
        }
        /// <summary>
        /// Only calls the repository when at least one column was recorded as dirty; a record that
        /// was never loaded has none, so this does nothing.
        /// </summary>
        public void Update(IDataProvider provider)
        {
            if (dirtyColumns.Count > 0)
                repo.Update(this, provider);
        }
        public void Add()
        {
            Add(db.DataProvider);
        }
        /// <summary>
        /// Writes the key returned by the repository back into Id before marking the record loaded,
        /// so that assignment is not recorded as a dirty column.
        /// </summary>
        public void Add(IDataProvider provider)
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
        /// Choosing Add or Update relies on isNew, which is cleared only by Add, Load and the
        /// static finders.
        /// </summary>
        public void Save(IDataProvider provider)
        {
            if (isNew)
            {
                Add(provider);
            } else
            {
                Update(provider);
            }
        }

        // Delete
        public int Delete(IDataProvider provider)
        {
            // Deletes by the current key through this record's repository and returns the
            // repository's result.
            var val = repo.Delete(KeyValue());
            return val;
        }
        public void Delete()
        {
            Delete(db.DataProvider);
        }
        /// <summary>
        /// Bulk delete through a default repository; returns the count reported by DeleteMany.
        /// </summary>
        public static int Delete(Expression<Func<ResultInterpretationMatrix, bool>> expression)
        {
            var repo = GetRepo();
            return repo.DeleteMany(expression);
        }

        // DataService sometimes needs a way to load the entity from a Reader
        public void Load(IDataReader rdr)
        {
            Load(rdr, true);
        }
        /// <summary>
        /// Reads only the first row; with no row, isLoaded becomes false and the record is
        /// otherwise unchanged. The reader is disposed when closeReader is true, but not if loading
        /// throws, because the exception is rethrown first.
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
                    // Resets the loaded flag before rethrowing, so a failed load does not leave
                    // the record looking loaded.
                    isLoaded = false;
                    throw;
                }
            } else
            {
                isLoaded = false;
            }
            if (closeReader)
                rdr.Dispose();
        }
        #endregion
   
    }
}
