/*
 * Maps one database row to an object that can query, load, insert, update and delete itself, with
 * a "test" mode that works on an in-memory list instead of the database. Every instance builds a
 * database context and chooses a repository in Init, either a static test repository shared by all
 * instances or a SubSonic repository. Static finders obtain their own repository through GetRepo
 * and mark found rows as loaded and not new. Property setters record changed columns only once the
 * object counts as loaded, and Update sends nothing unless a column was recorded. Two related
 * objects are fetched lazily by their id properties and cached.
 */
namespace DataAccess.Entities {
    using System;
    using System.Linq;
    using System.Data;
    using System.Linq.Expressions;
    using System.Data.Common;
    using System.Collections.Generic;
    using System.ComponentModel;
    using SubSonic.Schema;
    using SubSonic.DataProviders;
    using SubSonic;
    using SubSonic.Repository;
    using SubSonic.Extensions;
    /// <summary>
    /// Equality and hashing are keyed on Id once the object has been saved or loaded, and by
    /// reference before that.
    /// </summary>
    public class MatrixAutoFillEnumValue: IBasicRecord, IActiveRecord, INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when something has subscribed; the column setters call it
        /// after storing a new value.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName) {
            if(this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #region Static Helpers
        /// <summary>
        /// One list-backed repository is shared by every test-mode instance and every static
        /// helper, so items added through Setup are visible to all of them until ResetTestRepo
        /// runs.
        /// </summary>
        private static TestRepository<MatrixAutoFillEnumValue> testRepo;
        public bool TestMode;
        private static void SetTestRepo()  {
            // Creates the test repository only when none exists, so repeated calls keep the same
            // shared items.
            testRepo = testRepo ?? new TestRepository<MatrixAutoFillEnumValue>(new MethodicConstructorDB());
        }
        public static void ResetTestRepo() {
            // Clearing first forces SetTestRepo to build a fresh repository, dropping all items
            // added so far.
            testRepo = null;
            SetTestRepo();
        }
        public static void Setup(List<MatrixAutoFillEnumValue> testlist) {
            SetTestRepo();
            // Replaces the whole shared item list with the caller's list rather than appending to
            // it.
            testRepo._items = testlist;
        }
        public static void Setup(MatrixAutoFillEnumValue item) {
            SetTestRepo();
            testRepo._items.Add(item);
        }
        /// <summary>
        /// Appends testItems blank instances; zero or a negative count adds nothing. Each new
        /// instance runs its own Init.
        /// </summary>
        public static void Setup(int testItems) {
            SetTestRepo();
            for(int i = 0; i < testItems; i++) {
                var item = new MatrixAutoFillEnumValue();
                testRepo._items.Add(item);
            }
        }
        #endregion
        private IRepository<MatrixAutoFillEnumValue> repo;
        private ITable tbl;
        private bool isNew;
        private bool isLoaded;
        /// <summary>
        /// Columns changed since the object was loaded; a column appears at most once, and only
        /// changes made while isLoaded is true are recorded.
        /// </summary>
        private List<IColumn> dirtyColumns;
        public bool IsNew() {
            return this.isNew;
        }
        public bool IsNewProperty {
            get {
                return this.isNew;
            }
        }
        public void SetIsNew(bool state) {
            isNew = state;
        }
        public bool IsLoaded() {
            return this.isLoaded;
        }
        public void SetIsLoaded(bool state) {
            isLoaded = state;
        }
        public bool IsDirty() {
            // True once any tracked column has changed; a new, unloaded object stays clean however
            // many properties are set.
            return this.dirtyColumns.Count > 0;
        }
        public List<IColumn> GetDirtyColumns() {
            return dirtyColumns;
        }
        #region Ctors
        public MatrixAutoFillEnumValue(string connectionString, string providerName) {
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }
        /// <summary>
        /// Must run in every constructor before any property setter, because setters read tbl and
        /// dirtyColumns.
        /// </summary>
        private void Init() {
            // Test mode is chosen only when the connection string equals "test", ignoring case;
            // any other value uses the database.
            this.TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            this.dirtyColumns = new List<IColumn>();
            if(this.TestMode) {
                SetTestRepo();
                this.repo = testRepo;
            } else {
                this.repo = new SubSonicRepository<MatrixAutoFillEnumValue>(db);
            }
            // tbl supplies the column schema that the setters search by name when recording
            // changes.
            this.tbl = this.repo.GetTable();
            this.isNew = true;
        }
        public MatrixAutoFillEnumValue() {
            db = new MethodicConstructorDB();
            Init();
        }
        public IList<IColumn> Columns {
            get {
                return tbl.Columns;
            }
        }
        public MatrixAutoFillEnumValue(Expression<Func<MatrixAutoFillEnumValue, bool>> expression) : this() {
            // If no row matches, isLoaded stays false and the object remains new, so a later Save
            // inserts it.
            this.isLoaded = this.repo.Load(this, expression);
            if(isLoaded) {
                this.isNew = false;
            }
        }
        internal static IRepository<MatrixAutoFillEnumValue> GetRepo(string connectionString, string providerName) {
            MethodicConstructorDB db;
            // With an empty connection string the default context is used and providerName is not
            // read.
            if(String.IsNullOrEmpty(connectionString)) {
                db = new MethodicConstructorDB();
            } else {
                db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<MatrixAutoFillEnumValue> repo;
            // Here the test decision comes from the context's TestMode, not from the string
            // comparison Init uses.
            if(db.TestMode) {
                SetTestRepo();
                repo = testRepo;
            } else {
                repo = new SubSonicRepository<MatrixAutoFillEnumValue>(db);
            }
            return repo;
        }
        internal static IRepository<MatrixAutoFillEnumValue> GetRepo() {
            return GetRepo("", "");
        }
        private static MatrixAutoFillEnumValue SingleOrDefault(IRepository<MatrixAutoFillEnumValue> repo, Expression<Func<MatrixAutoFillEnumValue, bool>> expression) {
            // Takes the first match only; extra matches are ignored rather than raising an error.
            MatrixAutoFillEnumValue single = repo.Find(expression).FirstOrDefault();
            if(single != null){
                // Marking it loaded and not new makes later setter calls tracked and lets Save
                // choose Update.
                single.SetIsLoaded(true);
                single.SetIsNew(false);
                return single;
            }
            return null;
        }
        public static MatrixAutoFillEnumValue SingleOrDefault(Expression<Func<MatrixAutoFillEnumValue, bool>> expression) {
            var repo = GetRepo();
            return SingleOrDefault(repo,expression);
        }
        public static MatrixAutoFillEnumValue SingleOrDefault(Expression<Func<MatrixAutoFillEnumValue, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return SingleOrDefault(repo, expression);
        }
        private static MatrixAutoFillEnumValue SingleOrNew(IRepository<MatrixAutoFillEnumValue> repo, Expression<Func<MatrixAutoFillEnumValue, bool>> expression) {
            MatrixAutoFillEnumValue single = repo.Find(expression).FirstOrDefault();
            if(single != null){
                single.SetIsLoaded(true);
                single.SetIsNew(false);
                return single;
            }
            
			// The fallback is a blank new instance; it does not copy any values from the
			// expression.
			var newItem = new MatrixAutoFillEnumValue();
            return newItem;
        }
        public static MatrixAutoFillEnumValue SingleOrNew(Expression<Func<MatrixAutoFillEnumValue, bool>> expression) {
            var repo = GetRepo();
            return SingleOrNew(repo,expression);
        }
        public static MatrixAutoFillEnumValue SingleOrNew(Expression<Func<MatrixAutoFillEnumValue, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return SingleOrNew(repo, expression);
        }
        public static bool Exists(Expression<Func<MatrixAutoFillEnumValue, bool>> expression, string connectionString, string providerName) {
            // Builds a query over all rows and applies Any, so the filter runs in the repository
            // rather than after loading every row.
            return All(connectionString, providerName).Any(expression);
        }
        public static bool Exists(Expression<Func<MatrixAutoFillEnumValue, bool>> expression) {
            return All().Any(expression);
        }
        public static IList<MatrixAutoFillEnumValue> Find(Expression<Func<MatrixAutoFillEnumValue, bool>> expression) {
            var repo = GetRepo();
            // Results are returned as the repository yields them; unlike SingleOrDefault, this
            // method does not set their loaded or new flags.
            return repo.Find(expression).ToList();
        }
        public static IList<MatrixAutoFillEnumValue> Find(Expression<Func<MatrixAutoFillEnumValue, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return repo.Find(expression).ToList();
        }
        public static IQueryable<MatrixAutoFillEnumValue> All(string connectionString, string providerName) {
            return GetRepo(connectionString,providerName).GetAll();
        }
        public static IQueryable<MatrixAutoFillEnumValue> All() {
            return GetRepo().GetAll();
        }
        public static PagedList<MatrixAutoFillEnumValue> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
            return GetRepo(connectionString,providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<MatrixAutoFillEnumValue> GetPaged(string sortBy, int pageIndex, int pageSize) {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<MatrixAutoFillEnumValue> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName) {
            return GetRepo(connectionString,providerName).GetPaged(pageIndex, pageSize);
        }
        public static PagedList<MatrixAutoFillEnumValue> GetPaged(int pageIndex, int pageSize) {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        #endregion
        #region Props
        public string KeyName() { 
            return "Id";
        }
        public object KeyValue() {
            return this.Id;
        }
        public void SetKeyValue(object value) {
            if(value!=null && value!=DBNull.Value) {
                // The value returned by an insert may arrive as another numeric type; for example
                // a decimal 42 becomes the long 42.
                long theValue=value.ChangeTypeTo<long>();
                // Setting through reflection goes through the Id property setter, so the usual
                // change tracking and PropertyChanged notification run.
                GetType().GetProperty(KeyName()).SetValue(this,theValue,null);
            }
        }
        public override string ToString() {
            if(this.ValueCode!=null) {
                return this.ValueCode.ToString();
            } else {
                return base.ToString();
            }
        }
        public static bool operator ==(MatrixAutoFillEnumValue a, MatrixAutoFillEnumValue b) {
            // If both are null, or both are same instance, return true.
            if (Object.ReferenceEquals(a, b)) {
                return true;
            }
            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null)) {
                return false;
            }
            return a.Equals(b);
        }
        public static bool operator !=(MatrixAutoFillEnumValue a, MatrixAutoFillEnumValue b) {
            return !(a == b);
        }
        public override bool Equals(object obj) {
            // Since Id is a long, KeyValue is a boxed value and not null, so the test that decides
            // the branch is isNew. Two saved objects with Id 5 are equal, while a new object is
            // equal only to itself. The other object's isNew flag is not checked.
            if(obj is MatrixAutoFillEnumValue && this.KeyValue()!=null && !this.isNew) {
                return this.KeyValue().Equals(((MatrixAutoFillEnumValue)obj).KeyValue());
            } else {
                return base.Equals(obj);
            }
        }
        public override int GetHashCode() {
            // Follows the same rule as Equals, so objects that Equals treats as the same get the
            // same hash while both keep their state.
            if(!this.isNew && this.KeyValue()!=null) {
                return this.KeyValue().GetHashCode();
            }else {
                return base.GetHashCode();
            }
        }
        public string DescriptorValue() {
            // Unlike ToString, a missing ValueCode gives an empty string here rather than the type
            // name.
            if(this.ValueCode!=null) {
                return this.ValueCode.ToString();
            } else {
                return String.Empty;
            }
        }
        public string DescriptorColumn() {
            return "ValueCode";
        }
        public static string GetKeyColumn() {
            return "Id";
        }
        public static string GetDescriptorColumn() {
            return "ValueCode";
        }
        #endregion
        
        public EnumerableValue EnumerableValue
        {
	        get
	        {
		        // Re-queries when nothing is cached or when IdEnumerableValue has changed since
		        // the cached object was fetched. The query uses the default context, not the
		        // connection this instance was built with. When no row matches, the cache stays
		        // null and every access queries again.
		        if(enumerableValueDbColumn==null || enumerableValueDbColumn.Id!=idEnumerableValueDbColumn) {
			        enumerableValueDbColumn=DataAccess.Entities.EnumerableValue.SingleOrDefault(x => x.Id==this.idEnumerableValueDbColumn);
		        } 	
		        return this.enumerableValueDbColumn;
	        }
	        set
	        {
		        if(value==null) {
			        // Clearing the relation stores -1 in the id column, and that change is tracked
			        // like any other.
			        this.IdEnumerableValue = -1;
			        this.enumerableValueDbColumn = null;
		        } else {
                    // Setting the id first and the cache second lets the getter's id comparison
                    // match, so the next read returns this object without a query.
                    this.IdEnumerableValue = value.Id;
			        this.enumerableValueDbColumn = value;
		        }
	        }
        }
        private EnumerableValue enumerableValueDbColumn;
        
        public MatrixAutoFillFunction MatrixAutoFillFunction
        {
	        get
	        {
		        if(matrixAutoFillFunctionDbColumn==null || matrixAutoFillFunctionDbColumn.Id!=idMatrixAutoFillFunctionDbColumn) {
			        matrixAutoFillFunctionDbColumn=DataAccess.Entities.MatrixAutoFillFunction.SingleOrDefault(x => x.Id==this.idMatrixAutoFillFunctionDbColumn);
		        } 	
		        return this.matrixAutoFillFunctionDbColumn;
	        }
	        set
	        {
		        if(value==null) {
			        this.IdMatrixAutoFillFunction = -1;
			        this.matrixAutoFillFunctionDbColumn = null;
		        } else {
                    this.IdMatrixAutoFillFunction = value.Id;
			        this.matrixAutoFillFunctionDbColumn = value;
		        }
	        }
        }
        private MatrixAutoFillFunction matrixAutoFillFunctionDbColumn;
        
        public long Id
        {
	        get
	        {
		        return this.idDbColumn;
	        }
	        set
	        {
		        // Only a real change is recorded, so assigning the same value neither marks the
		        // column dirty nor raises PropertyChanged.
		        if(this.idDbColumn != value) {
			        this.idDbColumn = value;
                    // The column is found by name in the table schema; if the schema has no such
                    // column, the value is still stored but nothing is tracked.
                    IColumn col=tbl.Columns.SingleOrDefault(x=>x.Name=="Id");
                    if(col!=null) {
			            // The Any check keeps each column in the list once, and the isLoaded check
			            // skips tracking for objects that were never loaded or saved.
			            if(!this.dirtyColumns.Any(x=>x.Name==col.Name)&&isLoaded) {
				            this.dirtyColumns.Add(col);
    			        }
                    }
			        OnPropertyChanged("Id");
		        }
	        }
        }
        private long idDbColumn;
        
        public long IdEnumerableValue
        {
	        get
	        {
		        return this.idEnumerableValueDbColumn;
	        }
	        set
	        {
		        if(this.idEnumerableValueDbColumn != value) {
			        this.idEnumerableValueDbColumn = value;
                    // Same tracking rules as Id: only on change, at most once per column, and only
                    // after loading.
                    IColumn col=tbl.Columns.SingleOrDefault(x=>x.Name=="IdEnumerableValue");
                    if(col!=null) {
			            if(!this.dirtyColumns.Any(x=>x.Name==col.Name)&&isLoaded) {
				            this.dirtyColumns.Add(col);
    			        }
                    }
			        OnPropertyChanged("IdEnumerableValue");
		        }
	        }
        }
        private long idEnumerableValueDbColumn;
        
        public string ValueCode
        {
	        get
	        {
		        return this.valueCodeDbColumn;
	        }
	        set
	        {
		        // Strings compare by value here, so setting an equal string is not a change;
		        // assigning null to a null value also changes nothing.
		        if(this.valueCodeDbColumn != value) {
			        this.valueCodeDbColumn = value;
                    IColumn col=tbl.Columns.SingleOrDefault(x=>x.Name=="ValueCode");
                    if(col!=null) {
			            if(!this.dirtyColumns.Any(x=>x.Name==col.Name)&&isLoaded) {
				            this.dirtyColumns.Add(col);
    			        }
                    }
			        OnPropertyChanged("ValueCode");
		        }
	        }
        }
        private string valueCodeDbColumn;
        
        public long IdMatrixAutoFillFunction
        {
	        get
	        {
		        return this.idMatrixAutoFillFunctionDbColumn;
	        }
	        set
	        {
		        if(this.idMatrixAutoFillFunctionDbColumn != value) {
			        this.idMatrixAutoFillFunctionDbColumn = value;
                    // A direct assignment here does not clear the cached function object, but the
                    // getter notices the different id and re-queries.
                    IColumn col=tbl.Columns.SingleOrDefault(x=>x.Name=="IdMatrixAutoFillFunction");
                    if(col!=null) {
			            if(!this.dirtyColumns.Any(x=>x.Name==col.Name)&&isLoaded) {
				            this.dirtyColumns.Add(col);
    			        }
                    }
			        OnPropertyChanged("IdMatrixAutoFillFunction");
		        }
	        }
        }
        private long idMatrixAutoFillFunctionDbColumn;
        #region Foreign Keys
        /// <summary>
        /// Assigned in both constructors, and it supplies the default provider for Save, Update,
        /// Add and Delete.
        /// </summary>
        private readonly MethodicConstructorDB db;
        #endregion
        #region Query Accessor
        public static Query<MatrixAutoFillEnumValue> CreateQuery() {
            // Each call builds a new default context, whatever connection any instance uses.
            return new Query<MatrixAutoFillEnumValue>(new MethodicConstructorDB().DataProvider);
        }
        #endregion
        #region Save/Delete
        public DbCommand GetUpdateCommand() {
            // In test mode an empty command from the provider is returned instead of SQL built
            // from this object.
            if(this.TestMode) return this.db.DataProvider.CreateCommand();
            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetInsertCommand() {
            if(this.TestMode) return this.db.DataProvider.CreateCommand();
            return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetDeleteCommand() {
            if(this.TestMode) return this.db.DataProvider.CreateCommand();
            return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public void Update() {
            Update(db.DataProvider);
        }
        public void Update(IDataProvider provider) {
            // Skips the repository entirely when no tracked column changed, so updating a new or
            // unchanged object sends nothing.
            if(this.dirtyColumns.Count>0) this.repo.Update(this, provider);
        }
        public void Add() {
            Add(db.DataProvider);
        }
        public void Add(IDataProvider provider) {
            // The key returned by the repository is written back into Id through SetKeyValue.
            // Flags are set afterwards so later edits count as changes.
            this.SetKeyValue(this.repo.Add(this, provider));
            this.isNew = false;
            this.isLoaded = true;
        }
        public void Save() {
            Save(db.DataProvider);
        }
        public void Save(IDataProvider provider) {
            // Chooses insert or update only from isNew, so an object built by SingleOrNew's
            // fallback or the plain constructor is inserted.
            if(this.isNew) {
                this.Add(provider);
            } else {
                this.Update(provider);
            }
        }
        public int Delete(IDataProvider provider) {
            // Deletes by key through this instance's repository.
            int rowsAffected=this.repo.Delete(this.KeyValue());
            return rowsAffected;
        }
        public void Delete() {
            this.Delete(db.DataProvider);
        }
        public static int Delete(Expression<Func<MatrixAutoFillEnumValue, bool>> expression) {
            var repo = GetRepo();
            // Uses the default repository and removes every row matching the expression, returning
            // the count the repository reports.
            return repo.DeleteMany(expression);
        }
        #endregion
        #region Load/Reload
        public void Load(IDataReader rdr) {
            Load(rdr, true);
        }
        public void Load(IDataReader rdr, bool closeReader) {
            // Reads at most one row. With no row, isLoaded becomes false and isNew is left as it
            // was.
            if(rdr.Read()) {
                try {
                    rdr.Load(this);
                    this.isNew = false;
                    this.isLoaded = true;
                } catch {
                    // A failed mapping leaves the object marked not loaded and rethrows the error.
                    // The reader is not disposed on this path because the exception leaves before
                    // that line.
                    this.isLoaded = false;
                    throw;
                }
            }  else {
                this.isLoaded = false;
            }
            // With closeReader false the caller keeps the reader and can read further rows into
            // other objects.
            if(closeReader) rdr.Dispose();
        }
        #endregion
    }
}
