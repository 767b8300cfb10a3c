/*
 * Wraps one row of the Reagent table as an object that can load, track changes to, insert, update
 * and delete itself. Init, which runs on every construction, picks the repository. A connection
 * string of "test" selects a single static TestRepository shared by all instances. Any other
 * string gets a SubSonicRepository over that database. The static query methods get a fresh
 * repository from GetRepo on each call. The instance methods use the repository chosen at
 * construction. Column setters record changed columns only after the record counts as loaded, and
 * Save picks Add or Update from the isNew flag.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using DataAccess;
using SubSonic;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic.Repository;
using SubSonic.Schema;
using System.Collections.Generic;
using System.Data.Common;
namespace DataAccess.Entities{
    /// <summary>
    /// This is an ActiveRecord class which wraps the Reagent table.
	/// </summary>
    public class Reagent : IBasicRecord, IActiveRecord, INotifyPropertyChanged{ 
        #region Event handler
        /// <summary>
        /// Each column setter raises this after storing a changed value, with the property name as
        /// the argument.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;  
		public virtual void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the delegate is null, so nothing is raised.
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion  
		#region  TestMode
        /// <summary>
        /// One repository is shared by every instance and every static query running in test mode,
        /// so items added by Setup are visible to all of them.
        /// </summary>
        static TestRepository<Reagent> testRepo;
        static void SetTestRepo(){           
               // The ?? operator keeps an existing repository, so repeated calls from Setup or
               // Init never drop items that were already added.
               testRepo = testRepo ?? new TestRepository<Reagent>(new MethodicConstructorDB());
        }
		public bool TestMode = false;
        /// <summary>
        /// The current repository is dropped before SetTestRepo runs, so a fresh instance replaces
        /// it rather than being reused.
        /// </summary>
        public static void ResetTestRepo(){
           testRepo = null;
           SetTestRepo();          
        }
        /// <summary>
        /// The caller's list object is assigned directly, so later changes to that list are also
        /// seen by the test repository.
        /// </summary>
        public static void Setup(List<Reagent> testlist){           
            SetTestRepo();
            testRepo._items=testlist;	
         }
        public static void Setup(Reagent item){            
            SetTestRepo();
            testRepo._items.Add(item);	
         }
         /// <summary>
         /// Adds testItems default-constructed records; zero or a negative count adds none.
         /// </summary>
         public static void Setup(int testItems){            
             SetTestRepo();
             for(int i=0;i<testItems;i++){var item = new Reagent();testRepo._items.Add(item);}       
         }
         #endregion
         		#region Repositories
         
         readonly MethodicConstructorDB db;
         /// <summary>
         /// Holds either the shared testRepo or a SubSonicRepository for this instance's own
         /// database, depending on TestMode.
         /// </summary>
         IRepository<Reagent> repo;
		 public bool IsNew()
        {
			return isNew;
		}
		/// <summary>
		/// Returns the same flag as IsNew, exposed as a property.
		/// </summary>
		public bool IsNewProperty
		{
			get { return isNew;}
		}
		public void SetIsNew(bool state)
        {
			isNew = state;
		}

        /// <summary>
        /// Gates dirty tracking: setters record changed columns only while this is true, so values
        /// assigned before loading or adding are never marked dirty.
        /// </summary>
        bool isLoaded;
        public bool IsLoaded() {
            return isLoaded;
        }
        public void SetIsLoaded(bool state)
        {
            isLoaded = state;
        }
         /// <summary>
        ///Is it new?
        /// </summary>
		bool isNew;
        /// <summary>
        /// True once any column has changed since the record was loaded; Update(IDataProvider) does
        /// nothing while this is false.
        /// </summary>
        public bool IsDirty()
        {
            return dirtyColumns.Count > 0;
        }
        public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }
        /// <summary>
        /// List of dirty columns to be updated.
        /// </summary>
        List<IColumn> dirtyColumns;
        /// <summary>
        /// Taken from the repository in Init; the setters look up their column objects here by
        /// name.
        /// </summary>
        ITable tbl;
		#endregion
		#region .ctors

		public Reagent(string connectionString, string providerName) {
             // The db field is set before Init because Init reads its connection string to choose
             // the repository.
             db = new MethodicConstructorDB(connectionString, providerName);
             Init();	       
		}

        void Init()
        {
            // The comparison ignores case, so "TEST" or "Test" also turns on test mode.
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            if (TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<Reagent>(db);
            }
            // Must follow the repository choice so the table schema comes from the same repository
            // the record will save through.
            tbl = repo.GetTable();
            // Every freshly constructed record starts as new, so Save would insert it until a load
            // or Add clears the flag.
            isNew = true;
        }

        /// <summary>
        /// Default ctor
        /// </summary>
        public Reagent()
        {
            db = new MethodicConstructorDB();
            Init();
        }

        public IList<IColumn> Columns
        {
            get
            {
                return tbl.Columns;
            }
        }

		/// <summary>
		/// Chains to the default constructor, so the record always loads from the default database.
		/// </summary>
		public Reagent(Expression<Func<Reagent, bool>> expression): this(){
            // isLoaded is set from the load result, and a loaded record is no longer new.
            isLoaded = repo.Load(this,expression);
            if(isLoaded){
                isNew = false;
            }
		}
		
		//The default repository
		internal static IRepository<Reagent> GetRepo(string connectionString, string providerName){
            MethodicConstructorDB db;
            // A null or empty connection string falls back to the default database, and
            // providerName is then ignored.
            if(String.IsNullOrEmpty(connectionString))
                db=new MethodicConstructorDB();
            else
                db = new MethodicConstructorDB(connectionString, providerName);
            IRepository<Reagent> _repo;
            // Test mode here is read from the db object rather than from the string comparison
            // that Init uses.
            if(db.TestMode){
                SetTestRepo();
                _repo = testRepo;
            }else{
                _repo = new SubSonicRepository<Reagent>(db);
            }
            return _repo;
		}
		
		internal static IRepository<Reagent> GetRepo(){
            // Empty strings send GetRepo down its default-database branch.
            return GetRepo("","");
		}
		
		#endregion
		#region Query accessor
        
		/// <summary>
		/// Shared by both public overloads; marking the match as loaded and not new makes later
		/// setter changes tracked and makes Save update rather than insert.
		/// </summary>
		private static Reagent SingleOrDefault(IRepository<Reagent> repo, Expression<Func<Reagent, bool>> expression)
        {
            var result = repo.Find(expression).FirstOrDefault();
            if (result != null)
            {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            return null;
        }
        public static Reagent SingleOrDefault(Expression<Func<Reagent, bool>> expression){
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }
        public static Reagent SingleOrDefault(Expression<Func<Reagent, bool>> expression, string connectionString, string providerName){
            var repo = GetRepo(connectionString,providerName);
            return SingleOrDefault(repo, expression);
        }
        /// <summary>
        /// Like SingleOrDefault, but when nothing matches it returns a new default-constructed
        /// record, which is new and not loaded, instead of null.
        /// </summary>
        private static Reagent SingleOrNew(IRepository<Reagent> repo, Expression<Func<Reagent, bool>> expression)
        {
            var result = repo.Find(expression).FirstOrDefault();
            if (result != null)
            {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            else
            {
                result = new Reagent();
                return result;
            }
        }
        public static Reagent SingleOrNew(Expression<Func<Reagent, bool>> expression){
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }
        public static Reagent SingleOrNew(Expression<Func<Reagent, bool>> expression, string connectionString, string providerName){
            var repo = GetRepo(connectionString,providerName);
            return SingleOrNew(repo, expression);
        }

		/// <summary>
		/// Runs Any over the full queryable from All, so the filter is applied to the repository's
		/// query.
		/// </summary>
		public static bool Exists(Expression<Func<Reagent, bool>> expression, string connectionString, string providerName){
            return Reagent.All(connectionString, providerName).Any(expression);
		}
		public static bool Exists(Expression<Func<Reagent, bool>> expression)
        {
			return Reagent.All().Any(expression);
		}
        /// <summary>
        /// ToList runs the query at once, so the returned list does not change with later database
        /// changes.
        /// </summary>
        public static IList<Reagent> Find(Expression<Func<Reagent, bool>> expression)
        {
            var repo = GetRepo();
            return repo.Find(expression).ToList();
        }
        public static IList<Reagent> Find(Expression<Func<Reagent, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }  
		/// <summary>
		/// Returns the repository's queryable; further filtering or paging happens when the caller
		/// enumerates it.
		/// </summary>
		public static IQueryable<Reagent> All(string connectionString, string providerName){
            return GetRepo(connectionString, providerName).GetAll();
        }
        
		public static IQueryable<Reagent> All()
        {
			return GetRepo().GetAll();
		}
		
		/// <summary>
		/// Passes the sort column name and the page position straight to the repository's paging.
		/// </summary>
		public static PagedList<Reagent> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName){
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<Reagent> GetPaged(string sortBy, int pageIndex, int pageSize){
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<Reagent> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName){
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }

        public static PagedList<Reagent> GetPaged(int pageIndex, int pageSize){
            return GetRepo().GetPaged(pageIndex, pageSize);			
		}
		
        #endregion
		
		#region Props
		
          
		
        #endregion
        #region Keys

        public string KeyName()
        {
            return "Id";
        }
        
        /// <summary>
        /// Boxes the long Id, so the result is never null.
        /// </summary>
        public object KeyValue()
        {
            return this.Id;
        }
        
        /// <summary>
        /// Null and DBNull values are ignored. Other values are converted to long and set through
        /// the property that KeyName names, so the Id setter runs with its dirty tracking and
        /// PropertyChanged event. For example, a key of 42 returned in another numeric type becomes
        /// 42L.
        /// </summary>
        public void SetKeyValue(object value) {
            if (value != null && value != DBNull.Value) {
               var castValue = value.ChangeTypeTo<long>();
               var property = this.GetType().GetProperty(this.KeyName());
               property.SetValue(this, castValue, null);
            }
        }
        #endregion
        
        #region Foreign Keys
        
		
        #endregion
		
        #region Columns Struct
        #endregion
		#region ToString
		
        public override string ToString()
        {
			// Falls back to the default object text when Name1 is null.
			if(this.Name1!=null)
                return this.Name1.ToString();
            else
			    return base.ToString();
        }
        
		#endregion
		#region Equality

        public static bool operator ==(Reagent a, Reagent b)
        {
            // Reference equality is checked first, so two nulls compare equal without calling
            // Equals.
            if (ReferenceEquals(a, b))
                return true;
            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
                return false;

            return a.Equals(b);

        }
        public static bool operator !=(Reagent a, Reagent b)
        {
            return !(a == b);
        }
        /// <summary>
        /// Records compare by key only when this one is not new; two saved instances with Id 5 are
        /// equal. A new record falls back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj is Reagent && this.KeyValue()!=null && !isNew)
                return this.KeyValue().Equals(((Reagent)obj).KeyValue());
            return base.Equals(obj);
        }
		/// <summary>
		/// Matches Equals: a new record hashes by reference and a saved one by Id, so the hash
		/// changes when Add clears isNew.
		/// </summary>
		public override int GetHashCode()
        {
            if(!isNew && this.KeyValue()!=null)
                return this.KeyValue().GetHashCode();
            return base.GetHashCode();
        }
		
		#endregion

        #region Descriptor

        public string DescriptorValue()
        {
            // Returns an empty string rather than null when Name1 is unset.
            if (this.Name1 != null)
                return this.Name1.ToString();
            else
                return string.Empty;
        }

        public string DescriptorColumn()
        {
            return "Name1";
        }
        // Key Property Name
        public static string GetKeyColumn()
        {
            return "Id";
        }
        // Descriptor Propery Name
        public static string GetDescriptorColumn()
        {
            return "Name1";
        }
        #endregion
		#region Columns
		
        /// <summary>
        /// Queries MatrixResultColumn through its default repository on each access, keeping the
        /// rows whose IdReagent equals this record's Id.
        /// </summary>
        public IQueryable<MatrixResultColumn> MatricesResultColumn {
            get
            {
                var repo = MatrixResultColumn.GetRepo();
                return repo.GetAll().Where(items => items.IdReagent == idDbColumn);
            }
        }   
        
        /// <summary>
        /// Caches the related Methodic so the getter does not query on every read.
        /// </summary>
        Methodic methodicDbColumn;
        public Methodic Methodic  {
	        get
	        {
	            // The cache is refetched when it is empty or its Id no longer matches IdMethodic.
	            // If IdMethodic changes from 3 to 7, the next read queries again. A missing match
	            // leaves null, so each later read queries again too.
	            if (methodicDbColumn == null || methodicDbColumn.Id != idMethodicDbColumn)
		            methodicDbColumn = DataAccess.Entities.Methodic.SingleOrDefault(x => x.Id == this.IdMethodic);
		        return methodicDbColumn;
	        }
	        set
	        {
                if (value == null)
                {
                    // Clearing the relation stores -1 as the foreign key value.
                    IdMethodic = -1;
                    methodicDbColumn = null;
                }
                else
                {
                    // Goes through the IdMethodic setter, so a loaded record marks that column
                    // dirty.
                    IdMethodic = value.Id;
                    methodicDbColumn = value;
                }
            }
        }


        long idDbColumn;
	      
	    public long Id 
	    {
		    get
		    {
			    return idDbColumn;
		    }
		    set
		    {
			    // Like all column setters, this one acts only on a real change. It adds the column
			    // to dirtyColumns once, and only when loaded, then stores the value and raises
			    // PropertyChanged. Setting Name1 from "A" to "B" and then to "C" on a loaded
			    // record adds the Name1 column a single time.
			    if (idDbColumn != value){
                    // SingleOrDefault returns null when no column has this name; the dirty step is
                    // then skipped but the value is still stored.
                    var col = tbl.Columns.SingleOrDefault(x => x.Name=="Id");
                    if (col != null && dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
					idDbColumn = value;
                    OnPropertyChanged("Id");
				}
            }
        }

        string name1DbColumn;
	      
	    public string Name1 
	    {
		    get
		    {
			    return name1DbColumn;
		    }
		    set
		    {
			    // String != compares by value, so assigning an equal string does not mark the
			    // column dirty.
			    if (name1DbColumn != value){
                    var col = tbl.Columns.SingleOrDefault(x => x.Name=="Name1");
                    if (col != null && dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
					name1DbColumn = value;
                    OnPropertyChanged("Name1");
				}
            }
        }

        long idMethodicDbColumn;
	      
	    public long IdMethodic 
	    {
		    get
		    {
			    return idMethodicDbColumn;
		    }
		    set
		    {
			    // Changing the key directly does not refresh the cached Methodic; the Methodic
			    // getter refetches on its next read.
			    if (idMethodicDbColumn != value){
                    var col = tbl.Columns.SingleOrDefault(x => x.Name=="IdMethodic");
                    if (col != null && dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
					idMethodicDbColumn = value;
                    OnPropertyChanged("IdMethodic");
				}
            }
        }

        int typeDbColumn;
	      
	    public int Type 
	    {
		    get
		    {
			    return typeDbColumn;
		    }
		    set
		    {
			    if (typeDbColumn != value){
                    var col = tbl.Columns.SingleOrDefault(x => x.Name=="Type");
                    if (col != null && dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
					typeDbColumn = value;
                    OnPropertyChanged("Type");
				}
            }
        }

        string designationDbColumn;
	      
	    public string Designation 
	    {
		    get
		    {
			    return designationDbColumn;
		    }
		    set
		    {
			    if (designationDbColumn != value){
                    var col = tbl.Columns.SingleOrDefault(x => x.Name=="Designation");
                    if (col != null && dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
					designationDbColumn = value;
                    OnPropertyChanged("Designation");
				}
            }
        }

        int requireConstraintDbColumn;
	      
	    public int RequireConstraint 
	    {
		    get
		    {
			    return requireConstraintDbColumn;
		    }
		    set
		    {
			    if (requireConstraintDbColumn != value){
                    var col = tbl.Columns.SingleOrDefault(x => x.Name=="RequireConstraint");
                    if (col != null && dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
					requireConstraintDbColumn = value;
                    OnPropertyChanged("RequireConstraint");
				}
            }
        }

        string name2DbColumn;
	      
	    public string Name2 
	    {
		    get
		    {
			    return name2DbColumn;
		    }
		    set
		    {
			    if (name2DbColumn != value){
                    var col = tbl.Columns.SingleOrDefault(x => x.Name=="Name2");
                    if (col != null && dirtyColumns.Any(x => x.Name == col.Name) == false && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
					name2DbColumn = value;
                    OnPropertyChanged("Name2");
				}
            }
        }
		#endregion
		#region Querying
		#region GetUpdateCommand
        
        
        public DbCommand GetUpdateCommand(){
            // In test mode this returns a bare command from the provider with no generated SQL;
            // otherwise it builds the SQL through SubSonic's query extensions.
            if(TestMode)return db.DataProvider.CreateCommand();
            else
            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }
        #endregion
        #region GetInsertCommand
        
        public DbCommand GetInsertCommand(){
            // Uses the same test-mode shortcut as GetUpdateCommand.
            if(TestMode)return db.DataProvider.CreateCommand();
            else
            return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }
        #endregion
        # region GetDeleteCommand
        
        public DbCommand GetDeleteCommand(){
            // Uses the same test-mode shortcut as GetUpdateCommand.
            if(TestMode)return db.DataProvider.CreateCommand();
            else
            return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }
        #endregion
		#region Update

	    public void Update()
        {
            Update(db.DataProvider);
        }

        public void Update(IDataProvider provider)
        {
            // A record with no dirty columns, including one that was never loaded, sends nothing
            // to the repository.
            if (this.dirtyColumns.Count > 0)
                repo.Update(this, provider);
        }
        
		#endregion

        #region Add

        public void Add()
        {
            Add(db.DataProvider);
        }

        public void Add(IDataProvider provider)
        {
            // The key returned by the repository is stored before isLoaded becomes true, so
            // assigning Id here does not mark the Id column dirty.
            SetKeyValue(repo.Add(this, provider));
            isNew = false;
            // After an insert, later setter changes are tracked and the next Save updates instead
            // of inserting again.
            isLoaded = true;
        }

		#endregion
		#region Saving

        public void Save()
        {
            Save(db.DataProvider);
        }

        public void Save(IDataProvider provider)
        {
            // isNew alone decides the path; a record built with a constructor and never loaded is
            // always inserted.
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
		#region Destroy
        public int Delete(IDataProvider provider)
        {
           // Deletes through this instance's repository by key value and returns the repository's
           // result.
           int result = repo.Delete(this.KeyValue());
           return result;
        }
        public void Delete()
        {
            this.Delete(db.DataProvider);
        }

        /// <summary>
        /// Deletes every row that matches the expression through the default repository and returns
        /// the count from DeleteMany.
        /// </summary>
        public static int Delete(Expression<Func<Reagent, bool>> expression)
        {
            var repo = GetRepo();
		    return repo.DeleteMany(expression);
        }
        #endregion
		public void Load(IDataReader rdr)
        {
            // The reader is closed after loading.
            Load(rdr, true);
        }
        public void Load(IDataReader rdr, bool closeReader)
        {
            // Only the current row is read; with no row the record is marked not loaded and its
            // flags stay as they were.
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
                    // A failed mapping leaves the record marked not loaded before the exception is
                    // rethrown.
                    isLoaded = false;
                    throw;
                }
            }
            else
                isLoaded = false;

            if (closeReader)
                rdr.Dispose();
        }
		#endregion
    }
}
