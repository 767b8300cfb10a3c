/*
 * An active-record entity for the EnumerableValue table. Each instance holds four column values,
 * records which columns change after it is loaded, and adds, updates, deletes or reloads itself
 * through an IRepository. The static query methods get a repository from GetRepo on each call.
 * GetRepo returns a SubSonicRepository over MethodicConstructorDB, or the shared static
 * TestRepository when the database reports test mode; Setup seeds that test repository. Every
 * constructor runs Init, which picks the repository the same way and must run before any setter,
 * because the setters use tbl and dirtyColumns.
 */
namespace DataAccess.Entities { 
    using LinqToSql = System.Linq;
    using Linq = System.Linq.Expressions; 
    using System; 
    using System.ComponentModel;
    using System.Collections;
    using System.Collections.Generic; 
    using System.Linq;
    using SubSonic.Extensions; 
    using System.Data;
    using SubSonic.DataProviders; 
    using System.Linq.Expressions; 
    using System.Data.Common; 
    using SubSonic.Query;
    using SubSonic;
    using SubSonic.Schema;
    using SubSonic.Repository;
    /// <summary>
    /// Table: EnumerableValue
    /// Primary Key: Id
    /// </summary>

    public class EnumerableValue : IBasicRecord, IActiveRecord, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; each property setter calls it
        /// after storing a changed value.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Shared by every instance and static query running in test mode; it stays null until
        /// SetTestRepo first runs.
        /// </summary>
        static TestRepository<EnumerableValue> testRepo;
        /// <summary>
        /// Creates the repository only when none exists, so repeated calls keep the items seeded so
        /// far.
        /// </summary>
        static void SetTestRepo() { testRepo = testRepo ?? new TestRepository<EnumerableValue>(new MethodicConstructorDB()); }
        /// <summary>
        /// Drops all seeded items by replacing the repository with a fresh, empty one.
        /// </summary>
        public static void ResetTestRepo() { testRepo = null; SetTestRepo(); }
        /// <summary>
        /// Stores the caller's list itself, not a copy, so later changes to testlist show up in the
        /// repository.
        /// </summary>
        public static void Setup(List<EnumerableValue> testlist){SetTestRepo();testRepo._items = testlist;}
        public static void Setup(EnumerableValue item) {SetTestRepo();testRepo._items.Add(item);}
        /// <summary>
        /// Adds testItems default-constructed entities; zero or a negative count adds none.
        /// </summary>
        public static void Setup(int testItems) {
            SetTestRepo();
            for(int i=0;i < testItems;i++) {
                var item= new EnumerableValue();
                              testRepo._items.Add(item);
            }
        }  
        public bool TestMode=false;

        IRepository<EnumerableValue> repo;
        ITable tbl;
        bool isNew;
        bool isLoaded;
        /// <summary>
        /// Columns changed since the record was loaded. Update does nothing while this is empty.
        /// </summary>
        List<IColumn> dirtyColumns;

        public bool IsNew() {return isNew;}
            public bool IsNewProperty {get { return isNew; }}

            public void SetIsNew(bool state){ isNew=state;}
        public bool IsLoaded() {return isLoaded;}
        public void SetIsLoaded(bool state){ isLoaded=state;}

        public bool IsDirty() {return dirtyColumns.Count>0;}

        /// <summary>
        /// Returns the live list, so callers that change it change what Update sees.
        /// </summary>
        public List<IColumn> GetDirtyColumns() {
            return dirtyColumns;
        }

        private readonly MethodicConstructorDB db;

        public EnumerableValue(string connectionString,string providerName)
        {db= new MethodicConstructorDB(connectionString,providerName);Init();}
        
        void Init()
        {
            // The match ignores case, so "Test" or "TEST" also selects test mode.
            TestMode=(db.DataProvider.ConnectionString.Equals("test",StringComparison.InvariantCultureIgnoreCase));
            dirtyColumns= new List<IColumn>();
             // In test mode every instance shares the static repository instead of getting its
             // own.
             if(TestMode)
							  {
								  SetTestRepo();
								  repo = testRepo;
								}
              else
							     repo= new SubSonicRepository<EnumerableValue>(db);     
 
            // The setters use tbl to find column metadata by name, and the Columns property
            // exposes its columns.
            tbl=repo.GetTable();
            // Every instance starts out new, so Save takes the Add path until a load or Add clears
            // this flag.
            isNew=true;

        }

        public EnumerableValue()
        {db=new MethodicConstructorDB();Init();}
        
        public IList<IColumn> Columns 
        {get{ return tbl.Columns; }}

        /// <summary>
        /// isLoaded records whether any row matched the expression; this constructor leaves isNew
        /// as Init set it.
        /// </summary>
        public EnumerableValue(Expression<Func<EnumerableValue, bool>> expression):this()
        {isLoaded= repo.Load(this,expression);if(isLoaded){}}
        
        internal static IRepository<EnumerableValue> GetRepo(string connectionString,string providerName)
        {
            MethodicConstructorDB db;
            // A null or empty connection string selects the default database and ignores
            // providerName.
            if(String.IsNullOrEmpty(connectionString))
                db=new MethodicConstructorDB();
            else
                db=new MethodicConstructorDB(connectionString,providerName);
            IRepository<EnumerableValue> _repo;
           if(db.TestMode) {
			     SetTestRepo();
			     _repo = testRepo;
			    }
			   else
            _repo=new SubSonicRepository<EnumerableValue>(db);
            return _repo;
        }
       internal static IRepository<EnumerableValue> GetRepo()
        {
            return GetRepo("","");
        }

        /// <summary>
        /// Marks a found entity as loaded and not new, so its setters start recording dirty columns
        /// and Save updates it instead of inserting it.
        /// </summary>
        static EnumerableValue SingleOrDefault(IRepository<EnumerableValue> repo, Expression<Func<EnumerableValue, bool>> expression)
        {
          EnumerableValue single=repo.Find(expression).FirstOrDefault();
          if(single!=null){
              single.SetIsLoaded(true);
              single.SetIsNew(false);
          }
          return single;
        }  

        public static EnumerableValue SingleOrDefault(Expression<Func<EnumerableValue, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }

        public static EnumerableValue SingleOrDefault(Expression<Func<EnumerableValue, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }


        /// <summary>
        /// When nothing matches, returns a fresh default-constructed entity; its properties are not
        /// filled in from the expression.
        /// </summary>
        static EnumerableValue SingleOrNew(IRepository<EnumerableValue> repo, Expression<Func<EnumerableValue, bool>> expression)
        {
          EnumerableValue single=repo.Find(expression).FirstOrDefault();
          if(single!=null){
              single.SetIsLoaded(true);
              single.SetIsNew(false);
          } else {
             single = new EnumerableValue();
          }
          return single;

        } 

        public static EnumerableValue SingleOrNew(Expression<Func<EnumerableValue, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }

        public static EnumerableValue SingleOrNew(Expression<Func<EnumerableValue, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            var single = SingleOrNew(repo, expression);
            // When nothing matches, replaces the default-database instance with one bound to the
            // given connection, so a later Save goes to that same database.
            if (single.IsNew() && !String.IsNullOrEmpty(connectionString))
                single = new EnumerableValue(connectionString, providerName);
            return single;
        }
		
        public static bool Exists(Expression<Func<EnumerableValue, bool>> expression,string connectionString, string providerName) 
        {
            // Builds the full query and applies the predicate through Any, so no entities are
            // returned to the caller.
            return All(connectionString, providerName).Any(expression);
        }

        public static bool Exists(Expression<Func<EnumerableValue, bool>> expression) 
        {
            return All().Any(expression);
        }

        public static IList<EnumerableValue> Find(Expression<Func<EnumerableValue, bool>> expression) 
        {
            var repo = GetRepo();
            // ToList runs the query at once, unlike All, which returns a deferred IQueryable.
            return repo.Find(expression).ToList();
        }
        
        public static IList<EnumerableValue> Find(Expression<Func<EnumerableValue, bool>> expression,string connectionString, string providerName) 
        {
            var repo = GetRepo(connectionString,providerName);
            return repo.Find(expression).ToList();
        }
        
        public static IQueryable<EnumerableValue> All(string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetAll();
        }
        
        public static IQueryable<EnumerableValue> All()
        {
            return GetRepo().GetAll();
        }

       
        public static PagedList<EnumerableValue> GetPaged(string sortBy, int pageIndex, int pageSize,string connectionString, string providerName)
        {
            // sortBy, pageIndex and pageSize are passed straight through to the repository.
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        
       
        public static PagedList<EnumerableValue> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        
        public static PagedList<EnumerableValue> GetPaged(int pageIndex, int pageSize,string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
        
        public static PagedList<EnumerableValue> GetPaged(int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        
        
        
        /// <summary>
        /// Must match the key property's name, because SetKeyValue finds the property by reflection
        /// under this name.
        /// </summary>
        public string KeyName() {return "Id"; }
	    public object KeyValue() {return this.Id; }
        /// <summary>
        /// A null or DBNull value leaves Id unchanged. Any other value is converted to Int64 first
        /// because Id is a long, then assigned through the Id setter.
        /// </summary>
        public void SetKeyValue(object value) {
        if (value != null && value != DBNull.Value) {
            var convertedValue = value.ChangeTypeTo<System.Int64>();
            GetType().GetProperty(KeyName()).SetValue(this, convertedValue, null);
        } }
        
        public override string ToString() 
        {
        // Shows Value1 when it is set and falls back to the type name otherwise.
        if (Value1 != null) {          return Value1.ToString();
        }
        return base.ToString();
    }

        public static bool operator ==(EnumerableValue a, EnumerableValue b) 
        {
            // The casts to object keep the null checks from calling this operator again; two nulls
            // already count as equal through ReferenceEquals.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (((object) a == null) || ((object) b == null))
            {
                return false;
            }    
            return a.Equals(b);
        }

        public static bool operator !=(EnumerableValue a, EnumerableValue b) 
        {
            return !(a == b);
        }

        public override bool Equals(object obj) 
        {
            // Only when this record is not new is the comparison by key: a loaded record with Id 5
            // equals any other EnumerableValue whose Id is 5, even if its other columns differ. A
            // new record compares by reference.
            if ((obj is EnumerableValue) && KeyValue() != null && !isNew) 
            {
                return KeyValue().Equals(((EnumerableValue)obj).KeyValue());
            }
            return base.Equals(obj);
        }
    
        public override int GetHashCode() 
        {
            // Follows Equals: persisted records hash by Id and new ones by reference, so an
            // instance's hash changes when Add clears isNew.
            if (!isNew && KeyValue() != null) 
            {
                return KeyValue().GetHashCode();
            }
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Gives an empty string instead of the type name when Value1 is null.
        /// </summary>
        public string DescriptorValue()
        {
        if (Value1 != null) {
          return Value1.ToString();
        }
        return string.Empty;
        }

        public string DescriptorColumn() { return "Value1"; }

        public static string GetKeyColumn() { return "Id"; }

        public static string GetDescriptorColumn() { return "Value1"; }
        
        
        
        /// <summary>
        /// Each related-table property gets its repository from the parameterless GetRepo, not from
        /// this instance's connection. The filter reads this record's Id when the deferred query
        /// runs.
        /// </summary>
        public IQueryable<MatrixAutoFillEnumValue> MatricesAutoFillEnumValue { get {
            var repo = DataAccess.Entities.MatrixAutoFillEnumValue.GetRepo();
            return repo.GetAll().Where(items=>items.IdEnumerableValue == idDbColumn);
                 } }

        /// <summary>
        /// The clause and result value tables link through IdAvailableValue rather than
        /// IdEnumerableValue.
        /// </summary>
        public IQueryable<MatrixClauseValue> MatricesClauseValue { get {
            var repo = DataAccess.Entities.MatrixClauseValue.GetRepo();
            return repo.GetAll().Where(items=>items.IdAvailableValue == idDbColumn);
                 } }

        public IQueryable<MatrixResultValue> MatricesResultValue { get {
            var repo = DataAccess.Entities.MatrixResultValue.GetRepo();
            return repo.GetAll().Where(items=>items.IdAvailableValue == idDbColumn);
                 } }

        public IQueryable<TestAvailableValue> TestAvailableValues { get {
            var repo = DataAccess.Entities.TestAvailableValue.GetRepo();
            return repo.GetAll().Where(items=>items.IdEnumerableValue == idDbColumn);
                 } }
        
		long idDbColumn;

        public long Id
        {
			get { return idDbColumn; }
			set {
			    // Every setter follows this pattern. It acts only on a real change, records the
			    // column once, and records it only if the record is loaded, but it raises
			    // PropertyChanged either way. For example, on a loaded record, setting Id from 3
			    // to 4 adds the Id column, and setting it to 5 next adds nothing more.
			    if (idDbColumn != value) {
														  idDbColumn = value;
												         var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
							if (col != null) {
							   if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							   dirtyColumns.Add(col);
							   }
							}
						   
 
						 OnPropertyChanged("Id");
						}
			}
        }

		string value1DbColumn;

        public string Value1
        {
			get { return value1DbColumn; }
			set {
			    // Strings are compared by value, so assigning an equal string neither marks the
			    // column dirty nor raises the event.
			    if (value1DbColumn != value) {
														  value1DbColumn = value;
												         var col = tbl.Columns.SingleOrDefault(x => x.Name == "Value1");
							if (col != null) {
							   if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							   dirtyColumns.Add(col);
							   }
							}
						   
 
						 OnPropertyChanged("Value1");
						}
			}
        }

		string designationDbColumn;

        public string Designation
        {
			get { return designationDbColumn; }
			set {
			    if (designationDbColumn != value) {
														  designationDbColumn = value;
												         var col = tbl.Columns.SingleOrDefault(x => x.Name == "Designation");
							if (col != null) {
							   if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							   dirtyColumns.Add(col);
							   }
							}
						   
 
						 OnPropertyChanged("Designation");
						}
			}
        }

		string value2DbColumn;

        public string Value2
        {
			get { return value2DbColumn; }
			set {
			    if (value2DbColumn != value) {
														  value2DbColumn = value;
												         var col = tbl.Columns.SingleOrDefault(x => x.Name == "Value2");
							if (col != null) {
							   if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
							   dirtyColumns.Add(col);
							   }
							}
						   
 
						 OnPropertyChanged("Value2");
						}
			}
        }

        public DbCommand GetUpdateCommand()
        {
			// In test mode these command builders return an empty provider command instead of
			// building SQL.
			if(TestMode) return db.DataProvider.CreateCommand();
            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        
        }

        public DbCommand GetInsertCommand()
        {
			 if(TestMode) return db.DataProvider.CreateCommand();
            return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand(); 
        }

        public DbCommand GetDeleteCommand()
        {
			  if(TestMode) return db.DataProvider.CreateCommand();
            return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }
        
        public void Update()
        {
            Update(db.DataProvider);
        }

        public void Update(IDataProvider provider)
        {
            // A loaded record that no setter has changed skips the repository call. dirtyColumns
            // is not cleared after the update.
            if (dirtyColumns.Count > 0)
            repo.Update(this,provider);
        }

        public void Add()
        {
            Add(db.DataProvider);
        }

        public void Add(IDataProvider provider)
        {
            // The key returned by the insert goes into Id. The flags are set afterwards, so on a
            // record that was never loaded this Id assignment is not recorded as a dirty column.
            this.SetKeyValue(repo.Add(this,provider));
            isNew=false;
            isLoaded=true;
        }
        
        public void Save()
        {
            Save(db.DataProvider);
        }

        public void Save(IDataProvider provider)
        {
            // isNew alone decides between insert and update.
            if (isNew)
            {
                this.Add(provider);
            }
            else
            {
               this.Update(provider);
            }
        }
        
       public int Delete(IDataProvider provider) 
       {
           // Deletes by this record's key and returns the affected-row count that the repository
           // reports.
           int rowsAffected = repo.Delete(KeyValue());
         return rowsAffected;
        
        }
      public void  Delete() 
      {
         // Discards the affected-row count.
         this.Delete(db.DataProvider);
      }      
        
        /// <summary>
        /// Always uses the default-database repository and returns the number of rows removed.
        /// </summary>
        public static int Delete(Expression<Func<EnumerableValue, bool>> expression) 
        {
          var repo = GetRepo();
           return repo.DeleteMany(expression);
        }

        public void Load(IDataReader rdr)
        {
            Load(rdr, true);
        }

        /// <summary>
        /// Reads at most one row. An empty reader sets isLoaded to false and leaves isNew
        /// unchanged. If filling the record fails, isLoaded is reset and the exception is rethrown
        /// before the reader can be disposed, so the reader is disposed only after a normal return
        /// with closeReader set.
        /// </summary>
        public void Load(IDataReader rdr, bool closeReader)
        {
            if (rdr.Read())
            {
                try
                {
                    rdr.Load(this);
                    isNew = false;
					isLoaded=true;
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

            if(closeReader)
                rdr.Dispose();
        }
           
    }    
}
