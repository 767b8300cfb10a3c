using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic.Repository;
using SubSonic.Query;
using System.Collections;

namespace DataAccess.Entities
{
	/// <summary>
	/// A class which represents the ResultCalculationFunction table.
	/// </summary>
	public class ResultCalculationFunction : IBasicRecord, IActiveRecord, IResourcedEntity, INotifyPropertyChanged
	{
		#region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName) {
            // The handler is copied to a local first so that a subscriber removed after the null
            // check cannot cause a null reference on invoke.
            var handler = PropertyChanged;
	        if (handler != null) {
	        	handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
	        }
        }
        #endregion

        #region TestRepo helpers
        /// <summary>
        /// This is static, so every instance in test mode and every GetRepo call in test mode share
        /// one in-memory store.
        /// </summary>
        private static TestRepository<ResultCalculationFunction> testRepo;

        private static void SetTestRepo() 
        {
            // The store is created only once; later calls reuse it until ResetTestRepo clears it.
            testRepo = testRepo ?? new TestRepository<ResultCalculationFunction>(new MethodicConstructorDB());
        }

        /// <summary>
		/// Creates an empty repository
		/// (Used in testing - can be used to mock repository object)
		/// </summary>
		public static void ResetTestRepo() 
        {
		    // Clearing the field first makes SetTestRepo build a new, empty repository instead of
		    // reusing the old one.
		    testRepo = null;
            SetTestRepo();
        }
        
        /// <summary>
        /// Sets the test repository data. Currently requires an item per table because it plays off the IDs.
        /// (Used in testing - can be used to mock repository object)
        /// </summary>
        /// <param name="testlist">The testlist.</param>
        public static void Setup(List<ResultCalculationFunction> testlist) 
        {
            SetTestRepo();
            // This assigns the caller's list itself, so later changes to that list show up in the
            // test repository.
            testRepo._items = testlist;
        }

        /// <summary>
		/// Sets a single test item
		/// (Used in testing - can be used to mock repository object)
		/// </summary>
        /// <param name="item">The item.</param>
        public static void Setup(ResultCalculationFunction item)
        {
            SetTestRepo();
            // The item is appended to whatever the shared store already holds.
            testRepo._items.Add(item);
        }

        /// <summary>
		/// Sets the test repository data. Currently requires an item per table because it plays off the IDs.
		/// (Used in testing - can be used to mock repository object)
		/// </summary>
		/// <param name="testItems">The test items.</param>
		public static void Setup(int testItems) {
            SetTestRepo();
            // Each item is a default record with Id 0; a zero or negative count adds nothing.
            for (int i = 0; i < testItems; i++) {
                    ResultCalculationFunction item = new ResultCalculationFunction();
                    testRepo._items.Add(item);
            }
		}
		#endregion

        public bool TestMode;
        private IRepository<ResultCalculationFunction> repo;
        private ITable tbl;

        #region isNew/isLoaded helpers
        /// <summary>
        /// Return IsNew property
        /// </summary>
        public bool IsNew()
        {
            return isNew;
        }
        /// <summary>
		/// Return IsNew property
		/// </summary>
        public bool IsNewProperty {
            get { return isNew; }
        }
        /// <summary>
		/// Explicitly Set IsNew property
		/// </summary>
        public void SetIsNew(bool state)
        {
            isNew = state;
        }
        /// <summary>
        /// Return IsLoaded property
        /// </summary>
        public bool IsLoaded()
        {
            return isLoaded;
        }
        /// <summary>
		/// Explicitly Set IsLoaded property
		/// </summary>
        public void SetIsLoaded(bool state)
        {
            isLoaded = state;
        }

        private bool isNew;
        private bool isLoaded;
        #endregion

        #region Dirty Column functionality
        /// <summary>
        /// Return IsDirty property - this propert does not yet respond to changes made to nested items (e.g. roles added to a user)...
        /// </summary>
        public bool IsDirty()
        {
            return dirtyColumns.Count > 0;
        }

        /// <summary>
        /// Get a list of Columns that are dirty
        /// </summary>
        public List<IColumn> GetDirtyColumns()
        {
            // This returns the live list, not a copy, so changes made by the caller affect IsDirty
            // and Update.
            return dirtyColumns;
        }

        List<IColumn> dirtyColumns;
        #endregion

        #region ctor
        /// <summary>
        /// Default constructor.
        /// Specifying the connection and/or provider, will bypass using the configuration file (web.config/app.config).
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="providerName">Name of the provider.</param>
		public ResultCalculationFunction(string connectionString, string providerName)
		 {
		 	db = new MethodicConstructorDB(connectionString, providerName);
		 	Init();
		}
		
		void Init() {
			// Test mode is on only when the connection string equals "test", with any letter case.
			TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
			
			// The setters read dirtyColumns and tbl, so both must exist before any property is
			// assigned.
			dirtyColumns = new List<IColumn>();
			
			if (TestMode) {
                SetTestRepo();
			    // In test mode every instance writes to the shared static store, not to a
			    // database.
			    repo = testRepo;
            } else {
				repo = new SubSonicRepository<ResultCalculationFunction>(db);
			}

			tbl = repo.GetTable();
            // A fresh instance is new, so Save inserts it.
            isNew = true;
		}
		
		/// <summary>
		/// Default constructor.
		/// </summary>
        public ResultCalculationFunction()
        {
            db = new MethodicConstructorDB();
            Init();
        }

        /// <summary>
        /// A collection of columns that represents the physical data structure of this record matched to the table in the database
        /// </summary>
        public IList<IColumn> Columns {
            get { return tbl.Columns; }
        }

		/// <summary>
		/// Loads a record from the database using a simple expression (e.g. id=1)
		/// </summary>
		/// <param name="expression">The expression.</param>
        public ResultCalculationFunction(Expression<Func<ResultCalculationFunction, bool>> expression) : this() {
            // isLoaded is still false while repo.Load assigns the properties, so loading does not
            // mark any column dirty; afterwards it reports whether a row matched.
            isLoaded = repo.Load(this, expression);
		}
		
		internal static IRepository<ResultCalculationFunction> GetRepo(string connectionString, string providerName) 
        {
            MethodicConstructorDB _db;
			// A null or empty connection string uses the default configuration, and providerName
			// is ignored.
			if (String.IsNullOrEmpty(connectionString)) {
				_db = new MethodicConstructorDB();
			} else {
                _db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<ResultCalculationFunction> repo;
            if (_db.TestMode) {
                SetTestRepo();
                repo = testRepo;
			} else {
				repo = new SubSonicRepository<ResultCalculationFunction>(_db);
			}
			return repo;
		}
		
        internal static IRepository<ResultCalculationFunction> GetRepo() {
			return GetRepo("", "");
		}
		
		private static ResultCalculationFunction SingleOrDefault(IRepository<ResultCalculationFunction> repo, Expression<Func<ResultCalculationFunction, bool>> expression) {
			// When several rows match, the first one is returned without any error. The flags are
			// set so that Equals, GetHashCode and dirty tracking treat it as a stored record.
			var result = repo.Find(expression).FirstOrDefault();
			if (result != null) {
				result.SetIsLoaded(true);
                result.SetIsNew(false);                
            }
			return result;
        }

		/// <summary>
		/// Returns a single record if it finds it, otherwise, returns null
		/// </summary>
		/// <param name="expression">The expression.</param>
        public static ResultCalculationFunction SingleOrDefault(Expression<Func<ResultCalculationFunction, bool>> expression) {
			var repo = GetRepo();
			return SingleOrDefault(repo, expression);
		}
		
		/// <summary>
		/// Returns a single record if it finds it, otherwise, returns null
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="connectionString">The connection string.</param>
		/// <param name="providerName">Name of the provider.</param>
        public static ResultCalculationFunction SingleOrDefault(Expression<Func<ResultCalculationFunction, bool>> expression, string connectionString, string providerName) {
			var repo = GetRepo(connectionString, providerName);
			return SingleOrDefault(repo, expression);
		}
	
		private static ResultCalculationFunction SingleOrNew(IRepository<ResultCalculationFunction> repo, Expression<Func<ResultCalculationFunction, bool>> expression) {
			var result = repo.Find(expression).FirstOrDefault();
			if (result != null) {
				result.SetIsLoaded(true);
                result.SetIsNew(false);
			} else {
                // The new record is not saved and stays marked as new, so a later Save inserts it.
                result = new ResultCalculationFunction();
            }
			return result;
		}
		
		/// <summary>
		/// Returns a single record if it finds it, otherwise, returns a new record (but doesn't save it to the db)
		/// </summary>
		/// <param name="expression">The expression.</param>
        public static ResultCalculationFunction SingleOrNew(Expression<Func<ResultCalculationFunction, bool>> expression) {
			var repo = GetRepo();
			return SingleOrNew(repo, expression);
		}
		
		/// <summary>
		/// Returns a single record if it finds it, otherwise, returns a new record (but doesn't save it to the db)
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="connectionString">The connection string.</param>
		/// <param name="providerName">Name of the provider.</param>
        public static ResultCalculationFunction SingleOrNew(Expression<Func<ResultCalculationFunction, bool>> expression, string connectionString, string providerName) {
			var repo = GetRepo(connectionString, providerName);
			return SingleOrNew(repo, expression);
		}
		
		/// <summary>
		/// Determines whether the specified expression exists.
		/// </summary>
        /// <param name="expression">The expression.</param>
		/// <param name="connectionString">The connection string.</param>
		/// <param name="providerName">Name of the provider.</param>
		public static bool Exists(Expression<Func<ResultCalculationFunction, bool>> expression, string connectionString, string providerName) {
			// Any runs against the query from All, so the filter is evaluated by the repository.
			return All(connectionString, providerName).Any(expression);
		}
		
		/// <summary>
		/// Determines whether the specified expression exists.
		/// </summary>
        /// <param name="expression">The expression.</param>
		/// <returns>
		/// 	<c>true</c> if the specified expression exists; otherwise, <c>false</c>.
		/// </returns>
		public static bool Exists(Expression<Func<ResultCalculationFunction, bool>> expression) {
            return All().Any(expression);
		}

		/// <summary>
		/// Returns an IList representation of the Expression
		/// </summary>
		/// <param name="expression">The expression.</param>
        public static IList<ResultCalculationFunction> Find(Expression<Func<ResultCalculationFunction, bool>> expression) {
            var repo = GetRepo();
			// ToList runs the query immediately, so the result does not change if the data changes
			// later.
			return repo.Find(expression).ToList();
		}
		
		/// <summary>
		/// Returns an IList representation of the Expression
		/// </summary>
        /// <param name="expression">The expression.</param>
		/// <param name="connectionString">The connection string.</param>
		/// <param name="providerName">Name of the provider.</param>
        public static IList<ResultCalculationFunction> Find(Expression<Func<ResultCalculationFunction, bool>> expression, string connectionString, string providerName) {
			var repo = GetRepo(connectionString, providerName);
			return repo.Find(expression).ToList();
		}
		
		/// <summary>
		/// Returns an IList representation of the type
		/// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="providerName">Name of the provider.</param>
        public static IQueryable<ResultCalculationFunction> All(string connectionString, string providerName) {
			// The query is deferred and runs only when it is enumerated.
			return GetRepo(connectionString, providerName).GetAll();
		}
		
		/// <summary>
		/// Returns an IList representation of the type
		/// </summary>
        public static IQueryable<ResultCalculationFunction> All() {
			return GetRepo().GetAll();
		}
		
		/// <summary>
		/// Returns a paged collection
		/// </summary>
        /// <param name="sortBy">The sort by.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
		/// <param name="connectionString">The connection string.</param>
		/// <param name="providerName">Name of the provider.</param>
		public static PagedList<ResultCalculationFunction> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
		}
		
		/// <summary>
		/// Returns a paged collection
		/// </summary>
        /// <param name="sortBy">The sort by.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
		public static PagedList<ResultCalculationFunction> GetPaged(string sortBy, int pageIndex, int pageSize) {
			return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
		}
		
		/// <summary>
		/// Returns a paged collection
		/// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
		/// <param name="connectionString">The connection string.</param>
		/// <param name="providerName">Name of the provider.</param>
		public static PagedList<ResultCalculationFunction> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
		}
		
		/// <summary>
		/// Returns a paged collection
		/// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
		public static PagedList<ResultCalculationFunction> GetPaged(int pageIndex, int pageSize) {
			return GetRepo().GetPaged(pageIndex, pageSize);
		}
		#endregion

		#region Object overrides and operators
		/// <summary>
		/// The name of the Key Column (used for System.Object compatibility--see KeyValue())
		/// </summary>
        public string KeyName() {
			return "Id";
		}
		
		/// <summary>
		/// Returns the value of the Key column.
		/// Used when checking to see if a record is new (to determine whether Add or Update should be executed)
		/// </summary>
		public object KeyValue() {
			return this.Id;
		}
		
		/// <summary>
		/// Sets the (typed) value of the Key column (used when using true SubSonic Objects)
		/// </summary>
        /// <param name="value">The value.</param>
		public void SetKeyValue(object value) {
			if (value != null && value != DBNull.Value) {
				var settable = value.ChangeTypeTo<long>();
				// The value is set through the Id property by reflection, so it raises
				// PropertyChanged and marks Id dirty if the record is loaded.
				GetType().GetProperty(KeyName()).SetValue(this, settable, null);
			}
		}
	
		/// <summary>
		/// String representation of an object should return some value of that object
		/// </summary>
		public override string ToString() {
			// The text is the methodic id, not the record key, so different records under the same
			// methodic print the same.
			return IdMethodic.ToString();
		}
		
		/// <summary>
		/// == operator override
		/// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
		public static bool operator ==(ResultCalculationFunction a, ResultCalculationFunction b) {
		    // This also returns true when both sides are null.
		    if (ReferenceEquals(a, b)) {
		        return true;
		    }
		    // If one is null, but not the other, return false.
            if (((object)a == null) || ((object)b == null)) {
                return false;
		    }
			return a.Equals(b);
		}
		
		/// <summary>
		/// != operator override
		/// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
		public static bool operator !=(ResultCalculationFunction a, ResultCalculationFunction b ){
			return !(a == b);
		}
		
		/// <summary>
		/// Equals override--uses the underlying KeyValue object's Equals implementation (and the ToString() representation if we're working with a "real" object)
		/// </summary>
		/// <param name="obj">The obj.</param>
		public override bool Equals(object obj) {
			// Records compare by key only when this instance is not new; only this side's isNew is
			// checked, not obj's. KeyValue boxes a long, so it is never null, and new records fall
			// back to reference equality.
			if(obj is ResultCalculationFunction && this.KeyValue() != null && !isNew) {
				return this.KeyValue().Equals(((ResultCalculationFunction)obj).KeyValue());
			}
			return base.Equals(obj);
		}
		
		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode() {
			// The hash follows Equals, so it changes when Add clears isNew; a new record kept in a
			// hash set or dictionary across Save will not be found under its old hash.
			if(!isNew && this.KeyValue() != null)
				return this.KeyValue().GetHashCode();
			return base.GetHashCode();
		}
		#endregion
		
        /// <summary>
		/// Returns the value as an identification string
		/// </summary>
        public string DescriptorValue() {
			return IdMethodic.ToString();
		}

		/// <summary>
		/// Gets the name of the descriptor column.
		/// </summary>
		/// <returns></returns>
        public string DescriptorColumn() {
            return "IdMethodic";
        }

        /// <summary>
        /// Gets the name of the key column.
        /// </summary>
        public static string GetKeyColumn()
        {
            return "Id";            
        }

        /// <summary>
        /// Gets the name of the descriptor column.
        /// </summary>
        public static string GetDescriptorColumn()
        {
            return "IdMethodic";
        }

        #region ForeignKey Properties
        Methodic methodicDbColumn;
        /// <summary>
        /// Returns a Methodic ActiveRecord object related to this ResultCalculationFunction
        /// 
        /// </summary>
        public Methodic Methodic
        {
            get
            {
                // The cached Methodic is fetched again whenever its Id no longer matches
                // IdMethodic, so assigning IdMethodic directly invalidates it. Each fetch is a
                // query, and the result is null when no row matches.
                if (methodicDbColumn == null || methodicDbColumn.Id != idMethodicDbColumn)
                {
                    methodicDbColumn = DataAccess.Entities.Methodic.SingleOrDefault(x => x.Id == idMethodicDbColumn);
                }
                return methodicDbColumn;
            }
            set 
            {
                if (value == null)
                {
                    // IdMethodic is a non-nullable long, so clearing the relation stores -1
                    // instead of null.
                    IdMethodic = -1;
                    methodicDbColumn = null;
                } else
                {
                    IdMethodic = value.Id;
                    methodicDbColumn = value;
                }                
            }
        }
        Resource resourceDbColumn;
        /// <summary>
        /// Returns a Resource ActiveRecord object related to this ResultCalculationFunction
        /// 
        /// </summary>
        public Resource Resource
        {
            get
            {
                // While IdResource has no value the condition is always true, so every read runs a
                // query.
                if (resourceDbColumn == null || ((resourceDbColumn.Id != idResourceDbColumn.GetValueOrDefault()) || (!idResourceDbColumn.HasValue)))
                {
                    resourceDbColumn = DataAccess.Entities.Resource.SingleOrDefault(x => x.Id == idResourceDbColumn);
                }
                return resourceDbColumn;
            }
            set 
            {
                if (value == null)
                {
                    IdResource = null;
                    resourceDbColumn = null;
                } else
                {
                    IdResource = value.Id;
                    resourceDbColumn = value;
                }                
            }
        }
       
		/// <summary>
		/// Returns a queriable collection of ResultFunctionParameter objects related to this ResultCalculationFunction
		/// </summary>
        public IQueryable<ResultFunctionParameter> ResultFunctionParameters {
			get {
                var repo = ResultFunctionParameter.GetRepo();
                // A new query is built on each access and filters by the current Id; it runs only
                // when it is enumerated.
                return repo.GetAll().Where(items => items.IdResultCalculationFunction == idDbColumn);
            }
        }
        		
		/// <summary>
		/// Returns a queriable collection of Test objects related to this ResultCalculationFunction
		/// </summary>
        public IQueryable<Test> Tests {
			get {
                var repo = Test.GetRepo();
                // A new query is built on each access and filters by the current Id; it runs only
                // when it is enumerated.
                return repo.GetAll().Where(items => items.IdResultCalculationFunction == idDbColumn);
            }
        }
        #endregion
		
		#region Public Properties
		
		/// <summary>
		/// The unique identifier (primary key) of a calculation function
		/// </summary>
        public long Id
		{
			get { return idDbColumn; }
		    set {
				// Assigning the current value raises no event and marks nothing dirty.
				if (idDbColumn != value) {
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
					idDbColumn = value;
					// A column is recorded as dirty only once, and only while isLoaded is true, so
					// a record that was never loaded or added collects no dirty columns and Update
					// will not write it.
					if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
						dirtyColumns.Add(col); 
					}
					OnPropertyChanged("Id");
				}
		    }
		}
        
		
		/// <summary>
		/// The foreign key referencing the methodic
		/// </summary>
        public long IdMethodic
		{
			get { return idMethodicDbColumn; }
		    set {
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
        
		
		/// <summary>
		/// The foreign key referencing a resource managed value and values (e.g. a label)
		/// </summary>
        public long? IdResource
		{
			get { return idResourceDbColumn; }
		    set {
				if (idResourceDbColumn != value) {
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdResource");
					idResourceDbColumn = value;
					if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
						dirtyColumns.Add(col); 
					}
					OnPropertyChanged("IdResource");
				}
		    }
		}
        #endregion

		#region Typed Columns
        private readonly MethodicConstructorDB db;
        private long idDbColumn;
        private long idMethodicDbColumn;
        private long? idResourceDbColumn;

        #endregion

        #region SQL/update stuff
        /// <summary>
        /// Gets the update command.
        /// </summary>
        public DbCommand GetUpdateCommand()
        {
            // In test mode an empty command is returned, and no SQL is built.
            if (TestMode) return db.DataProvider.CreateCommand();
            
            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }
        
        /// <summary>
        /// Gets the insert command.
        /// </summary>
        public DbCommand GetInsertCommand()
        {
            if (TestMode) return db.DataProvider.CreateCommand();
			        	
			return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }
        
        /// <summary>
        /// Gets the delete command.
        /// </summary>
        public DbCommand GetDeleteCommand()
        {
            if (TestMode) return db.DataProvider.CreateCommand();
			
			return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }

        #endregion
        #region ie. Save/Contains/Minimal/Delete/etc.
		
		/// <summary>
		/// Updates this instance.
		/// </summary>
        public void Update() {
            Update(db.DataProvider);
        }
		
		/// <summary>
		/// Updates the specified provider.
		/// </summary>
		/// <param name="provider">The provider.</param>
        public void Update(IDataProvider provider) {
			// Nothing is sent when no column is dirty, so Update does nothing after changing a
			// record that was never loaded or added.
			if (dirtyColumns.Count > 0) {
				repo.Update(this, provider);
				dirtyColumns.Clear();
			}
        }
		
		/// <summary>
		/// Saves any changes to the ResultCalculationFunction
		/// </summary>
        public void Add() {
			Add(db.DataProvider);
        }

		/// <summary>
		/// Saves any changes to the ResultCalculationFunction using the specified provider
		/// </summary>
		/// <param name="provider">The provider.</param>
		public void Add(IDataProvider provider) {
			// The key returned by the repository is written back to Id, and then isNew is cleared
			// so later Saves update instead of inserting again. A null or DBNull key leaves Id
			// unchanged.
			SetKeyValue(repo.Add(this, provider));
            isNew = false;
            isLoaded = true;
		}

		/// <summary>
		/// Saves any changes to the ResultCalculationFunction
		/// </summary>
		public void Save() {
			Save(db.DataProvider);
        }
		
		/// <summary>
		/// Saves any changes to the ResultCalculationFunction using the specified provider
		/// </summary>
		/// <param name="provider">The provider.</param>
        public void Save(IDataProvider provider) {
            // Save chooses between insert and update only by isNew, not by the value of Id.
            if (this.isNew) {
                Add(provider);
            } else {
                Update(provider);
            }
        }
		
		/// <summary>
		/// Deletes this ResultCalculationFunction by its key
		/// </summary>
        /// <param name="provider">The provider.</param>
		public int Delete(IDataProvider provider) {
			// The return value is the count reported by the repository's Delete.
			var result = repo.Delete(KeyValue());
            return result;
        }

		/// <summary>
		/// Deletes this ResultCalculationFunction by its key
		/// </summary>
        public void Delete() {
            Delete(db.DataProvider);
        }
		
		/// <summary>
		/// Deletes one or more ResultCalculationFunction objects that match the supplied expression
		/// </summary>
        /// <param name="expression">The expression.</param>
        public static int Delete(Expression<Func<ResultCalculationFunction, bool>> expression) {
			var repo = GetRepo();
			// Returns how many records matched the expression and were deleted.
			return repo.DeleteMany(expression);
        }
		#endregion

		#region List from IDataReader
		/// <summary>
		/// Loads a collection from the provided IDataReader
		/// </summary>
        /// <param name="rdr">The RDR.</param>
        public void Load(IDataReader rdr) {
			Load(rdr, true);
        }

		/// <summary>
		/// Loads a collection from the provided IDataReader
		/// </summary>
		/// <param name="rdr">The RDR.</param>
        /// <param name="closeReader">if set to <c>true</c> [close reader].</param>
        public void Load(IDataReader rdr, bool closeReader) {
			// Only one row is read; with no rows the fields stay as they were and isLoaded becomes
			// false.
			if(rdr.Read()) {
		        try {
		            rdr.Load(this);
					isNew = false;
					// These flags are set only after rdr.Load has filled the fields, so the
					// setters it triggers do not mark columns as dirty.
					isLoaded = true;
				} catch {
				    // After a failed load the record is marked not loaded and the exception is
				    // rethrown; isNew is left as it was.
				    isLoaded = false;
					throw;
				}
			} else {
				isLoaded = false;
			}
			// If rdr.Load throws, execution never gets here, so the reader stays open even when
			// closeReader is true.
			if(closeReader)
        		rdr.Dispose();
        }
		#endregion
    }
}
