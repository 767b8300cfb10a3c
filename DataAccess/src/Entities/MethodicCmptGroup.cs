/*
 * Maps each row of the MethodicCmptGroup table to an object with five column properties, static
 * query helpers, and instance Add, Update, Save, Delete and Load methods. Every constructor runs
 * Init. Init picks the repository: a static in-memory TestRepository shared by all instances when
 * the connection string is "test", and otherwise a SubSonicRepository. The static methods pick
 * their repository in a similar way through GetRepo, but they rely on the database object's
 * TestMode flag. Property setters record changed columns in dirtyColumns only while isLoaded is
 * set, and Update writes only when that list is non-empty, so edits reach the database only after
 * a load or Add. Save uses isNew to choose between insert and update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;
using System.Linq;
using System.ComponentModel;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Repository;
using SubSonic.Extensions;

namespace DataAccess.Entities{
    /// <summary>
    /// This is an ActiveRecord class which wraps the MethodicCmptGroup table.
    /// </summary>
    public class MethodicCmptGroup : IBasicRecord, IActiveRecord, INotifyPropertyChanged
    {	        	
        #region .ctors and Default Settings

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property; the null check skips the call when no
        /// handler is attached.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null )
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// One in-memory repository shared by every instance and static call in test mode;
        /// SetTestRepo creates it on first use and it lives until ResetTestRepo.
        /// </summary>
        static TestRepository<MethodicCmptGroup> testRepo;
        public bool TestMode;
        private IRepository<MethodicCmptGroup> repo;
        private ITable tbl;
        /// <summary>
        /// True until the object is loaded or added; Save uses it to choose insert or update, and
        /// Equals and GetHashCode fall back to reference identity while it is set.
        /// </summary>
        private bool isNew;
        /// <summary>
        /// Gates dirty tracking: property setters record a changed column only while this is true,
        /// so values assigned to a fresh object before Add are not listed as dirty.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Columns changed since loading, each listed at most once.
        /// </summary>
        private List<IColumn> dirtyColumns;
        private readonly MethodicConstructorDB db;
        private static void SetTestRepo() {
            // Creates the shared test repository only if none exists, so repeated calls keep the
            // items already placed in it.
            testRepo = testRepo ?? new TestRepository<MethodicCmptGroup>(new MethodicConstructorDB());
        }
        public static void ResetTestRepo() {
            // Dropping the reference first forces SetTestRepo to build a new repository,
            // discarding items from earlier Setup calls.
            testRepo = null;
            SetTestRepo();
        }
        public static void Setup(List<MethodicCmptGroup> testlist) {
            SetTestRepo();
            // Assigns the caller's list itself rather than a copy, so the caller and the
            // repository share one list.
            testRepo._items = testlist;
        }
        public static void Setup(MethodicCmptGroup item)
        {
            SetTestRepo();
            // Appends to the existing items rather than replacing them.
            testRepo._items.Add(item);
        }
        public static void Setup(int testItems) {
            SetTestRepo();
            for (int i = 0; i < testItems; i++) {
                // Each placeholder runs the parameterless constructor, which runs Init and builds
                // its own database object; its fields keep their default values.
                MethodicCmptGroup item = new MethodicCmptGroup();
                testRepo._items.Add(item);
            }
        }

        public bool IsNew()
        {
            return isNew;
        }
        /// <summary>
        /// Same flag as IsNew, exposed as a read-only property.
        /// </summary>
        public bool IsNewProperty { get { return isNew; } }
        public void SetIsNew(bool state)
        {
            isNew = state;
        }

        public bool IsLoaded()
        {
            return isLoaded;
        }
        public void SetIsLoaded(bool state) {
            isLoaded = state;
        }
        /// <summary>
        /// Determines whether the object is dirty i.e. if any properties were updated after loading the object from the database. 
        /// </summary>
        public bool IsDirty()
        {
            // dirtyColumns is created in Init, which every constructor runs, so it is not null
            // here.
            return dirtyColumns.Count > 0;
        }
        /// <summary>
        /// Gets the dirty columns.
        /// </summary>
        /// <returns>List<IColumn></returns>
        public List<IColumn> GetDirtyColumns()
        {
            // Returns the live list, not a copy, so changes made by the caller affect what Update
            // checks.
            return dirtyColumns;
        }
        // public implementation
        public MethodicCmptGroup(string connectionString, string providerName) {
            // Init then derives test mode from this connection string.
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }
        // common initialization
        private void Init()
        {
			// The comparison ignores case, so "Test" or "TEST" also selects the in-memory
			// repository.
			TestMode = db.DataProvider.ConnectionString.Equals("test",StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();

            if (TestMode) {
                SetTestRepo();
                repo = testRepo;
            } else {
                // Live repository bound to this instance's database object.
                repo = new SubSonicRepository<MethodicCmptGroup>(db);
            }
            // Column metadata that the property setters search to find the column to mark dirty.
            tbl = repo.GetTable();
            // Every constructed object starts as new; only a successful load or Add clears this.
            isNew = true;
        }
        public MethodicCmptGroup() {
            db = new MethodicConstructorDB();
            Init();
        }
        public IList<IColumn> Columns {
            get {
                return tbl.Columns;
            }
        }
        /// <summary>
        /// Chains to the default constructor so repo and tbl exist before the load runs.
        /// </summary>
        public MethodicCmptGroup(Expression<Func<MethodicCmptGroup, bool>> expression)
            : this()
        {
            // isLoaded reflects whether a row matched. A matched row is no longer new.
            isLoaded = repo.Load(this, expression);
            if (isLoaded) { isNew = false; }
        }

        #endregion
        #region Static Methods
        internal static IRepository<MethodicCmptGroup> GetRepo(string connectionString, string providerName) {
            MethodicConstructorDB db;
            // A null or empty connection string selects the default database and ignores
            // providerName.
            if (String.IsNullOrEmpty(connectionString)) {
                db = new MethodicConstructorDB();
            } else {
                db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<MethodicCmptGroup> rep;
            // Init compares the connection string to "test", whereas this static path relies on
            // the database object's own TestMode flag.
            if (db.TestMode) {
                SetTestRepo();
                rep = testRepo;
            } else {
                rep = new SubSonicRepository<MethodicCmptGroup>(db);
            }
            return rep;
        }
        internal static IRepository<MethodicCmptGroup> GetRepo() {
            // Empty strings route to the default database in the overload above.
            return GetRepo("", "");
        }
        private static MethodicCmptGroup SingleOrDefault(IRepository<MethodicCmptGroup> repo, Expression<Func<MethodicCmptGroup, bool>> expression) {
            // Takes the first match only; further matches are ignored rather than reported.
            var result = repo.Find(expression).FirstOrDefault();
            if (result != null) {
                // Marking the result loaded and not new turns on dirty tracking and makes Save
                // update instead of insert.
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            } else
                return null;
        }
        public static MethodicCmptGroup SingleOrDefault(Expression<Func<MethodicCmptGroup, bool>> expression) {
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }
        public static MethodicCmptGroup SingleOrDefault(Expression<Func<MethodicCmptGroup, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }
        private static MethodicCmptGroup SingleOrNew(IRepository<MethodicCmptGroup> repo, Expression<Func<MethodicCmptGroup, bool>> expression) {
            var result = repo.Find(expression).FirstOrDefault();
            if (result != null) {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            } else {
                // The new object is empty: values named in the expression are not copied into it,
                // and it uses the default database even when the caller passed a connection
                // string.
                result = new MethodicCmptGroup();
                return result;
            }
        }
        public static MethodicCmptGroup SingleOrNew(Expression<Func<MethodicCmptGroup, bool>> expression) {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }
        public static MethodicCmptGroup SingleOrNew(Expression<Func<MethodicCmptGroup, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }
        public static bool Exists(Expression<Func<MethodicCmptGroup, bool>> expression, string connectionString, string providerName) {
            // Returns false when no row matches, including on an empty table.
            return All(connectionString, providerName).Any(expression);
        }
        public static bool Exists(Expression<Func<MethodicCmptGroup, bool>> expression) {
            return All().Any(expression);
        }
        public static IList<MethodicCmptGroup> Find(Expression<Func<MethodicCmptGroup, bool>> expression) {
            var repo = GetRepo();
            // ToList runs the query at once; unlike SingleOrDefault, this method does not itself
            // mark the results loaded or not new.
            return repo.Find(expression).ToList();
        }
        public static IList<MethodicCmptGroup> Find(Expression<Func<MethodicCmptGroup, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }
        public static IQueryable<MethodicCmptGroup> All(string connectionString, string providerName) {
            // Returns the repository's query over all rows, which callers can filter further.
            return GetRepo(connectionString, providerName).GetAll();
        }
        public static IQueryable<MethodicCmptGroup> All() {
            return GetRepo().GetAll();
        }
        public static PagedList<MethodicCmptGroup> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
            // sortBy, pageIndex and pageSize pass straight to the repository, which decides how
            // they are interpreted.
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<MethodicCmptGroup> GetPaged(string sortBy, int pageIndex, int pageSize) {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }

        public static PagedList<MethodicCmptGroup> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
        public static PagedList<MethodicCmptGroup> GetPaged(int pageIndex, int pageSize) {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        /// <summary>
        /// Returns the Key property name.
        /// </summary>
        public string KeyName()
        {
            // Must match the key property's name, because SetKeyValue looks that property up by
            // this string through reflection.
            return "Id";
        }
        /// <summary>
        /// Returns the Key property value.
        /// </summary>
        public object KeyValue()
        {
            // Boxes the long Id, so the result is never null; a fresh object returns 0.
            return Id;
        }
        /// <summary>
        /// Sets the value of the Key property.
        /// </summary>
        public void SetKeyValue(object value) {
            // Null and DBNull are ignored, which leaves Id unchanged.
            if (value != null && value != DBNull.Value) {
                // Converts the provider's key type to long; for example, a boxed decimal 42
                // becomes 42L.
                var convertedValue = value.ChangeTypeTo<long>();
                // Setting through the property rather than the field raises PropertyChanged for
                // Id, and marks Id dirty if the object is already loaded.
                this.GetType().GetProperty(this.KeyName()).SetValue(this, convertedValue, null);
            }
        }
        /// <summary>
        /// Returns a string representation of the name column.
        /// </summary>
        public override string ToString()
        {
            // Falls back to the default object string when Name1 is null, whereas DescriptorValue
            // returns an empty string in that case.
            if (Name1 != null) {
                return Name1.ToString();
            }
            return base.ToString();
        }
        public static bool operator ==(MethodicCmptGroup a, MethodicCmptGroup b)
        {
            // Handles the same-instance and both-null cases before the null checks.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            // The casts to object compare references, so this check does not call the operator
            // again.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return a.Equals(b);
        }
        public static bool operator !=(MethodicCmptGroup a, MethodicCmptGroup b)
        {
            return !(a == b);
        }
        public override bool Equals(object obj)
        {
            // Only a loaded or added object compares by key: for example, two loaded instances
            // with Id 7 are equal, while a new object uses reference equality.
            if (obj is MethodicCmptGroup &&
                this.KeyValue()!=null && 
                !this.isNew)
            {
                // Both keys are boxed longs, so Equals compares their numeric values.
                return this.KeyValue().Equals(((MethodicCmptGroup)obj).KeyValue());
            }
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            // Matches Equals by hashing the key for persisted objects and using the reference hash
            // for new ones.
            if (!this.isNew &&
                this.KeyValue() != null)
            {
                return this.KeyValue().GetHashCode();
            }
            return base.GetHashCode();
        }
        public string DescriptorValue()
        {
            if (Name1 != null) {
                return Name1.ToString();
            }
            return string.Empty;
        }
        public string DescriptorColumn()
        {
            // Name of the column that DescriptorValue and ToString read.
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
        /// Returns the Methodic rows of this group.
        /// </summary>
        public IQueryable<Methodic> Methodics
        {
            get
            {
                // Uses the default repository, not this instance's connection.
                IRepository<Methodic> repo = Methodic.GetRepo();
                // The filter reads this object's Id; for example, with Id 3 the query selects
                // Methodic rows whose IdMethodicCmptGroup is 3.
                return repo.GetAll().Where(items => items.IdMethodicCmptGroup == idDbColumn);
            }
        }
        private AnalisysTemplate analisysTemplateDbColumn;
        public AnalisysTemplate AnalisysTemplate {
            get {
                // Reloads when nothing is cached or when the cached template's Id no longer
                // matches the foreign key, for example after IdAnalisysTemplate changes from 4 to
                // 9; if no template matches, null is cached and the next get queries again.
                if (analisysTemplateDbColumn == null || analisysTemplateDbColumn.Id!=idAnalisysTemplateDbColumn) {
                    analisysTemplateDbColumn = AnalisysTemplate.SingleOrDefault(x => x.Id == idAnalisysTemplateDbColumn);
                }
                return analisysTemplateDbColumn;
            }
            set {
                if (value == null) { 
                    // Stores -1 as the foreign key through the property, so dirty tracking and
                    // PropertyChanged still apply.
                    IdAnalisysTemplate = -1;
                    analisysTemplateDbColumn = null;
                } else {
                    // Caches the given object without a query and takes the key from it.
                    IdAnalisysTemplate = value.Id;
                    analisysTemplateDbColumn = value;
                }
            }
        }
        #endregion


        #region Data Properties

        private long idDbColumn;
        public long Id
        {
            get
            {
                return idDbColumn;
            }
            set
            {
                // Assigning the current value does nothing: no dirty mark and no PropertyChanged.
                if (idDbColumn != value)
                {
                    idDbColumn = value;
                    // If no column has this name, the value still changes but nothing is marked
                    // dirty.
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");	
                    // Adds the column only once, and only when the object is loaded.
                    if (col != null && (dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded))
                    {
                        dirtyColumns.Add(col);
                    }
                    // Raised for every real change, whether or not the object is loaded.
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
                // Same change-tracking steps as the Id setter, keyed on the Name1 column.
                if (name1DbColumn != value)
                {
                    name1DbColumn = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Name1");	
                    if (col != null && (dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded))
                    {
                        dirtyColumns.Add(col);
                    }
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
                if (descriptionDbColumn != value)
                {
                    descriptionDbColumn = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Description");	
                    if (col != null && (dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded))
                    {
                        dirtyColumns.Add(col);
                    }
                    OnPropertyChanged("Description");
                }
            }
        }
        
        /// <summary>
        /// Foreign key read by the AnalisysTemplate property; -1 is stored when that property is
        /// set to null.
        /// </summary>
        private long idAnalisysTemplateDbColumn;
        public long IdAnalisysTemplate
        {
            get
            {
                return idAnalisysTemplateDbColumn;
            }
            set
            {
                if (idAnalisysTemplateDbColumn != value)
                {
                    idAnalisysTemplateDbColumn = value;
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdAnalisysTemplate");	
                    if (col != null && (dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded))
                    {
                        dirtyColumns.Add(col);
                    }
                    OnPropertyChanged("IdAnalisysTemplate");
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
                if (name2DbColumn != value)
                {
                    name2DbColumn = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Name2");	
                    if (col != null && (dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded))
                    {
                        dirtyColumns.Add(col);
                    }
                    OnPropertyChanged("Name2");
                }
            }
        }
        #endregion

        #region Typed Columns
        public DbCommand GetUpdateCommand()
        {
            // In test mode no SQL is built; an empty command from the provider is returned
            // instead.
            if (TestMode) return db.DataProvider.CreateCommand();
            // Builds the SQL from this object's current values for the database's provider.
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
            // Nothing is written when no column is dirty. The dirty list is cleared after writing.
            if (dirtyColumns.Count>0) { repo.Update(this, provider); dirtyColumns.Clear(); }
        }

        public void Add()
        {
            Add(db.DataProvider);
        }
        public void Add(IDataProvider provider)
        {
            // The key returned by the repository is written into Id; a null or DBNull key leaves
            // Id as it was.
            this.SetKeyValue(repo.Add(this, provider));
            // After the insert the object counts as persisted: Save now updates, and later edits
            // are tracked as dirty.
            isNew = false;
            isLoaded = true;
        }

        public void Save()
        {
            Save(db.DataProvider);
        }
        public void Save(IDataProvider provider)
        {
            // Only isNew decides; a new object with an Id already set is still inserted.
            if (this.isNew)
            {
                Add(provider);
            }
            else
            {
                Update(provider);
            }
        }
        public int Delete(IDataProvider provider) {
            // Deletes by key through the repository bound to this instance and returns the
            // repository's count; isNew and isLoaded are left unchanged.
            var result = repo.Delete(KeyValue());
            return result;

        }
        public void Delete() {
            this.Delete(db.DataProvider);
        }
        public static int Delete(Expression<Func<MethodicCmptGroup, bool>> expression) {
            var repo = GetRepo();
            // Deletes every row matching the expression through the default repository and returns
            // the repository's count.
            return repo.DeleteMany(expression);

        }
        #endregion
        #region Load from reader/dataset
        public void Load(IDataReader rdr)
        {
            // Disposes the reader after the single read.
            Load(rdr, true);
        }
        public void Load(IDataReader rdr, bool closeReader)
        {
            // Reads only the next row; a reader with no row left leaves the object unloaded.
            if (rdr.Read())
            {
                try
                {
                    // Copies the current row into this object.
                    rdr.Load(this);
                    this.isNew = false;
                    this.isLoaded = true;
                }
                catch
                {
                    this.isLoaded = false;
                    // Rethrows with the original stack; because of this, the dispose below is
                    // skipped and the caller still owns the reader.
                    throw;
                }
            }
            else
            {
                this.isLoaded = false;
            }
            // With closeReader false, the caller keeps the reader and can read further rows.
            if (closeReader) rdr.Dispose();
        }
        #endregion
    }
}
