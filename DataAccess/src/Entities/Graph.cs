/*
 * Maps one row of the Graph table (Id, Name1, IdMethodic, Designation, Name2) to an active-record
 * object backed by a SubSonic repository. Each instance builds its own MethodicConstructorDB in
 * Init and picks either the shared static TestRepository or a SubSonicRepository, depending on
 * whether the connection string is "test". The static query methods make the same choice on every
 * call through GetRepo. Property setters record changed columns only after the record counts as
 * loaded, and Update writes only when at least one column is recorded. Save chooses Add or Update
 * from the isNew flag, which Init sets and which loading or adding clears.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using SubSonic.Schema;
using SubSonic.DataProviders;
using System.Data;
using System.Collections;
using SubSonic;
using SubSonic.Repository;
using SubSonic.Extensions;
using System.Data.SqlClient;
using System.Data.Common; 
using DataAccess.Entities;

namespace DataAccess.Entities
{
    /// <summary>
    /// Table: Graph
    /// Primary Key: Id
    /// </summary>

    public class Graph: IBasicRecord, IActiveRecord, System.ComponentModel.INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

          public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

          public virtual void OnPropertyChanged(string propertyName) {
              // Every property setter raises this after its backing field changes, passing the
              // property name; with no handler attached nothing happens.
              if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs( propertyName ));
          }
          #endregion

    #region Test
        //test repo related
        private static TestRepository<Graph> testRepo;
        /// <summary>
        /// Init sets this from the connection string, and it is public and writable afterwards. It
        /// decides whether the Get*Command methods build real SQL commands or return a bare
        /// provider command.
        /// </summary>
        public bool TestMode = false;

        private static void SetTestRepo() {
            // The test repository is created once and then reused by every Graph instance and
            // static query in test mode, so items added through Setup are visible to all of them.
            testRepo = testRepo ?? new TestRepository<Graph>(new MethodicConstructorDB());
        }
        public static void ResetTestRepo() {
            // Dropping the reference makes SetTestRepo build a new repository instead of returning
            // the existing one.
            testRepo = null;
            SetTestRepo();
        }
        public static void Setup(List<Graph> testlist) {
            SetTestRepo();
            // The repository keeps the caller's list object itself, so later changes the caller
            // makes to that list show up in the repository.
            testRepo._items=testlist;
        }

        public static void Setup(Graph item) {
            SetTestRepo();
            testRepo._items.Add(item);
        }

        public static void Setup(int testItems) {
            SetTestRepo();
            // Adds testItems default-constructed records; a count of zero or less adds nothing.
            for(int i=0;i<testItems;i++){
                Graph item =new Graph();
                testRepo._items.Add(item);
            }
        }
        #endregion

    #region Housekeeping methods

        IRepository<Graph> repo=null;
        ITable tbl=null;
        bool isNew = false;
        private bool isLoaded;
        /// <summary>
        /// Columns changed since the record was loaded; Init creates the list, so it is non-null
        /// for every constructed instance, which IsDirty and Update rely on.
        /// </summary>
        private List<IColumn> dirtyColumns;

        public bool IsNew() {
            return isNew;
        }
        public bool IsNewProperty {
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
           return dirtyColumns.Count>0;
        }

        public List<IColumn> GetDirtyColumns() {
            return dirtyColumns;
        }

        public Graph(string connectionString,string providerName) {
            db = new MethodicConstructorDB(connectionString,providerName);
            Init();
        }

        void Init() {
            // The connection string "test" in any letter case switches this instance to the
            // in-memory test repository.
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            if(TestMode) {
                SetTestRepo();
                repo=testRepo;
            } else {
                repo=new SubSonicRepository<Graph>(db);
            }
            // Setters look up their IColumn in this metadata, so it must exist before any property
            // is assigned, which is why Init runs inside every constructor.
            tbl = repo.GetTable();
            // A freshly built record counts as new, so Save on it inserts rather than updates.
            isNew=true;
        }
        readonly MethodicConstructorDB db;
     
        public Graph() {
            db = new MethodicConstructorDB();
            Init();
        }

        #endregion
        #region Schema accessor
        public IList<IColumn> Columns
        {
            get { return tbl.Columns; }
        }

        public Graph(Expression<Func<Graph, bool>> expression)
            : this() {
            // This runs after this(), so repo and tbl already exist. isNew is cleared only when a
            // row matched; otherwise the object stays a new, unloaded record.
            isLoaded = repo.Load(this, expression);
            if (isLoaded) {
                isNew = false;
            }
        }

        #endregion

        #region Querying methods

        internal static IRepository<Graph> GetRepo(string connectionString, string providerName) {
            MethodicConstructorDB db;
            // A null or empty connection string falls back to the default database, and
            // providerName is then not used.
            if(String.IsNullOrEmpty(connectionString)) {
                db = new MethodicConstructorDB();
            } else {
                db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<Graph> repo;
            // Unlike Init, test mode here is read from db.TestMode rather than from comparing the
            // connection string.
            if(db.TestMode) {
                SetTestRepo();
                repo = testRepo;
            } else {
                repo = new SubSonicRepository<Graph>(db);
            }
            return repo;
        }
        internal static IRepository<Graph> GetRepo() {
            // Empty strings send GetRepo down its default-database branch.
            return GetRepo("", "");
        }
        private static Graph SingleOrDefault(IRepository<Graph> repo,Expression<Func<Graph, bool>> expression) {
            Graph item = repo.Find(expression).FirstOrDefault();
            if(item!=null) {
               // Marking the item loaded and not new means later setter calls record dirty columns
               // and Save updates instead of inserting.
               item.SetIsLoaded(true);
               item.SetIsNew(false);
               return item;
            }
            return null;
         }
        public static Graph SingleOrDefault(Expression<Func<Graph, bool>> expression) {
            var repo = GetRepo();
            return SingleOrDefault(repo,expression);
        }
        public static Graph SingleOrDefault(Expression<Func<Graph, bool>> expression,string connectionString, string providerName) {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo,expression);
        }
        
        private static Graph SingleOrNew(IRepository<Graph> repo,Expression<Func<Graph, bool>> expression) {
            Graph item = repo.Find(expression).FirstOrDefault();
            if(item!=null) {
                item.SetIsLoaded(true);
                item.SetIsNew(false);
                return item;
            }
            // With no match, the fresh record comes from the parameterless constructor, so it uses
            // the default database even in the overload that received a connection string, and
            // Save on it will insert.
            item = new Graph();
            return item;
         }
        public static Graph SingleOrNew(Expression<Func<Graph, bool>> expression) {
            var repo = GetRepo();
            return SingleOrNew(repo,expression);
        }
        public static Graph SingleOrNew(Expression<Func<Graph, bool>> expression,string connectionString, string providerName) {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo,expression);
        }

        public static bool Exists(Expression<Func<Graph, bool>> expression,string connectionString, string providerName) {
            // The predicate is applied with Any to the queryable from GetAll.
            return All(connectionString, providerName).Any(expression);
        }
        public static bool Exists(Expression<Func<Graph, bool>> expression) {
            return All().Any(expression);
        }
        public static IList<Graph> Find(Expression<Func<Graph, bool>> expression) {
            var repo = GetRepo();
            // ToList runs the query now and returns a detached list.
            return repo.Find(expression).ToList();
        }
        public static IList<Graph> Find(Expression<Func<Graph, bool>> expression,string connectionString, string providerName) {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();

        }
        public static IQueryable<Graph> All(string connectionString, string providerName) {
            return GetRepo(connectionString, providerName).GetAll();
        }
        public static IQueryable<Graph> All() {
            return GetRepo().GetAll();
        }

        public static PagedList<Graph> GetPaged(string sortBy, int pageIndex, int pageSize,string connectionString, string providerName) {
            // Paging is handled entirely by the repository; the overloads without sortBy leave
            // ordering to it.
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<Graph> GetPaged(string sortBy, int pageIndex, int pageSize) {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<Graph> GetPaged(int pageIndex, int pageSize,string connectionString, string providerName) {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
        public static PagedList<Graph> GetPaged(int pageIndex, int pageSize) {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        #endregion

    #region Save/Delete methods
        
    public string KeyName(){ return "Id";}
    public object KeyValue() { return this.Id; }
    
    public void SetKeyValue(object value)
    {
        // null and DBNull leave Id unchanged. Other values are converted to Int64; for example, a
        // decimal 42 returned by an insert becomes 42L. The value is then written through the
        // property named by KeyName, so the Id setter and its change notification run.
        if (value != null && value != DBNull.Value)
        {
            Object o = value.ChangeTypeTo<Int64>();
            this.GetType().GetProperty(this.KeyName()).SetValue(this, o, null);
        }
    }
    
    public override string ToString()
    {
        // Falls back to object.ToString, which is the type name, when Name1 is null.
        if(this.Name1!=null)
        {
            return this.Name1.ToString();
        }
        return base.ToString();
    }
	public static bool operator ==(Graph a, Graph b)
    {
		// Reference equality covers the case where both sides are null. The casts to object keep
		// the null checks from calling this operator again.
		if (object.ReferenceEquals(a, b))
			return true;
		if (((object) a == null) || ((object) b == null))
			return false;
		return a.Equals(b);
	}
	
	public static bool operator != (Graph a, Graph b)
    {
		return !(a == b);
	}
	
	public override bool Equals(object obj)
    {
		// Only when this record is not new does the comparison go by key, so two saved records
		// with Id 5 are equal even if other fields differ. The other object's isNew is not
		// checked. A new record compares by reference.
		if (obj is Graph && this.KeyValue()!=null && !isNew)
			return this.KeyValue().Equals(((Graph)obj).KeyValue());
		else
			return base.Equals (obj);
	}
	
    public override int GetHashCode()
    {
        // The hash switches from reference-based to key-based when isNew is cleared, so the same
        // instance hashes differently before and after its first Add.
        if (!isNew && KeyValue()!=null)
            return this.KeyValue().GetHashCode();
        return base.GetHashCode();
    }    
    #endregion
    #region IDescribable Members

    public string DescriptorValue()
    {
        if(this.Name1!=null)
        {
            return this.Name1.ToString();
        }
        // Unlike ToString, a null Name1 gives an empty string here.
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
        private Methodic methodicDbColumn;
    public Methodic Methodic
    {
        get {
                // The cache is reloaded whenever it is empty or its Id no longer matches
                // IdMethodic, so assigning IdMethodic directly invalidates it. A lookup that finds
                // nothing leaves it null, so the next get queries again.
                if (methodicDbColumn == null || methodicDbColumn.Id != this.idMethodicDbColumn) //Simple cache
                {
                    methodicDbColumn = Methodic.SingleOrDefault(x => x.Id == this.idMethodicDbColumn);
                }
                return methodicDbColumn;
        }
        set {  
                if (value == null) 
                { 
                    // Assigning through the IdMethodic property rather than the field keeps dirty
                    // tracking and change notification for the foreign key.
                    IdMethodic = -1; 
                    methodicDbColumn = null;
                }
                else 
                { 
                    IdMethodic = value.Id; 
                    methodicDbColumn = value;
                }
        }
    }
        public IQueryable<GraphComponent> GraphComponents
        {
            get {
                var repo = GraphComponent.GetRepo();
                // Each access builds a new deferred query on the default repository, filtered by
                // the current Id.
                return repo.GetAll().Where(items => items.IdGraph == idDbColumn);
            }
        }
    #region Props
    
          
    private long idDbColumn;
    public long Id
    {
      get
      {
        return idDbColumn;
      }
      set
      {
        if (idDbColumn != value)
        {

            // The column is added at most once, and only while the record is loaded. Values set on
            // a new record, or during Load before isLoaded becomes true, are therefore not
            // tracked.
            var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
            if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
            {
                dirtyColumns.Add(col);
            }
            idDbColumn = value;
            OnPropertyChanged("Id");
        }
      }
    }
      
    private string name1DbColumn;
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

            // Same dirty-tracking rule as Id.
            var col = tbl.Columns.SingleOrDefault(x => x.Name == "Name1");
            if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
            {
                dirtyColumns.Add(col);
            }
            name1DbColumn = value;
            OnPropertyChanged("Name1");
        }
      }
    }
      
    private long idMethodicDbColumn;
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

            // Same dirty-tracking rule as Id; the Methodic setter also goes through this path.
            var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdMethodic");
            if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
            {
                dirtyColumns.Add(col);
            }
            idMethodicDbColumn = value;
            OnPropertyChanged("IdMethodic");
        }
      }
    }
      
    private string designationDbColumn;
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

            // Same dirty-tracking rule as Id.
            var col = tbl.Columns.SingleOrDefault(x => x.Name == "Designation");
            if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
            {
                dirtyColumns.Add(col);
            }
            designationDbColumn = value;
            OnPropertyChanged("Designation");
        }
      }
    }
      
    private string name2DbColumn;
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

            // Same dirty-tracking rule as Id.
            var col = tbl.Columns.SingleOrDefault(x => x.Name == "Name2");
            if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
            {
                dirtyColumns.Add(col);
            }
            name2DbColumn = value;
            OnPropertyChanged("Name2");
        }
      }
    }
    #endregion
    #region Update Command for transactions
    public DbCommand GetUpdateCommand()
    {
        // In test mode this returns an empty command from the provider; otherwise it builds an
        // UPDATE from the current values.
        return TestMode ? db.DataProvider.CreateCommand() : this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
    }
    #endregion
    #region Insert Command for transactions
    public DbCommand GetInsertCommand()
    {
        // Same test-mode split as GetUpdateCommand, building an INSERT.
        return TestMode ? db.DataProvider.CreateCommand() : this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
    }
    #endregion
    #region Delete Command for transactions
    public DbCommand GetDeleteCommand()
    {
        // Same test-mode split as GetUpdateCommand, building a DELETE.
        return TestMode ? db.DataProvider.CreateCommand() : this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
    }
    #endregion
    #region Update
        public void Update() {
            Update(db.DataProvider);
        }
        public void Update(IDataProvider provider) {
            // Nothing is written when no column is dirty. A record that was never loaded collects
            // no dirty columns, so for it this call does nothing.
            if(dirtyColumns.Count>0)
              repo.Update(this, provider);
        }
    #endregion
    #region Add
        public void Add() {
            Add(db.DataProvider);
        }
        public void Add(IDataProvider provider) {
            // The key returned by the insert goes through SetKeyValue while isLoaded is still
            // false, so Id is not marked dirty. Only after that does the record count as saved and
            // loaded.
            SetKeyValue(repo.Add(this, provider));
            isNew = false;
            isLoaded = true;
        }
    #endregion
    #region Save
        public void Save() {
        Save(db.DataProvider);
        }
        public void Save(IDataProvider provider) {
            // isNew alone decides between insert and update.
            if (isNew) {
                Add(provider);
            } else {
                Update(provider);
            }
        }
    #endregion
    #region Delete
        public int Delete(IDataProvider provider) {
           // Deletes by the current key and returns the repository's count.
           int result= repo.Delete(this.KeyValue());
            return result;
        }
        
        public void Delete() {
           this.Delete(db.DataProvider);
        }
        public static int Delete(Expression<Func<Graph,bool>> expression) {
            var repo=GetRepo();
            // Uses the default repository and returns its count.
            return repo.DeleteMany(expression);
        }
    #endregion
    
    #region Data Returns
        public void Load(IDataReader rdr) {
            Load(rdr,true);
        }
        public void Load(IDataReader rdr,bool closeReader) {
            // Only the first row is read. With no row, isLoaded becomes false and isNew keeps its
            // value.
            if (rdr.Read()) {
                try {
                    // Properties are populated while isLoaded is still false for a fresh instance,
                    // so loading does not mark columns dirty.
                    rdr.Load(this);
                    isNew = false;
                    isLoaded = true;
                } catch (Exception) {
                    // On a mapping error the exception is rethrown before the closing step, so the
                    // reader is not disposed on that path.
                    isLoaded = false;
                    throw;
                }
            } else {
                isLoaded = false;
            }
            if(closeReader)
                rdr.Dispose();
        }
    #endregion
}
}
