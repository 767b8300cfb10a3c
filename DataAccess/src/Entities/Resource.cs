/*
 * Wraps one table with an Id key and a Name column as an active record built on SubSonic
 * repositories. Each instance makes a MethodicConstructorDB, and Init picks a repository for it: a
 * shared static in-memory TestRepository when the connection string is "test", otherwise a
 * SubSonicRepository. Static helpers get a repository through GetRepo and run Find, All, paging
 * and bulk delete against it. The Id and Name setters record dirty columns only once the instance
 * is loaded. Save sends new instances to Add and others to Update, which writes only when some
 * column is dirty. Related-entity properties filter other entities' repositories by IdResource
 * equal to this Id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic.Query;
using DataAccess;
using SubSonic.Repository;
        namespace DataAccess.Entities{
    /// <summary>
    /// This is an ActiveRecord class which wraps the Resource table.
    /// </summary>
    public class Resource : IBasicNamedRecord, IBasicRecord, IActiveRecord, INotifyPropertyChanged {
        
        #region PropertyChanged Event
        /// <summary>
        /// The PropertyChanged event is raised whenever a property is changed on the object
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called by the Id and Name setters only when the value really changes, so assigning the
        /// same value raises no event.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        
        #region Test Repo Methods
        
        //static Lists of the Entity for use with the file-based Repository
        static TestRepository<Resource> testRepo;
        /// <summary>
        /// Set in Init by comparing the provider's connection string to "test", ignoring case; the
        /// command builders check it and return an empty provider command instead of building SQL.
        /// </summary>
        public bool TestMode;
        /// <summary>
        /// Creates the shared repository only when none exists, so every test-mode instance and
        /// every test-mode GetRepo call works on the same static item list.
        /// </summary>
        static void SetTestRepo() {
            testRepo = testRepo ?? new TestRepository<Resource>(new MethodicConstructorDB());
        }        
        /// <summary>
        /// Drops the shared test repository and builds a fresh one, discarding any items set up
        /// earlier.
        /// </summary>
        public static void ResetTestRepo() {
            testRepo = null;
            SetTestRepo();
        }        
        /// <summary>
        /// Assigns the caller's list object itself as the item store, so later changes to that list
        /// show up in the repository.
        /// </summary>
        public static void Setup(List<Resource> testlist) {
            SetTestRepo();          
            testRepo._items=testlist;
        }        
        public static void Setup(Resource item) {
            SetTestRepo();
            testRepo._items.Add(item);
        }        
        /// <summary>
        /// Adds testItems blank instances; zero or a negative count adds nothing. Each new Resource
        /// runs Init, which in test mode reuses this same repository.
        /// </summary>
        public static void Setup(int testItems) {
            SetTestRepo();
            for(int i=0;i<testItems;i++){
               Resource item = new Resource();
               testRepo._items.Add(item);
            }
        }
        #endregion
        /// <summary>
        /// Repository used by the instance Load, Update, Add and Delete; chosen once in Init.
        /// </summary>
        IRepository<Resource> repo;
        ITable tbl;
        bool isNew;
        bool isLoaded;
        /// <summary>
        /// Columns changed after loading, each at most once; Update writes only when this list is
        /// non-empty and then clears it.
        /// </summary>
        List<IColumn> dirtyColumns;
        readonly MethodicConstructorDB db;
        /// <summary>
        /// Backing field for Id; the related-entity queries read it when they are enumerated.
        /// </summary>
        long idDbColumn;
        string nameDbColumn;
        

        #region Ctors
        public bool IsNew() {
            return isNew;
        }
        public bool IsNewProperty
        {
            get { return isNew; }
        }
        public void SetIsNew(bool state) {
             isNew=state;
        }
        public bool IsLoaded() {
            return isLoaded;
        }
        public void SetIsLoaded(bool state) {
            isLoaded = state;
        }
        public bool IsDirty() {
            // True once any setter has recorded a column on a loaded instance.
            return dirtyColumns.Count > 0;
        }
        public List<IColumn> GetDirtyColumns() {
            return dirtyColumns;
        }
        /// <summary>
        /// db must be assigned before Init, because Init reads db.DataProvider to decide test mode.
        /// </summary>
        public Resource(string connectionString, string providerName) {
            db = new MethodicConstructorDB(connectionString,providerName);
            Init();
        }
        /// <summary>
        /// Order matters: the dirty list and tbl must exist before any Id or Name setter runs,
        /// since the setters look up columns in tbl and add to dirtyColumns. isNew starts true, so
        /// Save inserts until Add or Load clears it.
        /// </summary>
        void Init() {
           TestMode = db.DataProvider.ConnectionString.Equals("test",StringComparison.InvariantCultureIgnoreCase);
           dirtyColumns=new List<IColumn>();
           if (TestMode) {
                SetTestRepo();
                repo=testRepo;
            } else {
                repo= new SubSonicRepository<Resource>(db);
            }
            tbl = repo.GetTable();
           isNew=true;
        }
        
        public Resource() {
            db = new MethodicConstructorDB();
            Init();
        }
        
        public IList<IColumn> Columns {
            get {
                return tbl.Columns; 
            } 
        }
        /// <summary>
        /// Fills this new instance from the first record matching the expression through the
        /// default repository; isLoaded takes the repository's result, so it is false when nothing
        /// matched.
        /// </summary>
        public Resource(Expression<Func<Resource, bool>> expression):this() {
            isLoaded = repo.Load(this,expression);
        }
        /// <summary>
        /// A null or empty connection string falls back to the parameterless database; test mode is
        /// read from the created database and returns the shared test repository.
        /// </summary>
        internal static IRepository<Resource> GetRepo(string connectionString, string providerName) {
            MethodicConstructorDB db;
            if (String.IsNullOrEmpty(connectionString)) {
                db = new MethodicConstructorDB();
            }else{db = new MethodicConstructorDB(connectionString,providerName);}
            IRepository<Resource> repo;
            if (db.TestMode) {
                SetTestRepo();
                repo = testRepo;
            } else {
               repo=new SubSonicRepository<Resource>(db);
            }
            return repo;
        }
        internal static IRepository<Resource> GetRepo() {
            return GetRepo("","");
        }
        /// <summary>
        /// Takes the first match and marks it loaded and not new, so Save on it updates rather than
        /// inserts and later setter changes are tracked. Returns null when nothing matches.
        /// </summary>
        static Resource SingleOrDefault(IRepository<Resource> repo,Expression<Func<Resource, bool>> expression) {
            Resource single = repo.Find(expression).FirstOrDefault();
            if (single != null) {
                single.SetIsLoaded(true);
                single.SetIsNew(false);
                return single;
            }
            return null;
        }
        public static Resource SingleOrDefault(Expression<Func<Resource, bool>> expression) {
            var repo = GetRepo();
            return SingleOrDefault(repo,expression);
        }
        public static Resource SingleOrDefault(Expression<Func<Resource, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return SingleOrDefault(repo,expression);
        }

        public static Resource SingleOrNew(Expression<Func<Resource, bool>> expression) {
            var repo = GetRepo();
            return SingleOrNew(repo,expression);
        }
        /// <summary>
        /// With no match, returns an instance from the parameterless constructor, which is new and
        /// unloaded, so Save on it goes to Add.
        /// </summary>
        static Resource SingleOrNew(IRepository<Resource> repo,Expression<Func<Resource, bool>> expression) {
            var single = repo.Find(expression).FirstOrDefault();
            if (single != null) {
                single.SetIsLoaded(true);
                single.SetIsNew(false);
                return single;
            }
            single=new Resource();
            return single;
        }

        public static Resource SingleOrNew(Expression<Func<Resource, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return SingleOrNew(repo,expression);
        }

        /// <summary>
        /// Checks for existence of a Resource record matching the expression
        /// </summary>
        /// <returns>true/false</returns>
		public static bool Exists(Expression<Func<Resource, bool>> expression, string connectionString, string providerName) {
            // Applies Any to the All query, so the check runs through the repository's queryable
            // rather than loading a list first.
            return (All(connectionString, providerName).Any(expression));
        }
        public static bool Exists(Expression<Func<Resource, bool>> expression) {
            return (All().Any(expression));
        }

       /// <summary>
       /// Runs the query at once and copies the results into a list.
       /// </summary>
       public static IList<Resource> Find(Expression<Func<Resource, bool>> expression) {
            var repo = GetRepo();
            return repo.Find(expression).ToList();
        }
        public static IList<Resource> Find(Expression<Func<Resource, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return repo.Find(expression).ToList();
        }

        /// <summary>
        /// <para>Returns a DB IQueryable object for the Resource with the given database strings.</para>
        /// </summary>
        /// <returns>IQueryable<Resource></returns>
		public static IQueryable<Resource> All(string connectionString, string providerName) {
            return GetRepo(connectionString, providerName).GetAll();
        }

        /// <summary>
        /// <para>Returns a DB IQueryable object for the current Resource with the default database connection string.</para>
        /// </summary>
		/// <returns>IQueryable<Resource></returns>
		public static IQueryable<Resource> All() {
            return  GetRepo().GetAll();
        }

        /// <summary>
        /// <para>Returns a PagedList<Resource> with a given connection string.</para>
        /// </summary>
        public static PagedList<Resource> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
            // Paging is passed straight to the repository; the overloads without sortBy leave
            // ordering to it.
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<Resource> GetPaged(string sortBy, int pageIndex, int pageSize) {
            return  GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<Resource> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName) {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
		public static PagedList<Resource> GetPaged(int pageIndex, int pageSize) {
            return  GetRepo().GetPaged(pageIndex, pageSize);
        }
        
        /// <summary>
        /// <para>Exposes the key property for this instance</para>
        /// <para>Useful in strongly typed apps</para>
        /// </summary>
        public string KeyName() {
            return "Id";
        }

        /// <summary>
        /// <para>Exposes the value of the key property for this instance</para>
        /// <para>Useful in strongly typed apps</para>
        /// </summary>
        public object KeyValue() {
            return this.Id;
        }
        
        /// <summary>
        /// <para>Sets the value of the key property for this instance</para>
        /// <para>Useful in strongly typed apps</para>
        /// </summary>
        public void SetKeyValue(object value) {
            // Null or DBNull leaves Id untouched. Otherwise the value is converted to long and
            // assigned through reflection on the property named by KeyName, so the Id setter runs
            // and raises PropertyChanged. For example, a key of 42 returned by Add becomes 42L.
            if (value != null && value != DBNull.Value) {
               var convertedValue=value.ChangeTypeTo<long>();
               GetType().GetProperty(KeyName()).SetValue(this, convertedValue, null);
            }
        }

        /// <summary>
        /// Falls back to the type name from object.ToString when Name is null.
        /// </summary>
        public override string ToString() {
            if(Name!=null) {
                return Name.ToString();
            } else {return base.ToString();}
        }
        /// <summary>
        /// Same reference, including both null, is true; exactly one null is false; otherwise
        /// Equals decides.
        /// </summary>
        public static bool operator ==(Resource a, Resource b) {
            if (ReferenceEquals(a, b)) {
                return true;
            }
            // Ensure that neither "a" nor "b" is null
            if ((((object)a) == null) || (((object)b) == null)) {
                return false;
            }
            return a.Equals(b);
        }
        public static bool operator !=(Resource a, Resource b) {
            return !(a == b);
        }
        public override bool Equals(object obj) {
          // Once this instance is not new, equality is by key: two loaded records with Id 5 are
          // equal even as separate objects. Only this instance's isNew is checked. New instances
          // use reference equality.
          if(obj is Resource && KeyValue()!=null && !isNew){
                return KeyValue().Equals(((Resource)obj).KeyValue());
          }
          return base.Equals(obj);
        }

        public override int GetHashCode() {
            // Matches Equals: the key's hash once not new, the object hash before. The value
            // therefore changes when Add or Load marks the instance not new.
            if (!isNew && KeyValue()!=null){
               return KeyValue().GetHashCode();
            }
            return base.GetHashCode();
        }

        /// <summary>
        /// Gives an empty string rather than null when Name is unset.
        /// </summary>
        public string DescriptorValue() {
            if (Name != null){
                return Name.ToString();
            } else {
                return string.Empty;
            }
        }

        public string DescriptorColumn() {
            return "Name";
        }
        public static string GetKeyColumn() {
            return "Id";
        }
        public static string GetDescriptorColumn() {
            return "Name";
        }

        #endregion

        #region ForeignKey Properties

        /// <summary>
        /// Returns a AnalisysTemplate ActiveRecord object related to this Resource
        /// 
        /// </summary>
        public IQueryable<AnalisysTemplate> AnalisysTemplates {
            get {
                var repo= AnalisysTemplate.GetRepo();
                // A deferred query built on a new default repository on every access; the lambda
                // reads idDbColumn when the query runs, so a later Id change affects it.
                return repo.GetAll().Where(items => items.IdResource == this.idDbColumn);
            }
        }

        /// <summary>
        /// Returns a FilterFunction ActiveRecord object related to this Resource
        /// 
        /// </summary>
        public IQueryable<FilterFunction> FilterFunctions {
            get {
                var repo= FilterFunction.GetRepo();
                // Same deferred pattern as above, filtering FilterFunction rows on IdResource.
                return repo.GetAll().Where(items => items.IdResource == this.idDbColumn);
            }
        }

        /// <summary>
        /// Returns a MatrixAutoFillFunction ActiveRecord object related to this Resource
        /// 
        /// </summary>
        public IQueryable<MatrixAutoFillFunction> MatricesAutoFillFunction {
            get {
                var repo= MatrixAutoFillFunction.GetRepo();
                // Same deferred pattern, filtering MatrixAutoFillFunction rows on IdResource.
                return repo.GetAll().Where(items => items.IdResource == this.idDbColumn);
            }
        }

        /// <summary>
        /// Returns a Methodic ActiveRecord object related to this Resource
        /// 
        /// </summary>
        public IQueryable<Methodic> Methodics {
            get {
                var repo= Methodic.GetRepo();
                // Same deferred pattern, filtering Methodic rows on IdResource.
                return repo.GetAll().Where(items => items.IdResource == this.idDbColumn);
            }
        }

        /// <summary>
        /// Returns a ResultCalculationFunction ActiveRecord object related to this Resource
        /// 
        /// </summary>
        public IQueryable<ResultCalculationFunction> ResultCalculationFunctions {
            get {
                var repo= ResultCalculationFunction.GetRepo();
                // Same deferred pattern, filtering ResultCalculationFunction rows on IdResource.
                return repo.GetAll().Where(items => items.IdResource == this.idDbColumn);
            }
        }
        #endregion
        #region Schema Accessor

        public long Id {
            get {
                return this.idDbColumn;
            }
            set {
                // Acts only on a real change. The column is recorded once and only when isLoaded
                // is true, so values set on a new object before Add are never marked dirty.
                if(this.idDbColumn!=value){
                    this.idDbColumn=value;
                    var col= this.tbl.Columns.SingleOrDefault(x => x.Name == "Id");
                    if(col!=null && !this.dirtyColumns.Any(x=> x.Name ==col.Name) && this.isLoaded){
                      this.dirtyColumns.Add(col);
                    }
                    this.OnPropertyChanged("Id");
                }
            }
        }

        public string Name {
            get {
                return this.nameDbColumn;
            }
            set {
                // String inequality compares text, so assigning equal text does nothing. On a
                // loaded record, changing Name from "A" to "B" adds the Name column; a later
                // change to "C" does not add it again.
                if(this.nameDbColumn!=value){
                    this.nameDbColumn=value;
                    var col= this.tbl.Columns.SingleOrDefault(x => x.Name == "Name");
                    if(col!=null && !this.dirtyColumns.Any(x=> x.Name ==col.Name) && this.isLoaded){
                      this.dirtyColumns.Add(col);
                    }
                    this.OnPropertyChanged("Name");
                }
            }
        }
        #endregion
        #region Update/Insert/Delete Commands

        public DbCommand GetUpdateCommand() {
            // In test mode returns a blank command from the provider; otherwise SubSonic builds
            // the update query for this object and converts it to a DbCommand.
            if (TestMode) return db.DataProvider.CreateCommand();
            return  this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetInsertCommand() {
            if (TestMode) return db.DataProvider.CreateCommand();
            return  this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetDeleteCommand() {
            if (TestMode) return db.DataProvider.CreateCommand();
            return  this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }
        #endregion
        #region Persistence
        public void Update() {
            Update(db.DataProvider);
        }
        public void Update(IDataProvider provider) {
            // Does nothing when no column is dirty. The list is cleared after the repository
            // update, so a second call does not resend the same changes.
            if (dirtyColumns.Count > 0) { repo.Update(this, provider); dirtyColumns.Clear(); }
        }
        public void Add() {
            Add(db.DataProvider);
        }

        public void Add(IDataProvider provider) {
            // Stores the key returned by the repository through SetKeyValue, then marks the
            // instance not new and loaded, so later setters record dirty columns and Save updates.
            this.SetKeyValue(repo.Add(this, provider));
            isNew = false;
            isLoaded=true;
        }

        public void Save() {
            Save(db.DataProvider);
        }
        public void Save(IDataProvider provider) {
            // isNew decides between insert and update; it is true from Init until Add or a
            // successful Load.
            if (isNew) {
                Add(provider);
            } else {
                Update(provider);
            }
        }
        public int Delete(IDataProvider  provider) {
            // Deletes through the instance repository by key value and returns the repository's
            // row count.
            var rowsAffected = repo.Delete(this.KeyValue());
            return rowsAffected;
       }
        /// <summary>
        /// Deletes one or many records from the DB based on the Linq expression passed here
        /// <code>
		/// var repo= Resource.GetRepo(connString,provider);
        /// repo.DeleteMany(x=>x.Something==myValue)
        /// </code>
        /// </summary>
		public static int Delete(Expression<Func<Resource, bool>> expression) {
            // Bulk delete through the default repository, whatever connection this class was built
            // with.
            var repo = GetRepo();
            var result=repo.DeleteMany(expression);
            return result;
        }
        public void Delete() {
             Delete(db.DataProvider);
        }
        
        #endregion
        
        #region Loaders
        public void Load(IDataReader rdr) {
            Load(rdr,true);
        }
        /// <summary>
        /// Reads only the first row. A mapping exception sets isLoaded to false and rethrows before
        /// the reader is disposed. No row leaves isLoaded false and isNew unchanged. closeReader
        /// true disposes the reader afterwards.
        /// </summary>
        public void Load(IDataReader rdr,bool closeReader) {

            if (rdr.Read()) {
                try {
                    rdr.Load(this);
                    isNew=false;
                    isLoaded = true;
                } catch { isLoaded = false; throw; }
            } else {
                isLoaded = false;
            }
            if (closeReader) rdr.Dispose();
        }
        #endregion
    }
}
