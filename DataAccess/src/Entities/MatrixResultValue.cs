/*
 * Maps one row of a matrix result value table onto a SubSonic active-record object. Each instance
 * holds column backing fields, a repository and table schema chosen in Init, and a list of the
 * columns changed since it was loaded. The static helpers (SingleOrDefault, SingleOrNew, Find,
 * All, GetPaged, Exists, Delete) each build a repository through GetRepo and query it. The
 * instance methods Save, Add, Update and Delete write back through the repository picked at
 * construction. When test mode is on, a shared in-memory TestRepository replaces the database, and
 * the Setup overloads seed its item list.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using SubSonic.Repository;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic;
using SubSonic.Query;
using SubSonic.Schema;

namespace DataAccess.Entities {
    /// <summary>
    /// Once an instance is persisted, equality and hash codes follow its Id; before that they fall
    /// back to reference identity.
    /// </summary>
    public class MatrixResultValue : INotifyPropertyChanged, IBasicRecord, IActiveRecord {
        /// <summary>
        /// Private delegate behind PropertyChanged: the explicit add and remove accessors route
        /// subscribers here so OnPropertyChanged can invoke it.
        /// </summary>
        event PropertyChangedEventHandler st;
        // we can't use PropertyChanged directly as it's an event 
        public event PropertyChangedEventHandler PropertyChanged {
            add { st += value; }
            remove { st -= value; }
        }
        /// <summary>
        /// The null check skips raising the event when nobody has subscribed, which would otherwise
        /// throw a NullReferenceException; it is virtual so derived types can hook every property
        /// change.
        /// </summary>
        public virtual void OnPropertyChanged( string propertyName ) {
            if ( st != null ) 
                st( this, new PropertyChangedEventArgs( propertyName ) );
        }
        // for testing support -- 

                static TestRepository<MatrixResultValue> testRepo; 
        /// <summary>
        /// Init sets this from the connection string; when it is true, the Get*Command methods
        /// return a blank provider command instead of generated SQL.
        /// </summary>
        public bool TestMode;
        /// <summary>
        /// Creates the shared test repository lazily; the ?? keeps an existing one, so items seeded
        /// by Setup survive later instances and GetRepo calls.
        /// </summary>
        static void SetTestRepo() {
            testRepo = testRepo ?? new TestRepository<MatrixResultValue>(new MethodicConstructorDB());
        }
        /// <summary>
        /// Throws away the shared repository and its items and builds an empty one; call it between
        /// tests so seeded rows do not carry over.
        /// </summary>
        public static void ResetTestRepo() {
            testRepo = null;
            SetTestRepo();
        }

        /// <summary>
        /// Assigns the caller's list object itself as the item store, so later changes to testlist
        /// show through the repository.
        /// </summary>
        public static void Setup(List<MatrixResultValue> testlist) {
            SetTestRepo();
            testRepo._items = testlist;
        }
        public static void Setup(MatrixResultValue item) {
            SetTestRepo();
            testRepo._items.Add(item);
        }
        /// <summary>
        /// Adds testItems instances built by the parameterless constructor, each with Id 0; a zero
        /// or negative count adds nothing.
        /// </summary>
        public static void Setup(int testItems) {
            SetTestRepo();
            for(int i=0;i<testItems;i++) {
                var item = new MatrixResultValue();
            
                testRepo._items.Add(item);
            }
        }

        /// <summary>
        /// Chosen once in Init; every instance write (Add, Update, Delete) goes through this
        /// repository.
        /// </summary>
        IRepository<MatrixResultValue> repo;
        /// <summary>
        /// Schema of the mapped table, read by each property setter to find the column matching its
        /// own name.
        /// </summary>
        ITable tbl;
        /// <summary>
        /// True from Init until Add, a successful Load, or a match found by SingleOrDefault or
        /// SingleOrNew; Save uses it to choose between insert and update.
        /// </summary>
        bool isNew;
        /// <summary>
        /// Gates dirty tracking: setters record a changed column only while this is true.
        /// </summary>
        bool isLoaded;
        /// <summary>
        /// Holds each changed column at most once, because setters check by name before adding.
        /// </summary>
        List<IColumn> dirtyColumns;

        readonly MethodicConstructorDB db;




        public bool IsNew(){return isNew;}
        public bool IsNewProperty { 
            get { 
                return isNew;
            }
        }
        public void SetIsNew(bool state){isNew = state;}
        public bool IsLoaded(){return isLoaded;}
        public void SetIsLoaded(bool state){isLoaded = state;}
        /// <summary>
        /// A fresh instance is never dirty even after assignments, because setters record changes
        /// only while isLoaded is true.
        /// </summary>
        public bool IsDirty() { return dirtyColumns.Count > 0; }

        /// <summary>
        /// Returns the live list rather than a copy, so changes a caller makes to it affect what
        /// Update sees.
        /// </summary>
        public List<IColumn> GetDirtyColumns() { return dirtyColumns; }


        public MatrixResultValue(string connectionString, string providerName) {
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }
        /// <summary>
        /// The order matters: dirtyColumns and repo must exist before tbl is read from repo, and
        /// setters need tbl. The "test" comparison ignores case, so "TEST" also selects the
        /// in-memory repository.
        /// </summary>
        void Init() {
            TestMode=db.DataProvider.ConnectionString.Equals("test",StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            if(TestMode) {
                SetTestRepo();
                repo = testRepo;
            }
            else
            repo = new SubSonicRepository<MatrixResultValue>(db);
            // Must be assigned before any property setter runs, since every setter looks its
            // column up in tbl.
            tbl = repo.GetTable();
            isNew = true;
        }

        public MatrixResultValue() {
            db = new MethodicConstructorDB();
            Init();
        }
        public IList<IColumn> Columns{  get {  return tbl.Columns; }}
        /// <summary>
        /// Fills this instance from the first row matching expression; only isLoaded is set from
        /// the result, and isNew keeps the true value from Init.
        /// </summary>
        public MatrixResultValue(Expression<Func<MatrixResultValue, bool>> expression) :this() {
            isLoaded = repo.Load(this,expression);
            if(isLoaded) {
            }
        }

        /// <summary>
        /// A null or empty connection string selects the default database. Test mode is read from
        /// the db object here rather than compared with "test". Each call builds a new db object
        /// and, outside test mode, a new SubSonicRepository.
        /// </summary>
        internal static IRepository<MatrixResultValue> GetRepo(string connectionString, string providerName) {
            MethodicConstructorDB _db;
            if(String.IsNullOrEmpty(connectionString))
                _db = new MethodicConstructorDB();
            else
                _db=new MethodicConstructorDB(connectionString,providerName);
            IRepository<MatrixResultValue> _repo;
            if(_db.TestMode) {
                SetTestRepo();
                _repo = testRepo;
            }
            else
                _repo = new SubSonicRepository<MatrixResultValue>(_db);    
            return _repo;
        }
        internal static IRepository<MatrixResultValue> GetRepo() {
            // Empty strings route GetRepo to the parameterless database constructor.
            return GetRepo("","");
        }
        /// <summary>
        /// Takes the first match without complaining about further ones, and marks it loaded and
        /// not new so later setters track changes and Save updates. Returns null when nothing
        /// matches.
        /// </summary>
        static MatrixResultValue SingleOrDefault(IRepository<MatrixResultValue> repo,Expression<Func<MatrixResultValue, bool>> expression) {
            var results=repo.Find(expression);
            var single=results.FirstOrDefault();
            if(single!=null) {
                single.SetIsLoaded(true);
                single.SetIsNew(false);
                return single;
            }
            return null;
        }
        public static MatrixResultValue SingleOrDefault(Expression<Func<MatrixResultValue, bool>> expression) {
            var repo = GetRepo();
            return SingleOrDefault(repo,expression);
        }
        public static MatrixResultValue SingleOrDefault(Expression<Func<MatrixResultValue, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return SingleOrDefault(repo,expression);
        }


        /// <summary>
        /// Like SingleOrDefault, but when nothing matches it returns an unsaved instance from the
        /// parameterless constructor, bound to the default database whatever connection string the
        /// public overload was given.
        /// </summary>
        static MatrixResultValue SingleOrNew(IRepository<MatrixResultValue> repo,Expression<Func<MatrixResultValue, bool>> expression) {
            var results=repo.Find(expression);
            var single=results.FirstOrDefault();
            if(single!=null) {
                single.SetIsLoaded(true);
                single.SetIsNew(false);
                return single;
            }
            single=new MatrixResultValue();
            return single;
        }
        public static MatrixResultValue SingleOrNew(Expression<Func<MatrixResultValue, bool>> expression) {
            var repo = GetRepo();
            return SingleOrNew(repo,expression);
        }
        public static MatrixResultValue SingleOrNew(Expression<Func<MatrixResultValue, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return SingleOrNew(repo,expression);
        }
        /// <summary>
        /// True when at least one row of the full queryable satisfies expression.
        /// </summary>
        public static bool Exists(Expression<Func<MatrixResultValue, bool>> expression,string connectionString, string providerName) {
            return All(connectionString, providerName).Any(expression);
        }
        public static bool Exists(Expression<Func<MatrixResultValue,bool>> expression) {
            return All().Any(expression);
        }
        /// <summary>
        /// Runs the query at once and copies the results into a list.
        /// </summary>
        public static IList<MatrixResultValue> Find(Expression<Func<MatrixResultValue, bool>> expression) {
            var repo = GetRepo();
            return repo.Find(expression).ToList();
        }
        public static IList<MatrixResultValue> Find(Expression<Func<MatrixResultValue, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return repo.Find(expression).ToList();
        }
        /// <summary>
        /// Returns a deferred query, so callers can add filters or ordering before it runs.
        /// </summary>
        public static IQueryable<MatrixResultValue> All(string connectionString, string providerName) {
            return GetRepo(connectionString, providerName).GetAll();
        }
        public static IQueryable<MatrixResultValue> All() {
            return GetRepo().GetAll();
        }
        /// <summary>
        /// sortBy names the column to order by; pageIndex and pageSize go to the repository
        /// unchanged.
        /// </summary>
        public static PagedList<MatrixResultValue> GetPaged(string sortBy, int pageIndex, int pageSize,string connectionString, string providerName) {
            return GetRepo(connectionString,providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<MatrixResultValue> GetPaged(string sortBy, int pageIndex, int pageSize) {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<MatrixResultValue> GetPaged(int pageIndex, int pageSize,string connectionString, string providerName) {
            return GetRepo(connectionString,providerName).GetPaged(pageIndex,pageSize);
        }
        public static PagedList<MatrixResultValue> GetPaged(int pageIndex, int pageSize) {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        /// <summary>
        /// Key column name, also used by SetKeyValue to find the Id property by reflection.
        /// </summary>
        public string KeyName() { return "Id"; }
        public object KeyValue() { return this.Id; }
        /// <summary>
        /// Converts the value with SubSonic's ChangeTypeTo and sets Id through reflection, so the
        /// Id setter's change tracking and PropertyChanged still run. For example, a key returned
        /// as decimal 42 becomes 42L. A null or DBNull value leaves Id unchanged.
        /// </summary>
        public void SetKeyValue(object value) {
            if(value!=null && value!=DBNull.Value) {
                var converted=value.ChangeTypeTo<Int64>();
                this.GetType().GetProperty(KeyName()).SetValue(this,converted,null);
            }
        }

        /// <summary>
        /// Shows TestValue1 when it is set; otherwise object.ToString, which gives the type's full
        /// name.
        /// </summary>
        public override string ToString() {
            if(this.TestValue1 != null)
            {
                return this.TestValue1.ToString();
            }
            return base.ToString();
        }



        /// <summary>
        /// Two references to the same object, or two nulls, are equal, and exactly one null is
        /// unequal. The casts to object keep the null checks from calling this operator again.
        /// </summary>
        public static bool operator ==(MatrixResultValue a, MatrixResultValue b){
            if(ReferenceEquals(a,b)){
                return true;
            }
            if((object)a == null || (object)b == null){
                return false;
            }
            return a.Equals(b);
        }
        public static bool operator !=(MatrixResultValue a, MatrixResultValue b){
            return !(a==b);
        }
        /// <summary>
        /// Only this side's isNew is checked. KeyValue boxes a long, so it is never null, and boxed
        /// longs compare by value: two loaded instances with Id 7 are equal even if their other
        /// columns differ.
        /// </summary>
        public override bool Equals(object obj){
            if(obj is MatrixResultValue  && this.KeyValue() !=null && !this.isNew) {
                return this.KeyValue().Equals(((MatrixResultValue)obj).KeyValue());
            }
            return base.Equals(obj);
        }
        /// <summary>
        /// Matches Equals: persisted instances hash by key, new ones by reference. Add clears
        /// isNew, so an instance's hash code changes when it is first saved.
        /// </summary>
        public override int GetHashCode(){
            if(!this.isNew && this.KeyValue() != null) {
                return this.KeyValue().GetHashCode();
            }
            return base.GetHashCode();
        }
        /// <summary>
        /// Same text as ToString, but falls back to an empty string instead of the type name.
        /// </summary>
        public string DescriptorValue() {
            if(this.TestValue1 != null)
            {
                return this.TestValue1.ToString();
            }
            return string.Empty;
        }

        public string DescriptorColumn() {
            return "TestValue1";
        }
        public static string GetKeyColumn() {
            return "Id";
        }
        public static string GetDescriptorColumn() {
            return "TestValue1";
        }


        /// <summary>
        /// Caches for the three navigation properties below, refreshed whenever their Id no longer
        /// matches the stored foreign key.
        /// </summary>
        EnumerableValue availableValueDbColumn;
        MatrixRecord matrixRecordDbColumn;
        MatrixResultColumn matrixResultColumnDbColumn;

        /// <summary>
        /// Reloads when the cache is empty or holds a different Id than IdAvailableValue; for
        /// example, changing the key from 3 to 5 makes the next read query for 5. When no row is
        /// found the cache stays null, so every later read queries again.
        /// </summary>
        public EnumerableValue AvailableValue { 
            
            get {
                if( availableValueDbColumn == null || 
                    availableValueDbColumn.Id != idAvailableValueDbColumn)
                    availableValueDbColumn=EnumerableValue.SingleOrDefault(x=>x.Id==idAvailableValueDbColumn);
                return availableValueDbColumn;

            }
            // Writes through the IdAvailableValue property rather than the field, so dirty
            // tracking and PropertyChanged fire; null clears the nullable key.
            set {
                if(value==null) {
                    this.IdAvailableValue=default(long?);
                    availableValueDbColumn=null;
                }else {
                    this.IdAvailableValue=value.Id;
                    availableValueDbColumn=value;
                }
            }
        }
        public MatrixRecord MatrixRecord { 
            
            get {
                // Same reload rule as AvailableValue, keyed on IdMatrixRecord.
                if( matrixRecordDbColumn == null || 
                    matrixRecordDbColumn.Id != idMatrixRecordDbColumn)
                    matrixRecordDbColumn=MatrixRecord.SingleOrDefault(x=>x.Id==idMatrixRecordDbColumn);
                return matrixRecordDbColumn;

            }
            // The key is a non-nullable long, so clearing the reference stores -1 instead of null.
            set {
                if(value==null) {
                    this.IdMatrixRecord=-1;
                    matrixRecordDbColumn=null;
                }else {
                    this.IdMatrixRecord=value.Id;
                    matrixRecordDbColumn=value;
                }
            }
        }
        public MatrixResultColumn MatrixResultColumn { 
            
            get {
                // Same reload rule, keyed on IdMatrixResultColumn.
                if( matrixResultColumnDbColumn == null || 
                    matrixResultColumnDbColumn.Id != idMatrixResultColumnDbColumn)
                    matrixResultColumnDbColumn=MatrixResultColumn.SingleOrDefault(x=>x.Id==idMatrixResultColumnDbColumn);
                return matrixResultColumnDbColumn;

            }
            set {
                if(value==null) {
                    // As with MatrixRecord, clearing stores -1 because the key is not nullable.
                    this.IdMatrixResultColumn=-1;
                    matrixResultColumnDbColumn=null;
                }else {
                    this.IdMatrixResultColumn=value.Id;
                    matrixResultColumnDbColumn=value;
                }
            }
        }
        /// <summary>
        /// One backing field per table column; only the matching property setter writes each one.
        /// </summary>
        long idDbColumn ;
        string testValue1DbColumn ;
        long? idAvailableValueDbColumn ;
        long idMatrixRecordDbColumn ;
        long idMatrixResultColumnDbColumn ;
        int isErrorDbColumn ;
        string errorComment1DbColumn ;
        string errorComment2DbColumn ;
        string testValue2DbColumn ;

        public long Id{
            get {
                return this.idDbColumn;
            }

            set {
                // Every column setter follows this pattern: do nothing when the value is
                // unchanged; otherwise store it, record its column once if the instance is loaded,
                // then raise PropertyChanged. For example, on a loaded row, setting TestValue1
                // from "a" to "b" adds the column, and setting it to "c" does not add it twice.
                if (this.idDbColumn != value) {
                    this.idDbColumn = value;
#pragma warning disable 0219
                    var col=this.tbl.Columns.SingleOrDefault(x => x.Name == "Id");
#pragma warning restore 0219
                    if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        this.dirtyColumns.Add(col);
                    OnPropertyChanged("Id");
                }
            }
        }
        public string TestValue1{
            get {
                return this.testValue1DbColumn;
            }

            set {
                if (this.testValue1DbColumn != value) {
                    this.testValue1DbColumn = value;
#pragma warning disable 0219
                    var col=this.tbl.Columns.SingleOrDefault(x => x.Name == "TestValue1");
#pragma warning restore 0219
                    if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        this.dirtyColumns.Add(col);
                    OnPropertyChanged("TestValue1");
                }
            }
        }
        public long? IdAvailableValue{
            get {
                return this.idAvailableValueDbColumn;
            }

            set {
                // Nullable comparison: changing from null to 5, or from 5 to null, counts as a
                // change.
                if (this.idAvailableValueDbColumn != value) {
                    this.idAvailableValueDbColumn = value;
#pragma warning disable 0219
                    var col=this.tbl.Columns.SingleOrDefault(x => x.Name == "IdAvailableValue");
#pragma warning restore 0219
                    if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        this.dirtyColumns.Add(col);
                    OnPropertyChanged("IdAvailableValue");
                }
            }
        }
        public long IdMatrixRecord{
            get {
                return this.idMatrixRecordDbColumn;
            }

            set {
                if (this.idMatrixRecordDbColumn != value) {
                    this.idMatrixRecordDbColumn = value;
#pragma warning disable 0219
                    var col=this.tbl.Columns.SingleOrDefault(x => x.Name == "IdMatrixRecord");
#pragma warning restore 0219
                    if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        this.dirtyColumns.Add(col);
                    OnPropertyChanged("IdMatrixRecord");
                }
            }
        }
        public long IdMatrixResultColumn{
            get {
                return this.idMatrixResultColumnDbColumn;
            }

            set {
                if (this.idMatrixResultColumnDbColumn != value) {
                    this.idMatrixResultColumnDbColumn = value;
#pragma warning disable 0219
                    var col=this.tbl.Columns.SingleOrDefault(x => x.Name == "IdMatrixResultColumn");
#pragma warning restore 0219
                    if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        this.dirtyColumns.Add(col);
                    OnPropertyChanged("IdMatrixResultColumn");
                }
            }
        }
        public int IsError{
            get {
                return this.isErrorDbColumn;
            }

            set {
                if (this.isErrorDbColumn != value) {
                    this.isErrorDbColumn = value;
#pragma warning disable 0219
                    var col=this.tbl.Columns.SingleOrDefault(x => x.Name == "IsError");
#pragma warning restore 0219
                    if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        this.dirtyColumns.Add(col);
                    OnPropertyChanged("IsError");
                }
            }
        }
        public string ErrorComment1{
            get {
                return this.errorComment1DbColumn;
            }

            set {
                if (this.errorComment1DbColumn != value) {
                    this.errorComment1DbColumn = value;
#pragma warning disable 0219
                    var col=this.tbl.Columns.SingleOrDefault(x => x.Name == "ErrorComment1");
#pragma warning restore 0219
                    if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        this.dirtyColumns.Add(col);
                    OnPropertyChanged("ErrorComment1");
                }
            }
        }
        public string ErrorComment2{
            get {
                return this.errorComment2DbColumn;
            }

            set {
                if (this.errorComment2DbColumn != value) {
                    this.errorComment2DbColumn = value;
#pragma warning disable 0219
                    var col=this.tbl.Columns.SingleOrDefault(x => x.Name == "ErrorComment2");
#pragma warning restore 0219
                    if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        this.dirtyColumns.Add(col);
                    OnPropertyChanged("ErrorComment2");
                }
            }
        }
        public string TestValue2{
            get {
                return this.testValue2DbColumn;
            }

            set {
                if (this.testValue2DbColumn != value) {
                    this.testValue2DbColumn = value;
#pragma warning disable 0219
                    var col=this.tbl.Columns.SingleOrDefault(x => x.Name == "TestValue2");
#pragma warning restore 0219
                    if (col != null && !this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        this.dirtyColumns.Add(col);
                    OnPropertyChanged("TestValue2");
                }
            }
        }
  
        /// <summary>
        /// In test mode this returns an empty command from the provider; otherwise SubSonic builds
        /// the UPDATE from the current values.
        /// </summary>
        public DbCommand GetUpdateCommand(){
            return TestMode ? db.DataProvider.CreateCommand() : this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetInsertCommand(){
            return TestMode ? db.DataProvider.CreateCommand() : this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetDeleteCommand(){
            return TestMode ? db.DataProvider.CreateCommand() : this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public void Update() {
            Update(db.DataProvider);
        }
        public void Update(IDataProvider provider) {
            // Skips the repository call when no column has changed since loading, so an instance
            // that was never loaded never sends an update through here.
            if(dirtyColumns.Count>0)
                repo.Update(this, provider);
        }
        public void Add() {
            Add(db.DataProvider);
        }
        /// <summary>
        /// The repository returns the new key, which SetKeyValue stores. isLoaded is still false at
        /// that point on a fresh instance, so the Id change is not counted as dirty. Marking the
        /// instance persisted afterwards sends later saves down the update path.
        /// </summary>
        public void Add(IDataProvider provider) {
            SetKeyValue(repo.Add(this, provider));
            isNew=false;
            isLoaded=true;
        }
        public void Save() {
            Save(db.DataProvider);
            }
        /// <summary>
        /// isNew alone decides whether the row is inserted or updated.
        /// </summary>
        public void Save(IDataProvider provider) {
            if(isNew) {
                Add(provider);
            }else {
                Update(provider);
            }
        }
        /// <summary>
        /// Deletes the row whose key equals this instance's Id and returns the count the repository
        /// reports.
        /// </summary>
        public int Delete(IDataProvider provider) {
            int result =repo.Delete(KeyValue());
            return result;
        }
        public void Delete() {
           this.Delete(db.DataProvider);
        }
        /// <summary>
        /// Deletes every row matching expression through a repository for the default database.
        /// </summary>
        public static int Delete(Expression<Func<MatrixResultValue, bool>> expression) {
            var repo = GetRepo();
            return repo.DeleteMany(expression);
        }

        // this implementation is used for deserialization from a typed datareader
        public void Load(IDataReader rdr){
            Load(rdr, true);
        }
        /// <summary>
        /// Consumes only the first row. With no row, isLoaded becomes false and isNew is left as it
        /// was.
        /// </summary>
        public void Load(IDataReader rdr, bool closeReader){
            if (rdr.Read()) {
                try {
                    // SubSonic's reader extension fills properties through their setters; for a
                    // fresh instance isLoaded is still false then, so loading marks no columns
                    // dirty.
                    rdr.Load(this);
                    isNew = false;
                    isLoaded = true;
                } catch {
                    isLoaded = false;
                    // Rethrows with the original stack. Control leaves before the dispose step
                    // below, so on this path the reader stays open for the caller.
                    throw;
                }
            } else {
                isLoaded = false;
            }
            if (closeReader)
                rdr.Dispose();
        }
    }
}
