using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Repository;
using SubSonic.Extensions;
using SubSonic.Query;
using System.Data.Common;

namespace DataAccess.Entities
{
	/// <summary>
	/// Active record for the MatrixBiomaterial table.
	/// </summary>
	public class MatrixBiomaterial : IBasicRecord, SubSonic.Schema.IActiveRecord, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) { handler(this, new PropertyChangedEventArgs(propertyName)); }
		}

		private ITable tbl;
		private bool isNew;
		private bool isLoaded;
		private List<IColumn> dirtyColumns;
		private readonly MethodicConstructorDB db;

		public bool IsNew()
		{
			return isNew;
		}

		public bool IsNewProperty
		{
			get { return isNew; }
		}

		public void SetIsNew(bool state)
		{
			isNew = state;
		}

		public bool IsLoaded()
		{
			return isLoaded;
		}

		public void SetIsLoaded(bool state)
		{
			isLoaded = state;
		}
		                                                                                                                                                                                                                                                                                                                                                      
		/// <summary>
		/// An active record is "dirty" if it has any changes that have not yet been saved to the database.
		/// </summary>
		/// <returns>True if the record has changes that have not been persisted to the database.</returns>
		public bool IsDirty()
		{
			return dirtyColumns.Count > 0;
		}

		/// <summary>
		/// Returns a list of columns that are "dirty", meaning those columns that have changed locally but may not have been saved to the database.
		/// </summary>
		/// <returns>The respuested list of columns</returns>
		public List<IColumn> GetDirtyColumns()
		{
			return dirtyColumns;
		}
		#region Typed Columns
		
		
		private Biomaterial biomaterialDbColumn = null;   
        
        private ResultInterpretationMatrix matrixDbColumn = null;   
        
        private Test testDbColumn = null;		

		private long idDbColumn;

		private long idMatrixDbColumn;

		private long? idBiomaterialDbColumn;

		private long idTestDbColumn;
		
		public Biomaterial Biomaterial
		{
		    get
		    {
                if (
                biomaterialDbColumn == null ||
                biomaterialDbColumn.Id != idBiomaterialDbColumn
                )
                    biomaterialDbColumn = Biomaterial.SingleOrDefault(x => x.Id == idBiomaterialDbColumn);
                
                return biomaterialDbColumn;
		    }
		    set
            {
                if (value == null)
				{
					IdBiomaterial = null;
                    biomaterialDbColumn = null;
				}
				else
				{
					IdBiomaterial = value.Id;
                    biomaterialDbColumn = value;
				}
			}
		}
		
		public ResultInterpretationMatrix Matrix
		{
		    get
		    {
                if (
                matrixDbColumn == null ||
                matrixDbColumn.Id != idMatrixDbColumn
                )
                    matrixDbColumn = ResultInterpretationMatrix.SingleOrDefault(x => x.Id == idMatrixDbColumn);
                
                return matrixDbColumn;
		    }
		    set
            {
                if (value == null)
				{
					IdMatrix = -1;
                    matrixDbColumn = null;
				}
				else
				{
					IdMatrix = value.Id;
                    matrixDbColumn = value;
				}
			}
		}
		
		public Test Test
		{
		    get
		    {
                if (
                testDbColumn == null ||
                testDbColumn.Id != idTestDbColumn
                )
                    testDbColumn = Test.SingleOrDefault(x => x.Id == idTestDbColumn);
                
                return testDbColumn;
		    }
		    set
            {
                if (value == null)
				{
					IdTest = -1;
                    testDbColumn = null;
				}
				else
				{
					IdTest = value.Id;
                    testDbColumn = value;
				}
			}
		}
		
		[Bindable(true)]
		public long Id 
		{
			get 
			{ 
				return idDbColumn; 
			}
			set
			{
				if(idDbColumn != value)
				{
			        idDbColumn = value;
					var oldVal = tbl.Columns.SingleOrDefault(x=>x.Name=="Id");
					if (oldVal!=null)
					{
					    if(!dirtyColumns.Any(x=>x.Name==oldVal.Name) && isLoaded) 
                        { 
                            dirtyColumns.Add(oldVal); 
                        }
                    }
					OnPropertyChanged("Id");
				}
			}
		}
		
		[Bindable(true)]
		public long IdMatrix 
		{
			get 
			{ 
				return idMatrixDbColumn; 
			}
			set
			{
				if(idMatrixDbColumn != value)
				{
			        idMatrixDbColumn = value;
					var oldVal = tbl.Columns.SingleOrDefault(x=>x.Name=="IdMatrix");
					if (oldVal!=null)
					{
					    if(!dirtyColumns.Any(x=>x.Name==oldVal.Name) && isLoaded) 
                        { 
                            dirtyColumns.Add(oldVal); 
                        }
                    }
					OnPropertyChanged("IdMatrix");
				}
			}
		}
		
		[Bindable(true)]
		public long? IdBiomaterial 
		{
			get 
			{ 
				return idBiomaterialDbColumn; 
			}
			set
			{
				if(idBiomaterialDbColumn != value)
				{
			        idBiomaterialDbColumn = value;
					var oldVal = tbl.Columns.SingleOrDefault(x=>x.Name=="IdBiomaterial");
					if (oldVal!=null)
					{
					    if(!dirtyColumns.Any(x=>x.Name==oldVal.Name) && isLoaded) 
                        { 
                            dirtyColumns.Add(oldVal); 
                        }
                    }
					OnPropertyChanged("IdBiomaterial");
				}
			}
		}
		
		[Bindable(true)]
		public long IdTest 
		{
			get 
			{ 
				return idTestDbColumn; 
			}
			set
			{
				if(idTestDbColumn != value)
				{
			        idTestDbColumn = value;
					var oldVal = tbl.Columns.SingleOrDefault(x=>x.Name=="IdTest");
					if (oldVal!=null)
					{
					    if(!dirtyColumns.Any(x=>x.Name==oldVal.Name) && isLoaded) 
                        { 
                            dirtyColumns.Add(oldVal); 
                        }
                    }
					OnPropertyChanged("IdTest");
				}
			}
		}

        #endregion

        #region constructor
        public MatrixBiomaterial(string connectionString, string providerName)
		{
		    db = new MethodicConstructorDB(connectionString, providerName);
        	Init();
        }
        
        void Init()
        {
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            if (TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            { 
			    repo = new SubSonicRepository<MatrixBiomaterial>(db);
            }
            tbl = repo.GetTable();
            isNew = true;
        }
	    public MatrixBiomaterial()
		{
		    db = new MethodicConstructorDB();
        	Init();
        }
        
        public IList<IColumn> Columns { get { return tbl.Columns; } }
        
        public MatrixBiomaterial(System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression)
        	:this()
        {
            isLoaded = repo.Load(this, expression);
        }
         #endregion
        #region Testing

        [System.Runtime.Serialization.IgnoreDataMember]
        public bool TestMode;
        static TestRepository<MatrixBiomaterial> testRepo;
        private IRepository<MatrixBiomaterial> repo;

        /// <summary>
        /// Resets the test repo.
        /// </summary>
        public static void ResetTestRepo()
        {
            testRepo = null;
            SetTestRepo();
        }

        private static void SetTestRepo()
        {
            testRepo = testRepo ?? new TestRepository<MatrixBiomaterial>(new MethodicConstructorDB());
        }

        /// <summary>
        /// Sets up.
        /// </summary>
        /// <param name="testlist">The testlist.</param>
        public static void Setup(List<MatrixBiomaterial> testlist)
        {
            SetTestRepo();
            testRepo._items = testlist;
        }
        /// <summary>
        /// Sets up.
        /// </summary>
        /// <param name="item">The item.</param>
        public static void Setup(MatrixBiomaterial item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }

        /// <summary>
        /// Sets up.
        /// </summary>
        /// <param name="testItems">The test items.</param>
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for (int i = 0; i < testItems; i++)
            {
                var item = new MatrixBiomaterial();


                testRepo._items.Add(item);
            }
        }

        #endregion

        #region Exists / Find / Single / Linq
		
		internal static IRepository<MatrixBiomaterial> GetRepo(string connectionString, string providerName)
		{
            MethodicConstructorDB db;

		    if (string.IsNullOrEmpty(connectionString))
		    {
		        db = new MethodicConstructorDB();
		    }
            else
		    {
                db = new MethodicConstructorDB(connectionString, providerName);
            }

		    IRepository<MatrixBiomaterial> _repo;

            if (db.TestMode)
            {
				SetTestRepo();
				_repo = testRepo;
			}
			else
			{
				_repo = new SubSonicRepository<MatrixBiomaterial>(db);
			}
			return _repo;
		}
		internal static IRepository<MatrixBiomaterial> GetRepo()
		{
			return GetRepo("", "");
		}				
		
		static MatrixBiomaterial SingleOrDefault(IRepository<MatrixBiomaterial> repo, System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression)
		{
            var results = repo.Find(expression).FirstOrDefault();
            if (results != null)
            {
                results.SetIsLoaded(true);
                results.SetIsNew(false);
                return results;
            }
			return null; 
		}
		
		public static MatrixBiomaterial SingleOrDefault(System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression)

		{
            var repo = GetRepo();
			return SingleOrDefault(repo, expression);
		}
		
		public static MatrixBiomaterial SingleOrDefault(System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression, string connectionString, string providerName)
		{
		    var repo = GetRepo(connectionString, providerName);
			return SingleOrDefault(repo, expression);
		}
		
		
		static MatrixBiomaterial SingleOrNew(IRepository<MatrixBiomaterial> repo, System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression=null)
        {
            var results = repo.Find(expression).FirstOrDefault();
            if (results != null)
            {
                results.SetIsLoaded(true);
                results.SetIsNew(false);
                return results;
            }
            var item = new MatrixBiomaterial();
            return item;
        }
		
		public static MatrixBiomaterial SingleOrNew(System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression)

		{
            var repo = GetRepo();
			return SingleOrNew(repo, expression);
		}
		
		public static MatrixBiomaterial SingleOrNew(System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression, string connectionString, string providerName)
		{
		    var repo = GetRepo(connectionString, providerName);
			return SingleOrNew(repo, expression);
		}
		
		
		public static bool Exists(System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression, string connectionString, string providerName)
		{
			return All(connectionString, providerName).Any(expression);
		}
		
		
		public static bool Exists(System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression)
		{
		    return All().Any(expression);
		}
		
		
		public static IList<MatrixBiomaterial> Find(System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression)
		{
		    var repo = GetRepo();
			return repo.Find(expression).ToList();
		}
		
		public static IList<MatrixBiomaterial> Find(System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression, string connectionString, string providerName)
		{
		    var repo = GetRepo(connectionString, providerName);
			return repo.Find(expression).ToList();
		}
		
		
		public static IQueryable<MatrixBiomaterial> All(string connectionString, string providerName)
		{
		    return GetRepo(connectionString, providerName).GetAll();
		}
		
		public static IQueryable<MatrixBiomaterial> All()
		{
		    return GetRepo().GetAll();
		}
		
		public static PagedList<MatrixBiomaterial> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
		{
		    return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
		}
		
		public static PagedList<MatrixBiomaterial> GetPaged(string sortBy, int pageIndex, int pageSize)
		{
		    return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
		}
		
		public static PagedList<MatrixBiomaterial> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
		{
		    return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
		}
		
		public static PagedList<MatrixBiomaterial> GetPaged(int pageIndex, int pageSize)
		{
		    return GetRepo().GetPaged(pageIndex, pageSize);
		}
		
		#endregion
		
		#region Housekeeping methods
		
		public void SetKeyValue(object value)
		{
            if (value != null && value != DBNull.Value)
            {
                var tempValue = value.ChangeTypeTo<long>();
				this.GetType().GetProperty(KeyName()).SetValue(this, tempValue, null);
            }
		}
		
		public string KeyName()
		{
			return "Id";
		}
		
		public object KeyValue()
		{
			return this.Id;
		}
		
		/// <summary>
		/// A description of the item - this will either be a Descriptor if one exists, the value of the first string column if one exists, or the PK value
		/// </summary>

        public override string ToString()
        {
        	string value;
            value=IdMatrix.ToString();
			
        	return value;
        }

	    public static bool operator ==(MatrixBiomaterial a, MatrixBiomaterial b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (((object)a == null) || ((object)b == null))
                return false;

            return a.Equals(b);
                
        }

        public static bool operator !=(MatrixBiomaterial a, MatrixBiomaterial b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if ((obj is MatrixBiomaterial && this.KeyValue() != null) && !isNew)
            {
                return this.KeyValue().Equals(((MatrixBiomaterial)obj).KeyValue());
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            if (!isNew && KeyValue() != null)
                return KeyValue().GetHashCode();
            return base.GetHashCode();
        }

		public string DescriptorValue()
		{
			string value;
            value=IdMatrix.ToString();
			
			return value;
		}
		
		public string DescriptorColumn()
		{
			return "IdMatrix";
		}
		
		public static string GetKeyColumn()
		{
			return "Id";
		}
		
		public static string GetDescriptorColumn()
		{
			return "IdMatrix";
		}

    #endregion

    #region Databinding methods

    #if (!MsSqlCe)

    public DbCommand GetUpdateCommand()
    {
      #pragma warning disable 0429
      if (TestMode)
        return db.DataProvider.CreateCommand(); //return an empty Command to prevent NullReference issues (used in Unit Testing)
      #pragma warning restore 0429
      return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
    }

    public DbCommand GetInsertCommand()
    {
      #pragma warning disable 0429
      if (TestMode)
        return db.DataProvider.CreateCommand(); //return an empty Command to prevent NullReference issues (used in Unit Testing)
      #pragma warning restore 0429
      return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();

    }

    public DbCommand GetDeleteCommand()
    {
      #pragma warning disable 0429
      if (TestMode)
        return db.DataProvider.CreateCommand(); //return an empty Command to prevent NullReference issues (used in Unit Testing)
      #pragma warning restore 0429
      return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
    }
    #endif
    #endregion

        #region Real DB Interaction Methods
        
        
	    public void Update()
        {
            Update(db.DataProvider);
        }
	    
	    public void Update(IDataProvider provider)
		{
            if(dirtyColumns.Count>0)
			repo.Update(this, provider);
		}

        public void Add()
        {
            Add(db.DataProvider);
        }
		public void Add(IDataProvider provider)
		{
			SetKeyValue(repo.Add(this, provider));
		    isNew = false;
            isLoaded = true;
		}

        public void Save()
        {
            Save(db.DataProvider);
        }
        public void Save(IDataProvider provider)
		{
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
			var rowsAffected = repo.Delete(KeyValue());
		    
		    return rowsAffected;
		}

        public void Delete()
		{
		    Delete(db.DataProvider);
		}
        
        public static int Delete(System.Linq.Expressions.Expression<Func<MatrixBiomaterial, bool>> expression)
		{

            var repo = GetRepo();
			var rowsAffected = repo.DeleteMany(expression);
		    
            return rowsAffected;
		}

        #endregion

        #region ILoadable Members

        public void Load(IDataReader rdr)
        {
            this.Load(rdr, true);
        }
        public void Load(IDataReader rdr, bool closeReader)
        {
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
                    isLoaded = false;
                    throw;
                }
            }
            else
            {
                isLoaded = false;
            }
            if (closeReader)
                rdr.Dispose();
        }

        #endregion
    }
}
