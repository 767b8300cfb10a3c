/*
 * Wraps one row of the UserMethodicGroups table as an ActiveRecord-style SubSonic entity that
 * links a user id to a methodic group id. Each instance picks its repository in Init: the static
 * test repository when the connection string is "test", otherwise a SubSonicRepository over the
 * database. The static query methods instead build a repository on every call through GetRepo. The
 * isNew, isLoaded and dirtyColumns fields decide what Save does: new instances are inserted, and
 * loaded ones are updated only when a column setter has marked a change. The Setup methods seed
 * the single static test repository that every test-mode instance shares.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using SubSonic.Schema;
using SubSonic.DataProviders;
using System.ComponentModel;
using SubSonic.Query;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Common;
using SubSonic.Repository;
using SubSonic.Extensions;
namespace DataAccess.Entities{
    /// <summary>
	/// This is an ActiveRecord class which wraps the UserMethodicGroups table.
	/// </summary>
	[Serializable]
	public class UserMethodicGroup : IActiveRecord, INotifyPropertyChanged
	{
		#region Events
        /// <summary>
        /// Raised only by the IdUser and IdMethodicGroup setters, and only when the stored value
        /// actually changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
		#endregion
		#region Test Repository
		// test repo
        private static TestRepository<UserMethodicGroup> testRepo;
        /// <summary>
        /// Set in Init from the connection string; it also switches the Get*Command methods to
        /// return empty commands.
        /// </summary>
        public bool TestMode = false;
        /// <summary>
        /// Creates the static test repository lazily and keeps an existing one, so items seeded
        /// through Setup survive later calls.
        /// </summary>
        private static void SetTestRepo() {
           testRepo = testRepo ?? new TestRepository<UserMethodicGroup>(new MethodicConstructorDB()); 
        }
        /// <summary>
        /// Drops the current test repository and all its seeded items, then starts a fresh one.
        /// </summary>
        public static void ResetTestRepo() {
            testRepo = null;
            SetTestRepo();
        }        
        /// <summary>
        /// Replaces the repository's item list with the given list object itself, so later changes
        /// to that list are seen by the repository.
        /// </summary>
        public static void Setup(List<UserMethodicGroup> testlist) {
            SetTestRepo();
            testRepo._items=testlist;
        }
        public static void Setup(UserMethodicGroup item) {
            SetTestRepo();
            testRepo._items.Add(item);
        }
        /// <summary>
        /// Adds testItems default-constructed instances; zero or a negative count adds nothing.
        /// </summary>
        public static void Setup(int testItems) {
            SetTestRepo();
            for(int i=0; i<testItems;i++){
                UserMethodicGroup item = new UserMethodicGroup();
                testRepo._items.Add(item);
            }
        }
        /// <summary>
        /// Assigned once in Init; every instance method that reads or writes data goes through it.
        /// </summary>
        IRepository<UserMethodicGroup> repo;
		#endregion

		ITable tbl;
        private bool isNew=false;
        private bool isLoaded = false;
        public bool IsNew() { return isNew; }
        [Browsable(false)]
        public bool IsNewProperty { get { return isNew; } }
        
        public void SetIsNew(bool state){
            isNew=state;
        }

        public bool IsLoaded() { return isLoaded; }
        public void SetIsLoaded(bool state){
            isLoaded = state;
        }


        /// <summary>
        /// Stays null until Init runs; all constructors call Init, so IsDirty and the setters can
        /// rely on it afterwards.
        /// </summary>
        private List<IColumn> dirtyColumns=null;
        public bool IsDirty(){
            return (dirtyColumns.Count>0);
        }

        public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }

		readonly MethodicConstructorDB db;		
        #region .ctors and Default Settings
		
        public UserMethodicGroup(string connectionString, string providerName)
		{
            db = new MethodicConstructorDB(connectionString,providerName);
            Init();
		}
        /// <summary>
        /// Order matters here: TestMode must be known before the repository is chosen, and tbl
        /// comes from that repository. isNew starts true, so a first Save inserts the row.
        /// </summary>
        void Init(){
            TestMode = (db.DataProvider.ConnectionString.Equals("test",StringComparison.InvariantCultureIgnoreCase));
            dirtyColumns=new List<IColumn>();
            if (TestMode) {
               SetTestRepo();
               repo = testRepo;
            }else{
               repo = new SubSonicRepository<UserMethodicGroup>(db);
            }
            tbl = repo.GetTable();
            isNew = true;           
        }
		public UserMethodicGroup()
		{
 		   db = new MethodicConstructorDB();
		   Init();
		}

		public IList<IColumn> Columns {
			get { 
				return tbl.Columns; 
			}
		}
        /// <summary>
        /// this() runs Init first, so repo exists before Load fills this instance; isLoaded records
        /// whether Load reported a match.
        /// </summary>
        public UserMethodicGroup(Expression<Func<UserMethodicGroup, bool>> expression) : this() {
        	isLoaded = repo.Load<UserMethodicGroup>(this, expression);
        }
		#endregion
        
        #region Querying Surface Methods
        /// <summary>
        /// A null or empty connection string selects the default database, and providerName is then
        /// ignored. The test-or-real choice follows db.TestMode rather than the connection-string
        /// check used in Init.
        /// </summary>
        internal static IRepository<UserMethodicGroup> GetRepo(string connectionString, string providerName) {
            MethodicConstructorDB db;
            if (String.IsNullOrEmpty(connectionString)) {
               db = new MethodicConstructorDB();
            }else{
               db = new MethodicConstructorDB(connectionString,providerName);
            }
            IRepository<UserMethodicGroup> repo;
            if (db.TestMode) {
               SetTestRepo();
               repo = testRepo;
            }else{
               repo = new SubSonicRepository<UserMethodicGroup>(db);
            }
            return repo;
        }
        internal static IRepository<UserMethodicGroup> GetRepo() {
            return GetRepo("","");
        }

        /// <summary>
        /// Takes the first match only and marks it loaded and not new, so a later Save updates it
        /// instead of inserting; returns null when nothing matches.
        /// </summary>
        private static UserMethodicGroup SingleOrDefault(IRepository<UserMethodicGroup> repo,Expression<Func<UserMethodicGroup, bool>> expression) {
            var item = repo.Find(expression).FirstOrDefault();
            if (item != null) {
                item.SetIsLoaded(true);
                item.SetIsNew(false);
                return item;
            }
            return null;
        }
        public static UserMethodicGroup SingleOrDefault(Expression<Func<UserMethodicGroup, bool>> expression) {
            var repo = GetRepo();
            return SingleOrDefault(repo,expression);
        }
		    public static UserMethodicGroup SingleOrDefault(Expression<Func<UserMethodicGroup, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return SingleOrDefault(repo,expression);
        }        
        /// <summary>
        /// When nothing matches, the fallback is built with the parameterless constructor, so it is
        /// new, not loaded, and saving it inserts a row.
        /// </summary>
        private static UserMethodicGroup SingleOrNew(IRepository<UserMethodicGroup> repo,Expression<Func<UserMethodicGroup, bool>> expression) {
            var item = repo.Find(expression).FirstOrDefault();
            if (item != null) {
                item.SetIsLoaded(true);
                item.SetIsNew(false);
                return item;
            } else {
               item  = new UserMethodicGroup();
               return item;
            }
        }
        public static UserMethodicGroup SingleOrNew(Expression<Func<UserMethodicGroup, bool>> expression) {
            var repo = GetRepo();
            return SingleOrNew(repo,expression);
        }
        public static UserMethodicGroup SingleOrNew(Expression<Func<UserMethodicGroup, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return SingleOrNew(repo,expression);
        }
			
        /// <summary>
        /// Fetches the whole queryable and lets Any apply the predicate.
        /// </summary>
        public static bool Exists(Expression<Func<UserMethodicGroup, bool>> expression, string connectionString, string providerName) {
            return (All(connectionString,providerName).Any(expression));
        }        
        public static bool Exists(Expression<Func<UserMethodicGroup, bool>> expression) {
            return (All().Any(expression));
        }
				public static IList<UserMethodicGroup> Find(Expression<Func<UserMethodicGroup, bool>> expression) {
            var repo = GetRepo();
            return repo.Find(expression).ToList();
        }

		public static IList<UserMethodicGroup> Find(Expression<Func<UserMethodicGroup, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString,providerName);
            return repo.Find(expression).ToList();
        }
        
        public static IQueryable<UserMethodicGroup> All(string connectionString, string providerName) {
            return GetRepo(connectionString,providerName).GetAll();
        }
        public static IQueryable<UserMethodicGroup> All() {
            return GetRepo().GetAll();
        }


	    /// <summary>
	    /// Pass-through to the repository's paging; sortBy, pageIndex and pageSize are not checked
	    /// here.
	    /// </summary>
	    public static PagedList<UserMethodicGroup> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
            return GetRepo(connectionString,providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<UserMethodicGroup> GetPaged(string sortBy, int pageIndex, int pageSize) {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }

        public static PagedList<UserMethodicGroup> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName) {
            return GetRepo(connectionString,providerName).GetPaged(pageIndex, pageSize);
        }

        public static PagedList<UserMethodicGroup> GetPaged(int pageIndex, int pageSize) {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }

        #endregion
        
        #region Casting
        /// <summary>
        /// Returns the name of the current item's Primary Key
        /// </summary>
        public string KeyName(){return "IdUser";}
        public object KeyValue(){  return IdUser;  }
        /// <summary>
        /// Null and DBNull are ignored. Any other value is converted to long and written by
        /// reflection through the property named by KeyName, so the IdUser setter runs, raising
        /// PropertyChanged and possibly marking the column dirty.
        /// </summary>
        public void SetKeyValue(object value) {
            if (value != null && value!=DBNull.Value) {
                var val = value.ChangeTypeTo<long>();
                GetType().GetProperty(KeyName()).SetValue(this, val, null);
            }
        }
        
    /// <summary>
   /// You can override this method here to return your own description for the Dropdown controls
   /// </summary>
   public override string ToString()
   {
       return IdMethodicGroup.ToString();
	   }
	   /// <summary>
	   /// Returns true for the same reference, including both null; false when exactly one is null;
	   /// otherwise defers to Equals.
	   /// </summary>
	   public static bool operator == (UserMethodicGroup a, UserMethodicGroup b){
	      if(ReferenceEquals(a, b)){
	         return true;
	      }

	      if(((object)a == null) || ((object)b == null)){
	        return false;
	        }
		  return a.Equals(b);
	   }
		public static bool operator != (UserMethodicGroup a, UserMethodicGroup b)
		{
		  return !(a == b);
		}

        /// <summary>
        /// Compares by key only when this instance is not new. IdUser is a boxed long, so KeyValue
        /// is never null. For example, two saved rows with IdUser 5 are equal whatever their
        /// IdMethodicGroup. New instances fall back to reference equality.
        /// </summary>
        public override bool Equals(object obj) {
            if(obj is UserMethodicGroup && this.KeyValue() != null && !isNew){
            	return this.KeyValue().Equals(((UserMethodicGroup)obj).KeyValue());
            }
            return base.Equals(obj);
        }
        /// <summary>
        /// Follows the same rule as Equals: the key's hash for saved instances, the reference hash
        /// for new ones.
        /// </summary>
        public override int GetHashCode()  
        {
            if (!isNew && this.KeyValue() != null) { return KeyValue().GetHashCode(); }
            return base.GetHashCode();
        }
        #endregion

		#region Schema Accessor

        /// <summary>
        /// Same text as ToString; it is used as the display value for the row.
        /// </summary>
        public string DescriptorValue(){return IdMethodicGroup.ToString();}
        public string DescriptorColumn(){ return "IdMethodicGroup"; }
		public static string GetKeyColumn(){ return "IdUser"; }
        public static string GetDescriptorColumn() { return "IdMethodicGroup"; }
        #endregion
        #region Foreign Keys
        MethodicGroup methodicGroupDbColumn;
        /// <summary>
        /// The getter reloads when nothing is cached or the cached group's Id no longer matches
        /// IdMethodicGroup. For example, after IdMethodicGroup changes from 3 to 7, the next read
        /// queries Id == 7. Setting null writes -1 to IdMethodicGroup and clears the cache.
        /// </summary>
        public MethodicGroup MethodicGroup{
            get {
                if (methodicGroupDbColumn == null || methodicGroupDbColumn.Id != this.idMethodicGroupDbColumn) {
                    this.methodicGroupDbColumn = (DataAccess.Entities.MethodicGroup.SingleOrDefault(x => x.Id == this.idMethodicGroupDbColumn));
                }
                return methodicGroupDbColumn;
            }
            set {
                if (value == null) {
                  this.IdMethodicGroup = (-1);
                  methodicGroupDbColumn = null;
                }  else  {
                  this.IdMethodicGroup = value.Id;
                  this.methodicGroupDbColumn = value;  
                }
            }
        }
        User userDbColumn;
        /// <summary>
        /// Same caching rule as MethodicGroup, keyed on IdUser. A null assignment stores -1 as
        /// IdUser, which is also this row's key.
        /// </summary>
        public User User{
            get {
                if (userDbColumn == null || userDbColumn.Id != this.idUserDbColumn) {
                    this.userDbColumn = (DataAccess.Entities.User.SingleOrDefault(x => x.Id == this.idUserDbColumn));
                }
                return userDbColumn;
            }
            set {
                if (value == null) {
                  this.IdUser = (-1);
                  userDbColumn = null;
                }  else  {
                  this.IdUser = value.Id;
                  this.userDbColumn = value;  
                }
            }
        }
        #endregion

        #region Columns


        long idUserDbColumn;
	    [Description("")]
		[Bindable(true)]
		public long IdUser 
	    {
	      get { return idUserDbColumn; }
	      // A column is added to dirtyColumns at most once, and only while isLoaded is true. Edits
	      // to a new, unloaded instance are therefore not tracked, and an insert writes all
	      // columns anyway.
	      set {
                if (idUserDbColumn != value)
                {
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdUser");
		            if(col != null && !dirtyColumns.Any(x=> x.Name == col.Name) && this.isLoaded) {
                  		dirtyColumns.Add(col);
	                }
                    idUserDbColumn = value;
                    OnPropertyChanged("IdUser");
                }
            }
	    }
	    
        long idMethodicGroupDbColumn;
	    [Description("")]
		[Bindable(true)]
		public long IdMethodicGroup 
	    {
	      get { return idMethodicGroupDbColumn; }
	      // Follows the same dirty-tracking and notification rule as IdUser.
	      set {
                if (idMethodicGroupDbColumn != value)
                {
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdMethodicGroup");
		            if(col != null && !dirtyColumns.Any(x=> x.Name == col.Name) && this.isLoaded) {
                  		dirtyColumns.Add(col);
	                }
                    idMethodicGroupDbColumn = value;
                    OnPropertyChanged("IdMethodicGroup");
                }
            }
	    }
	    
	    #endregion

        #region Querying surface
        /// <summary>
        /// In test mode this returns a blank command from the provider without building any SQL;
        /// the same holds for insert and delete.
        /// </summary>
        public DbCommand GetUpdateCommand(){
            if (TestMode) return db.DataProvider.CreateCommand();
            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetInsertCommand(){
            if (TestMode) return db.DataProvider.CreateCommand();
            return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetDeleteCommand(){
            if (TestMode) return db.DataProvider.CreateCommand();
            return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }		

		public void Update() {
            Update(db.DataProvider);
        }
        
        /// <summary>
        /// Skips the repository call when no column is dirty, so saving an unchanged loaded row
        /// does nothing. The dirty list is not cleared here.
        /// </summary>
        public void Update(IDataProvider provider) {
            if(dirtyColumns.Count > 0)repo.Update(this, provider);
        }

        public void Add() {
            Add(db.DataProvider);
        }

        /// <summary>
        /// The repository returns the new key, which is written back through SetKeyValue. The
        /// instance is then marked persisted, so the next Save becomes an update.
        /// </summary>
        public void Add(IDataProvider provider) {
            SetKeyValue(repo.Add(this, provider));
            isNew = false;
            isLoaded = true;
        }

        public void Save() {
            Save(db.DataProvider);
        }

        /// <summary>
        /// Routes on isNew alone: true inserts, false updates.
        /// </summary>
        public void Save(IDataProvider provider) {
            if (isNew) {
                this.Add(provider);
            } else {
                this.Update(provider);
            }
        }

        /// <summary>
        /// Deletes by IdUser through the instance's repository and returns the repository's integer
        /// result unchanged.
        /// </summary>
        public int Delete(IDataProvider provider) {
            var result=repo.Delete(this.KeyValue());
						return result;
        }

        public void Delete() {
            this.Delete(db.DataProvider);
        }

        /// <summary>
        /// Always uses the default-connection repository and deletes every row matching the
        /// expression.
        /// </summary>
        public static int Delete(Expression<Func<UserMethodicGroup, bool>> expression) {
          var repo = GetRepo();
            return repo.DeleteMany(expression);
        }
		#endregion
        #region Load from reader from Linq 
        public void Load(IDataReader rdr) {
          Load(rdr, true);
        }

        /// <summary>
        /// Reads only the first row. If mapping throws, isLoaded is cleared and the exception is
        /// rethrown before the reader is disposed. With no row, isLoaded becomes false and isNew is
        /// left as it was. The reader is disposed only when closeReader is true.
        /// </summary>
        public void Load(IDataReader rdr, bool closeReader) {
            if (rdr.Read()) {
               try {
		    rdr.Load(this);
                    isNew = false;
                    isLoaded = true;
		        } catch {
                    isLoaded=false;
		            throw;
		        }
            } else {
                isLoaded=false;
            }
            if(closeReader)rdr.Dispose();
        }

        #endregion
	}
}
