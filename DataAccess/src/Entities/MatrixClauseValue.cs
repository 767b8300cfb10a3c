using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using SubSonic.Schema;
using SubSonic.DataProviders;
using System.Data.Common;
using System.Linq.Expressions;
using SubSonic.Query;
using SubSonic.Repository;
using SubSonic.Extensions;
using SubSonic;
using System.ComponentModel;
using System.Xml.Serialization;
namespace DataAccess.Entities{
    /// <summary>
    /// This is an ActiveRecord class which wraps the MatrixClauseValue table.
    /// </summary>
    [Serializable]
    public partial class MatrixClauseValue : IBasicRecord, IActiveRecord, INotifyPropertyChanged
    {
		
        // INotifyPropertyChanged implementation
		
		//HACK: There's not a cross platform attribute that allows to exclude properties from being serialized
        // which works properly with the out-of-the-box XML serializer. 
        // The INotifyPropertyChanged interface can only be surpressed if the
        // XmlSerializer sees the NonSerialized attribute. So we'll define the event
        // as [Nonserialized] even though that's not really what we intend...
        [field: System.NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        // Raises PropertyChanged event. Properties will trigger this automatically
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
	    
	    #region TestMode
	    
		// The test repository allows us to get a list of these objects without a database connection
        public bool TestMode;
        private static TestRepository<MatrixClauseValue> testRepo;

		private static void SetTestRepo()
        {
            // One repository is shared by every instance and by GetRepo, so items given to Setup
            // are visible to all test-mode lookups.
            testRepo = testRepo ?? new TestRepository<MatrixClauseValue>(new MethodicConstructorDB());
            //hack to avoid multiple instances of testRepo
        }

        //used to reset the testRepo object
        //this should be used only on tests- app code should handle setup
		public static void ResetTestRepo()
        {
            // Discards all test items before a new empty repository is created.
            testRepo = null;
            SetTestRepo();
        }

        // List for test items
		public static void Setup(List<MatrixClauseValue> testlist)
        {
            SetTestRepo();
            // This replaces any items added before. The single-item and count overloads append
            // instead.
            testRepo._items = testlist;
        }

        // Single item setup
		public static void Setup(MatrixClauseValue item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }

        // Blank items
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for (int i = 0; i < testItems; i++)
            {
                var itm = new MatrixClauseValue();
                testRepo._items.Add(itm);
            }
        }

        #endregion
		
        #region Housekeeping methods
            
        /// <summary>
        /// For housekeeping purposes only. Checks this new it object to see if it's new
        /// </summary>
		/// <returns>bool</returns>
		 public bool IsNew()
        {            
            return isNew;
        }

		/// <summary>
		/// For housekeeping purposes only. Checks this new it object to see if it's new
		/// </summary>
		/// <returns>bool</returns>
		 public bool IsNewProperty
		{
			get { return isNew; }
		}

		/// <summary>
		/// For bulk loading scenarios, when creating hundreds or thousands of new objects
		/// </summary>
		/// <param name="state">Boolean value indicating whether this item is new</param>
		 public void SetIsNew(bool state)
        {
            isNew = state; 
        }
        
        /// <summary>
        /// For bulk loading scenarios, when populating hundreds or thousands of new objects
        /// </summary>
        /// <returns>bool</returns>
        public bool IsLoaded()
        {
            return isLoaded;
        }

        /// <summary>
        /// For bulk loading scenarios, when populating hundreds or thousands of new objects
        /// </summary>
        /// <param name="state">Boolean value indicating whether this item has been loaded</param>
        public void SetIsLoaded(bool state)
        {
            isLoaded = state;
		}
        /// <summary>
        /// For bulk loading scenarios, when populating hundreds or thousands of new objects
        /// </summary>
		/// <returns>bool</returns>
        public bool IsDirty()
        {
            return dirtyColumns.Count > 0;
        }

        /// <summary>
        /// Gets a "dirty" list of columns and values.
        /// </summary>
        /// <returns>bool</returns>
        public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }

        #endregion
		
		#region Schema and Query Accessor
		public MatrixClauseValue(string connectionString, string providerName)
        {
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }
		
        private void Init()
        {
			// Test mode is chosen only when the connection string equals "test", ignoring case.
			// Every other value goes to the database.
			TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
			dirtyColumns = new List<IColumn>();
            if (TestMode)
            {
                SetTestRepo();
				repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<MatrixClauseValue>(db);
            }
            // The table schema is taken from whichever repository was chosen, and setters use it
            // to find dirty columns, so Init must run before any property is set.
            tbl = repo.GetTable();
            isNew = true;
        }
        
		public MatrixClauseValue()
        {
            db = new MethodicConstructorDB();
            Init();
        }
        
        public IList<IColumn> Columns
        {
            get{ return tbl.Columns; }
        }
        
        // Constructor for one-time use. See the Factory methods for repeat use
        public MatrixClauseValue(Expression<Func<MatrixClauseValue,bool>> expression) : this()
        {
            // Lookup, paging and delete helpers without a connection string all use the default
            // connection.
            isLoaded = repo.Load(this, expression);
        }		
		#endregion
        #region Factory methods
        internal static IRepository<MatrixClauseValue> GetRepo(string connectionString, string providerName)
        {
            MethodicConstructorDB db;
            // With an empty connection string the provider name is ignored and the default
            // connection is used.
            if (string.IsNullOrEmpty(connectionString))
                db = new MethodicConstructorDB();
            else{
                db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<MatrixClauseValue> repo;
            if (db.TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<MatrixClauseValue>(db);
            }
            return repo;
        }

        internal static IRepository<MatrixClauseValue> GetRepo()
        {
            return GetRepo("", "");
        }
        
        
        // Single item helper
        private static MatrixClauseValue SingleOrDefault(IRepository<MatrixClauseValue> repo, Expression<Func<MatrixClauseValue, bool>> expression)
        {
            var result = repo.Find(expression).FirstOrDefault();
            if (result != null) {
                // Marking the result loaded and not new lets later setter changes be tracked and
                // makes Save update rather than insert.
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            return null;
        }

        // Use this for a one-liner - otherwise use the constructor for reuse in a repeated scenario
        public static MatrixClauseValue SingleOrDefault(Expression<Func<MatrixClauseValue, bool>> expression)
        {
			var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }

        // Use this for a one-liner - otherwise use the constructor for reuse in a repeated scenario
        public static MatrixClauseValue SingleOrDefault(Expression<Func<MatrixClauseValue, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }

        // Single item helper
        private static MatrixClauseValue SingleOrNew(IRepository<MatrixClauseValue> repo, Expression<Func<MatrixClauseValue, bool>> expression)
        {
            var result = repo.Find(expression).FirstOrDefault();
            if (result != null) {
                result.SetIsLoaded(true);
                result.SetIsNew(false);
                return result;
            }
            // A miss returns an unsaved instance on the default connection, with isNew true, so
            // Save inserts it. The connection-string overload also gets the default connection
            // here.
            return new MatrixClauseValue();
        }
        
        // Use this for a one-liner, otherwise use the constructor for reuse in a repeated scenario
        public static MatrixClauseValue SingleOrNew(Expression<Func<MatrixClauseValue, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }

        // Use this for a one-liner, otherwise use the constructor for reuse in a repeated scenario
        public static MatrixClauseValue SingleOrNew(Expression<Func<MatrixClauseValue, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }
        
        public static bool Exists(Expression<Func<MatrixClauseValue,bool>> expression, string connectionString, string providerName)
        {
            // All only builds a query. Any runs it and stops at the first match.
            return All(connectionString, providerName).Any(expression);
        }
        
        public static bool Exists(Expression<Func<MatrixClauseValue,bool>> expression)
        {
            return All().Any(expression);
        }
        
		public static IList<MatrixClauseValue> Find(Expression<Func<MatrixClauseValue, bool>> expression) 
        {
			var repo = GetRepo();
            // ToList runs the query at once, so later changes to the source are not reflected in
            // the returned list.
            return repo.Find(expression).ToList();
        }
        
        public static IList<MatrixClauseValue> Find(Expression<Func<MatrixClauseValue, bool>> expression, string connectionString, string providerName) 
        {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }

        public static IQueryable<MatrixClauseValue> All(string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetAll();
        }

        public static IQueryable<MatrixClauseValue> All()
        {
            return GetRepo().GetAll();
        }

        public static PagedList<MatrixClauseValue> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<MatrixClauseValue> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<MatrixClauseValue> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
        public static PagedList<MatrixClauseValue> GetPaged(int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }

        #endregion
		#region Misc housekeeping
        public string KeyName() { return "Id"; }
        public object KeyValue() { return this.Id; }
        public void SetKeyValue(object value) {
            // A null or DBNull key is ignored and Id keeps its value.
            if (value != null && value != DBNull.Value) {
                // The value is converted to Int64 and set through the Id property. The setter
                // therefore raises PropertyChanged and records Id as dirty when the record is
                // loaded.
                var settable = value.ChangeTypeTo<Int64>();
                this.GetType().GetProperty(KeyName()).SetValue(this, settable, null);
            }
        }
        
        public override string ToString()
        {
            // A null ClauseValue falls back to the default object text.
            if (this.ClauseValue != null)
            	return this.ClauseValue.ToString();
            return base.ToString();	
        }
        
        public static bool operator ==(MatrixClauseValue a, MatrixClauseValue b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return (a.Equals(b));
        }

       public static bool operator !=(MatrixClauseValue a, MatrixClauseValue b)
        {
            return !(a == b);
        }
        public override bool Equals(object obj)
        {
			// Key comparison applies only once this instance is no longer new. Before that,
			// equality falls back to reference identity.
			if (obj is MatrixClauseValue && (this.KeyValue() != null && !isNew)){
				return this.KeyValue().Equals(((MatrixClauseValue)obj).KeyValue());
			}
            return base.Equals(obj);
        }
		public override int GetHashCode()
		{
		    // The hash switches from identity to key once the record is no longer new, which
		    // matches Equals. An instance kept in a hashed collection across Add or a load can
		    // therefore no longer be found there.
		    if (!isNew && KeyValue() != null) {
		        return KeyValue().GetHashCode();
			}
            return base.GetHashCode();
		}
		
    	public string DescriptorValue()
        {
			if(ClauseValue != null)
                return this.ClauseValue.ToString();
			// A null ClauseValue gives an empty descriptor rather than null.
			return "";
        }

        public string DescriptorColumn() { return "ClauseValue"; }
        public static string GetKeyColumn() { return "Id"; }
        public static string GetDescriptorColumn() { return "ClauseValue"; }
        #endregion
        
		#region ' Foreign Keys '
        
        /// <summary>
        /// Returns a EnumerableValue ActiveRecord object related to this MatrixClauseValue
        /// 
        /// </summary>
        public DataAccess.Entities.EnumerableValue AvailableValue
        {
            get
            {
                // The cached record is fetched again whenever its Id no longer matches the stored
                // foreign key, so changing IdAvailableValue directly invalidates the cache. The
                // lookup uses the default connection, not the one this instance was built with.
                if (availableValueDbColumn == null || availableValueDbColumn.Id != idAvailableValueDbColumn)
                {
                    availableValueDbColumn = DataAccess.Entities.EnumerableValue.SingleOrDefault(x => x.Id == idAvailableValueDbColumn);
                }
                return availableValueDbColumn;
            }
            set
            {
                if (value == null) {
                    // This foreign key is nullable, so clearing the relation stores null.
                    this.IdAvailableValue = (null);
                    availableValueDbColumn = null;
                    } 
                else {
                    this.IdAvailableValue = value.Id;
                    availableValueDbColumn = value;
                }
            }
        }
        
        /// <summary>
        /// Returns a MatrixClauseColumn ActiveRecord object related to this MatrixClauseValue
        /// 
        /// </summary>
        public DataAccess.Entities.MatrixClauseColumn MatrixClauseColumn
        {
            get
            {
                // The lookup uses the default connection, not the one this instance was built
                // with.
                if (matrixClauseColumnDbColumn == null || matrixClauseColumnDbColumn.Id != idMatrixClauseColumnDbColumn)
                {
                    matrixClauseColumnDbColumn = DataAccess.Entities.MatrixClauseColumn.SingleOrDefault(x => x.Id == idMatrixClauseColumnDbColumn);
                }
                return matrixClauseColumnDbColumn;
            }
            set
            {
                if (value == null) {
                    // The foreign key is not nullable, so clearing the relation stores -1 rather
                    // than null.
                    this.IdMatrixClauseColumn = (-1);
                    matrixClauseColumnDbColumn = null;
                    } 
                else {
                    this.IdMatrixClauseColumn = value.Id;
                    matrixClauseColumnDbColumn = value;
                }
            }
        }
        
        /// <summary>
        /// Returns a MatrixRecord ActiveRecord object related to this MatrixClauseValue
        /// 
        /// </summary>
        public DataAccess.Entities.MatrixRecord MatrixRecord
        {
            get
            {
                // The lookup uses the default connection, not the one this instance was built
                // with.
                if (matrixRecordDbColumn == null || matrixRecordDbColumn.Id != idMatrixRecordDbColumn)
                {
                    matrixRecordDbColumn = DataAccess.Entities.MatrixRecord.SingleOrDefault(x => x.Id == idMatrixRecordDbColumn);
                }
                return matrixRecordDbColumn;
            }
            set
            {
                if (value == null) {
                    // The foreign key is not nullable, so clearing the relation stores -1 rather
                    // than null.
                    this.IdMatrixRecord = (-1);
                    matrixRecordDbColumn = null;
                    } 
                else {
                    this.IdMatrixRecord = value.Id;
                    matrixRecordDbColumn = value;
                }
            }
        }
        
		#endregion
		
		#region Props
		
		[XmlIgnore]
		private EnumerableValue availableValueDbColumn = null;
        
        [XmlIgnore]
		private MatrixClauseColumn matrixClauseColumnDbColumn = null;
        
        [XmlIgnore]
		private MatrixRecord matrixRecordDbColumn = null;
		
		private long idDbColumn;
		private long idMatrixRecordDbColumn;
		private string clauseValueDbColumn;
		private long? idAvailableValueDbColumn;
		private long idMatrixClauseColumnDbColumn;
		
          
        [XmlAttribute("Id")]
        [Bindable(true)]
        public long Id 
	    {
		    get
		    {
			    return this.idDbColumn;
		    }
		    set
		    {
			    // Assigning the current value does nothing: no dirty column and no
			    // PropertyChanged.
			    if(this.idDbColumn != value)
			    {
				    this.idDbColumn = value;
				    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Id");
				    // A change is recorded only once the record counts as loaded, and only once
				    // per column, matched by name. On a new instance nothing is recorded until Add
				    // or a load sets isLoaded.
				    if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
				        dirtyColumns.Add(col);
				    }
					
				    this.OnPropertyChanged("Id");
			    }
		    }
	    }
	      
        [XmlAttribute("IdMatrixRecord")]
        [Bindable(true)]
        public long IdMatrixRecord 
	    {
		    get
		    {
			    return this.idMatrixRecordDbColumn;
		    }
		    set
		    {
			    // Assigning the current value does nothing: no dirty column and no
			    // PropertyChanged.
			    if(this.idMatrixRecordDbColumn != value)
			    {
				    this.idMatrixRecordDbColumn = value;
				    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IdMatrixRecord");
				    if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
				        dirtyColumns.Add(col);
				    }
					
				    this.OnPropertyChanged("IdMatrixRecord");
			    }
		    }
	    }
	      
        [XmlAttribute("ClauseValue")]
        [Bindable(true)]
        public string ClauseValue 
	    {
		    get
		    {
			    return this.clauseValueDbColumn;
		    }
		    set
		    {
			    // Assigning the current value does nothing: no dirty column and no
			    // PropertyChanged.
			    if(this.clauseValueDbColumn != value)
			    {
				    this.clauseValueDbColumn = value;
				    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "ClauseValue");
				    if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
				        dirtyColumns.Add(col);
				    }
					
				    this.OnPropertyChanged("ClauseValue");
			    }
		    }
	    }
	      
        [XmlAttribute("IdAvailableValue")]
        [Bindable(true)]
        public long? IdAvailableValue 
	    {
		    get
		    {
			    return this.idAvailableValueDbColumn;
		    }
		    set
		    {
			    // Assigning the current value does nothing: no dirty column and no
			    // PropertyChanged.
			    if(this.idAvailableValueDbColumn != value)
			    {
				    this.idAvailableValueDbColumn = value;
				    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IdAvailableValue");
				    if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
				        dirtyColumns.Add(col);
				    }
					
				    this.OnPropertyChanged("IdAvailableValue");
			    }
		    }
	    }
	      
        [XmlAttribute("IdMatrixClauseColumn")]
        [Bindable(true)]
        public long IdMatrixClauseColumn 
	    {
		    get
		    {
			    return this.idMatrixClauseColumnDbColumn;
		    }
		    set
		    {
			    // Assigning the current value does nothing: no dirty column and no
			    // PropertyChanged.
			    if(this.idMatrixClauseColumnDbColumn != value)
			    {
				    this.idMatrixClauseColumnDbColumn = value;
				    var col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IdMatrixClauseColumn");
				    if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
				        dirtyColumns.Add(col);
				    }
					
				    this.OnPropertyChanged("IdMatrixClauseColumn");
			    }
		    }
	    }
	   
		
		#endregion
		#region ' Build/Execute Queries '
		private readonly MethodicConstructorDB db;
		public DbCommand GetUpdateCommand(){
			// In test mode an empty command from the provider is returned instead of generated
			// SQL.
			if(TestMode)
				return db.DataProvider.CreateCommand();
			return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
		}
		public DbCommand GetInsertCommand(){
			if(TestMode)
				return db.DataProvider.CreateCommand();
			return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
		}
		public DbCommand GetDeleteCommand(){
			if(TestMode)
				return db.DataProvider.CreateCommand();
			return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
		}
		
		public void Update(){Update(db.DataProvider);}
		
		/// <summary>
		/// Update is a no-op unless a setter recorded a dirty column, so edits made before the
		/// record was marked loaded are never written by Update.
		/// </summary>
		public void Update(IDataProvider provider) {
		    //only call if it's dirty
		    if(dirtyColumns.Count > 0)
			    repo.Update(this, provider);
        }
        
        public void Add(){Add(db.DataProvider);}

        public void Add(IDataProvider provider) {
            // The key is set before isLoaded becomes true, so for a fresh instance the Id setter
            // does not record Id as dirty. Setting isLoaded first would add Id to the dirty
            // columns.
            SetKeyValue(repo.Add(this, provider));
            isNew = false;
            isLoaded = true;
        }
        
        public void Save(){Save(db.DataProvider);}

        public void Save(IDataProvider provider) {
            // A new record is inserted and gets its key. Any other record goes through Update and
            // is written only if it has dirty columns.
            if (isNew) { Add(provider); } else { Update(provider); }
		}
		
		public int Delete(IDataProvider provider){
			var result = repo.Delete(this.KeyValue());
			return result;
		}
		
		public void Delete(){ this.Delete(db.DataProvider);}
		
		//You can also delete by passing in a lambda expression. 
		//example - Delete(x=>x.Id>5);
		public static int Delete(Expression<Func<MatrixClauseValue,bool>> expression){
            var repo = GetRepo();
		    // Returns the count reported by the repository, and runs against the default
		    // connection.
		    return repo.DeleteMany(expression);
		}
		#endregion
		#region ' Load from reader '
        public void Load(IDataReader rdr){Load(rdr, true);}
        
        public void Load(IDataReader rdr, bool closeReader)
        {
            // Only the first row of the reader is mapped. With no row, the record is marked not
            // loaded and its fields are left as they were.
            if(rdr.Read())
            {
                try
                {
                    rdr.Load(this);
	                this.SetIsNew(false);
                    this.SetIsLoaded(true);
                }
                catch { isLoaded = false; throw; }
            }
            else
            {
                isLoaded = false;
            }

            // When closeReader is true, the reader is disposed whether or not a row was read.
            if(closeReader)
                rdr.Dispose();
            
        }
		#endregion
		#region ' Props required for Active Record '
	
		private IRepository<MatrixClauseValue> repo;
		//this is an interface for repo access only - it gets reset with each instantiation of the MatrixClauseValue class
		private ITable tbl;
		bool isNew = true;
		private bool isLoaded;
		private List<IColumn> dirtyColumns;
		#endregion
    }
    
}
