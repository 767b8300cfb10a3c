/*
 * Active-record entity over SubSonic for a table with Id, IdResource, Name, Description,
 * IsForEnumTest, ExePath and ClassPath columns. Each instance picks its repository in Init: a
 * shared static in-memory test repository when the connection string is "test", otherwise a
 * SubSonic repository over MethodicConstructorDB. Static helpers pick a repository the same way
 * through GetRepo. Typed setters raise PropertyChanged and, once the record counts as loaded,
 * record the changed column in dirtyColumns. Save then calls Add for a new record or Update for a
 * saved one, and Update writes only when some column is dirty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SubSonic;
using SubSonic.Repository;
using SubSonic.DataProviders;
using System.Linq.Expressions;
using System.Data.Common;
using System.Data;
using SubSonic.Query;
using SubSonic.Schema;
using SubSonic.Extensions;
using System.Xml.Serialization;
using System.Collections;
namespace DataAccess.Entities {
    /// <summary>
    /// Active record for the MatrixAutoFillFunction table.
    /// </summary>
    public class MatrixAutoFillFunction: INotifyPropertyChanged, IBasicNameDescriptionRecord, SubSonic.Schema.IActiveRecord, IResourcedEntity
    {
        /// <summary>
        /// Raised by each typed property setter, but only when the assigned value differs from the
        /// stored one.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

// Raises the PropertyChanged event
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Does nothing when no handler is subscribed.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Static, so one in-memory repository is shared by every instance and every static helper
        /// in the process while test mode is on; the Setup overloads fill it.
        /// </summary>
        static TestRepository<MatrixAutoFillFunction> testRepo;
        static void SetTestRepo()
        {
            // Created lazily and only once; later calls keep the existing repository and its
            // items.
            testRepo = testRepo ?? new TestRepository<MatrixAutoFillFunction>(new MethodicConstructorDB());
        }
        public static void ResetTestRepo()
        {
            // Clearing the field first makes SetTestRepo build a fresh repository, which drops
            // items added by earlier Setup calls.
            testRepo = null;
            SetTestRepo();
        }
        public static void Setup(List<MatrixAutoFillFunction> testlist)
        {
            SetTestRepo();
            // Replaces the item list with the caller's list object itself, so later changes to
            // that list show up in the test repository.
            testRepo._items = testlist;
        }
        public static void Setup(MatrixAutoFillFunction item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }
        public static void Setup(int testItems)
        {
            SetTestRepo();
            // Adds testItems default rows; zero or a negative count adds none. Each row's
            // constructor runs Init, which may call SetTestRepo again harmlessly because it keeps
            // the existing repository.
            for(int i=0;i<testItems;i++)
            {
                var row = new MatrixAutoFillFunction();
                testRepo._items.Add(row);
            }
        }
        /// <summary>
        /// Set by Init from the connection string; it chooses the test repository and makes the
        /// Get*Command methods return blank commands.
        /// </summary>
        public bool TestMode = false;
        /// <summary>
        /// Per-instance repository chosen in Init and used by the expression constructor, Update,
        /// Add and Delete.
        /// </summary>
        IRepository<MatrixAutoFillFunction> repo;
        /// <summary>
        /// Returns the status of the underlying row in the database. True = new unsaved record.
        /// </summary>
        /// <returns></returns>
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
        /// <summary>
        /// Sets the "new" status of the underlying database record.
        /// </summary>
        /// <returns></returns>
        public void SetIsNew(bool state)
        {
            isNew=state;
        }
        /// <summary>
        /// Gets a value indicating whether this instance is loaded.
        /// </summary>
        /// <returns><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</returns>
        public bool IsLoaded()
        {
            return isLoaded;
        }
        public void SetIsLoaded(bool state)
        {
           isLoaded=state;
        }
        /// <summary>
        /// Returns true if this record needs saving - that is - if has it been changed since it was loaded.
        /// </summary>
        /// <returns></returns>
        public bool IsDirty()
        {
            // Changes made before the record is loaded leave this list empty, because the setters
            // only add columns while isLoaded is true.
            return dirtyColumns.Count > 0;
        }
        public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }
        /// <summary>
        /// Table schema from repo.GetTable(); every typed setter looks up its column metadata here
        /// by name.
        /// </summary>
        SubSonic.Schema.ITable tbl;
        public MatrixAutoFillFunction(string connectionString, string providerName)
        {
            // db must be assigned before Init, which reads db.DataProvider.
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }
        private void Init() {
            // The comparison ignores case, so "Test" or "TEST" also turn on test mode; the static
            // GetRepo uses db.TestMode instead of this comparison.
            TestMode = (db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase));
            // Must run before any property setter, because the setters read dirtyColumns and tbl.
            dirtyColumns = new List<IColumn>();
            if (TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<MatrixAutoFillFunction>(db);
            }
            // In test mode the schema comes from the shared test repository.
            tbl = repo.GetTable();
             // Every constructed instance starts as new; Add, Load and the
             // SingleOrDefault/SingleOrNew helpers clear the flag.
             isNew = true;
        }
        public MatrixAutoFillFunction()
        {
            db = new MethodicConstructorDB();
            Init();
        }
        public IList<IColumn> Columns
        {
            get { return tbl.Columns; }
        }
        /// <summary>
        /// Constructs a strongly-typed MatrixAutoFillFunction object with conditional loading.
        /// </summary>
        public MatrixAutoFillFunction(Expression<Func<MatrixAutoFillFunction, bool>> expression):this()
        {
            // Populates this instance in place. This constructor sets only isLoaded from the
            // result of repo.Load and leaves isNew as Init set it.
            isLoaded = repo.Load<MatrixAutoFillFunction>(this, expression);
        }
        internal static IRepository<MatrixAutoFillFunction> GetRepo(string connectionString, string providerName)
        {
            MethodicConstructorDB db;
            // A null or empty connection string falls back to the default database, and
            // providerName is then ignored.
            if (String.IsNullOrEmpty(connectionString))
            {
                db = new MethodicConstructorDB();
            }
            else
            {
                db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<MatrixAutoFillFunction> repo;
            // Decided by db.TestMode rather than by the string comparison Init uses.
            if (db.TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<MatrixAutoFillFunction>(db);
            }
            return repo;
        }
        internal static IRepository<MatrixAutoFillFunction> GetRepo()
        {
            return GetRepo("", "");
        }
        static MatrixAutoFillFunction SingleOrDefault(IRepository<MatrixAutoFillFunction> repo, Expression<Func<MatrixAutoFillFunction, bool>> expression)
        {
            // Only the first match is used and any further matches are ignored, so duplicates
            // raise no error.
            var result = repo.Find(expression).FirstOrDefault();
            if(result!=null) {
                // Marking the result loaded and saved makes later property changes dirty and
                // routes Save to Update.
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            // Returns null when nothing matches; no new record is created.
            return null;
        }
        public static MatrixAutoFillFunction SingleOrDefault(Expression<Func<MatrixAutoFillFunction, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrDefault(repo,expression);
        }
        public static MatrixAutoFillFunction SingleOrDefault(Expression<Func<MatrixAutoFillFunction, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo,expression);
        }
        static MatrixAutoFillFunction SingleOrNew(IRepository<MatrixAutoFillFunction> repo,Expression<Func<MatrixAutoFillFunction, bool>> expression)
        {
            var result = repo.Find(expression).FirstOrDefault();
            if(result!=null) {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            // The fresh instance is built with the default constructor, so it uses the default
            // connection even when the caller passed one. None of the values in the expression are
            // copied into it.
            return new MatrixAutoFillFunction();

        }
        public static MatrixAutoFillFunction SingleOrNew(Expression<Func<MatrixAutoFillFunction, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }
        public static MatrixAutoFillFunction SingleOrNew(Expression<Func<MatrixAutoFillFunction, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }
        public static bool Exists(Expression<Func<MatrixAutoFillFunction, bool>> expression, string connectionString, string providerName)
        {
            // Builds on All, so the same repository choice applies as in GetRepo.
            return All(connectionString, providerName).Any(expression);
        }
        public static bool Exists(Expression<Func<MatrixAutoFillFunction, bool>> expression)
        {
            return All().Any(expression);
        }
        public static IList<MatrixAutoFillFunction> Find(Expression<Func<MatrixAutoFillFunction, bool>> expression)
        {
            var repo = GetRepo();
            // ToList runs the query at once. Unlike SingleOrDefault, this method does not call
            // SetIsLoaded or SetIsNew on the results.
            return repo.Find(expression).ToList();
        }
        public static IList<MatrixAutoFillFunction> Find(Expression<Func<MatrixAutoFillFunction, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }
        public static IQueryable<MatrixAutoFillFunction> All(string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetAll();
        }
        public static IQueryable<MatrixAutoFillFunction> All()
        {
            // Returns the repository's queryable, so callers can keep composing Where, OrderBy and
            // similar calls on it.
            return GetRepo().GetAll();
        }
        public static PagedList<MatrixAutoFillFunction> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            // sortBy, pageIndex and pageSize are passed to the repository unchanged.
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<MatrixAutoFillFunction> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<MatrixAutoFillFunction> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
        public static PagedList<MatrixAutoFillFunction> GetPaged(int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        #region ds

        /// <summary>
        /// Returns the column name that this object maps as it's KeyColumn
        /// </summary>
        /// <returns></returns>
        public string KeyName()
        {
            return "Id";
        }
        /// <summary>
        /// Returns the value of the primary key of this record
        /// </summary>
        public object KeyValue()
        {
            return this.Id ;
        }

        /// <summary>
        /// Sets the value of the Primary Key in the intance of this class - e.g. after an insert
        /// </summary>
        public void SetKeyValue(object value)
        {
            // Null and DBNull are ignored, so the key stays unchanged when the insert returns no
            // key.
            if(value != null && value != DBNull.Value)
            {
                // Converts, for example, an int 42 or a decimal 42 to the long 42 and assigns it
                // through the Id property found by reflection, so the Id setter runs and raises
                // PropertyChanged("Id").
                var settable = value.ChangeTypeTo<long>();
                this.GetType().GetProperty(this.KeyName()).SetValue(this, settable, null);
            }
        }
        public override string ToString()
        {
            // Falls back to the default object text when Name is null.
            if(this.Name != null) return this.Name.ToString();
            else return base.ToString();
        }

        public static bool operator ==(MatrixAutoFillFunction a, MatrixAutoFillFunction b)
        {
            // Also covers the case where both operands are null.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            // The casts to object stop this check from calling this operator again.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Equals(b);
		}
		public static bool operator !=(MatrixAutoFillFunction a, MatrixAutoFillFunction b)
        {
			return !(a == b);
        }
        public override bool Equals(object obj)
        {
            // Keys are compared only when this record is not new. Two loaded records with Id 7 are
            // equal even as distinct objects, while a new record equals only itself. KeyValue
            // boxes a long, so it is never null here. Only this record's isNew is checked, not the
            // other's.
            if (obj is MatrixAutoFillFunction && this.KeyValue()!=null && !isNew)
                return this.KeyValue().Equals(((MatrixAutoFillFunction)obj).KeyValue());
            else
                return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            // Follows the same rule as Equals, so the hash changes when Add clears isNew; an
            // instance put in a hash set before saving may not be found there afterwards.
            if(!this.isNew && this.KeyValue()!=null)
                return this.KeyValue().GetHashCode();
            else
                return base.GetHashCode();

        }

        public string DescriptorValue() {
            if(this.Name != null) return this.Name.ToString();
            else return string.Empty;
        }

        public string DescriptorColumn() {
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

        #region Foreign Keys

        public IQueryable<MatrixAutoFillEnumValue> MatricesAutoFillEnumValue { 
            get{
                IRepository<MatrixAutoFillEnumValue> repo = MatrixAutoFillEnumValue.GetRepo();
                // Filters by the Id current at the time of access, using the default repository
                // rather than this instance's connection.
                return repo.GetAll().Where(items=>items.IdMatrixAutoFillFunction == this.idDbColumn);
            }
        }
    

        #endregion
    
        Resource resourceDbColumn;
        public Resource Resource
        {
            get
            {
                // Drops the cached Resource when IdResource has changed since it was cached; for
                // example, a cached Resource with Id 5 while IdResource is now 6 forces a reload.
                if(this.resourceDbColumn!=null && this.resourceDbColumn.Id != this.idResourceDbColumn)
                    this.resourceDbColumn = null;
                // Loads lazily through Resource.SingleOrDefault. When nothing matches, the cache
                // stays null and the next access queries again.
                return this.resourceDbColumn ?? (this.resourceDbColumn=Resource.SingleOrDefault(x => x.Id == this.idResourceDbColumn));
            }
            set
            {
                // Setting null clears both the foreign key and the cache.
                if(value==null)
                {
                    this.IdResource=null;
                    this.resourceDbColumn = null;
                }
                else
                {
                    // Goes through the IdResource setter, so the key column is marked dirty when
                    // the record is loaded.
                    this.IdResource = value.Id;
                    this.resourceDbColumn = value;
                }
            }
        }
    
        #region Foreign columns
        public IQueryable<MatrixResultColumn> MatricesResultColumn { 
            get{
                IRepository<MatrixResultColumn> repo = MatrixResultColumn.GetRepo();
                // Matches child rows whose IdMatrixAutoFill equals this record's current Id, using
                // the default repository.
                return repo.GetAll().Where(items=>items.IdMatrixAutoFill == this.idDbColumn);
            }
        }
    
        #endregion
        
        #region Methods
        bool isNew;
        bool isLoaded;
        List<IColumn> dirtyColumns;
        #region ' Update, Insert and Deletecommands
        public DbCommand GetUpdateCommand()
        {
            // In test mode a blank provider command is returned instead of building an update
            // query.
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
        public void Update()
        {
            Update(this.db.DataProvider);
    }
        public void Update(IDataProvider provider)
        {
            // Does nothing when no column is dirty, so changes made to an unloaded record are
            // never written through Update.
            if (this.dirtyColumns.Count > 0)
                repo.Update(this, provider);
        }
        public void Add()
        {
            Add(db.DataProvider);
        }
        public void Add(IDataProvider provider)
        {
            // repo.Add returns the new key and SetKeyValue stores it in Id. For a record that was
            // never loaded, isLoaded is still false at this point, so the Id change is not marked
            // dirty.
            this.SetKeyValue(repo.Add(this,provider));
            // From here on, Save routes to Update. dirtyColumns is not cleared here.
            isNew = false;
            isLoaded = true;
        }
        public void Save()
        {
            Save(db.DataProvider);
        }
        public void Save(IDataProvider provider)
        {
            // The choice rests only on isNew, so a record built with the default constructor and
            // never loaded is always inserted.
            if (this.isNew) {
                this.Add(provider);
            }else{
                this.Update(provider);
    }
        }
        public int Delete(IDataProvider provider)
        {
            // Deletes by KeyValue through this instance's repository; isNew and isLoaded are left
            // unchanged.
            var result = repo.Delete(this.KeyValue());
            return result;
        }
        public void Delete()
        {
            this.Delete(this.db.DataProvider);
        }
        public static int Delete(Expression<Func<MatrixAutoFillFunction, bool>> expression)
        {
            var repo = GetRepo();
            // Uses the default repository and returns the count the repository reports.
            return repo.DeleteMany(expression);
        }
        public void Load(IDataReader rdr)
        {
            // This overload always disposes the reader afterwards.
            Load(rdr, true);
        }
        public void Load(IDataReader rdr, bool closeReader) {
            // Only the first row is read, and any further rows are left unread.
            if (rdr.Read()) {
                try {
                    // The SubSonic extension copies the reader's columns into this object's
                    // properties.
                    rdr.Load(this);
            isNew = false;
                    isLoaded = true;
                } catch  {
                    isLoaded = false;
                    throw;
                }
            } else {
                // With no row, isLoaded becomes false and isNew keeps its previous value.
                isLoaded = false;
            }
            if (closeReader)
                rdr.Dispose();
        }
        #endregion
        /// <summary>
        /// Assigned in both public constructors before Init, which reads it.
        /// </summary>
        private readonly MethodicConstructorDB db;
        
            #region Typed Columns
    

            
            
                public long Id 
                {
                    get
                    {
                        return this.idDbColumn;
                    }
                    set
                    {
                        if (this.idDbColumn != value)
                        {
                            this.idDbColumn = value;
                            // SingleOrDefault throws if the schema holds more than one column
                            // named "Id".
                            var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Id");
                            // Each column is added at most once, and only while the record is
                            // loaded.
                            if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                                this.dirtyColumns.Add(col);
                            OnPropertyChanged("Id");
                        }
                    }
                }
            
            
            
            
                
                    public long? IdResource 
                {
                    get
                    {
                        return this.idResourceDbColumn;
                    }
                    set
                    {
                        // Lifted comparison on long?: a change from null to 0 counts as a change
                        // and is recorded.
                        if (this.idResourceDbColumn != value)
                        {
                            this.idResourceDbColumn = value;
                            var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IdResource");
                            if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                                this.dirtyColumns.Add(col);
                            OnPropertyChanged("IdResource");
                        }
                    }
                }
            
            
            
            
            
                public string Name 
                {
                    get
                    {
                        return this.nameDbColumn;
                    }
                    set
                    {
                        // String != compares by value, so assigning an equal string raises no
                        // event and marks nothing dirty.
                        if (this.nameDbColumn != value)
                        {
                            this.nameDbColumn = value;
                            var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Name");
                            if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                                this.dirtyColumns.Add(col);
                            OnPropertyChanged("Name");
                        }
                    }
                }
            
            
            
            
                public string Description 
                {
                    get
                    {
                        return this.descriptionDbColumn;
                    }
                    set
                    {
                        if (this.descriptionDbColumn != value)
                        {
                            this.descriptionDbColumn = value;
                            var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Description");
                            if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                                this.dirtyColumns.Add(col);
                            OnPropertyChanged("Description");
                        }
                    }
                }
            
            
            
            
                /// <summary>
                /// Plain int column, stored and tracked like the others.
                /// </summary>
                public int IsForEnumTest 
                {
                    get
                    {
                        return this.isForEnumTestDbColumn;
                    }
                    set
                    {
                        if (this.isForEnumTestDbColumn != value)
                        {
                            this.isForEnumTestDbColumn = value;
                            var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IsForEnumTest");
                            if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                                this.dirtyColumns.Add(col);
                            OnPropertyChanged("IsForEnumTest");
                        }
                    }
                }
            
            
            
            
                public string ExePath 
                {
                    get
                    {
                        return this.exePathDbColumn;
                    }
                    set
                    {
                        if (this.exePathDbColumn != value)
                        {
                            this.exePathDbColumn = value;
                            var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "ExePath");
                            if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                                this.dirtyColumns.Add(col);
                            OnPropertyChanged("ExePath");
                        }
                    }
                }
            
            
            
            
                public string ClassPath 
                {
                    get
                    {
                        return this.classPathDbColumn;
                    }
                    set
                    {
                        if (this.classPathDbColumn != value)
                        {
                            this.classPathDbColumn = value;
                            var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "ClassPath");
                            if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                                this.dirtyColumns.Add(col);
                            OnPropertyChanged("ClassPath");
                        }
                    }
                }
            
            
            
            
            
            
        #endregion
        #region Private members
            
                /// <summary>
                /// Backing fields for the typed properties; they hold 0 or null until set or
                /// loaded.
                /// </summary>
                long idDbColumn;
            
                long? idResourceDbColumn;
            
                string nameDbColumn;
            
                string descriptionDbColumn;
            
                int isForEnumTestDbColumn;
            
                string exePathDbColumn;
            
                string classPathDbColumn;

            #endregion
    }
}
