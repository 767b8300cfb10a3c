/*
 * Wraps one row of the channel settings table as a SubSonic active record: each instance holds
 * column values in backing fields, and static methods pick a repository to find, page, check or
 * delete rows. Each constructor builds its own database object, and Init then picks either a
 * shared static in-memory test repository or a SubSonic repository and caches that repository's
 * table schema. Property setters record changed columns only once the record counts as loaded.
 * Save inserts while isNew is set and otherwise updates only when some column is dirty. The
 * Methodic property fetches the related record on demand through IdMethodic.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using SubSonic;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic.Linq.Structure;
using System.ComponentModel;
using SubSonic.Repository;
namespace DataAccess.Entities{
    /// <summary>
    /// This is an ActiveRecord class which wraps the channel settings table.
    /// </summary>
    public class ChannelSetting : IActiveRecord, IBasicRecord, INotifyPropertyChanged
    {
        #region Event Handler
        /// <summary>
        /// Raised by every property setter, and only when the value actually changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion 

        #region Custom test repository methods
        /// <summary>
        /// One repository shared by every instance and static call in test mode, so items added
        /// through Setup are what later Find, All and SingleOrDefault calls see.
        /// </summary>
        private static TestRepository<ChannelSetting> testRepo = null;
        public bool TestMode;
        /// <summary>
        /// Creates the shared test repository only if none exists, so repeated calls keep the items
        /// already registered.
        /// </summary>
        private static void SetTestRepo()
        {
            testRepo = testRepo ?? new TestRepository<ChannelSetting>(new MethodicConstructorDB());
        }
        /// <summary>
        /// Drops the shared repository and builds a new one with no items.
        /// </summary>
        public static void ResetTestRepo()
        {
            testRepo = null;
            SetTestRepo();
        }
        /// <summary>
        /// Puts the given list in place as the test repository's items, replacing whatever was
        /// registered before.
        /// </summary>
        public static void Setup(List<ChannelSetting> testlist)
        {
            SetTestRepo();
            testRepo._items = testlist;
        }
        public static void Setup(ChannelSetting item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }
        /// <summary>
        /// Adds testItems records made with the parameterless constructor; zero or a negative count
        /// adds nothing.
        /// </summary>
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for (int i = 0; i < testItems; i++)
            {
                ChannelSetting item = new ChannelSetting();
                testRepo._items.Add(item);
            }
        }
        #endregion  
        #region Built-in testing
        /// <summary>
        /// Chosen in Init and used by the instance methods Load, Add, Update and Delete; the static
        /// methods get their own repository from GetRepo instead.
        /// </summary>
        IRepository<ChannelSetting> repo = null;
        /// <summary>
        /// Cached schema that the property setters search by column name when marking columns
        /// dirty.
        /// </summary>
        ITable tbl;
        /// <summary>
        /// Starts true in Init and is cleared by Add, Load or a successful lookup; Save uses it to
        /// choose between insert and update.
        /// </summary>
        bool isNew;
        bool isLoaded;
        /// <summary>
        /// Holds each changed column at most once; Update sends nothing while it is empty.
        /// </summary>
        List<IColumn> dirtyColumns;
        private readonly MethodicConstructorDB db;

        public bool IsNew()
        {
            return isNew;
        }

        public bool IsNewProperty { get { return isNew; } }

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
        public bool IsDirty()
        {
            return dirtyColumns.Count>0;
        }
        public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initialize the object
        /// </summary>
        public ChannelSetting(string connectionString, string providerName)
        {
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }

        private void Init()
        {
            // Test mode is chosen only when the provider's connection string equals "test",
            // ignoring case, for example "TEST".
            TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            if (TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<ChannelSetting>(db);
            }
            // Taken after the repository is chosen, so in test mode the schema comes from the test
            // repository.
            tbl = repo.GetTable();
            isNew = true;
        }

        public ChannelSetting()
        {
            db = new MethodicConstructorDB();
            Init();
        }
        /// <summary>
        /// Returns the columns of this table
        /// </summary>
        public IList<IColumn> Columns { get { return tbl.Columns; } }
        /// <summary>
        /// Runs the parameterless constructor first so that repo exists, then fills this instance
        /// from the first row matching the expression. When no row matches, the record stays new
        /// and Save will insert it.
        /// </summary>
        public ChannelSetting(Expression<Func<ChannelSetting, bool>> expression)
            : this()
        {
            isLoaded = repo.Load(this, expression);
            isNew = !isLoaded;
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Gets the appropriate repository
        /// </summary>
        internal static IRepository<ChannelSetting> GetRepo(string connectionString, string providerName)
        {
            MethodicConstructorDB _db;
            // A null or empty connection string falls back to the database object's default
            // constructor, which is what the parameterless GetRepo relies on.
            if (String.IsNullOrEmpty(connectionString))
            {
                _db = new MethodicConstructorDB();
            }
            else
            {
                _db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<ChannelSetting> _repo;
            // Unlike Init, which compares the connection string itself, this choice goes by the
            // database object's own TestMode flag.
            if (_db.TestMode)
            {
                SetTestRepo();
                _repo = testRepo;
            }
            else
            {
                _repo = new SubSonicRepository<ChannelSetting>(_db);
            }
            return _repo;

        }
        internal static IRepository<ChannelSetting> GetRepo()
        {
            return GetRepo("", "");
        }

        /// <summary>
        /// Takes the first match, so several matching rows give no error; the match is marked
        /// loaded and not new, so later property changes become dirty and Save updates it.
        /// </summary>
        static ChannelSetting SingleOrDefault(IRepository<ChannelSetting> repo, Expression<Func<ChannelSetting, bool>> expression)
        {
            var item = repo.Find(expression).FirstOrDefault();
            if(item!=null){
                item.SetIsLoaded(true);
                item.SetIsNew(false);
                return item;
            }
            
			return null;
        }
        public static ChannelSetting SingleOrDefault(Expression<Func<ChannelSetting, bool>> expression)
        {
            IRepository<ChannelSetting> repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }
        public static ChannelSetting SingleOrDefault(Expression<Func<ChannelSetting, bool>> expression, string connectionString, string providerName)
        {
            IRepository<ChannelSetting> repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }

        /// <summary>
        /// When nothing matches, the fresh record comes from the parameterless constructor with
        /// isNew set, so a later Save inserts it.
        /// </summary>
        static ChannelSetting SingleOrNew(IRepository<ChannelSetting> repo, Expression<Func<ChannelSetting, bool>> expression)
        {
            var item = repo.Find(expression).FirstOrDefault();
            if (item != null)
            {
                item.SetIsLoaded(true);
                item.SetIsNew(false);
                return item;
            }
            item = new ChannelSetting();
            return item;
        }
        public static ChannelSetting SingleOrNew(Expression<Func<ChannelSetting, bool>> expression)
        {
            IRepository<ChannelSetting> repo = GetRepo();
            return SingleOrNew(repo, expression);
        }
        public static ChannelSetting SingleOrNew(Expression<Func<ChannelSetting, bool>> expression, string connectionString, string providerName)
        {
            IRepository<ChannelSetting> repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }

        public static bool Exists(Expression<Func<ChannelSetting, bool>> expression,string connectionString, string providerName){
            // Any is applied to the repository's IQueryable, so the expression runs against the
            // full set returned by All.
            return All(connectionString,providerName).Any(expression);
        }
        public static bool Exists(Expression<Func<ChannelSetting, bool>> expression){
            return All().Any(expression);
        }

	    public static IList<ChannelSetting> Find(Expression<Func<ChannelSetting, bool>> expression) {
		    IRepository<ChannelSetting> repo = GetRepo();
	        // ToList runs the query at once and returns the results as a list, unlike All, which
	        // returns the query itself.
	        return repo.Find(expression).ToList();
	    }
        public static IList<ChannelSetting> Find(Expression<Func<ChannelSetting, bool>> expression, string connectionString, string providerName) {
            IRepository<ChannelSetting> repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }

        public static IQueryable<ChannelSetting> All(string connectionString, string providerName)
        {
            IRepository<ChannelSetting> repo = GetRepo(connectionString, providerName);
            return repo.GetAll();
        }

        public static IQueryable<ChannelSetting> All()
        {
            return GetRepo().GetAll();
        }

        public static PagedList<ChannelSetting> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
            IRepository<ChannelSetting> repo = GetRepo(connectionString, providerName);
            return repo.GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<ChannelSetting> GetPaged(string sortBy, int pageIndex, int pageSize) {
            IRepository<ChannelSetting> repo = GetRepo();
            return repo.GetPaged(sortBy, pageIndex, pageSize);
        }
        
        public static PagedList<ChannelSetting> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName) {
            IRepository<ChannelSetting> repo = GetRepo(connectionString, providerName);
            return repo.GetPaged(pageIndex, pageSize);
        }
        public static PagedList<ChannelSetting> GetPaged(int pageIndex, int pageSize)
        {
            IRepository<ChannelSetting> repo = GetRepo();
            return repo.GetPaged(pageIndex, pageSize);
        }

   #endregion
    #region ActiveRecord methods
		/// <summary>
		/// SetKeyValue looks the key property up by this name through reflection, so it must match
		/// the Id property's name.
		/// </summary>
		public string KeyName()
		{
		    return "Id";
		}
		public Object KeyValue()
		{
			return this.Id;
		}
		public void SetKeyValue(Object value)
		{
			// Null and DBNull leave Id as it is; any other value is converted to long, for example
			// a decimal 7 returned by an insert becomes 7L.
			if(value!=null && value!=DBNull.Value)
			{
				var val = value.ChangeTypeTo<long>();
				// Setting the key through the property rather than the field means the dirty
				// tracking and PropertyChanged in the Id setter run.
				GetType().GetProperty(KeyName()).SetValue(this,val,null);
			}
		}
        /// <summary>
        /// Return a string representation of this record
        ///  - the channel name, or if that value is not set, the default string representation
        /// </summary>
        public override string ToString() {
	
            if(this.ChannelName!=null){
                return this.ChannelName.ToString();
            }
            else{
                return base.ToString();
            }
            
        }
        public static bool operator ==(ChannelSetting a, ChannelSetting b)
        {
            // Catches both operands being null as well as the same instance.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return a.Equals(b);
        }
        public static bool operator !=(ChannelSetting a, ChannelSetting b) {
            return !(a == b);
        }
        public override bool Equals(object obj)
        {
            // A saved record with a key compares by key value, so two separate instances both
            // holding Id 5 are equal; a new record falls back to reference equality.
            if(obj is ChannelSetting && this.KeyValue() != null && !this.isNew)
            {
                return this.KeyValue().Equals(((ChannelSetting)obj).KeyValue());
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Matches Equals: saved records hash by key and new ones by reference, so the hash of
            // an instance changes when Add or Load clears isNew.
            if (!isNew && this.KeyValue() != null)
            {
                return this.KeyValue().GetHashCode();
            }
            return base.GetHashCode();
        }

        public string DescriptorValue()
        {
            if(this.ChannelName!=null){
                return this.ChannelName.ToString();
            }
            return string.Empty;
        }
        public string DescriptorColumn() {
            return "ChannelName";
        }
        public static string GetKeyColumn()
        {
            return "Id";
        }
        public static string GetDescriptorColumn() {
            return "ChannelName";
        }
        #endregion
        #region Foreign Keys

        private Methodic methodicDbColumn;
        private long idMethodicDbColumn;
        public Methodic Methodic{
            get{
                // Fetches again when nothing is cached or when IdMethodic was changed after
                // caching, for example cached Id 3 while IdMethodic is now 4.
                if(this.methodicDbColumn==null || this.methodicDbColumn.Id!=idMethodicDbColumn){
                    this.methodicDbColumn=DataAccess.Entities.Methodic.SingleOrDefault(x=>x.Id==idMethodicDbColumn);
                }
                return methodicDbColumn;
            }
            set{
                // Both branches write through IdMethodic rather than the field, so the change is
                // marked dirty and announced.
                if(value==null){
                    this.IdMethodic=-1;
                    this.methodicDbColumn=null;
                }else{
                    this.IdMethodic=value.Id;
                    this.methodicDbColumn=value;
                }
            }
        }
        #endregion
        #region Localised Properties

        #endregion
        #region Props

	  
		  
        
		[Bindable(true)]
        public long Id {
		    get { return idDbColumn; }
		    set {
		        if (idDbColumn != value)
		        {
		            idDbColumn = value;
		            // A column is marked dirty only if the schema has one with this name, it is
		            // not listed yet and the record is loaded; changes made to a new record are
		            // therefore never listed, and an insert does not rely on this list.
		            var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
		            if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
		            {
		                // On a loaded record, changing Id from 5 to 6 and then to 7 lists the
		                // column once.
		                dirtyColumns.Add(col);
		            }
		            OnPropertyChanged("Id");
		        }
		    }
        }
	    
	    private long idDbColumn;
	  
		  
        
		[Bindable(true)]
        public string ChannelName {
		    get { return channelNameDbColumn; }
		    set {
		        // Strings compare by value here, so assigning an equal string neither marks the
		        // column nor raises the event.
		        if (channelNameDbColumn != value)
		        {
		            channelNameDbColumn = value;
		            var col = tbl.Columns.SingleOrDefault(x => x.Name == "ChannelName");
		            if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
		            {
		                dirtyColumns.Add(col);
		            }
		            OnPropertyChanged("ChannelName");
		        }
		    }
        }
	    
	    private string channelNameDbColumn ;
	  
		  
        
		[Bindable(true)]
        public string CalculationSettings {
		    get { return calculationSettingsDbColumn; }
		    set {
		        if (calculationSettingsDbColumn != value)
		        {
		            calculationSettingsDbColumn = value;
		            var col = tbl.Columns.SingleOrDefault(x => x.Name == "CalculationSettings");
		            if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
		            {
		                dirtyColumns.Add(col);
		            }
		            OnPropertyChanged("CalculationSettings");
		        }
		    }
        }
	    
	    private string calculationSettingsDbColumn ;
	  
		  
        
		[Bindable(true)]
        public long IdMethodic {
		    get { return idMethodicDbColumn; }
		    set {
		        // Same tracking as Id; the Methodic getter compares against this value to decide
		        // whether its cached record is stale.
		        if (idMethodicDbColumn != value)
		        {
		            idMethodicDbColumn = value;
		            var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdMethodic");
		            if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
		            {
		                dirtyColumns.Add(col);
		            }
		            OnPropertyChanged("IdMethodic");
		        }
		    }
        }
	    

        #endregion
	
		#region Dirty Tracking Getter
        public DbCommand GetUpdateCommand()
        {
            // In test mode a blank command from the provider is returned instead of a generated
            // SQL statement.
            if(TestMode) return db.DataProvider.CreateCommand();
            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetInsertCommand()
        {
            if (TestMode) return db.DataProvider.CreateCommand();
            return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetDeleteCommand()
        {
            if (TestMode) return db.DataProvider.CreateCommand();
            return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }
        #endregion
		#region Saving & Deleting
		
		/// <summary>
        /// Updates any loaded properties that have changed
        /// </summary>
        public void Update() {
            this.Update(db.DataProvider);
        }
        public void Update(IDataProvider provider) {
	        // A record whose properties have not changed since loading sends no update at all.
	        if(dirtyColumns.Count>0)
                repo.Update(this, provider);
        }
		/// <summary>
        /// Inserts a record, can be used with the object created from default constructor
        /// </summary>
        public void Add() {
            this.Add(db.DataProvider);
        }
        public void Add(IDataProvider provider) {
            // The repository's return value is stored as the key through SetKeyValue, and the
            // record is then treated as loaded, so later property changes are tracked and Save
            // updates it.
            SetKeyValue(repo.Add(this, provider));
            this.isNew = false;
            this.isLoaded = true;
        }
        
		/// <summary>
		/// Saves the object: if it's new, Add() is called - otherwise, Update() is called
		/// </summary>
		public void Save()
		{
			this.Save(db.DataProvider);
		}
		public void Save(IDataProvider provider)
		{
            // The isNew flag alone decides between insert and update. A record loaded through the
            // expression constructor has isNew cleared.
            if (isNew)
            {
                Add(provider);
            }
            else
            {
            Update(provider);
            }
		}

        /// <summary>
        /// Destroys this object.
        ///  Returns the number of records affected.
        /// </summary>
        public int Delete(IDataProvider provider)
        {
            // Deletes by this record's key value through the instance repository.
            var result = repo.Delete(KeyValue());
           return result;
        }

        public void Delete()
        {
            Delete(db.DataProvider);
        }
        
        /// <summary>
        /// Removes every row matching the expression through the default repository and returns the
        /// repository's count.
        /// </summary>
        public static int Delete(Expression<Func<ChannelSetting, bool>> expression) {
			IRepository<ChannelSetting> repo = GetRepo();
	        return repo.DeleteMany(expression);
        }
		
        public void Load(IDataReader rdr)
        {
            Load(rdr, true);
        }
        public void Load(IDataReader rdr, bool closeReader)
        {
            // Only the first row is read; when there is none, the record is marked not loaded and
            // isNew keeps its previous value.
            if (rdr.Read()) {
                try{
                    rdr.Load(this);
                    isNew=false;
                    isLoaded= true;
                }catch{
                    isLoaded = false;
                    throw;
                }
            }else{
                isLoaded = false;
            }
            // Disposes the reader when asked, whether or not a row was read.
            if (closeReader) rdr.Dispose();
        }
        #endregion
    }
}
