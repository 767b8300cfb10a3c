using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using DataAccess.Entities;
using MethodicDescriptionLib;
using SubSonic.Extensions;
using SubSonic.Query;
using SubSonic.Repository;
using SubSonic.Schema;
using SubSonic.DataProviders;
using System.ComponentModel;

namespace DataAccess.Entities
{
/// <summary>
/// ActiveRecord entity for the Test table.
/// </summary>
    public class Test: IBasicRecord, IActiveRecord, INotifyPropertyChanged
    {
#region Property Changed Event
        /// <summary>
        /// Will be triggered every time a property changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given property.
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
#endregion //Property Changed Event
#region TestRepo
        /// <summary>
        /// Holds an in-memory version of the collection (as if it were serialized)
        /// </summary>
        static TestRepository<Test> testRepo;

        /// <summary>
        /// Using a boolean instead of a local TestMode in repository as the repo is static
        /// </summary>
        public bool TestMode = false;

        /// <summary>
        /// Method to initialize underlying IRepository
        /// </summary>
        static void SetTestRepo()
        {
            // Created lazily and shared by every Test in test mode.
            testRepo = testRepo ?? new TestRepository<Test>(new MethodicConstructorDB());
        }

        /// <summary>
        /// Resets the test-repository by discarding the current one and calling SetTestRepo to initialize a new TestRepository
        /// </summary>
        public static void ResetTestRepo()
        {
            // Instances created before the reset keep their reference to the old repository,
            // because Init copied it into repo.
            testRepo = null;
            SetTestRepo();
        }

        /// <summary>
        /// Provides the local dataset with the items in list, can be utilized to setup different types of tests
        /// </summary>
        /// <param name="testlist">List of tests</param>
        public static void Setup(List<Test> testlist)
        {
            SetTestRepo();
            // The caller's list becomes the store itself, so later changes to that list show up in
            // the repository.
            testRepo._items = testlist;
        }

        /// <summary>
        /// Provides the local dataset with an item, can be utilized to setup different types of tests
        /// </summary>
        /// <param name="item">Test to add</param>
        public static void Setup(Test item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }

        /// <summary>
        /// Provides the local dataset with testItems items
        /// </summary>
        /// <param name="testItems">How many test-items to provide</param>
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for(int i = 0; i < testItems; i++)
            {
                // Each item is constructed with default values: Id 0 and null names.
                Test tempItem = new Test();
                testRepo._items.Add(tempItem);
            }
        }
#endregion  //TestRepo

		//isNew/isLoaded is private, so have to create a new property when exposing it
		private bool isNew;
		/// <summary>
		/// Exposes isNew as a property so it can be bound.
		/// </summary>
		public bool IsNewProperty { get { return isNew; } }

		/// <summary>
		/// Returns a value indicating if this object is "new", meaning it hasn't been
		/// persisted to the database yet.
        /// Kept for backwards compatibility
		/// </summary>
		public bool IsNew()
		{
		    return isNew;
		}

        /// <summary>
        /// Sets whether the object is new, meaning not yet persisted.
        /// Kept for backwards compatibility
		/// </summary>
		public void SetIsNew(bool state)
		{
		    isNew = state;
		}

        private bool isLoaded;
        /// <summary>
		/// Returns a value indicating if this object has been loaded from the database
		/// Kept for backwards compatibility
        /// </summary>
		public bool IsLoaded()
		{
		    return isLoaded;
		}

        /// <summary>
        /// Used when loading.
        /// Kept for backwards compatibility
        /// </summary>
        /// <param name="state"></param>
		public void SetIsLoaded(bool state)
		{
		    isLoaded = state;
		}

        /// <summary>
        /// Returns a value indicating if this object has had property values changed
        /// Kept for backwards compatibility
        /// </summary>
        public bool IsDirty()
        {
            // This is true only after a tracked change.
            return dirtyColumns.Count > 0;
        }
        /// <summary>
        /// Gets the dirty columns
        /// </summary>
        /// <returns></returns>
        public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }

        //list of properties that chanced, so they can be updated when .Save is called
        private List<IColumn> dirtyColumns;

#region Constructors
        private readonly MethodicConstructorDB db;
        private IRepository<Test> repo;
        private ITable tbl;

        public Test(string connectionString, string providerName) 
        {
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }

        private void Init()
        {
            // Test mode is chosen only when the connection string itself equals "test", ignoring
            // case. Every instance in that mode shares the one static in-memory repository, so
            // items added or deleted by one instance are visible to all others.
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            
            // Must run before any property setter, because every setter reads dirtyColumns. Object
            // initializers run after the constructor, so they are covered.
            dirtyColumns = new List<IColumn>();

            if (TestMode)
            {
                SetTestRepo();  //ensure in-memory repository is initialized
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<Test>(db);
            }
            // Columns reads tbl, and every setter calls Columns, so tbl must be assigned before
            // any property is set.
            tbl = repo.GetTable();

            isNew = true;
        }

		public Test()
		{
            // db is readonly, so each constructor creates it before calling Init, which reads
            // db.DataProvider.
            db = new MethodicConstructorDB();
            Init();
        }
#endregion

        public IList<IColumn> Columns
        {
            get
            {
                return tbl.Columns;
            }
        }
        public Test(Expression<Func<Test, bool>> expression) : this()
        {
            // isLoaded records whether Load found a match.
            isLoaded = repo.Load(this, expression);
		}
#region Accessors

        #region Repo
        internal static IRepository<Test> GetRepo(string connectionString, string providerName)
		{
            MethodicConstructorDB db;

            // A null or empty connection string selects the default database, and providerName is
            // then ignored.
            if (String.IsNullOrEmpty(connectionString))
                db = new MethodicConstructorDB();
            else
                db = new MethodicConstructorDB(connectionString, providerName);

			IRepository<Test> rep;
			// This uses the db object's own TestMode, not the instance field set in Init.
			if(db.TestMode)
			{
                SetTestRepo();  //ensure in-memory repository is initialized
				rep = testRepo;
			}
			else
			{
				rep = new SubSonicRepository<Test>(db);
			}
			return rep;
		}
		internal static IRepository<Test> GetRepo() { 
			return GetRepo("","");
		}
		
        static Test SingleOrDefault(IRepository<Test> repo, Expression<Func<Test, bool>> expression)
        {
			// Only the first match is used, and any further matches are ignored. Marking the item
			// loaded and not new makes Save update it and makes setters track changes.
			Test item = repo.Find(expression).FirstOrDefault();
			if (item != null)
			{
				item.SetIsLoaded(true);
				item.SetIsNew(false);
				return item;
			}
            return null;
        }

        public static Test SingleOrDefault(Expression<Func<Test, bool>> expression)
        {
            IRepository<Test> rep = GetRepo();
            return SingleOrDefault(rep, expression);
		}

        public static Test SingleOrDefault(Expression<Func<Test, bool>> expression, string connectionString, string providerName)
        {
            IRepository<Test> rep = GetRepo(connectionString, providerName);
            return SingleOrDefault(rep, expression);
        }

        static Test SingleOrNew(IRepository<Test> repo, Expression<Func<Test, bool>> expression)
        {
			Test item = repo.Find(expression).FirstOrDefault();
			if (item != null)
			{
				item.SetIsLoaded(true);
				item.SetIsNew(false);
				return item;
			}
			else
			{
				// The fallback is built with the parameterless constructor, so it uses the default
				// database even when a connection string was passed. It is new and not loaded.
				item = new Test();
			}
			return item;
        }

        public static Test SingleOrNew(Expression<Func<Test, bool>> expression)
		{
            IRepository<Test> rep = GetRepo();
            return SingleOrNew(rep, expression);
		}

        public static Test SingleOrNew(Expression<Func<Test, bool>> expression, string connectionString, string providerName)
        {
            IRepository<Test> rep = GetRepo(connectionString, providerName);
            return SingleOrNew(rep, expression);
        }

        public static bool Exists(Expression<Func<Test, bool>> expression, string connectionString, string providerName)
        {
            // Any runs against the queryable returned by All, so the test goes to the repository
            // instead of loading every row.
            return Test.All(connectionString, providerName).Any(expression);
        }
        public static bool Exists(Expression<Func<Test, bool>> expression)
        {
            return Test.All().Any(expression);
        }
        public static IList<Test> Find(Expression<Func<Test, bool>> expression)
        {
            var rep = GetRepo();
            // ToList runs the query immediately, while All returns a deferred query.
            return rep.Find(expression).ToList();
        }
        public static IList<Test> Find(Expression<Func<Test, bool>> expression, string connectionString, string providerName)
        {
            var rep = GetRepo(connectionString, providerName);
            return rep.Find(expression).ToList();
        }
        public static IQueryable<Test> All(string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetAll();
        }
        public static IQueryable<Test> All()
        {
            return GetRepo().GetAll();
		}
        public static PagedList<Test> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<Test> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<Test> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
        public static PagedList<Test> GetPaged(int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }

        #endregion

        #region Props
        
		public string KeyName()
        {
          // Must match the Id property name, because SetKeyValue finds the property by this
          // string.
          return "Id";
        }
		public object KeyValue()
        {
            return this.Id;
        }
        public void SetKeyValue(object value)
        {
            // Null and DBNull leave the key unchanged. Any other value is converted to Int64 and
            // set through the property named by KeyName(), so the Id setter runs and raises
            // PropertyChanged.
            if (value != null && value != DBNull.Value)
            {
                var settable = value.ChangeTypeTo<Int64>();
                this.GetType().GetProperty(KeyName()).SetValue(this, settable, null);
            }
        }
#endregion
#endregion

#region Misc

        public override string ToString()
        {
            // Falls back to the type name when Name1 is null.
            if (this.Name1 != null)
                return this.Name1.ToString();
            return base.ToString();
        }

        public static bool operator ==(Test a, Test b)
        {
            // This also covers both operands being null.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // Ensure that "a" isn't null and then safely check for
            // equality at the value level.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(Test a, Test b)
        {
            return !(a == b);
        }

        // override object.Equals
        public override bool Equals(object obj)
        {

            // Key equality applies only to records that are not new. A new record compares by
            // reference, even against a saved record with the same Id.
            if (obj is Test && this.KeyValue() != null && isNew == false)
            {
                return this.KeyValue().Equals(((Test)obj).KeyValue());
            }

            return base.Equals(obj);
        }

        // override object.GetHashCode
        public override int GetHashCode()
        {
            // The hash code switches from identity to key once isNew is false, for example after
            // Add or a load. An instance stored in a hashed collection before Add will not be
            // found there afterwards.
            if (!isNew && this.KeyValue() != null)
            {
                return this.KeyValue().GetHashCode();
            }
            return base.GetHashCode();
        }

        public string DescriptorValue()
        {
            // Returns an empty string instead of null when Name1 is missing.
            if (this.Name1 != null)
                return this.Name1.ToString();
            else
                return string.Empty;
        }

        public string DescriptorColumn()
        {
            return "Name1";
        }
        public static string GetKeyColumn()
        {
            return "Id";
        }
        public static string GetDescriptorColumn()
        {
            return "Name1";
        }
#endregion

        #region ' Foreign Keys '

        /// <summary>
        /// Returns a query of MatrixBiomaterial objects with a foreign key back to this one.
        /// </summary>
        public IQueryable <MatrixBiomaterial> MatricesBiomaterial
        {
            get
            {
                var repo = MatrixBiomaterial.GetRepo();
                // The query is deferred, so nothing runs until it is enumerated.
                return repo.GetAll().Where(items => items.IdTest == idDbColumn);
            }
        }
        /// <summary>
        /// Returns a query of MatrixResultColumn objects with a foreign key back to this one.
        /// </summary>
        public IQueryable <MatrixResultColumn> MatricesResultColumn
        {
            get
            {
                var repo = MatrixResultColumn.GetRepo();
                return repo.GetAll().Where(items => items.IdTest == idDbColumn);
            }
        }
        /// <summary>
        /// Returns a query of MatrixSource objects with a foreign key back to this one.
        /// </summary>
        public IQueryable <MatrixSource> MatricesSource
        {
            get
            {
                var repo = MatrixSource.GetRepo();
                return repo.GetAll().Where(items => items.IdTest == idDbColumn);
            }
        }

        #endregion

        #region ' Foreign Keys '

        private Methodic methodicDbColumn;
        /// <summary>
        /// Returns a Methodic ActiveRecord object related to this Test
        /// 
        /// </summary>
        public Methodic Methodic
        {
            get
            {
                // The cached Methodic is refetched whenever IdMethodic no longer matches it. While
                // no match exists, every read queries again. The lookup always uses the default
                // repository, not this instance's database.
                if(methodicDbColumn == null || methodicDbColumn.Id != idMethodicDbColumn)
                    methodicDbColumn = DataAccess.Entities.Methodic.SingleOrDefault(x => x.Id == idMethodicDbColumn);
                return methodicDbColumn;
            }
            set
            {
                if(value == null)
                {
                    // IdMethodic is not nullable, so clearing the relation stores -1.
                    IdMethodic = -1;
                    methodicDbColumn = null;
                    return;
                }

                IdMethodic = value.Id;
                methodicDbColumn = value;
			}
        }

        private ResultCalculationFunction resultCalculationFunctionDbColumn;
        /// <summary>
        /// Returns a ResultCalculationFunction ActiveRecord object related to this Test
        /// 
        /// </summary>
        public ResultCalculationFunction ResultCalculationFunction
        {
            get
            {
                // The cache is refetched when it is empty or its Id differs from
                // IdResultCalculationFunction. The lookup uses the default repository.
                if(resultCalculationFunctionDbColumn == null || resultCalculationFunctionDbColumn.Id != idResultCalculationFunctionDbColumn)
                    resultCalculationFunctionDbColumn = DataAccess.Entities.ResultCalculationFunction.SingleOrDefault(x => x.Id == idResultCalculationFunctionDbColumn);
                return resultCalculationFunctionDbColumn;
            }
            set
            {
                if(value == null)
                {
                    // Unlike Methodic, this key is nullable, so clearing it stores null.
                    IdResultCalculationFunction = null;
                    resultCalculationFunctionDbColumn = null;
                    return;
                }

                IdResultCalculationFunction = value.Id;
                resultCalculationFunctionDbColumn = value;
			}
        }

        #endregion

        #region ' Foreign Keys '

        /// <summary>
        /// Returns a query of TestAvailableValue objects with a foreign key back to this one.
        /// </summary>
        public IQueryable <TestAvailableValue> TestAvailableValues
        {
            get
            {
                var repo = TestAvailableValue.GetRepo();
                return repo.GetAll().Where(items => items.IdTest == idDbColumn);
            }
        }

        #endregion


#region Columns

        #region ' Columns '
        long idDbColumn;
        public long Id
        {
            get
            {
                return idDbColumn;
            }
            set
            {
                // Only a real change does anything. For strings this compares values, so assigning
                // an equal string neither marks the column dirty nor raises PropertyChanged.
                if (idDbColumn != value)
                {
                    var col = this.Columns.SingleOrDefault(x => x.Name == "Id");
                    idDbColumn = value;
                    // A change is recorded only when the column exists in the table schema, was
                    // not already recorded, and the record was loaded. Changes made before loading
                    // are never tracked, so Update skips them. PropertyChanged is raised in every
                    // case.
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
                    this.OnPropertyChanged("Id");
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
                if (name1DbColumn != value)
                {
                    var col = this.Columns.SingleOrDefault(x => x.Name == "Name1");
                    name1DbColumn = value;
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
                    this.OnPropertyChanged("Name1");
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
                if (designationDbColumn != value)
                {
                    var col = this.Columns.SingleOrDefault(x => x.Name == "Designation");
                    designationDbColumn = value;
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
                    this.OnPropertyChanged("Designation");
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
                if (typeDbColumn != value)
                {
                    var col = this.Columns.SingleOrDefault(x => x.Name == "Type");
                    typeDbColumn = value;
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
                    this.OnPropertyChanged("Type");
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
                if (idMethodicDbColumn != value)
                {
                    var col = this.Columns.SingleOrDefault(x => x.Name == "IdMethodic");
                    idMethodicDbColumn = value;
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
                    this.OnPropertyChanged("IdMethodic");
                }
            }
        }
        long? idResultCalculationFunctionDbColumn;
        public long? IdResultCalculationFunction
        {
            get
            {
                return idResultCalculationFunctionDbColumn;
            }
            set
            {
                // Nullable comparison: null to null counts as no change, and null to a value
                // counts as a change.
                if (idResultCalculationFunctionDbColumn != value)
                {
                    var col = this.Columns.SingleOrDefault(x => x.Name == "IdResultCalculationFunction");
                    idResultCalculationFunctionDbColumn = value;
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
                    this.OnPropertyChanged("IdResultCalculationFunction");
                }
            }
        }
        string unit1DbColumn;
        public string Unit1
        {
            get
            {
                return unit1DbColumn;
            }
            set
            {
                if (unit1DbColumn != value)
                {
                    var col = this.Columns.SingleOrDefault(x => x.Name == "Unit1");
                    unit1DbColumn = value;
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
                    this.OnPropertyChanged("Unit1");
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
                if (name2DbColumn != value)
                {
                    var col = this.Columns.SingleOrDefault(x => x.Name == "Name2");
                    name2DbColumn = value;
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
                    this.OnPropertyChanged("Name2");
                }
            }
        }
        string unit2DbColumn;
        public string Unit2
        {
            get
            {
                return unit2DbColumn;
            }
            set
            {
                if (unit2DbColumn != value)
                {
                    var col = this.Columns.SingleOrDefault(x => x.Name == "Unit2");
                    unit2DbColumn = value;
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
                    {
                        dirtyColumns.Add(col);
                    }
                    this.OnPropertyChanged("Unit2");
                }
            }
        }
        #endregion

#endregion

#region Methodic save stuff

        /// <summary>
        /// Returns the update command for this record
        /// </summary>
        public DbCommand GetUpdateCommand()
        {
            // In test mode this returns an empty command from the provider instead of building
            // SQL. The same applies to the insert and delete commands below.
            if (TestMode)
                return db.DataProvider.CreateCommand();
            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
		}
        /// <summary>
        /// Returns the insert command for this record
        /// </summary>
        public DbCommand GetInsertCommand()
        {
            if (TestMode)
                return db.DataProvider.CreateCommand();
            return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
		}
        /// <summary>
        /// Returns the delete command for this record
        /// </summary>
        public DbCommand GetDeleteCommand()
        {
            if (TestMode)
                return db.DataProvider.CreateCommand();
            return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
		}

        /// <summary>
        /// Updates the record if any properties have changed.
        /// (Kept for backwards compatibility)
        /// </summary>
        public void Update()
        {
            Update(db.DataProvider);
        }

        /// <summary>
        /// Updates the record if any properties have changed.
        /// (Kept for backwards compatibility)
        /// </summary>
        public void Update(IDataProvider provider)
        {
            // Nothing is written unless a tracked column changed, which only happens after the
            // record was loaded.
            if (this.dirtyColumns.Count > 0)
                repo.Update(this,provider);            
        }
        /// <summary>
		/// Inserts a record, can be used with the Object Data Source
        /// Kept for backwards compatibility
        /// </summary>
		public void Add()
		{
			Add(db.DataProvider);
		}

        /// <summary>
		/// Inserts a record, can be used with the Object Data Source
        /// Kept for backwards compatibility
        /// </summary>
		public void Add(IDataProvider provider)
		{
			// The key is set before isLoaded becomes true, so the reflected Id assignment is not
			// recorded as a dirty column. For example, if repo.Add returns 42, Id becomes 42 and
			// IsDirty() stays false.
			this.SetKeyValue(repo.Add(this,provider));
			this.isNew = false;
			this.isLoaded = true;
        }

        /// <summary>
		/// Saves the current ActiveRecord. Can handle Insert or Update and
		/// supports the Identity column of PK if present.
        /// Kept for backwards compatibility
        /// </summary>
		public void Save()
		{
			Save(db.DataProvider);
		}
        /// <summary>
		/// Saves the current ActiveRecord. Can handle Insert or Update and
		/// supports the Identity column of PK if present.
        /// Kept for backwards compatibility
        /// </summary>
		public void Save(IDataProvider provider)
		{
			// The choice between insert and update rests only on isNew. A record that was found or
			// added goes to Update.
			if (IsNew())
			{
				Add(provider);
			}
			else
			{
				Update(provider);
			}
		}

        /// <summary>
        /// Deletes a Test from the database based on the the current KeyValue().
        /// </summary>
		public int Delete(IDataProvider provider)
		{
            // Deletes by key only. isNew and isLoaded are left as they were.
            int result = repo.Delete(this.KeyValue());
            return result;
        }

        /// <summary>
        /// Deletes a Test from the database based on the the current KeyValue().
        /// Kept for backwards compatibility
        /// </summary>
        public void Delete()
        {
            this.Delete(db.DataProvider);
        }

        /// <summary>
        /// Deletes one or more Tests from the database 
        /// </summary>
        public static int Delete(Expression<Func<Test, bool>> expression)
        {
            // Runs on the default repository and returns the count reported by DeleteMany.
            var rep = GetRepo();
            return rep.DeleteMany(expression);
        }


        /// <summary>
        /// Iterates a DataReader into the current object, closing the reader
        /// if true and setting IsLoaded to true;
        /// Kept for backwards compatibility
        /// </summary>
        public void Load(IDataReader rdr)
        {
            Load(rdr, true);
        }

        /// <summary>
        /// Load from a IDataReader. Can keep the IDataReader open or close it.
        /// Kept for backwards compatibility
        /// </summary>
        public void Load(IDataReader rdr, bool closeReader)
        {
            // Only the first row is read. When there is no row, isLoaded becomes false and isNew
            // is unchanged.
            if (rdr.Read())
            {
                try
                {
                    rdr.Load(this);
                    this.isNew = false;
                    this.isLoaded = true;
                }
                catch
                {
                    // The exception is rethrown, so the close step below does not run on this
                    // path.
                    this.isLoaded = false;
                    throw;
                }

            }
            else
            {
                this.isLoaded = false;
            }

            // The reader is disposed whether or not a row was read.
            if (closeReader)
                rdr.Dispose();
        }
        #endregion
    }
}
