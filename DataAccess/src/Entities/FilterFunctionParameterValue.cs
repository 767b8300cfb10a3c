/*
 * An active-record entity for FilterFunctionParameterValue rows that holds four column values,
 * tracks which columns changed, and offers static query helpers alongside instance save and
 * delete. Each constructor builds its database object and runs Init, which picks the shared static
 * test repository when the connection string is "test" and a SubSonicRepository otherwise. Static
 * helpers get a repository through GetRepo, and the single-record finders mark hits as loaded and
 * not new. Property setters record dirty columns only once the record is loaded. Save inserts
 * through Add while _isNew is true and otherwise calls Update, which writes only when some column
 * is dirty.
 */
namespace DataAccess.Entities {
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using System.Linq.Expressions;
    using SubSonic.Schema;
    using SubSonic.DataProviders;
    using SubSonic.Extensions;
    using SubSonic.Query;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;
    using SubSonic.Repository;

	/// <summary>
	/// Table: FilterFunctionParameterValue
	/// Primary Key: Id
	/// </summary>

    public partial class FilterFunctionParameterValue: IBasicRecord, IActiveRecord, INotifyPropertyChanged
    {

        /// <summary>
        /// Each property setter raises this after its value has actually changed, passing the
        /// property's own name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when at least one handler is attached.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (null != this.PropertyChanged)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Static, so in test mode one repository is shared by every instance and every static
        /// helper of this type.
        /// </summary>
        static TestRepository<FilterFunctionParameterValue> _testRepo;
        
        /// <summary>
        /// Builds the test repository only when none exists, so repeated calls keep the items
        /// already added.
        /// </summary>
        static void SetTestRepo() {
            _testRepo = _testRepo ?? new TestRepository<FilterFunctionParameterValue>(new MethodicConstructorDB());
        }
		/// <summary>
		/// Replaces the shared test repository with a fresh one, dropping every item added through
		/// Setup.
		/// </summary>
		public static void ResetTestRepo(){
			_testRepo = null;
			SetTestRepo();
		}		
		/// <summary>
		/// Replaces the test repository's items with the given list instead of appending to them.
		/// </summary>
		public static void Setup(List<FilterFunctionParameterValue> testlist) {
			SetTestRepo();
            _testRepo._items = testlist;
		}				
		/// <summary>
		/// Appends one item and keeps the items already present.
		/// </summary>
		public static void Setup(FilterFunctionParameterValue item) {
			SetTestRepo();
			_testRepo._items.Add(item);
		}
        /// <summary>
        /// Appends testItems default records; a count of zero or less adds nothing.
        /// </summary>
        public static void Setup(int testItems) {
            SetTestRepo();
            for (var i = 0; i < testItems; i++) {
                var item = new FilterFunctionParameterValue();
				_testRepo._items.Add(item);
            }
        }
		/// <summary>
		/// Init sets this true; Add, a successful Load from a reader and the static single-record
		/// finders set it false.
		/// </summary>
		public bool IsNew() {
			return _isNew;
		}
		public bool IsNewProperty {
			get {
				return _isNew;
			}
		}		
		public void SetIsNew(bool state){
			_isNew = state;
		}
		public bool IsLoaded() {
			return _isLoaded;
		}
		public void SetIsLoaded(bool state){
			_isLoaded = state;
		}
		/// <summary>
		/// Update writes only while this is true.
		/// </summary>
		public bool IsDirty() {
			return _dirtyColumns.Count > 0;
        }
        /// <summary>
        /// Returns the live list rather than a copy, so changing it changes what IsDirty and Update
        /// see.
        /// </summary>
        public List<IColumn> GetDirtyColumns() {
            return _dirtyColumns;
        }
		readonly MethodicConstructorDB _db;
		ITable _tbl;
        IRepository<FilterFunctionParameterValue> _repo;
		bool _isNew;
		bool _isLoaded;
		/// <summary>
		/// Holds at most one entry per column name, and the setters fill it only while _isLoaded is
		/// true.
		/// </summary>
		internal List<IColumn> _dirtyColumns;
		/// <summary>
		/// Set by Init; when it is true the Get*Command methods return blank provider commands
		/// instead of SQL.
		/// </summary>
		public bool TestMode;
		public FilterFunctionParameterValue(string connectionString, string providerName) {
			_db = new MethodicConstructorDB(connectionString, providerName);
			Init();		
		}
		/// <summary>
		/// Every constructor must run this, because the setters and Update depend on _tbl,
		/// _dirtyColumns and _repo. The comparison ignores case, so "TEST" also selects the test
		/// repository.
		/// </summary>
		void Init() {
			TestMode = _db.DataProvider.ConnectionString.Equals("test",StringComparison.InvariantCultureIgnoreCase);
			_dirtyColumns = new List<IColumn>();			
			if(TestMode){
			 	SetTestRepo();
				_repo = _testRepo;
			}
			else{
				_repo = new SubSonicRepository<FilterFunctionParameterValue>(_db);
			}
			// The setters look up their column metadata in this table.
			_tbl = _repo.GetTable();
			// A new record is inserted by Save until Add or Load clears this flag.
			_isNew = true;
		}
		public FilterFunctionParameterValue() {
			_db = new MethodicConstructorDB();
			Init();
		}
		public IList<IColumn> Columns {
			get {
				return _tbl.Columns;
			}
		}
		/// <summary>
		/// Runs the default constructor first so _repo exists, then loads the first row that
		/// matches; the repository's result becomes _isLoaded.
		/// </summary>
		public FilterFunctionParameterValue(Expression<Func<FilterFunctionParameterValue, bool>> expression) : this() {
			 _isLoaded = _repo.Load(this, expression);
			if(_isLoaded){
			}
		}
		/// <summary>
		/// A null or empty connection string falls back to the default database, and the shared
		/// test repository is chosen by the database object's own TestMode.
		/// </summary>
		internal static IRepository<FilterFunctionParameterValue> GetRepo(string connectionString, string providerName) {
			MethodicConstructorDB db;
			if(String.IsNullOrEmpty(connectionString)){
				db = new MethodicConstructorDB();
			}
			else{
				db = new MethodicConstructorDB(connectionString, providerName);
			}
			IRepository<FilterFunctionParameterValue> repo;
			if(db.TestMode){
		 		SetTestRepo();
				repo = _testRepo;
			}else{
				repo = new SubSonicRepository<FilterFunctionParameterValue>(db);
			}
			return repo;
		}
		internal static IRepository<FilterFunctionParameterValue> GetRepo() {
			return GetRepo("", "");
		}
		/// <summary>
		/// Takes only the first match even when several rows match, then marks it loaded and not
		/// new so that Save updates it instead of inserting it.
		/// </summary>
		static FilterFunctionParameterValue SingleOrDefault(IRepository<FilterFunctionParameterValue> repo,Expression<Func<FilterFunctionParameterValue, bool>> expression) {
			var result = repo.Find(expression).FirstOrDefault();
			if (result != null) {
				result.SetIsLoaded(true);
                result.SetIsNew(false);
				return result;
			}
			else return null;
		}
		public static FilterFunctionParameterValue SingleOrDefault(Expression<Func<FilterFunctionParameterValue, bool>> expression) {
		    var repo = GetRepo();
			return SingleOrDefault(repo, expression);
		}		
		public static FilterFunctionParameterValue SingleOrDefault(Expression<Func<FilterFunctionParameterValue, bool>> expression, string connectionString, string providerName) {
		    var repo = GetRepo(connectionString, providerName);
			return SingleOrDefault(repo, expression);
		}
		/// <summary>
		/// When nothing matches, returns a fresh unsaved record built on the default database,
		/// whatever repository was passed in, with none of the expression's values filled in.
		/// </summary>
		static FilterFunctionParameterValue SingleOrNew(IRepository<FilterFunctionParameterValue> repo,Expression<Func<FilterFunctionParameterValue, bool>> expression) {
			var result = repo.Find(expression).FirstOrDefault();
			if(result != null){
				result.SetIsLoaded(true);
				result.SetIsNew(false);		
				return result;
			}
			else {
                result = new FilterFunctionParameterValue();
				return result;
            }
        }
		public static FilterFunctionParameterValue SingleOrNew(Expression<Func<FilterFunctionParameterValue, bool>> expression) {
			var repo = GetRepo();
			return SingleOrNew(repo, expression);
		}
		public static FilterFunctionParameterValue SingleOrNew(Expression<Func<FilterFunctionParameterValue, bool>> expression, string connectionString, string providerName) {
			var repo = GetRepo(connectionString, providerName);
			return SingleOrNew(repo, expression);
		}
		/// <summary>
		/// Applies Any with the predicate to the queryable that All returns.
		/// </summary>
		public static bool Exists(Expression<Func<FilterFunctionParameterValue, bool>> expression, string connectionString, string providerName) {
			return All(connectionString, providerName).Any(expression);
		}		
		public static bool Exists(Expression<Func<FilterFunctionParameterValue, bool>> expression) {
			return All().Any(expression);
		}
		/// <summary>
		/// Materializes every match into a list; unlike SingleOrDefault, it does not mark the
		/// results as loaded or not new.
		/// </summary>
		public static IList<FilterFunctionParameterValue> Find(Expression<Func<FilterFunctionParameterValue, bool>> expression) {
		    var repo = GetRepo();
			return repo.Find(expression).ToList<FilterFunctionParameterValue>();
		}
		public static IList<FilterFunctionParameterValue> Find(Expression<Func<FilterFunctionParameterValue, bool>> expression,string connectionString, string providerName) {
		    var repo = GetRepo(connectionString, providerName);
			return repo.Find(expression).ToList<FilterFunctionParameterValue>();
		}				
		public static IQueryable<FilterFunctionParameterValue> All(string connectionString, string providerName) {
		    return GetRepo(connectionString,  providerName).GetAll();
		}				
		public static IQueryable<FilterFunctionParameterValue> All() {
		    return GetRepo().GetAll();
		}
		/// <summary>
		/// Each GetPaged overload only picks a repository and forwards its arguments unchanged.
		/// </summary>
		public static PagedList<FilterFunctionParameterValue> GetPaged(string sortBy, int pageIndex, int pageSize,string connectionString, string providerName) {
		    return GetRepo(connectionString,  providerName).GetPaged(sortBy, pageIndex, pageSize);
		}				
		public static PagedList<FilterFunctionParameterValue> GetPaged(string sortBy, int pageIndex, int pageSize) {
		    return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
		}
		public static PagedList<FilterFunctionParameterValue> GetPaged(int pageIndex, int pageSize,string connectionString, string providerName) {
		    return GetRepo(connectionString,  providerName).GetPaged(pageIndex, pageSize);
		}				
		public static PagedList<FilterFunctionParameterValue> GetPaged(int pageIndex, int pageSize) {
		    return GetRepo().GetPaged(pageIndex, pageSize);
		}
		public string KeyName() {
			return "Id";
        }
        public object KeyValue()
        {
            return this.Id;
        }
        /// <summary>
        /// Null and DBNull leave the key untouched. Any other value is converted to long and
        /// written through the Id property by reflection, so that setter's dirty tracking and
        /// change event run; for example, 42 returned by an insert becomes Id 42.
        /// </summary>
        public void SetKeyValue(object value) {
            if (value != null && value!=DBNull.Value) {
                var convertedValue = value.ChangeTypeTo<long>();
                this.GetType().GetProperty(this.KeyName()).SetValue(this, convertedValue, null);
			}
        }	
		#region ' Querying/Searching '
		/// <summary>
		/// Returns the parent parameter key as text, so IdFilterFunctionParameter 7 gives "7".
		/// </summary>
		public override string ToString() {
            string result = "";
            
            result = IdFilterFunctionParameter.ToString();
            return result;
		}
		/// <summary>
		/// Identical references, including two nulls, are equal; a single null gives false;
		/// otherwise Equals decides.
		/// </summary>
		public static bool operator ==(FilterFunctionParameterValue a, FilterFunctionParameterValue b) {
			if (System.Object.ReferenceEquals(a, b)) {
				return true;
			}
			if (((object)a == null) || ((object)b == null)) {
				return false;
			}
			return a.Equals(b);
		}
		public static bool operator !=(FilterFunctionParameterValue a, FilterFunctionParameterValue b) {
			return !(a == b);
		}
		/// <summary>
		/// KeyValue boxes a long and is never null, so _isNew alone decides the branch. Two saved
		/// records with Id 5 are equal even when their Value differs, while a new record uses
		/// reference equality.
		/// </summary>
		public override bool Equals(object obj) {
			if (obj is FilterFunctionParameterValue && KeyValue() != null && !_isNew) {
				return this.KeyValue().Equals(((FilterFunctionParameterValue)obj).KeyValue());
			}
			return base.Equals(obj);
		}
		/// <summary>
		/// Matches Equals, so a record's hash changes from identity-based to Id-based once _isNew
		/// is cleared.
		/// </summary>
		public override int GetHashCode() {
			if (!_isNew && KeyValue() != null) {
				return KeyValue().GetHashCode();
			}
			return base.GetHashCode();
		}
		/// <summary>
		/// Gives the same text as ToString.
		/// </summary>
		public string DescriptorValue() {
            string result = "";

            result = IdFilterFunctionParameter.ToString();
            return result;
		}
		public string DescriptorColumn() {
			return "IdFilterFunctionParameter";
        }  
        public static string GetKeyColumn() {
            return "Id";
        }
		public static string GetDescriptorColumn() {
			return "IdFilterFunctionParameter";
        }
        #endregion
        #region ' Foreign Keys '

        /// <summary>
        /// Caches the parent; the getter reloads it whenever the cached Id no longer equals
        /// IdFilterFunctionParameter.
        /// </summary>
        private FilterFunctionParameter _filterFunctionParameter = null;
        public FilterFunctionParameter FilterFunctionParameter {
			get {
                // When no parent matches, SingleOrDefault returns null, so every later read
                // queries again.
                if (_filterFunctionParameter == null|| _filterFunctionParameter.Id != _idFilterFunctionParameter) {
                    _filterFunctionParameter = FilterFunctionParameter.SingleOrDefault(x => x.Id == this._idFilterFunctionParameter);
                }
                return _filterFunctionParameter;
			}
			set{
				if(value == null){
                    // Clearing the parent stores -1 as the key, not zero.
                    this.IdFilterFunctionParameter = -1;
					this._filterFunctionParameter = null;
				}else{
					// Copying the parent's Id goes through the key property, so on a loaded record
					// it marks that column dirty.
					this.IdFilterFunctionParameter = value.Id;
                    this._filterFunctionParameter = value;
				}
			}
        }
        private Methodic _methodic = null;
        public Methodic Methodic {
			get {
                // Follows the same caching rule as FilterFunctionParameter, keyed on _idMethodic.
                if (_methodic == null|| _methodic.Id != _idMethodic) {
                    _methodic = Methodic.SingleOrDefault(x => x.Id == this._idMethodic);
                }
                return _methodic;
			}
			set{
				if(value == null){
                    this.IdMethodic = -1;
					this._methodic = null;
				}else{
					this.IdMethodic = value.Id;
                    this._methodic = value;
				}
			}
        }
        #endregion
        #region ' Properties '
        /// <summary>
        /// Backing fields start at zero until they are set or loaded.
        /// </summary>
        long _id;
        long _idFilterFunctionParameter;
		long _idMethodic;
		double _value;
		public long Id {
			get {
				return _id;
			}
			set {
				// Assigning the current value does nothing: the column is not marked dirty and no
				// event is raised.
				if (_id != value) {
					_id = value;
					IColumn col = _tbl.Columns.SingleOrDefault(x => x.Name == "Id"); 
                    // Records the column once per name and only on a loaded record, so edits made
                    // to a new record are never listed.
                    if(col!=null && !_dirtyColumns.Any(x=>x.Name == col.Name) && _isLoaded){
						_dirtyColumns.Add(col);
						}
					OnPropertyChanged("Id");
				}
			}
		}
		public long IdFilterFunctionParameter {
			get {
				return _idFilterFunctionParameter;
			}
			set {
				if (_idFilterFunctionParameter != value) {
					_idFilterFunctionParameter = value;
					IColumn col = _tbl.Columns.SingleOrDefault(x => x.Name == "IdFilterFunctionParameter"); 
                    if(col!=null && !_dirtyColumns.Any(x=>x.Name == col.Name) && _isLoaded){
						_dirtyColumns.Add(col);
						}
					OnPropertyChanged("IdFilterFunctionParameter");
				}
			}
		}
		public long IdMethodic {
			get {
				return _idMethodic;
			}
			set {
				if (_idMethodic != value) {
					_idMethodic = value;
					IColumn col = _tbl.Columns.SingleOrDefault(x => x.Name == "IdMethodic"); 
                    if(col!=null && !_dirtyColumns.Any(x=>x.Name == col.Name) && _isLoaded){
						_dirtyColumns.Add(col);
						}
					OnPropertyChanged("IdMethodic");
				}
			}
		}
		public double Value {
			get {
				return _value;
			}
			set {
				// The comparison is exact, and because NaN never equals NaN, assigning NaN counts
				// as a change every time.
				if (_value != value) {
					_value = value;
					IColumn col = _tbl.Columns.SingleOrDefault(x => x.Name == "Value"); 
                    if(col!=null && !_dirtyColumns.Any(x=>x.Name == col.Name) && _isLoaded){
						_dirtyColumns.Add(col);
						}
					OnPropertyChanged("Value");
				}
			}
		}
		#endregion
        #region ' Query Accessors '
		public DbCommand GetUpdateCommand() {
			// In test mode no SQL is built; a blank command from the provider is returned instead.
			if(TestMode) return _db.DataProvider.CreateCommand();
			return this.ToUpdateQuery<FilterFunctionParameterValue>(_db.Provider).GetCommand().ToDbCommand();
		}
		public DbCommand GetInsertCommand() {
			if(TestMode) return _db.DataProvider.CreateCommand();
			return this.ToInsertQuery<FilterFunctionParameterValue>(_db.Provider).GetCommand().ToDbCommand();
		}		
		public DbCommand GetDeleteCommand() {
			if(TestMode) return _db.DataProvider.CreateCommand();
			return this.ToDeleteQuery<FilterFunctionParameterValue>(_db.Provider).GetCommand().ToDbCommand();
		}	
        #endregion

        #region ' Update/Insert/Save/Delete/Load/IsDirty/IsNew Members '
        public void Update() {
			Update(_db.DataProvider);
		}
		/// <summary>
		/// Does nothing when no column is dirty, for example on a freshly loaded record with no
		/// edits.
		/// </summary>
		public void Update(IDataProvider provider){
			if(this._dirtyColumns.Count > 0) _repo.Update(this, provider);
		}
		public void Add() {
			Add(_db.DataProvider);
		}

		/// <summary>
		/// Takes the repository's return value as the new key, then marks the record loaded and not
		/// new so that later Save calls update it.
		/// </summary>
		public void Add(IDataProvider provider) {
			this.SetKeyValue(_repo.Add(this, provider));
			this._isNew = false;
			this._isLoaded = true;
		}
		public void Save() {
			Save(_db.DataProvider);
		}		
        /// <summary>
        /// The choice rests only on _isNew, not on whether an Id is set.
        /// </summary>
        public void Save(IDataProvider provider){
			if (_isNew) {
				Add(provider);
			} else {
				Update(provider);
			}
		}		
		/// <summary>
		/// Deletes by the current Id through _repo and returns the repository's count, leaving the
		/// instance's flags as they were.
		/// </summary>
		public int Delete(IDataProvider provider) {
			var result = _repo.Delete(KeyValue());
			return result;
		}				
		public void Delete() {
			this.Delete(_db.DataProvider);
		}		
		/// <summary>
		/// Deletes every row that matches, through the default repository.
		/// </summary>
		public static int Delete(Expression<Func<FilterFunctionParameterValue, bool>> expression) {
			var repo = GetRepo();
			return repo.DeleteMany(expression);
		}		
		public void Load(IDataReader rdr) {
			Load(rdr, true);
		}		
		/// <summary>
		/// Reads only the next row. With no row, _isLoaded becomes false and _isNew keeps its
		/// value; a mapping error resets _isLoaded and rethrows.
		/// </summary>
		public void Load(IDataReader rdr, bool closeReader) {
		if (rdr.Read()) {
			try { 
				rdr.Load(this);
				this._isNew = false;
				this._isLoaded = true;
			} catch {
				this._isLoaded = false;			
				throw;
			}
		} else {
			this._isLoaded = false;
		}
		// Load(rdr) passes true; pass false to keep the reader open for further rows.
		if(closeReader) rdr.Dispose();
		}		
		#endregion
	}
}
