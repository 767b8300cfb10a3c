/*
 * Active-record entity for a FilterFunctionParameter row: each instance holds Id, Name,
 * Designation and IdFilterFunction, records which columns change after it is marked loaded, and
 * saves or deletes itself through a repository. Init chooses that repository, either a static
 * in-memory TestRepository shared by the whole class when the connection string is "test", or a
 * SubSonicRepository over the database. Static finders obtain a repository per call through
 * GetRepo and mark the rows they return as loaded and not new. Save then chooses Add for new
 * instances and Update otherwise, and Update writes only when a setter has recorded a dirty
 * column.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic.Query;
using System.ComponentModel;
using SubSonic.Repository;
namespace DataAccess.Entities {
    /// <summary>
    /// Table: FilterFunctionParameter
    /// Primary Key: Id
    /// </summary>

    public class FilterFunctionParameter : IBasicNamedRecord, IBasicRecord, IActiveRecord, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by each property setter, only when the value actually changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached, so an instance with
        /// no subscribers does no extra work here.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// One in-memory repository shared by every instance and every static method of this class,
        /// created lazily by SetTestRepo.
        /// </summary>
        static TestRepository<FilterFunctionParameter> testRepo;
        /// <summary>
        /// Set by Init. When true, the Get*Command methods return an empty provider command instead
        /// of building SQL.
        /// </summary>
        public bool TestMode;
        /// <summary>
        /// Creates the test repository only if none exists, so repeated calls keep the items
        /// already added.
        /// </summary>
        static void SetTestRepo()
        {
            testRepo = testRepo ?? new TestRepository<FilterFunctionParameter>(new MethodicConstructorDB());
        }
        /// <summary>
        /// Discards all test items by dropping the repository and creating a fresh one.
        /// </summary>
        public static void ResetTestRepo()
        {
            testRepo = null;
            SetTestRepo();
        }
        /// <summary>
        /// Replaces the test items with the caller's list itself, so later changes to that list are
        /// seen by the repository.
        /// </summary>
        public static void Setup(List<FilterFunctionParameter> testlist)
        {
            SetTestRepo();
            testRepo._items = testlist;
        }
        public static void Setup(FilterFunctionParameter item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }
        /// <summary>
        /// Appends testItems blank instances. Zero or a negative count adds nothing.
        /// </summary>
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for (int i = 0; i < testItems; i++)
            {
                var item = new FilterFunctionParameter();
                testRepo._items.Add(item);
            }
        }
        IRepository<FilterFunctionParameter> repo;
        ITable tbl;
        bool isNew;
        bool isLoaded;
        /// <summary>
        /// Columns changed since the instance was marked loaded. Setters add to it only while
        /// isLoaded is true, and Update reads it to decide whether to write.
        /// </summary>
        List<IColumn> dirtyColumns;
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
        /// <summary>
        /// True once at least one setter has recorded a changed column after loading.
        /// </summary>
        public bool IsDirty()
        {
            return dirtyColumns.Count() > 0;
        }
        public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }
        public FilterFunctionParameter(string connectionString, string providerName)
        {
            this.db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }
        void Init()
        {
            // Test mode is chosen only when the connection string is exactly "test", ignoring
            // case.
            TestMode = this.db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            if (TestMode)
            {
                SetTestRepo();
                this.repo = testRepo;
            }
            else
            { 
                this.repo = new SubSonicRepository<FilterFunctionParameter>(this.db);
            }
            // Setters look up their column in tbl, so it must be set before any property is
            // assigned.
            this.tbl = repo.GetTable();
            // Stays true until Add, Load or a static finder clears it, which makes Save insert
            // rather than update.
            this.isNew = true;
        }
        public FilterFunctionParameter()
        {
            this.db = new MethodicConstructorDB();
            Init();
        }
        public IList<IColumn> Columns {
            get { return this.tbl.Columns; }
        }
        /// <summary>
        /// Runs the default constructor, then sets isLoaded from the repository's result. This
        /// constructor does not change isNew itself.
        /// </summary>
        public FilterFunctionParameter(Expression<Func<FilterFunctionParameter, bool>> expression) : this()
        {
            isLoaded = repo.Load<FilterFunctionParameter>(this, expression);
            if (isLoaded)
            {
            }
        }
        /// <summary>
        /// A null or empty connection string selects the default database, and providerName is then
        /// ignored. In test mode the static test repository is returned, so static queries see the
        /// data given to Setup.
        /// </summary>
        internal static IRepository<FilterFunctionParameter> GetRepo(string connectionString, string providerName)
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
            IRepository<FilterFunctionParameter> repo;
            if (db.TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<FilterFunctionParameter>(db);
            }
            return repo;
        }
        internal static IRepository<FilterFunctionParameter> GetRepo()
        {
            return GetRepo("", "");
        }
        /// <summary>
        /// Takes the first match of Find without checking that only one exists. It marks the match
        /// loaded and not new, so later setters record dirty columns and Save updates instead of
        /// inserting. It returns null when nothing matches.
        /// </summary>
        private static FilterFunctionParameter SingleOrDefault(IRepository<FilterFunctionParameter> repo, Expression<Func<FilterFunctionParameter, bool>> expression)
        {
            var results = repo.Find(expression);
            var results1 = results.FirstOrDefault();
            if (results1 != default(FilterFunctionParameter))
            {
                var result = results1;
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            return null;
        }
        public static FilterFunctionParameter SingleOrDefault(Expression<Func<FilterFunctionParameter, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }
        public static FilterFunctionParameter SingleOrDefault(Expression<Func<FilterFunctionParameter, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }
        /// <summary>
        /// When nothing matches, this returns a fresh instance built with the default constructor.
        /// The values in the expression are not copied onto it, and the connection passed to the
        /// public overload is not used for it.
        /// </summary>
        private static FilterFunctionParameter SingleOrNew(IRepository<FilterFunctionParameter> repo, Expression<Func<FilterFunctionParameter, bool>> expression)
        {
            var results = repo.Find(expression);
            var results1 = results.FirstOrDefault();
            if (results1 != default(FilterFunctionParameter))
            {
                var result = results1;
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            var newItem = new FilterFunctionParameter();
            return newItem;
        }
        public static FilterFunctionParameter SingleOrNew(Expression<Func<FilterFunctionParameter, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }
        public static FilterFunctionParameter SingleOrNew(Expression<Func<FilterFunctionParameter, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }
        /// <summary>
        /// Applies the expression as Any over the full queryable from All.
        /// </summary>
        public static bool Exists(Expression<Func<FilterFunctionParameter, bool>> expression, string connectionString, string providerName)
        {
            return All(connectionString, providerName).Any(expression);
        }
        public static bool Exists(Expression<Func<FilterFunctionParameter, bool>> expression)
        {
            return All().Any(expression);
        }
        /// <summary>
        /// Runs the query at once and copies the results into a list.
        /// </summary>
        public static IList<FilterFunctionParameter> Find(Expression<Func<FilterFunctionParameter, bool>> expression)
        {
            var repo = GetRepo();
            return repo.Find(expression).ToList();
        }
        public static IList<FilterFunctionParameter> Find(Expression<Func<FilterFunctionParameter, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }
        /// <summary>
        /// Returns a deferred queryable. Nothing runs until it is enumerated.
        /// </summary>
        public static IQueryable<FilterFunctionParameter> All(string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetAll();
        }
        public static IQueryable<FilterFunctionParameter> All()
        {
            return GetRepo().GetAll();
        }
        public static PagedList<FilterFunctionParameter> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<FilterFunctionParameter> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<FilterFunctionParameter> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
        public static PagedList<FilterFunctionParameter> GetPaged(int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        public string KeyName()
        {
            return "Id";
        }
        public object KeyValue()
        {
            return this.Id;
        }
        /// <summary>
        /// Ignores null and DBNull. Any other value is converted to long and assigned through
        /// reflection to the property named by KeyName, so the Id setter runs with its dirty
        /// tracking and PropertyChanged. For example, a key of 42 returned by the database as a
        /// decimal becomes 42L.
        /// </summary>
        public void SetKeyValue(object value)
        {
            if (value != null && value != DBNull.Value)
            {
				var settable = value.ChangeTypeTo<long>();
                this.GetType().GetProperty(this.KeyName()).SetValue(this, settable, null);
            }
        }
        /// <summary>
        /// Falls back to the type's name when Name is null.
        /// </summary>
        public override string ToString()
        {
            if (this.Name != null)
            {
                return this.Name.ToString();
            }
            return base.ToString();
        }
        /// <summary>
        /// Two nulls or the same reference are equal, and one null side is never equal. Anything
        /// else defers to Equals.
        /// </summary>
        public static bool operator ==(FilterFunctionParameter a, FilterFunctionParameter b)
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
        public static bool operator !=(FilterFunctionParameter a, FilterFunctionParameter b)
        {
            return !(a == b);
        }
        /// <summary>
        /// Compares keys only when this instance is not new. KeyValue is a boxed long, so two
        /// loaded instances with Id 5 compare equal even when they are different objects. When this
        /// instance is new, it falls back to reference equality. Only this instance's isNew is
        /// checked, not the other's.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is FilterFunctionParameter && this.KeyValue() != null  && !this.isNew)
            {
                return this.KeyValue().Equals((obj as FilterFunctionParameter).KeyValue());
            }
            return base.Equals(obj);
        }
        /// <summary>
        /// Matches Equals, so the hash changes when isNew flips or Id changes. An instance kept in
        /// a hash set or dictionary across Add or a key change will no longer be found.
        /// </summary>
        public override int GetHashCode()
        {
            if ( !isNew && this.KeyValue() != null)
            {
                return this.KeyValue().GetHashCode();
            }
            return base.GetHashCode();
        }
        /// <summary>
        /// Returns the empty string rather than null when Name is unset.
        /// </summary>
        public string DescriptorValue()
        {
            if (this.Name != null)
            {
                return this.Name.ToString();
            }
            return string.Empty;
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
        #region " Foreign Keys "
        /// <summary>
        /// Cache for the related FilterFunction, kept in step with IdFilterFunction by the property
        /// below.
        /// </summary>
        private FilterFunction filterFunctionDbColumn;
        public FilterFunction FilterFunction
        {
            get
            {
                // Reloads when nothing is cached or the cached row's Id differs from
                // IdFilterFunction, so changing IdFilterFunction causes the next read to query.
                // When no row matches, null is cached and every read queries again.
                if (filterFunctionDbColumn == default(FilterFunction) || filterFunctionDbColumn.Id != idFilterFunctionDbColumn)
                {
                    filterFunctionDbColumn = FilterFunction.SingleOrDefault(x => x.Id == this.idFilterFunctionDbColumn);
                }
                return filterFunctionDbColumn;
            }
            set
            {
                // Clearing the relation stores -1 in IdFilterFunction rather than leaving the old
                // key.
                if (value == default(FilterFunction))
                {
                    this.IdFilterFunction = -1;
                    filterFunctionDbColumn = null;
                }
                else
                {
                    this.IdFilterFunction = value.Id;
                    filterFunctionDbColumn = value;
                }
            }
        }
        #endregion

        #region " One To Many Relations "
    
        /// <summary>
        /// Builds a query on the default repository filtered by this instance's Id. It does not run
        /// until the result is enumerated.
        /// </summary>
        public IQueryable<FilterFunctionParameterValue> FilterFunctionParameterValues
        {
            get
            {
                var repo = FilterFunctionParameterValue.GetRepo();
                return repo.GetAll().Where(items => items.IdFilterFunctionParameter == this.idDbColumn);
            }
        }
        
        #endregion

        #region " System Properties "

        long idDbColumn;
        public long Id
        {
            get { return this.idDbColumn; }
            set
            {
                // Acts only when the value really changes. The column is marked dirty at most
                // once, and only after the instance is loaded, so assignments made while building
                // a new instance are not tracked. Example: on a loaded row with Id 3, setting Id
                // to 7 adds the "Id" column and raises PropertyChanged, while setting it to 7
                // again does nothing.
                if (this.idDbColumn != value)
                {
                    var col = this.tbl.Columns.SingleOrDefault(x=>x.Name == "Id");
                    this.idDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x=>x.Name == col.Name) && this.isLoaded) { this.dirtyColumns.Add(col); }
                    }
                    OnPropertyChanged("Id");
                }
            }
        }
        public string Name
        {
            get { return this.nameDbColumn; }
            set
            {
                // String != compares values, so assigning an equal string raises no event and
                // marks nothing dirty.
                if (this.nameDbColumn != value)
                {
                    var col = this.tbl.Columns.SingleOrDefault(x=>x.Name == "Name");
                    this.nameDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x=>x.Name == col.Name) && this.isLoaded) { this.dirtyColumns.Add(col); }
                    }
                    OnPropertyChanged("Name");
                }
            }
        }
        string nameDbColumn;
        public string Designation
        {
            get { return this.designationDbColumn; }
            set
            {
                if (this.designationDbColumn != value)
                {
                    var col = this.tbl.Columns.SingleOrDefault(x=>x.Name == "Designation");
                    this.designationDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x=>x.Name == col.Name) && this.isLoaded) { this.dirtyColumns.Add(col); }
                    }
                    OnPropertyChanged("Designation");
                }
            }
        }
        string designationDbColumn;
        public long IdFilterFunction
        {
            get { return this.idFilterFunctionDbColumn; }
            set
            {
                // Changing this key also makes the FilterFunction getter reload on its next read,
                // because the cached row's Id no longer matches.
                if (this.idFilterFunctionDbColumn != value)
                {
                    var col = this.tbl.Columns.SingleOrDefault(x=>x.Name == "IdFilterFunction");
                    this.idFilterFunctionDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x=>x.Name == col.Name) && this.isLoaded) { this.dirtyColumns.Add(col); }
                    }
                    OnPropertyChanged("IdFilterFunction");
                }
            }
        }
        long idFilterFunctionDbColumn;

        #endregion

        #region " SqlQuery "

        public DbCommand GetUpdateCommand()
        {
            // In test mode an empty command from the provider is returned. Otherwise an UPDATE is
            // built from this instance for the current provider.
            if (TestMode) return db.DataProvider.CreateCommand();
            return this.ToUpdateQuery(this.db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetInsertCommand()
        {
            if (TestMode) return db.DataProvider.CreateCommand(); 
            return this.ToInsertQuery(this.db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetDeleteCommand()
        {
            if (TestMode) return db.DataProvider.CreateCommand(); 
            return this.ToDeleteQuery(this.db.Provider).GetCommand().ToDbCommand();
        }

        #endregion

        #region " Update, Save, Delete "

        public void Update()
        {
            this.Update(this.db.DataProvider);
        }
        public void Update(IDataProvider provider)
        {
            // Skips the repository entirely when no column is dirty. The dirty list is not cleared
            // here, so the same columns stay recorded after a write.
            if (this.dirtyColumns.Count > 0) this.repo.Update(this, provider);
        }

        public void Add()
        {
            this.Add(this.db.DataProvider);
        }
        public void Add(IDataProvider provider)
        {
            // The repository's returned key is written back through SetKeyValue. The instance is
            // then marked not new and loaded, so later changes are tracked and Save updates.
            this.SetKeyValue(this.repo.Add(this, provider));
            this.isNew = false;
            this.isLoaded = true;
        }
        public void Save()
        {
            this.Save(this.db.DataProvider);
        }
        /// <summary>
        /// isNew alone decides between insert and update. Instances from the static finders or Load
        /// go to Update.
        /// </summary>
        public void Save(IDataProvider provider)
        {
            if (this.isNew)
            {
                this.Add(provider);
            }
            else
            {
                this.Update(provider);
            }
        }

        public int Delete(IDataProvider provider)
        {
            // Deletes by this instance's key through its repository and returns the repository's
            // result.
            var x = this.repo.Delete(this.KeyValue());
            return x;
        }
        public void Delete()
        {
            this.Delete(this.db.DataProvider);
        }
        /// <summary>
        /// Deletes every row matching the expression through the default repository.
        /// </summary>
        public static int Delete(Expression<Func<FilterFunctionParameter, bool>> expression)
        {
            var repo = GetRepo();
            return repo.DeleteMany(expression);
        }

        #endregion

        #region " Load from reader "

        /// <summary>
        /// Closes the reader after loading.
        /// </summary>
        public void Load(IDataReader rdr)
        {
            this.Load(rdr, true);
        }
        public void Load(IDataReader rdr, bool closeReader)
        {
            // Reads only the first row. If the reader has no row, isLoaded becomes false and the
            // fields keep their values.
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
                    // When filling the instance fails, it is marked not loaded and the exception
                    // is rethrown. The reader is then not disposed, even when closeReader is true.
                    this.isLoaded = false;
                    throw;
                }
            }
            else
            {
                this.isLoaded = false;
            }
            if(closeReader) rdr.Dispose();
        }

        #endregion
    }
}
