/*
 * Maps one database row, holding a device result name and three optional foreign key ids, to an
 * active-record object that can load itself, track edits, and save or delete itself. Static
 * finders get a repository through GetRepo: either a SubSonic repository bound to a database, or
 * one shared in-memory test repository. Instances choose between the same two in Init. Column
 * setters record dirty columns only once the record counts as loaded, and Update writes only when
 * something is dirty. So a record must be marked loaded, by a finder, Load, Add or SetIsLoaded,
 * before Save persists its edits. Related records are fetched lazily and cached per instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Data.Common;
using SubSonic;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic.Query;
using SubSonic.Repository;
using SubSonic.Schema;

namespace DataAccess.Entities
{
    public class MatrixSource : IBasicRecord, IActiveRecord, System.ComponentModel.INotifyPropertyChanged
    {
        #region OnPropertyChanged

        /// <summary>
        /// Raised from the column setters, and only when the stored value actually changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks for subscribers first, because invoking a null delegate throws. The name passed
        /// is the one each setter hard-codes.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region TestRepo

        /// <summary>
        /// One static repository shared by every MatrixSource in test mode. Items added by Setup
        /// are seen by all test-mode instances and static finders until ResetTestRepo runs.
        /// </summary>
        private static TestRepository<MatrixSource> testRepo;
        /// <summary>
        /// Public field set in Init. When true, repo points at testRepo and the command getters
        /// return bare commands.
        /// </summary>
        public bool TestMode;

        /// <summary>
        /// Creates the test repository lazily and keeps an existing one, so repeated calls leave
        /// earlier items in place.
        /// </summary>
        private static void SetTestRepo()
        {
            testRepo = testRepo ?? new TestRepository<MatrixSource>(new MethodicConstructorDB());
        }

        /// <summary>
        /// Discards the shared repository and builds a new one, dropping all items added by earlier
        /// Setup calls.
        /// </summary>
        public static void ResetTestRepo()
        {
            testRepo = null;
            SetTestRepo();
        }

        //allows the samples to get into specific states to test certain paths
        public static void Setup(List<MatrixSource> testlist)
        {
            // Replaces the item list outright, so the test repository then holds the given list
            // object itself rather than a copy made here.
            SetTestRepo();
            testRepo._items = testlist;
        }

        /// <summary>
        /// Appends one item to whatever the test repository already holds.
        /// </summary>
        public static void Setup(MatrixSource item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }

        /// <summary>
        /// Appends testItems default instances, and a zero or negative count adds none. Each is
        /// built with the parameterless constructor, which in test mode calls SetTestRepo again;
        /// that call does nothing because the repository already exists. Example: Setup(3) right
        /// after ResetTestRepo leaves three items.
        /// </summary>
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for(var i = 0;i < testItems; i++)
            {
                var item = new MatrixSource();
                testRepo._items.Add(item);
            }
        }

        #endregion

        #region Constructors
        
        /// <summary>
        /// Repository chosen in Init. All instance load, save and delete calls go through it.
        /// </summary>
        private IRepository<MatrixSource> repo;
        /// <summary>
        /// Table schema from the repository. Column setters search its Columns by name to find the
        /// entry to mark dirty.
        /// </summary>
        private ITable tbl;
        /// <summary>
        /// True until the record is added or marked otherwise. Save uses it to choose between
        /// insert and update, and Equals and GetHashCode use it to decide whether the key counts.
        /// </summary>
        private bool isNew;
        private bool isLoaded;
        /// <summary>
        /// Columns changed since the record was loaded or last updated, with at most one entry per
        /// column name.
        /// </summary>
        private List<IColumn> dirtyColumns;
        private readonly MethodicConstructorDB db;
                
        public bool IsNew() { return isNew; }
        public bool IsNewProperty { get { return isNew; } }
        public void SetIsNew(bool state) { isNew = state; }
        public bool IsLoaded() { return isLoaded; }
        public void SetIsLoaded(bool state) { isLoaded = state; }
        /// <summary>
        /// Stays false for a record never marked loaded, because the setters only record changes
        /// when isLoaded is true.
        /// </summary>
        public bool IsDirty() { return dirtyColumns.Count > 0; }
        public List<IColumn> GetDirtyColumns() { return dirtyColumns; }
                    
        /// <summary>
        /// Builds its own database object from the given settings. The connection string "test", in
        /// any letter case, switches the instance to the shared test repository.
        /// </summary>
        public MatrixSource(string connectionString, string providerName) 
        {
            db = new MethodicConstructorDB(connectionString, providerName);
            
            Init();
        }
        
        /// <summary>
        /// Every constructor must run this. The setters use dirtyColumns and tbl, so both are set
        /// here before any property can be assigned. A fresh instance is new and not loaded.
        /// </summary>
        private void Init() 
        {
            // Compares case-insensitively, so "TEST" also selects test mode.
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            
            if (TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<MatrixSource>(db);
            }
                            
            // Taken from whichever repository was chosen, so in test mode the column list is
            // whatever the test repository reports.
            tbl = repo.GetTable();
            isNew = true;
        }
        
        /// <summary>
        /// Uses the default database settings; test mode then follows from their connection string,
        /// as in the other constructor.
        /// </summary>
        public MatrixSource()
        {            
            db = new MethodicConstructorDB();
            
            Init();
        }

        public IList<IColumn> Columns { get { return tbl.Columns; } }
        
        /// <summary>
        /// Runs the parameterless constructor first so that repo exists. It then asks the
        /// repository to fill this instance from expression, and isLoaded records whether that
        /// worked. isNew keeps the value Init gave it here.
        /// </summary>
        public MatrixSource(Expression<Func<MatrixSource, bool>> expression)
            :this()
        {
            isLoaded = repo.Load(this, expression);
            if(isLoaded)
            {
            }
        }
        
        #endregion
                
        #region Shared methods
        
        /// <summary>
        /// A null or empty connectionString selects the default database settings and ignores
        /// providerName. Unlike Init, which compares the connection string itself, this method
        /// picks the test repository from the database object's TestMode.
        /// </summary>
        internal static IRepository<MatrixSource> GetRepo(string connectionString, string providerName)
        {
            MethodicConstructorDB _db;

            if(String.IsNullOrEmpty(connectionString))
            {
                _db = new MethodicConstructorDB();
            }
            else
            {
                _db = new MethodicConstructorDB(connectionString, providerName);
            }
            
            IRepository<MatrixSource> _repo;
            if(_db.TestMode) //test
            {
                SetTestRepo();
                _repo = testRepo;
            }
            else
            {
                _repo = new SubSonicRepository<MatrixSource>(_db);
            }
            return _repo;
        }

        internal static IRepository<MatrixSource> GetRepo()
        {
            // Empty strings make GetRepo fall back to the default settings.
            return GetRepo("", "");
        }
        
        /// <summary>
        /// Takes the first result of Find rather than requiring a single one, so several matches do
        /// not throw. A found record is marked loaded and not new, so later edits are tracked and
        /// Save updates instead of inserting. No match gives null.
        /// </summary>
        private static MatrixSource SingleOrDefault(IRepository<MatrixSource> repo, Expression<Func<MatrixSource, bool>> expression)
        {
            var results = repo.Find(expression);
            var result = results.FirstOrDefault();
            
            if(result != null)
            {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            
            return null;
        }
		
        public static MatrixSource SingleOrDefault(Expression<Func<MatrixSource, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }

        public static MatrixSource SingleOrDefault(Expression<Func<MatrixSource, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }

        /// <summary>
        /// Same lookup as SingleOrDefault, but with no match it returns a fresh record from the
        /// parameterless constructor. That record is bound to the default database even when the
        /// caller passed other connection settings, and saving it inserts.
        /// </summary>
        private static MatrixSource SingleOrNew(IRepository<MatrixSource> repo, Expression<Func<MatrixSource, bool>> expression)
        {
            var results = repo.Find(expression);
            var result = results.FirstOrDefault();
            
            if(result != null)
            {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            
            result = new MatrixSource();
            return result;
        }
		
        public static MatrixSource SingleOrNew(Expression<Func<MatrixSource, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }

        public static MatrixSource SingleOrNew(Expression<Func<MatrixSource, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }
		
        /// <summary>
        /// Applies the predicate through IQueryable.Any on the full query, so it is handed to the
        /// repository's query provider.
        /// </summary>
        public static bool Exists(Expression<Func<MatrixSource, bool>> expression, string connectionString, string providerName)
        {
            return All(connectionString, providerName).Any(expression);
        }
		
        public static bool Exists(Expression<Func<MatrixSource, bool>> expression)
        {
            return All().Any(expression);
        }

        /// <summary>
        /// ToList runs the query at once, so the returned list does not follow later table changes.
        /// </summary>
        public static IList<MatrixSource> Find(Expression<Func<MatrixSource, bool>> expression)
        {
            var repo = GetRepo();
            return repo.Find(expression).ToList();
        }
		
        public static IList<MatrixSource> Find(Expression<Func<MatrixSource, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }

        /// <summary>
        /// Returns a deferred query; nothing runs until it is enumerated.
        /// </summary>
        public static IQueryable<MatrixSource> All(string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetAll();
        }

        public static IQueryable<MatrixSource> All()
        {
            return GetRepo().GetAll();
        }

        /// <summary>
        /// sortBy, pageIndex and pageSize go to the repository unchanged, and the repository
        /// decides page numbering and ordering.
        /// </summary>
        public static PagedList<MatrixSource> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        
        public static PagedList<MatrixSource> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        
        public static PagedList<MatrixSource> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
        
        public static PagedList<MatrixSource> GetPaged(int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        
        #endregion

        #region Active Record

        /// <summary>
        /// Key column name; SetKeyValue uses it to find the property to assign by reflection.
        /// </summary>
        public string KeyName() { return "Id"; }

        /// <summary>
        /// Returns Id boxed as object, so the result is a long even for a new record whose Id is
        /// still zero.
        /// </summary>
        public object KeyValue() { return Id; }
        
        /// <summary>
        /// Null and DBNull are ignored, leaving Id unchanged. Any other value is converted to long
        /// with SubSonic's ChangeTypeTo and assigned through the Id property, so the usual setter
        /// logic runs.
        /// </summary>
        public void SetKeyValue(object value) 
        {
            if (value != null && value != DBNull.Value) 
            {  
                var convertedValue = value.ChangeTypeTo<long>();
                GetType().GetProperty(KeyName()).SetValue(this, convertedValue, null);
            }
        }
        
        /// <summary>
        /// Shows the device result name, falling back to object.ToString, the type name, when the
        /// name is null.
        /// </summary>
        public override string ToString() 
        {
            if(DeviceResultName != null) return DeviceResultName.ToString();
            else return base.ToString();
        }

        /// <summary>
        /// Same reference or two nulls are equal, and exactly one null is unequal. The object casts
        /// keep those null checks from calling this operator again. Everything else defers to
        /// Equals.
        /// </summary>
        public static bool operator ==(MatrixSource a, MatrixSource b)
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

        public static bool operator !=(MatrixSource a, MatrixSource b)
        {
            return !(a == b);
        }

        /// <summary>
        /// A record that is no longer new equals any MatrixSource with the same key value;
        /// otherwise reference equality applies. Example: two separately loaded objects with Id 7
        /// are equal, but two new objects with Id 0 are not.
        /// </summary>
        public override bool Equals(Object obj) 
        {
            if (obj is MatrixSource && this.KeyValue() != null && !isNew)
                return this.KeyValue().Equals(((MatrixSource)obj).KeyValue());
            else return base.Equals(obj);
        }
        
        /// <summary>
        /// Matches Equals: the key's hash once the record is not new, otherwise the reference-based
        /// hash. The value therefore differs before and after the record stops being new.
        /// </summary>
        public override int GetHashCode() 
        {
            if (!isNew && KeyValue() != null)
                return this.KeyValue().GetHashCode();
            else return base.GetHashCode();
        }
        
        /// <summary>
        /// Same text as ToString, but an empty string instead of the type name when there is no
        /// name.
        /// </summary>
        public string DescriptorValue() 
        {
            if(DeviceResultName != null) return DeviceResultName.ToString();
            else return string.Empty;
        }
        
        public string DescriptorColumn() { return "DeviceResultName"; }
        
        public static string GetKeyColumn() { return "Id"; }
        public static string GetDescriptorColumn() { return "DeviceResultName"; }

        #endregion

        #region Foreign Keys
        

        /// <summary>
        /// Returns a MatrixClauseColumn ActiveRecord list from the MatrixClauseColumn table
        /// </summary>
        public IQueryable<MatrixClauseColumn> MatricesClauseColumn
        {
            get
            {
                // Uses the default repository, not this instance's connection settings. The filter
                // compares each IdMatrixSource with this record's Id, and the deferred query is
                // rebuilt on every access.
                IRepository<MatrixClauseColumn> repo = MatrixClauseColumn.GetRepo();
                return repo.GetAll().Where(items => items.IdMatrixSource == idDbColumn);
            }
        }
    
        
        /// <summary>
        /// Per-instance cache of the related matrix. The getter refetches when the cache is empty
        /// or its Id no longer matches IdMatrix.
        /// </summary>
        private ResultInterpretationMatrix matrixDbColumn;
        /// <summary>
        /// Returns a ResultInterpretationMatrix ActiveRecord object related to this MatrixSource
        /// 
        /// </summary>
        public ResultInterpretationMatrix Matrix
        {
            get
            {
                // Example: after IdMatrix changes from 3 to 5, the cached matrix still has Id 3,
                // so it is reloaded with Id 5. If nothing matches, the cache stays null and every
                // access queries again.
                if(matrixDbColumn == null || matrixDbColumn.Id != this.idMatrixDbColumn)
                    matrixDbColumn = ResultInterpretationMatrix.SingleOrDefault(x => x.Id == this.idMatrixDbColumn);
                
                return matrixDbColumn;
            }
            set
            {
                // Clearing goes through the IdMatrix setter, so a loaded record marks the column
                // dirty and raises change events.
                if(value == null) 
                {
                    IdMatrix = null;
                    matrixDbColumn = null;
                } else 
                {
                    IdMatrix = value.Id;
                    matrixDbColumn = value;
                }
            }
        }

            
        
        /// <summary>
        /// Cache for the related parameter, kept in step with IdResultFunctionParameter like the
        /// matrix cache.
        /// </summary>
        private ResultFunctionParameter resultFunctionParameterDbColumn;
        /// <summary>
        /// Returns a ResultFunctionParameter ActiveRecord object related to this MatrixSource
        /// 
        /// </summary>
        public ResultFunctionParameter ResultFunctionParameter
        {
            get
            {
                // Same refetch rule as Matrix: a missing cache or a different Id triggers
                // SingleOrDefault on the default repository.
                if(resultFunctionParameterDbColumn == null || resultFunctionParameterDbColumn.Id != this.idResultFunctionParameterDbColumn)
                    resultFunctionParameterDbColumn = ResultFunctionParameter.SingleOrDefault(x => x.Id == this.idResultFunctionParameterDbColumn);
                
                return resultFunctionParameterDbColumn;
            }
            set
            {
                // Assignment goes through IdResultFunctionParameter, so dirty tracking and
                // notification run before the cache is replaced.
                if(value == null) 
                {
                    IdResultFunctionParameter = null;
                    resultFunctionParameterDbColumn = null;
                } else 
                {
                    IdResultFunctionParameter = value.Id;
                    resultFunctionParameterDbColumn = value;
                }
            }
        }

            
        
        /// <summary>
        /// Cache for the related Test record, with the same refetch and assignment rules as Matrix.
        /// </summary>
        private Test testDbColumn;
        /// <summary>
        /// Returns a Test ActiveRecord object related to this MatrixSource
        /// 
        /// </summary>
        public Test Test
        {
            get
            {
                if(testDbColumn == null || testDbColumn.Id != this.idTestDbColumn)
                    testDbColumn = Test.SingleOrDefault(x => x.Id == this.idTestDbColumn);
                
                return testDbColumn;
            }
            set
            {
                if(value == null) 
                {
                    IdTest = null;
                    testDbColumn = null;
                } else 
                {
                    IdTest = value.Id;
                    testDbColumn = value;
                }
            }
        }

        
        #endregion

        #region Columns

        
        /// <summary>
        /// Backing field for the key; SetKeyValue writes it through the Id property after an
        /// insert.
        /// </summary>
        private long idDbColumn;
        public long Id 
        { 
            get
            {
                return idDbColumn;
            }
            set
            {
                // Only a real change does any work. The column is found by name in the table
                // schema, and SingleOrDefault throws if two columns share that name. The column is
                // marked dirty only when the schema has it, it is not already listed, and the
                // record is loaded. Example: on a loaded record, setting Id to 4 and then 9 adds
                // one dirty entry and raises two events.
                if (idDbColumn != value) 
                {
                    idDbColumn = value;
                    IColumn col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
                    if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) dirtyColumns.Add(col);
                    OnPropertyChanged("Id");
                }
            }
        }

        
        private string deviceResultNameDbColumn;
        public string DeviceResultName 
        { 
            get
            {
                return deviceResultNameDbColumn;
            }
            set
            {
                // Strings compare by value, so assigning an equal string raises nothing, while
                // going from null to empty counts as a change.
                if (deviceResultNameDbColumn != value) 
                {
                    deviceResultNameDbColumn = value;
                    IColumn col = tbl.Columns.SingleOrDefault(x => x.Name == "DeviceResultName");
                    if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) dirtyColumns.Add(col);
                    OnPropertyChanged("DeviceResultName");
                }
            }
        }

        
        private Nullable<long> idResultFunctionParameterDbColumn;
        public Nullable<long> IdResultFunctionParameter 
        { 
            get
            {
                return idResultFunctionParameterDbColumn;
            }
            set
            {
                // Nullable comparison treats two nulls as equal and null versus a value as a
                // change, so clearing an id that is already null does nothing.
                if (idResultFunctionParameterDbColumn != value) 
                {
                    idResultFunctionParameterDbColumn = value;
                    IColumn col = tbl.Columns.SingleOrDefault(x => x.Name == "IdResultFunctionParameter");
                    if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) dirtyColumns.Add(col);
                    OnPropertyChanged("IdResultFunctionParameter");
                }
            }
        }

        
        private Nullable<long> idTestDbColumn;
        public Nullable<long> IdTest 
        { 
            get
            {
                return idTestDbColumn;
            }
            set
            {
                if (idTestDbColumn != value) 
                {
                    idTestDbColumn = value;
                    IColumn col = tbl.Columns.SingleOrDefault(x => x.Name == "IdTest");
                    if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) dirtyColumns.Add(col);
                    OnPropertyChanged("IdTest");
                }
            }
        }

        
        private Nullable<long> idMatrixDbColumn;
        public Nullable<long> IdMatrix 
        { 
            get
            {
                return idMatrixDbColumn;
            }
            set
            {
                if (idMatrixDbColumn != value) 
                {
                    idMatrixDbColumn = value;
                    // The Matrix setter also reaches this path and relies on it to mark the
                    // foreign key dirty.
                    IColumn col = tbl.Columns.SingleOrDefault(x => x.Name == "IdMatrix");
                    if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) dirtyColumns.Add(col);
                    OnPropertyChanged("IdMatrix");
                }
            }
        }
                
        #endregion

        #region Commands
        
        public DbCommand GetUpdateCommand()
        {
            // In test mode no SQL is built; the provider returns a plain command instead.
            if (TestMode)
                return db.DataProvider.CreateCommand();
            
            // Builds the update from current property values through SubSonic and converts it to a
            // provider command without executing it.
            return SubSonic.Extensions.Database.ToUpdateQuery<MatrixSource>(this, db.Provider).GetCommand().ToDbCommand();
        }
        
        public DbCommand GetInsertCommand()
        {
            if (TestMode)
                return db.DataProvider.CreateCommand();
                
            // Same pattern for the insert statement built from current values.
            return SubSonic.Extensions.Database.ToInsertQuery<MatrixSource>(this, db.Provider).GetCommand().ToDbCommand();
        }
        
        public DbCommand GetDeleteCommand()
        {
            if (TestMode)
                return db.DataProvider.CreateCommand();

            // Same pattern for the delete statement keyed on this record.
            return SubSonic.Extensions.Database.ToDeleteQuery<MatrixSource>(this, db.Provider).GetCommand().ToDbCommand();            
        }
        
        #endregion
        
        #region Saving
        
        public void Update()
        {
            // Uses this instance's own database provider.
            Update(db.DataProvider);
        }
        
        public void Update(IDataProvider provider)
        {
            // Nothing is written unless a column is dirty, so Update does nothing for a record
            // that was never marked loaded.
            if(dirtyColumns.Count > 0)
            {
                repo.Update(this, provider);
                // Clearing after the write lets the next edits start a fresh change set.
                dirtyColumns.Clear();
            }
        }
        
        public void Add()
        {
            Add(db.DataProvider);
        }
        
        public void Add(IDataProvider provider)
        {
            // Writes the repository's returned key into Id. The record then counts as loaded and
            // not new, so later edits are tracked and Save switches to Update.
            this.SetKeyValue(repo.Add(this, provider));
            isNew = false;
            isLoaded = true;
        }
        
        public void Save()
        {
            Save(db.DataProvider);
        }
        
        public void Save(IDataProvider provider)
        {
            // Example: a new record's first Save inserts. After DeviceResultName changes, the
            // second Save updates just that column's change set.
            if (isNew)
            {
                Add(provider);
            } 
            else
            {
                Update(provider);
            }
        }
        
        #endregion
        
        #region Deleting
               
        public int Delete(IDataProvider provider)
        {
            // Deletes by key through the repository and returns the count it reports.
            return repo.Delete(KeyValue());
        }
        
        public void Delete()
        {
            // Discards the count and leaves isNew and isLoaded as they were.
            Delete(db.DataProvider);
        }
        
        public static int Delete(Expression<Func<MatrixSource, bool>> expression)
        {
            var repo = GetRepo();
            // Deletes every row matching the expression through the default repository and returns
            // the repository's count.
            return repo.DeleteMany(expression);
        }
        
        #endregion

        #region ORMethods

        public void Load(IDataReader rdr)
        {
            // Always asks for the reader to be closed afterwards.
            Load(rdr, true);
        }
        
        public void Load(IDataReader rdr, bool closeReader)
        {
            // Reads only the next row. With no row left, the object is unchanged except that
            // isLoaded becomes false.
            if(rdr.Read())
            {
                try
                {
                    // Fills properties from the current row using SubSonic's reader extension.
                    rdr.Load(this);
                    isNew = false;
                    isLoaded = true;
                }
                catch
                {
                    // A failed fill marks the record unloaded and rethrows, which leaves before
                    // the close step below runs.
                    isLoaded = false;
                    throw;
                }
            }
            else
            {
                isLoaded = false;
            }

            // Closes the reader only when asked, so a caller can pass false to keep reading
            // further rows into other instances.
            if(closeReader) rdr.Dispose();
        }
        
        #endregion
    }
}
