using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SubSonic.Schema;
using SubSonic.Repository;
using SubSonic.Extensions;
using System.Data;
using SubSonic.DataProviders;
using System.Data.Common;

namespace DataAccess.Entities
{
	/// <summary>
	/// This is an ActiveRecord class which wraps the ResultFunctionParameter table.
	/// </summary>
	public class ResultFunctionParameter : IBasicRecord, IActiveRecord, System.ComponentModel.INotifyPropertyChanged
	{
		#region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

	    /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
		public virtual void OnPropertyChanged(string propertyName)
	    {
	        // No event is raised when nothing has subscribed.
	        if (this.PropertyChanged != null)
	            this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
	    }

	    #endregion
	    #region Fields

	    /// <summary>
	    /// One in-memory store is shared by every instance and by the static queries running in
	    /// test mode. Setup and ResetTestRepo therefore affect all of them at once.
	    /// </summary>
	    private static TestRepository<ResultFunctionParameter> _testRepo;

	    /// <summary>
	    /// Indicates whether the record works against the test repository.
	    /// </summary>
	    public bool TestMode;

	    private IRepository<ResultFunctionParameter> repo;
	    private ITable tbl;
	    private bool isNew;
	    private bool isLoaded;
	    private List<IColumn> dirtyColumns;
	    private readonly MethodicConstructorDB db;
	    private ResultCalculationFunction resultCalculationFunctionDbColumn;

	    #endregion
	    #region Repository and Event Handlers
	    private static void SetTestRepo()
	    {
	        // Created only on first use. Repeated calls keep the same store and its items.
	        _testRepo = _testRepo ?? new TestRepository<ResultFunctionParameter>(new MethodicConstructorDB());
	    }
	    /// <summary>
	    /// 
	    /// </summary>
	    public static void ResetTestRepo()
	    {
	        // Dropping the store before recreating it gives tests an empty repository.
	        _testRepo = null;
	        SetTestRepo();
	    }
	    /// <summary>
	    /// 
	    /// </summary>
	    /// <param name="testlist">The testlist.</param>
        public static void Setup(List<ResultFunctionParameter> testlist)
	    {
	        SetTestRepo();
            // The caller's list itself becomes the store, so later Setup(item) calls and
            // repository changes show up in that list.
            _testRepo._items = testlist;
	    }
	    /// <summary>
	    /// 
	    /// </summary>
	    /// <param name="item">The item.</param>
        public static void Setup(ResultFunctionParameter item)
	    {
	        SetTestRepo();
            _testRepo._items.Add(item);
        }
	    /// <summary>
	    /// 
	    /// </summary>
	    /// <param name="testItems">The test items.</param>
	    public static void Setup(int testItems)
	    {
	        SetTestRepo();
	        for (int i = 0; i < testItems; i++)
	        {
	            // Each generated item has default values (Id 0, nulls and zeros) and is still
	            // marked new.
	            var item = new ResultFunctionParameter();
	            _testRepo._items.Add(item);
	        }
	    }

	    #endregion

	    #region Designer properties

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsNew()
        {
            return isNew;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is new.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is new; otherwise, <c>false</c>.
        /// </value>
	    public bool IsNewProperty
	    {
	        get { return isNew; }
	    }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        public void SetIsNew(bool state)
        {
            isNew = state;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsLoaded()
        {
            return isLoaded;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        public void SetIsLoaded(bool state)
        {
            isLoaded = state;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
	    public bool IsDirty()
        {
            // Only changes made after the record counts as loaded make it dirty.
            return dirtyColumns.Count > 0;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
	    public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }
	    #endregion
	    #region Constructors
        /// <summary>
        /// 
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="providerName">Name of the provider.</param>
        public ResultFunctionParameter(string connectionString, string providerName)
		{
            db = new MethodicConstructorDB(connectionString, providerName);
			Init();
		}

        /// <summary>
        /// 
        /// </summary>
        void Init()
		{
            // An instance is in test mode only when its connection string is exactly "test",
            // ignoring case. It then works against the shared in-memory repository instead of the
            // database.
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
		    dirtyColumns = new List<IColumn>();
            if (TestMode)
            {
                SetTestRepo();
                repo = _testRepo;
            }
            else
            {
                repo = new SubSonicRepository<ResultFunctionParameter>(db);
            }		   
		    // Every setter looks up columns in tbl and writes to dirtyColumns. Both must exist
		    // before any property is assigned, which is why each constructor runs Init first.
		    tbl = repo.GetTable();
	       
		    // A freshly constructed record is new until Add, a successful Load, or
		    // SingleOrDefault/SingleOrNew marks it otherwise.
		    isNew = true;
		}

        /// <summary>
        /// 
        /// </summary>
        public ResultFunctionParameter()
		{
            db = new MethodicConstructorDB();
			Init();
        }

        /// <summary>
        /// 
        /// </summary>
        public IList<IColumn> Columns
        {
            get
            {
                return tbl.Columns;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="expression">The expression.</param>
        public ResultFunctionParameter(Expression<Func<ResultFunctionParameter, bool>> expression)
            : this()
        {
            // isLoaded reflects whether a matching record was found; when nothing matches, the
            // instance keeps its default values.
            isLoaded = repo.Load(this, expression);
        }
	    #endregion
        #region Static Methods

        internal static IRepository<ResultFunctionParameter> GetRepo(string connectionString, string providerName)
        {
            MethodicConstructorDB db;
            // An empty or null connection string selects the default database; the parameterless
            // overload relies on this by passing "".
            if (string.IsNullOrEmpty(connectionString))
            {
                db = new MethodicConstructorDB();
            }
            else
            {
                //use the repoString to set the connection string
                db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<ResultFunctionParameter> _repo;
            // In test mode, static queries use the same in-memory store that Setup fills.
            if (db.TestMode)
            {
                SetTestRepo();
                _repo = _testRepo;
            }
            else
            {
                _repo = new SubSonicRepository<ResultFunctionParameter>(db);
            }
            return _repo;
        }

        internal static IRepository<ResultFunctionParameter> GetRepo()     
        {
            return GetRepo("", "");
        }

        private static ResultFunctionParameter SingleOrDefault(IRepository<ResultFunctionParameter> repo, Expression<Func<ResultFunctionParameter, bool>> expression)
        {
            // When several rows match, the first one is returned without error.
            var results = repo.Find(expression).FirstOrDefault();
            if (results != null)
            {
                // Marking the result as loaded and not new lets later setters track dirty columns
                // and makes Save update instead of insert.
                results.SetIsNew(false);
                results.SetIsLoaded(true);
                return results;
            }
            else
                return null;
        }

        /// <summary>
        /// Singles the or default.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public static ResultFunctionParameter SingleOrDefault(Expression<Func<ResultFunctionParameter, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }

        /// <summary>
        /// Singles the or default.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="providerName">Name of the provider.</param>
        /// <returns></returns>
        public static ResultFunctionParameter SingleOrDefault(Expression<Func<ResultFunctionParameter, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }

        private static ResultFunctionParameter SingleOrNew(IRepository<ResultFunctionParameter> repo, Expression<Func<ResultFunctionParameter, bool>> expression)
        {
            var results = repo.Find(expression).FirstOrDefault();
            if (results != null)
            {
                results.SetIsNew(false);
                results.SetIsLoaded(true);
                return results;
            }
            else
            {
                // When nothing matches, the result is a blank new record. Values in the expression
                // are not copied into it, and Save would insert it.
                var result = new ResultFunctionParameter();
                return result;
            }
        }

        /// <summary>
        /// Singles the or new.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public static ResultFunctionParameter SingleOrNew(Expression<Func<ResultFunctionParameter, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }

        /// <summary>
        /// Singles the or new.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="providerName">Name of the provider.</param>
        /// <returns></returns>
        public static ResultFunctionParameter SingleOrNew(Expression<Func<ResultFunctionParameter, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }


	    /// <summary>
	    /// Determines whether the specified expression exists.
	    /// </summary>
	    /// <param name="expression">The expression.</param>
	    /// <param name="connectionString">The connection string.</param>
	    /// <param name="providerName">Name of the provider.</param>
	    /// <returns>
	    /// 	<c>true</c> if the specified expression exists; otherwise, <c>false</c>.
	    /// </returns>
	    public static bool Exists(Expression<Func<ResultFunctionParameter, bool>> expression, string connectionString, string providerName)
	    {
            // The check runs as a query over all records of the chosen database; no records are
            // returned.
            return All(connectionString, providerName).Any(expression);
	    }
	    /// <summary>
	    /// Determines whether the specified expression exists.
	    /// </summary>
	    /// <param name="expression">The expression.</param>
	    /// <returns>
	    /// 	<c>true</c> if the specified expression exists; otherwise, <c>false</c>.
	    /// </returns>
	    public static bool Exists(Expression<Func<ResultFunctionParameter, bool>> expression)
	    {
            return All().Any(expression);
	    }

        /// <summary>
        /// Finds the matching records.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
		public static IList<ResultFunctionParameter> Find(Expression<Func<ResultFunctionParameter, bool>> expression)
		{
			var repo = GetRepo();
			return repo.Find(expression).ToList();
        }

        /// <summary>
        /// Finds the matching records.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="providerName">Name of the provider.</param>
        /// <returns></returns>
        public static IList<ResultFunctionParameter> Find(Expression<Func<ResultFunctionParameter, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }

	    /// <summary>
	    /// Alls the specified connection string.
	    /// </summary>
	    /// <param name="connectionString">The connection string.</param>
	    /// <param name="providerName">Name of the provider.</param>
	    /// <returns></returns>
        public static IQueryable<ResultFunctionParameter> All(string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetAll();
        }
	    /// <summary>
	    /// Alls this instance.
	    /// </summary>
	    /// <returns></returns>
	    public static IQueryable<ResultFunctionParameter> All()
	    {
            return GetRepo().GetAll();
	    }

	    /// <summary>
	    /// Gets the paged.
	    /// </summary>
	    /// <param name="sortBy">The sort by.</param>
	    /// <param name="pageIndex">Index of the page.</param>
	    /// <param name="pageSize">Size of the page.</param>
	    /// <returns></returns>
        public static PagedList<ResultFunctionParameter> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
	    /// <summary>
	    /// Gets the paged.
	    /// </summary>
	    /// <param name="sortBy">The sort by.</param>
	    /// <param name="pageIndex">Index of the page.</param>
	    /// <param name="pageSize">Size of the page.</param>
	    /// <returns></returns>
        public static PagedList<ResultFunctionParameter> GetPaged(string sortBy, int pageIndex, int pageSize)
	    {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
	    }

	    /// <summary>
	    /// Gets the paged.
	    /// </summary>
	    /// <param name="pageIndex">Index of the page.</param>
	    /// <param name="pageSize">Size of the page.</param>
	    /// <returns></returns>
        public static PagedList<ResultFunctionParameter> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
	    /// <summary>
	    /// Gets the paged.
	    /// </summary>
	    /// <param name="pageIndex">Index of the page.</param>
	    /// <param name="pageSize">Size of the page.</param>
	    /// <returns></returns>
        public static PagedList<ResultFunctionParameter> GetPaged(int pageIndex, int pageSize)
	    {
            return GetRepo().GetPaged(pageIndex, pageSize);
	    }

        /// <summary>
        /// Returns the name of the key column for the table
        /// </summary>
        /// <returns>string</returns>
        public string KeyName()
        {
            return "Id";
        }

        /// <summary>
        /// Returns the property value of the primary key for the table
        /// </summary>
        /// <returns>object</returns>
        public object KeyValue()
        {
            return Id;
        }

        /// <summary>
        /// Set the value of the Primary Key Property for the object
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetKeyValue(object value)
        {
            // A null or DBNull key leaves Id as it was.
            if (value != null && value!=DBNull.Value)
            {
                // The repository may return the key as another numeric type; for example, a
                // returned 42 of any integer type is stored as 42L.
                var convertedValue = value.ChangeTypeTo<long>();
                // The key is set through the Id property named by KeyName, so the Id setter and
                // its change event run.
                this.GetType().GetProperty(KeyName()).SetValue(this, convertedValue, null);
            }
        }

        /// <summary>
        /// Returns the value of the object's designated Descriptor property
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // When Designation is null, the default object text is returned.
            if (this.Designation != null)
            {
                return this.Designation.ToString();
            }
            return base.ToString();
        }

        public static bool operator ==(ResultFunctionParameter a, ResultFunctionParameter b)
        {
            if (ReferenceEquals(a,b))
            {
                return true;
            }
            // Casting to object avoids calling this operator again and recursing.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }
            return a.Equals(b);
        }
        public static bool operator !=(ResultFunctionParameter a, ResultFunctionParameter b)
        {
            return !(a == b);
        }
        public override bool Equals(object obj)
        {
            // New records compare by reference. Records that are no longer new compare by Id
            // value.
            if (obj is ResultFunctionParameter && this.KeyValue()!=null && !isNew)
            {
                return this.KeyValue().Equals(((ResultFunctionParameter)obj).KeyValue());
            }
            else
            {
                return base.Equals(obj);
            }
        }
        public override int GetHashCode()
        {
            // The hash switches from reference-based to key-based when Add or loading clears
            // isNew. Do not keep a record in a hashed collection across that change.
            if (!isNew && this.KeyValue()!=null)
            {
                return this.KeyValue().GetHashCode();
            }
            else
            {
                return base.GetHashCode();
            }
        }

	    /// <summary>
	    /// 
	    /// </summary>
	    /// <returns></returns>
        public string DescriptorValue()
        {
            if (this.Designation != null)
            {
                return this.Designation.ToString();
            }
            // Returns an empty string instead of null when Designation is missing.
            return string.Empty;
        }

	    /// <summary>
	    /// 
	    /// </summary>
	    /// <returns></returns>
        public string DescriptorColumn()
        {
            return "Designation";
        }

	    /// <summary>
	    /// 
	    /// </summary>
	    /// <returns></returns>
        public static string GetKeyColumn()
        {
            return "Id";
        }

	    /// <summary>
	    /// 
	    /// </summary>
	    /// <returns></returns>
        public static string GetDescriptorColumn()
        {
            return "Designation";
        }
        #endregion
        #region Relational Properties

		#region MatrixClauseColumnThreasholdValue

        /// <summary>
        /// Gets the collection of MatrixClauseColumnThreasholdValue.
        /// </summary>
        public IQueryable<MatrixClauseColumnThreasholdValue> MatricesClauseColumnThreasholdValue
        {
            get
            {
                // The lambda captures this record and the query is deferred. The Id used is the
                // one held when the result is enumerated, which is 0 for a record not yet added.
                return MatrixClauseColumnThreasholdValue.GetRepo().GetAll().Where(items => items.IdResultFunctionParameter == this.idDbColumn);
            }
        }
		#endregion
		#region MatrixSource

        /// <summary>
        /// Gets the collection of MatrixSource.
        /// </summary>
        public IQueryable<MatrixSource> MatricesSource
        {
            get
            {
                // Deferred like the collection above; the filter reads this record's Id at
                // enumeration time.
                return MatrixSource.GetRepo().GetAll().Where(items => items.IdResultFunctionParameter == this.idDbColumn);
            }
        }
		#endregion
        #endregion

    #region Properties
	
		
		
		/// <summary>
		/// 
		/// </summary>
		public ResultCalculationFunction ResultCalculationFunction
		{
			get
			{
				// The related function is fetched again whenever the foreign key no longer matches
				// the cached object. If no match is found, the cache stays null and every get
				// queries again.
				if (this.resultCalculationFunctionDbColumn==null || this.resultCalculationFunctionDbColumn.Id != this.idResultCalculationFunctionDbColumn)
				{
					this.resultCalculationFunctionDbColumn = ResultCalculationFunction.SingleOrDefault(x => x.Id == this.idResultCalculationFunctionDbColumn);
                }
                return this.resultCalculationFunctionDbColumn;
			}
			set
			{
                if (value == null)
                {
                    // Clearing the relation stores -1 as the foreign key, so a following get looks
                    // up Id -1.
                    this.IdResultCalculationFunction = -1;
                    this.resultCalculationFunctionDbColumn = null;
				}
                else
				{
					// The foreign key is set before the object is cached, so the getter's Id
					// comparison matches and no extra query runs.
					this.IdResultCalculationFunction = value.Id;
					this.resultCalculationFunctionDbColumn = value;
				}
				
			}
		}
		
		
        
        /// <summary>
        /// 
        /// </summary>
        public long Id 
	    {
		    get
		    {
			    return this.idDbColumn;
		    }
		    set
		    {
			    // Assigning the value already held does nothing: no change event fires and no
			    // column becomes dirty.
			    if (this.idDbColumn != value)
				{
					idDbColumn = value; 
					// If the table schema has no column of this name, the value is still stored
					// and the event still fires. The change is just never marked for Update.
					IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Id");
					if (col != null)
					{
					    // A column is recorded as changed only once the record counts as loaded.
					    // Changes made to a new record before Add are not tracked, because Add
					    // writes the whole record anyway. The name check keeps each column in the
					    // list at most once.
					    if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
					    {
					       dirtyColumns.Add(col);
					    }
					}
                    OnPropertyChanged("Id");
				}
		    }
	    }
	    
	    private long idDbColumn;
	    
	    
        
        /// <summary>
        /// 
        /// </summary>
        public string Designation 
	    {
		    get
		    {
			    return this.designationDbColumn;
		    }
		    set
		    {
			    if (this.designationDbColumn != value)
				{
					designationDbColumn = value; 
					IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Designation");
					if (col != null)
					{
					    if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
					    {
					       dirtyColumns.Add(col);
					    }
					}
                    OnPropertyChanged("Designation");
				}
		    }
	    }
	    
	    private string designationDbColumn;
	    
	    
        
        /// <summary>
        /// 
        /// </summary>
        public int Type 
	    {
		    get
		    {
			    return this.typeDbColumn;
		    }
		    set
		    {
			    if (this.typeDbColumn != value)
				{
					typeDbColumn = value; 
					IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Type");
					if (col != null)
					{
					    if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
					    {
					       dirtyColumns.Add(col);
					    }
					}
                    OnPropertyChanged("Type");
				}
		    }
	    }
	    
	    private int typeDbColumn;
	    
	    
        
        /// <summary>
        /// 
        /// </summary>
        public long IdResultCalculationFunction 
	    {
		    get
		    {
			    return this.idResultCalculationFunctionDbColumn;
		    }
		    set
		    {
			    if (this.idResultCalculationFunctionDbColumn != value)
				{
					idResultCalculationFunctionDbColumn = value; 
					IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IdResultCalculationFunction");
					if (col != null)
					{
					    if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
					    {
					       dirtyColumns.Add(col);
					    }
					}
                    OnPropertyChanged("IdResultCalculationFunction");
				}
		    }
	    }
	    
	    private long idResultCalculationFunctionDbColumn;
	    
	    
        
        /// <summary>
        /// 
        /// </summary>
        public int IsForEachPoint 
	    {
		    get
		    {
			    return this.isForEachPointDbColumn;
		    }
		    set
		    {
			    if (this.isForEachPointDbColumn != value)
				{
					isForEachPointDbColumn = value; 
					IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IsForEachPoint");
					if (col != null)
					{
					    if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
					    {
					       dirtyColumns.Add(col);
					    }
					}
                    OnPropertyChanged("IsForEachPoint");
				}
		    }
	    }
	    
	    private int isForEachPointDbColumn;
	    
	    
        
        /// <summary>
        /// 
        /// </summary>
        public int IsForEachChannel 
	    {
		    get
		    {
			    return this.isForEachChannelDbColumn;
		    }
		    set
		    {
			    if (this.isForEachChannelDbColumn != value)
				{
					isForEachChannelDbColumn = value; 
					IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IsForEachChannel");
					if (col != null)
					{
					    if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
					    {
					       dirtyColumns.Add(col);
					    }
					}
                    OnPropertyChanged("IsForEachChannel");
				}
		    }
	    }
	    
	    private int isForEachChannelDbColumn;
	    
	    
        
        /// <summary>
        /// 
        /// </summary>
        public int IsShowWithResults 
	    {
		    get
		    {
			    return this.isShowWithResultsDbColumn;
		    }
		    set
		    {
			    if (this.isShowWithResultsDbColumn != value)
				{
					isShowWithResultsDbColumn = value; 
					IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IsShowWithResults");
					if (col != null)
					{
					    if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
					    {
					       dirtyColumns.Add(col);
					    }
					}
                    OnPropertyChanged("IsShowWithResults");
				}
		    }
	    }
	    
	    private int isShowWithResultsDbColumn;
	    
	    
        
        /// <summary>
        /// 
        /// </summary>
        public int IsForEachSample 
	    {
		    get
		    {
			    return this.isForEachSampleDbColumn;
		    }
		    set
		    {
			    if (this.isForEachSampleDbColumn != value)
				{
					isForEachSampleDbColumn = value; 
					IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IsForEachSample");
					if (col != null)
					{
					    if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
					    {
					       dirtyColumns.Add(col);
					    }
					}
                    OnPropertyChanged("IsForEachSample");
				}
		    }
	    }
	    
	    private int isForEachSampleDbColumn;
	    
	    
        
        /// <summary>
        /// 
        /// </summary>
        public string Name1 
	    {
		    get
		    {
			    return this.name1DbColumn;
		    }
		    set
		    {
			    if (this.name1DbColumn != value)
				{
					name1DbColumn = value; 
					IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Name1");
					if (col != null)
					{
					    if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
					    {
					       dirtyColumns.Add(col);
					    }
					}
                    OnPropertyChanged("Name1");
				}
		    }
	    }
	    
	    private string name1DbColumn;
	    
	    
        
        /// <summary>
        /// 
        /// </summary>
        public string Name2 
	    {
		    get
		    {
			    return this.name2DbColumn;
		    }
		    set
		    {
			    if (this.name2DbColumn != value)
				{
					name2DbColumn = value; 
					IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Name2");
					if (col != null)
					{
					    if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
					    {
					       dirtyColumns.Add(col);
					    }
					}
                    OnPropertyChanged("Name2");
				}
		    }
	    }
	    
	    private string name2DbColumn;
	    
	
		#endregion
		#region PrimaryKey Methods		
		
		
		
        public DbCommand GetUpdateCommand() {
            // In test mode no SQL is built; an empty command from the provider is returned
            // instead.
            return this.TestMode ? db.DataProvider.CreateCommand() : this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }
		
        public DbCommand GetInsertCommand() {
            return this.TestMode ? db.DataProvider.CreateCommand() : this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }
		
        public DbCommand GetDeleteCommand() {
            return this.TestMode ? db.DataProvider.CreateCommand() : this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }

        /// <summary>
        /// Updates any loaded properties for the ResultFunctionParameter object using the provided database.
        /// </summary>
		public void Update()
		{
		    Update(db.DataProvider);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="provider">The provider.</param>
        public void Update(IDataProvider provider)
        {
            // Update writes nothing when no column is dirty. A value set while isLoaded was false
            // is therefore never sent by Update.
            if (dirtyColumns.Count > 0)
                repo.Update(this, provider);
        }
		
		
		/// <summary>
		/// Inserts a record, can be used with the Object Data Source
		/// </summary>
		public void Add()
		{
		    Add(db.DataProvider);
		}
        /// <summary>
        /// Inserts a record, can be used with the Object Data Source
        /// </summary>
        /// <param name="provider">The provider.</param>
        public void Add(IDataProvider provider)
        {
            // The key returned by the repository is applied before isLoaded is set to true, so
            // assigning the new Id does not mark the Id column dirty. isNew and isLoaded then
            // flip, and later Save calls update instead of insert.
            SetKeyValue(repo.Add(this, provider));
            isNew = false;
            isLoaded = true;
        }
		
        /// <summary>
        /// 
        /// </summary>
		public void Save()
		{
		    Save(db.DataProvider);
		}
        /// <summary>
        /// 
        /// </summary>
        /// <param name="provider">The provider.</param>
        public void Save(IDataProvider provider)
        {
            // Whether a record is inserted or updated depends only on isNew, not on whether Id is
            // set.
            if (isNew)
            {
                Add(provider);
            }
            else
            {
                Update(provider);
            }
        }

        public int Delete(IDataProvider provider)
        {
            // The record is deleted by its Id; the returned count comes from the repository.
            var result = repo.Delete(KeyValue());
            return result;
        }
		/// <summary>
		/// Deletes one or more ResultFunctionParameter objects using the default database.
		/// </summary>
		public void Delete()
		{
			this.Delete(db.DataProvider);
		}
		
		/// <summary>
		/// Deletes all records matching the expression.
		/// </summary>
		public static int Delete(Expression<Func<ResultFunctionParameter, bool>> expression)
		{
		    var repo = GetRepo();
		    // Deletes through the default database, whatever connection any existing instance
		    // uses.
		    return repo.DeleteMany(expression);
		}

		#endregion
		#region Load and related methods
        /// <summary>
        /// 
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        public void Load(IDataReader rdr)
        {
            Load(rdr, true);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        /// <param name="closeReader">if set to <c>true</c> [close reader].</param>
        public void Load(IDataReader rdr, bool closeReader)
        {
            // Only the current next row is read. When there is none, isLoaded becomes false and
            // isNew is left unchanged.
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
                    // A failed load leaves the record marked as not loaded before the exception
                    // propagates.
                    isLoaded = false;
                    throw;
                }
            }
            else
            {
                isLoaded = false;
            }

            // Pass false to keep the reader open so the caller can read further rows.
            if (closeReader)
                rdr.Dispose();
        }
        #endregion
	}
}
