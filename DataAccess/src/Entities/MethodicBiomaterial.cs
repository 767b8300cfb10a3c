/*
 * Active-record entity for a link row that ties a Methodic to a Biomaterial by their ids, keyed by
 * a long Id. Static members get a repository from GetRepo and query through it: a shared in-memory
 * TestRepository when the data context is in test mode, otherwise a SubSonicRepository over the
 * database. Constructed instances pick their repository in Init, which checks whether the
 * connection string equals "test". The Id, IdMethodic and IdBiomaterial setters add a changed
 * column to dirtyColumns only once the instance is loaded, and Update writes only when that list
 * is non-empty. Save calls Add for new instances and Update for the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Data;
using System.Data.Common;
using SubSonic.Extensions;
using SubSonic.DataProviders;
using SubSonic.Repository;
using SubSonic.Query;
using SubSonic.Schema;
using System.Collections;
namespace DataAccess.Entities
{
	public class MethodicBiomaterial: IBasicRecord, IActiveRecord, INotifyPropertyChanged
	{
		#region Event Handler
		/// <summary>
		/// Backing delegate for PropertyChanged; the explicit add and remove accessors combine
		/// handlers into it.
		/// </summary>
		private PropertyChangedEventHandler propertyChangedHandler;
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { propertyChangedHandler += value; }
			remove { propertyChangedHandler -= value; }
		}
		/// <summary>
		/// Raises the event only when at least one handler is subscribed. The data property setters
		/// call it only after a value has actually changed.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName)
		{
			if (propertyChangedHandler != null)
				propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
		#region Test Helper methods
		/// <summary>
		/// Static, so one test repository is shared by every test-mode instance and static query of
		/// this type; items added through Setup are seen by all later test-mode lookups.
		/// </summary>
		static TestRepository<MethodicBiomaterial> testRepo;
		public bool TestMode = false;
		static void SetTestRepo() {
			testRepo = testRepo ?? new TestRepository<MethodicBiomaterial>(new MethodicConstructorDB());
		}
		/// <summary>
		/// Discards the current test repository, and the items it held, by building a new one.
		/// </summary>
		public static void ResetTestRepo() {
			testRepo = null;
			SetTestRepo();
		}
		/// <summary>
		/// Assigns the caller's list itself as the item store, so later changes the caller makes to
		/// that list show up in queries.
		/// </summary>
		public static void Setup(List<MethodicBiomaterial> testlist) {
			SetTestRepo();
			testRepo._items = testlist;
		}
		public static void Setup(MethodicBiomaterial item) {
			SetTestRepo();
			testRepo._items.Add(item);
		}
		/// <summary>
		/// Adds that many default instances; zero or a negative count adds none.
		/// </summary>
		public static void Setup(int testItems) {
			SetTestRepo();
			for(int i = 0; i < testItems;i++) {
				MethodicBiomaterial item = new MethodicBiomaterial();
				testRepo._items.Add(item);
			}
		}
		#endregion
		#region ctor
		IRepository<MethodicBiomaterial> repo;
		ITable tbl;
		bool isNew = false;
		bool isLoaded = false;
		/// <summary>
		/// Columns changed since loading. It stays empty for new instances because the setters
		/// record a column only when isLoaded is true.
		/// </summary>
		List<IColumn> dirtyColumns;
		readonly MethodicConstructorDB db;
		public bool IsNew() { return isNew; }
		public bool IsNewProperty { 
			get { 
				return isNew; 
			} 
		}
		public void SetIsNew(bool state) {
			isNew = state;
		}
		public bool IsLoaded() { return isLoaded; }
		public void SetIsLoaded(bool state) {
			isLoaded = state;
		}
		public bool IsDirty() { return dirtyColumns.Count > 0; }
		public List<IColumn> GetDirtyColumns() { return dirtyColumns; }
		
		public MethodicBiomaterial(string connectionString, string providerName) {
			db = new MethodicConstructorDB(connectionString, providerName);
			Init();
		}
		private void Init() {
			// Test mode depends only on the connection string matching "test", ignoring case. It
			// selects the repository below and makes the Get*Command methods return blank
			// commands.
			TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
			dirtyColumns = new List<IColumn>();
			if(TestMode) {
				SetTestRepo();
				repo = testRepo;
			} else {
				repo = new SubSonicRepository<MethodicBiomaterial>(db);
			}
			// The setters look up column metadata by name in tbl, so it must be set before any
			// property is assigned.
			tbl = repo.GetTable();
			isNew = true;
		}
		public MethodicBiomaterial() {
			db = new MethodicConstructorDB();
			Init();
		}
		public IList<IColumn> Columns {
            get {
                return tbl.Columns;
            }
        }
		/// <summary>
		/// Loads the first matching row into this instance. isLoaded reports whether a row was
		/// found, and isNew stays true as Init left it.
		/// </summary>
		public MethodicBiomaterial(Expression<Func<MethodicBiomaterial, bool>> expression) : this() {
			isLoaded = repo.Load(this,expression);
		}
		internal static IRepository<MethodicBiomaterial> GetRepo(string connectionString, string providerName) {
			MethodicConstructorDB db;
			// A null or empty connection string falls back to the default context, and
			// providerName is then not used.
			if(string.IsNullOrEmpty(connectionString)) {
				db = new MethodicConstructorDB();
			} else {
				db = new MethodicConstructorDB(connectionString, providerName);
			}
			IRepository<MethodicBiomaterial> result;
			if(db.TestMode) {
				SetTestRepo();
				result = testRepo;
			}
			else {
				result = new SubSonicRepository<MethodicBiomaterial>(db);
			}
			return result;
		}
		internal static IRepository<MethodicBiomaterial> GetRepo() {
			return GetRepo("", "");
		}
		/// <summary>
		/// A found record is marked loaded and not new, so Save updates it and its setters track
		/// dirty columns; no match returns null.
		/// </summary>
		private static MethodicBiomaterial SingleOrDefault(IRepository<MethodicBiomaterial> repo, Expression<Func<MethodicBiomaterial, bool>> expression) {
			var result = repo.Find(expression).FirstOrDefault();
			if(result != null) {
				result.SetIsLoaded(true);
				result.SetIsNew(false);
			}
			else return null;			return result;
		}
		public static MethodicBiomaterial SingleOrDefault(Expression<Func<MethodicBiomaterial, bool>> expression) {
			var repo = GetRepo();
			return SingleOrDefault(repo, expression);
		}
		public static MethodicBiomaterial SingleOrDefault(Expression<Func<MethodicBiomaterial, bool>> expression, string connectionString, string providerName) {
			var repo = GetRepo(connectionString, providerName);
			return SingleOrDefault(repo, expression);
		}
		/// <summary>
		/// With no match, returns a fresh instance that is still new, so Save would insert it. The
		/// values in the criteria are not copied into it.
		/// </summary>
		private static MethodicBiomaterial SingleOrNew(IRepository<MethodicBiomaterial> repo, Expression<Func<MethodicBiomaterial, bool>> expression) {
			var result = repo.Find(expression).FirstOrDefault();
			if(result != null) {
				result.SetIsLoaded(true);
				result.SetIsNew(false);
				return result;
			}
			result = new MethodicBiomaterial();
			
			return result;
		}
		public static MethodicBiomaterial SingleOrNew(Expression<Func<MethodicBiomaterial, bool>> expression) {
			var repo = GetRepo();
			return SingleOrNew(repo, expression);
		}
		public static MethodicBiomaterial SingleOrNew(Expression<Func<MethodicBiomaterial, bool>> expression, string connectionString, string providerName) {
			var repo = GetRepo(connectionString, providerName);
			return SingleOrNew(repo, expression);
		}
		public static bool Exists(Expression<Func<MethodicBiomaterial, bool>> expression, string connectionString, string providerName) {
			return All(connectionString, providerName).Any(expression);
		}
		public static bool Exists(Expression<Func<MethodicBiomaterial, bool>> expression) {
			return All().Any(expression);
		}
		/// <summary>
		/// Materializes every match into a list. Unlike SingleOrDefault, it does not set the
		/// isLoaded or isNew flags on the items.
		/// </summary>
		public static IList<MethodicBiomaterial> Find(Expression<Func<MethodicBiomaterial, bool>> expression) {
			var repo = GetRepo();
			return repo.Find(expression).ToList();
		}
		public static IList<MethodicBiomaterial> Find(Expression<Func<MethodicBiomaterial, bool>> expression, string connectionString, string providerName) {
			var repo = GetRepo(connectionString, providerName);
			return repo.Find(expression).ToList();
		}
		public static IQueryable<MethodicBiomaterial> All(string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetAll();
		}
		public static IQueryable<MethodicBiomaterial> All() {
			return GetRepo().GetAll();
		}
		public static PagedList<MethodicBiomaterial> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
		}
		public static PagedList<MethodicBiomaterial> GetPaged(string sortBy, int pageIndex, int pageSize) {
			return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
		}
		public static PagedList<MethodicBiomaterial> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
		}
		public static PagedList<MethodicBiomaterial> GetPaged(int pageIndex, int pageSize) {
			return GetRepo().GetPaged(pageIndex, pageSize);
		}
		public string KeyName() { return "Id"; }
		public object KeyValue() { return Id; }
		/// <summary>
		/// Null and DBNull leave the key unchanged. Any other value is converted to long and set by
		/// reflection on the property named by KeyName, so the Id setter runs with its dirty
		/// tracking and notification.
		/// </summary>
		public void SetKeyValue(object value) {
			if(value != null && value != DBNull.Value) {
				var convertedValue = value.ChangeTypeTo<long>();
				GetType().GetProperty(KeyName()).SetValue(this, convertedValue, null);
			}
		}
		public override string ToString()
		{
			return IdMethodic.ToString();
		}
		/// <summary>
		/// ReferenceEquals also covers the case where both are null. Otherwise a single null gives
		/// false, and two non-null values defer to Equals.
		/// </summary>
		public static bool operator ==(MethodicBiomaterial a, MethodicBiomaterial b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}

			// If one is null, but not both, return false.
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}

			// Return true if the fields match:
			return a.Equals(b);
		}

		public static bool operator !=(MethodicBiomaterial a, MethodicBiomaterial b)
		{
			return !(a == b);
		}
		/// <summary>
		/// Saved instances compare by key: two loaded records with Id 5 are equal even when their
		/// IdMethodic values differ. New instances fall back to reference equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is MethodicBiomaterial && KeyValue() != null && this.isNew == false) {
				return KeyValue().Equals(((MethodicBiomaterial)obj).KeyValue());
			}
			else {
				return base.Equals(obj);
			}
		}

		/// <summary>
		/// Matches Equals, so a non-new instance hashes by its key. Changing Id or the isNew state
		/// while the object is in a hashed collection changes its hash.
		/// </summary>
		public override int GetHashCode()
		{

			if (this.isNew == false && KeyValue() != null) {
				return KeyValue().GetHashCode();
			}
			else {
				return base.GetHashCode();
			}
		}
		public string DescriptorValue()
		{
			return IdMethodic.ToString();
		}

		public string DescriptorColumn()
		{
			return "IdMethodic";
		}
		public static string GetKeyColumn()
		{
			return "Id";
		}
		public static string GetDescriptorColumn()
		{
			return "IdMethodic";
		}
		#endregion
		#region Foreign Keys
		/// <summary>
		/// Cached related Biomaterial. It is fetched again when the cache is empty or its Id no
		/// longer matches IdBiomaterial.
		/// </summary>
		private Biomaterial biomaterialDbColumn;
		public Biomaterial Biomaterial
		{
			get {
				// Example: a cached Biomaterial has Id 3 and IdBiomaterial becomes 7, so the next
				// read queries for 7. If no row matches, the cache stays null and every read
				// queries again.
				if (biomaterialDbColumn == null || biomaterialDbColumn.Id != idBiomaterialDbColumn) {
					biomaterialDbColumn = DataAccess.Entities.Biomaterial.SingleOrDefault(x => x.Id == idBiomaterialDbColumn);
				}
				return biomaterialDbColumn;
			}
			set {
				// Assigning null stores -1 as the id. Either branch goes through the IdBiomaterial
				// setter, so the change is tracked as dirty and notified.
				if(value == null) {
					IdBiomaterial = -1L;
					this.biomaterialDbColumn = null;
				}
				else {
					IdBiomaterial = value.Id;
					this.biomaterialDbColumn = value;
				}
			}
		}
		/// <summary>
		/// Same caching and assignment rules as Biomaterial, applied to IdMethodic.
		/// </summary>
		private Methodic methodicDbColumn;
		public Methodic Methodic
		{
			get {
				if (methodicDbColumn == null || methodicDbColumn.Id != idMethodicDbColumn) {
					methodicDbColumn = DataAccess.Entities.Methodic.SingleOrDefault(x => x.Id == idMethodicDbColumn);
				}
				return methodicDbColumn;
			}
			set {
				if(value == null) {
					IdMethodic = -1L;
					this.methodicDbColumn = null;
				}
				else {
					IdMethodic = value.Id;
					this.methodicDbColumn = value;
				}
			}
		}
		#endregion
		#region Data Properties
		private long idDbColumn = default(long);
		public long Id
		{
			set {
				// Setting the same value does nothing. On a real change, the column is recorded at
				// most once and only on a loaded instance, and the notification fires in every
				// case.
				if (idDbColumn != value)
				{
					idDbColumn = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
					if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
						dirtyColumns.Add(col);
					}
					OnPropertyChanged("Id");
				}
			}
			get { return idDbColumn; }
		}

		private long idMethodicDbColumn = default(long);
		public long IdMethodic
		{
			set {
				if (idMethodicDbColumn != value)
				{
					idMethodicDbColumn = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdMethodic");
					if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
						dirtyColumns.Add(col);
					}
					OnPropertyChanged("IdMethodic");
				}
			}
			get { return idMethodicDbColumn; }
		}

		private long idBiomaterialDbColumn = default(long);
		public long IdBiomaterial
		{
			set {
				if (idBiomaterialDbColumn != value)
				{
					idBiomaterialDbColumn = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdBiomaterial");
					if(col != null && !dirtyColumns.Any(x => x.Name == col.Name) && isLoaded) {
						dirtyColumns.Add(col);
					}
					OnPropertyChanged("IdBiomaterial");
				}
			}
			get { return idBiomaterialDbColumn; }
		}
		#endregion
		#region ExecuteCommand
		/// <summary>
		/// In test mode a blank provider command is returned instead of SQL built from this
		/// instance.
		/// </summary>
		public DbCommand GetUpdateCommand() {
			if(TestMode)
				return db.DataProvider.CreateCommand();
			return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
		}
		public DbCommand GetInsertCommand() {
            if(TestMode)
				return db.DataProvider.CreateCommand();
			return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
		}
		public DbCommand GetDeleteCommand() {
            if(TestMode)
                return db.DataProvider.CreateCommand();
			return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
		}
		#endregion
		#region Save/Update/Insert
		public void Update() {
			Update(db.DataProvider);
		}
		public void Update(IDataProvider provider) {
			// Skips the repository call when nothing changed. Clearing afterwards makes a second
			// Update a no-op until another setter marks a column.
			if(dirtyColumns.Count > 0) {
				repo.Update(this, provider);
				dirtyColumns.Clear();
			}
		}
		public void Add() {
			Add(db.DataProvider);
		}
		public void Add(IDataProvider provider) {
			// The repository returns the new key, and SetKeyValue writes it into Id. isLoaded is
			// still false on a new instance at that point, so the Id change is not recorded as
			// dirty.
			SetKeyValue(repo.Add(this, provider));
			isNew = false;
			isLoaded = true;
		}
		public void Save() {
			Save(db.DataProvider);
		}
		public void Save(IDataProvider provider) {
			// New instances are inserted and all others updated, which is why the loaders clear
			// isNew.
			if(isNew) {
				Add(provider);
			} else {
				Update(provider);
			}
		}
		/// <summary>
		/// Deletes the row with this instance's key and returns the repository's result; the isNew
		/// and isLoaded flags stay as they were.
		/// </summary>
		public int Delete(IDataProvider provider) {
			var result = repo.Delete(KeyValue());
			
			return result;
		}
		public void Delete() {
			this.Delete(db.DataProvider);
		}
		/// <summary>
		/// Removes every row matching the expression through the default repository.
		/// </summary>
		public static int Delete(Expression<Func<MethodicBiomaterial,bool>> expression) {
			var repo = GetRepo();
			return repo.DeleteMany(expression);
		}
		#endregion
		#region Load from reader
		public void Load(IDataReader rdr) {
			// Closes the reader after loading by default.
			Load(rdr, true);
		}
		public void Load(IDataReader rdr, bool closeReader) {
			// Only the first row is read. An empty reader leaves isLoaded false and isNew
			// unchanged.
			if(rdr.Read()) {
				try {
					rdr.Load(this);
					isNew = false;
					isLoaded = true;
				} catch {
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
