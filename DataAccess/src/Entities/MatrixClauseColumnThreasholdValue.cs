/*
 * Maps one row of a table holding a nullable double threshold and two optional parameter ids onto
 * an active-record object that loads itself, tracks its changes and saves itself through a
 * SubSonic repository. Each constructor builds a MethodicConstructorDB context, and Init then
 * picks either a shared static in-memory test repository or a SubSonicRepository and reads the
 * table schema from it. Column setters add a column to dirtyColumns only once the record is marked
 * loaded, and Update sends nothing while that list is empty. Static helpers get a repository from
 * GetRepo on every call, and the single-row lookups mark a found record as loaded and not new, so
 * later edits are tracked. Navigation properties query related MatrixClauseColumn,
 * ConfigurableParameter and ResultFunctionParameter rows by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SubSonic;
using SubSonic.Extensions;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Query;
using SubSonic.Repository;
using DataAccess;

namespace DataAccess.Entities {
	/// <summary>
	/// A class which represents the MatrixClauseColumnThreasholdValue table.
	/// </summary>
	public class MatrixClauseColumnThreasholdValue : IBasicRecord, IActiveRecord, INotifyPropertyChanged
	{
		/// <summary>
		/// Raised through OnPropertyChanged by each column setter, and only when the assigned value
		/// differs from the stored one.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		// Called by Set section of all properties
		public virtual void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the delegate is null, and invoking it would throw a
			// NullReferenceException.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#region TestRegion
		/// <summary>
		/// One instance is shared by every test-mode record and static helper of this type, so they
		/// all read and write the same item list until ResetTestRepo replaces it.
		/// </summary>
		private static TestRepository<MatrixClauseColumnThreasholdValue> testRepo;
		public bool TestMode;
		private static void SetTestRepo() {
			// Creates the repository only when none exists, so repeated Setup calls keep the items
			// already added.
			testRepo = testRepo ?? new TestRepository<MatrixClauseColumnThreasholdValue>(new MethodicConstructorDB());
		}

		public static void ResetTestRepo() {
			// Clearing the reference first makes SetTestRepo build a fresh, empty repository,
			// which discards anything Setup added.
			testRepo = null;
			SetTestRepo();
		}

		public static void Setup(List<MatrixClauseColumnThreasholdValue> testlist) {
			SetTestRepo();
			// Stores the caller's list object itself, so items the caller adds to that list later
			// are also seen by test queries.
			testRepo._items = testlist;
		}

		public static void Setup(MatrixClauseColumnThreasholdValue item) {
			SetTestRepo();
			testRepo._items.Add(item);
		}

		/// <summary>
		/// Adds testItems default-constructed records, each with Id 0 and isNew true; a count of
		/// zero or less adds nothing.
		/// </summary>
		public static void Setup(int testItems) {
			SetTestRepo();
			for(int x = 0; x < testItems; x++)
			{
				var item = new MatrixClauseColumnThreasholdValue();
				testRepo._items.Add(item);
			}
		}
		#endregion

		private IRepository<MatrixClauseColumnThreasholdValue> repo;
		private ITable tbl;
		private bool isNew;
		private bool isLoaded;
		/// <summary>
		/// Columns changed since the record was loaded. The setters check by name, so each column
		/// appears at most once.
		/// </summary>
		private List<IColumn> dirtyColumns;
		private readonly MethodicConstructorDB db;

		#region IActiveRecord members
		public bool IsNew() {
			return isNew;
		}
		#region Dynamic Entity Support
		public bool IsNewProperty
		{
			get { return isNew; }
		}
		public void SetIsNew(bool state) {
			isNew = state;
		}
		
		#endregion
		public bool IsLoaded() {
			return isLoaded;
		}
		#region Dynamic Entity Support
		
		public void SetIsLoaded(bool state) {
			isLoaded = state;
		}
		#endregion
		public bool IsDirty() {
			return dirtyColumns.Count > 0;
		}
		#region Dynamic Entity Support

		public List<IColumn> GetDirtyColumns() {
			return dirtyColumns;
		}
		#endregion

		public MatrixClauseColumnThreasholdValue(string connectionString, string providerName) {
			db = new MethodicConstructorDB(connectionString, providerName);
			Init();
		}

		void Init()
		{
			// Test mode applies only when the connection string equals "test", ignoring case; the
			// instance then shares the static test repository.
			TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
			dirtyColumns = new List<IColumn>();
			if (TestMode)
			{
				SetTestRepo();
				repo = testRepo;
			}
			else
			{
				repo = new SubSonicRepository<MatrixClauseColumnThreasholdValue>(db);
			}
			// tbl must be set before any setter runs, because every setter looks up its column in
			// tbl.Columns.
			tbl = repo.GetTable();
			// A fresh instance counts as new, so Save inserts it. isLoaded stays false, so setting
			// properties before the insert records no dirty columns.
			isNew = true;
		}

		public MatrixClauseColumnThreasholdValue()
		{
			db = new MethodicConstructorDB();
			Init();
		}
		#endregion
		#region ITable Members
		#region Dynamic Entity Support
		
		public IList<IColumn> Columns {
			get {
				return tbl.Columns;
			}
		}
		#endregion
		#endregion
		
		#region .ctors and Default Settings
		
		/// <summary>
		/// The call to this() runs Init first, so repo exists before Load. isLoaded then records
		/// whether a row matched the expression.
		/// </summary>
		public MatrixClauseColumnThreasholdValue(Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression)
            : this()
        {
			isLoaded = repo.Load(this, expression);
        }
		#endregion
		
		#region Schema accessor
		
		internal static IRepository<MatrixClauseColumnThreasholdValue> GetRepo(string connectionString, string providerName)
		{
			MethodicConstructorDB db;
			// A null or empty connection string falls back to the default context, and
			// providerName is then ignored.
			if (String.IsNullOrEmpty(connectionString)) {
				db = new MethodicConstructorDB();
			}
			else
			{
				db = new MethodicConstructorDB(connectionString, providerName);
			}
			IRepository<MatrixClauseColumnThreasholdValue> repo;
			if (db.TestMode) {
				SetTestRepo();
				repo = testRepo;
			}
			else {
				repo = new SubSonicRepository<MatrixClauseColumnThreasholdValue>(db);
			}
			return repo;
		}

		internal static IRepository<MatrixClauseColumnThreasholdValue> GetRepo() {
			return GetRepo("","");
		}

        private static MatrixClauseColumnThreasholdValue SingleOrDefault(IRepository<MatrixClauseColumnThreasholdValue> repo, Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression)
        {
			// Takes the first match, even if several exist. Marking it loaded and not new makes
			// later setter changes count as dirty and makes Save update rather than insert.
			var x = repo.Find(expression).FirstOrDefault();
			if (x != null)
			{
				x.SetIsLoaded(true);
				x.SetIsNew(false);
				return x;
			}
			else return null;
		}
		public static MatrixClauseColumnThreasholdValue SingleOrDefault(Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression) {
			var repo = GetRepo();
			return SingleOrDefault(repo, expression);
		}
		
		public static MatrixClauseColumnThreasholdValue SingleOrDefault(Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression, string connectionString, string providerName) {
			var repo = GetRepo(connectionString, providerName);
			return SingleOrDefault(repo, expression);
		}

        private static MatrixClauseColumnThreasholdValue SingleOrNew(IRepository<MatrixClauseColumnThreasholdValue> repo, Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression)
        {
			var result = repo.Find(expression).FirstOrDefault();
			if (result != null) {
				result.SetIsLoaded(true);
				result.SetIsNew(false);
				return result;
			}
			else {
				// The expression is not applied to the new record: it has default values and isNew
				// true, so Save will insert it.
				var x = new MatrixClauseColumnThreasholdValue();
				return x;
			}

		}
		public static MatrixClauseColumnThreasholdValue SingleOrNew(Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression) {
			var repo = GetRepo();
			return SingleOrNew(repo, expression);
		}
		
		public static MatrixClauseColumnThreasholdValue SingleOrNew(Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression, string connectionString, string providerName) {
			var repo = GetRepo(connectionString, providerName);
			return SingleOrNew(repo, expression);
		}
		
		
		public static bool Exists(Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression, string connectionString, string providerName)
        {
			// Builds the query from All and evaluates Any through the repository's query provider.
			return MatrixClauseColumnThreasholdValue.All(connectionString, providerName).Any(expression);
        }
		public static bool Exists(Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression)
        {
			return MatrixClauseColumnThreasholdValue.All().Any(expression);
        }
		public static IList<MatrixClauseColumnThreasholdValue> Find(Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression) {
			var repo = GetRepo();
			// ToList runs the query at once and returns a materialized list rather than a deferred
			// query.
			return repo.Find(expression).ToList();
		}

		public static IList<MatrixClauseColumnThreasholdValue> Find(Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression, string connectionString, string providerName) {
			var repo = GetRepo(connectionString, providerName);
			return repo.Find(expression).ToList();
		}
		
		public static IQueryable<MatrixClauseColumnThreasholdValue> All(string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetAll();
		}

		public static IQueryable<MatrixClauseColumnThreasholdValue> All() {
			return GetRepo().GetAll();
		}

		public static PagedList<MatrixClauseColumnThreasholdValue> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
			return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
		}

		public static PagedList<MatrixClauseColumnThreasholdValue> GetPaged(string sortBy, int pageIndex, int pageSize) {
			return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
		}

		public static PagedList<MatrixClauseColumnThreasholdValue> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName) {
		    return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
		}

        public static PagedList<MatrixClauseColumnThreasholdValue> GetPaged(int pageIndex, int pageSize) {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
		
		#endregion
        
        #region Keys
        
        public String KeyName()
        {
		    return "Id";
		}
		
		public Object KeyValue()
		{
		    return this.Id;
		}
		
		public void SetKeyValue(Object value) {
			// A null or DBNull key leaves Id unchanged.
			if (value != null && value != DBNull.Value)
			{
				// Converts the key to long before the reflection assignment; for example, a boxed
				// int 42 becomes 42L, which the long Id property accepts. Assigning through the
				// property runs the Id setter, so change notification and dirty tracking still
				// apply.
				var convertedValue = value.ChangeTypeTo<long>();
				
                var props = GetType().GetProperties();
                var keyProp = props.FirstOrDefault(x => x.Name == KeyName());
				keyProp.SetValue(this, convertedValue, null);
			}
        }
        #endregion
		
		#region ToString
        public override string ToString()
        {
			// For a threshold of 2.5 this returns "2.5", formatted by the current culture. Without
			// a value it falls back to the base ToString.
			if(ThreasholdValue != null) 
			{
				return ThreasholdValue.ToString();
			}
			return base.ToString();
        }
		#endregion

		#region Equality
		public static bool operator ==(MatrixClauseColumnThreasholdValue left, MatrixClauseColumnThreasholdValue right)
		{
			// Also covers both operands being null.
			if (ReferenceEquals(left, right))
			{
				return true;
			}
			// Casting to object keeps this null test from calling the overloaded operator
			// recursively.
			if ((object)left == null || (object)right == null)
			{
				return false;
			}
			return left.Equals(right);
		}

		public static bool operator !=(MatrixClauseColumnThreasholdValue left, MatrixClauseColumnThreasholdValue right)
		{
			return !(left == right);
		}

		public override bool Equals(object obj)
		{
			// A saved record compares by key, so two loaded instances with Id 7 are equal. New
			// records and other types use reference equality.
			if (obj is MatrixClauseColumnThreasholdValue && KeyValue() != null && !isNew)
			{
				return KeyValue().Equals(((MatrixClauseColumnThreasholdValue)obj).KeyValue());
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// Matches Equals for saved records: the same key gives the same hash code.
			if (!isNew && KeyValue() != null)
			{
				return KeyValue().GetHashCode();
			}
			return base.GetHashCode();
		}
		#endregion

		#region Descriptor
		public string DescriptorValue()
		{
			if (ThreasholdValue != null)
			{
				return ThreasholdValue.ToString();
			}
			// A missing threshold gives an empty descriptor rather than null.
			return String.Empty;
		}

		public string DescriptorColumn()
		{
			return "ThreasholdValue";
		}

		public static string GetKeyColumn()
		{
			return "Id";
		}

		public static string GetDescriptorColumn()
		{
			return "ThreasholdValue";
		}
		#endregion
		
		#region Foreign Keys
		/// <summary>
		/// Rows whose negative-threshold id equals this record's Id. The query is built on a fresh
		/// repository at each access and runs only when enumerated.
		/// </summary>
		public IQueryable<MatrixClauseColumn> MatricesClauseColumn
		{
			get
			{
				var repo = MatrixClauseColumn.GetRepo();
				return repo.GetAll().Where(items => items.IdNegativeThreasholdValue == idDbColumn);
			}
		}

		/// <summary>
		/// Same query as MatricesClauseColumn, but matching the positive-threshold id.
		/// </summary>
		public IQueryable<MatrixClauseColumn> MatricesClauseColumn1
		{
			get
			{
				var repo = MatrixClauseColumn.GetRepo();
				return repo.GetAll().Where(items => items.IdPositiveThreasholdValue == idDbColumn);
			}
		}

		private ConfigurableParameter configurableParameterDbColumn;
		public ConfigurableParameter ConfigurableParameter
		{
			get
			{
				// The cached entity is reused only while its Id still equals the foreign key, so
				// changing IdConfigurableParameter makes the next read query again.
				if (configurableParameterDbColumn == null || configurableParameterDbColumn.Id != idConfigurableParameterDbColumn)
				{
					configurableParameterDbColumn = DataAccess.Entities.ConfigurableParameter.SingleOrDefault(x => x.Id == idConfigurableParameterDbColumn);
				}
				return configurableParameterDbColumn;
			}
			set
			{
				// Null clears both the key and the cache. Otherwise the key comes from value.Id,
				// and the setter marks it dirty if the record is loaded.
				if (value == null)
				{
					IdConfigurableParameter = null;
					configurableParameterDbColumn = null;
				}
				else
				{
					IdConfigurableParameter = value.Id;
					configurableParameterDbColumn = value;
				}
			}
		}

		private ResultFunctionParameter resultFunctionParameterDbColumn;
		public ResultFunctionParameter ResultFunctionParameter
		{
			get
			{
				// Same caching rule as ConfigurableParameter: the cache is refreshed whenever its
				// Id no longer matches IdResultFunctionParameter.
				if (resultFunctionParameterDbColumn == null || resultFunctionParameterDbColumn.Id != idResultFunctionParameterDbColumn)
				{
					resultFunctionParameterDbColumn = DataAccess.Entities.ResultFunctionParameter.SingleOrDefault(x => x.Id == idResultFunctionParameterDbColumn);
				}
				return resultFunctionParameterDbColumn;
			}
			set
			{
				if (value == null)
				{
					IdResultFunctionParameter = null;
					resultFunctionParameterDbColumn = null;
				}
				else
				{
					IdResultFunctionParameter = value.Id;
					resultFunctionParameterDbColumn = value;
				}
			}
		}
		#endregion

		#region Columns
		private long idDbColumn;
		public long Id
		{
			get { return idDbColumn; }
			set
			{
				if (idDbColumn != value)
				{
					idDbColumn = value;
					// If the schema has no column by this name, the change is still stored and
					// notified but not tracked as dirty.
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
					if (col != null)
					{
						// Changes are tracked only after loading, so filling in a new record marks
						// nothing. The name check keeps duplicates out of the list.
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
						{
							dirtyColumns.Add(col);
						}
					}
					OnPropertyChanged("Id");
				}
			}
		}

		private double? threasholdValueDbColumn;
		public double? ThreasholdValue
		{
			get { return threasholdValueDbColumn; }
			set
			{
				if (threasholdValueDbColumn != value)
				{
					// Follows the same dirty-tracking and notification steps as Id.
					threasholdValueDbColumn = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "ThreasholdValue");
					if (col != null)
					{
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
						{
							dirtyColumns.Add(col);
						}
					}
					OnPropertyChanged("ThreasholdValue");
				}
			}
		}

		private long? idResultFunctionParameterDbColumn;
		public long? IdResultFunctionParameter
		{
			get { return idResultFunctionParameterDbColumn; }
			set
			{
				if (idResultFunctionParameterDbColumn != value)
				{
					// Same tracking as Id; the ResultFunctionParameter getter compares against
					// this field to decide whether to reload.
					idResultFunctionParameterDbColumn = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdResultFunctionParameter");
					if (col != null)
					{
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
						{
							dirtyColumns.Add(col);
						}
					}
					OnPropertyChanged("IdResultFunctionParameter");
				}
			}
		}

		private long? idConfigurableParameterDbColumn;
		public long? IdConfigurableParameter
		{
			get { return idConfigurableParameterDbColumn; }
			set
			{
				if (idConfigurableParameterDbColumn != value)
				{
					// Same tracking as Id; ConfigurableParameter's cache validity depends on this
					// value.
					idConfigurableParameterDbColumn = value;
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdConfigurableParameter");
					if (col != null)
					{
						if (!dirtyColumns.Any(x => x.Name == col.Name) && isLoaded)
						{
							dirtyColumns.Add(col);
						}
					}
					OnPropertyChanged("IdConfigurableParameter");
				}
			}
		}
		#endregion

		#region Commands
		public DbCommand GetUpdateCommand()
		{
			// In test mode this returns a plain command from the provider instead of one built
			// from the record's values.
			if (TestMode)
				return db.DataProvider.CreateCommand();
			else
				return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
		}

		public DbCommand GetInsertCommand()
		{
			if (TestMode)
				return db.DataProvider.CreateCommand();
			else
				return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
		}

		public DbCommand GetDeleteCommand()
		{
			if (TestMode)
				return db.DataProvider.CreateCommand();
			else
				return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
		}
		#endregion

		#region Persistence
		public void Update()
		{
			Update(db.DataProvider);
		}

		public void Update(IDataProvider provider)
		{
			// Skips the database call when nothing changed, for example for a record fetched by
			// SingleOrDefault and left unedited.
			if (this.dirtyColumns.Count > 0)
				repo.Update(this, provider);
		}

		public void Add()
		{
			Add(db.DataProvider);
		}

		public void Add(IDataProvider provider)
		{
			var key = KeyValue();
			// The repository returns the generated key, which SetKeyValue writes back. The record
			// is then marked saved, so the next Save updates it.
			var newKey = repo.Add(this, provider);
			this.SetKeyValue(newKey);
			isNew = false;
			isLoaded = true;
		}

		public void Save()
		{
			Save(db.DataProvider);
		}

		public void Save(IDataProvider provider)
		{
			// isNew alone chooses between insert and update.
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
			// Deletes by this record's key and returns the count reported by the repository.
			int result = repo.Delete(KeyValue(), provider);
			return result;
		}

		public void Delete()
		{
			this.Delete(db.DataProvider);
		}

		public static int Delete(Expression<Func<MatrixClauseColumnThreasholdValue, bool>> expression)
		{
			var repo = GetRepo();
			// Uses the default repository and returns the number of rows the repository reports
			// deleted.
			return repo.DeleteMany(expression);
		}

		public void Load(IDataReader rdr)
		{
			Load(rdr, true);
		}

		public void Load(IDataReader rdr, bool closeReader)
		{
			// Only the first row is read. With no row, the instance keeps its values and isLoaded
			// becomes false.
			if (rdr.Read())
			{
				try
				{
					// When this runs on a fresh instance, isLoaded is still false, so the setters
					// called while filling the record add no dirty columns.
					rdr.Load(this);
					isNew = false;
					isLoaded = true;
				}
				catch
				{
					// The record is left unloaded and the exception is rethrown to the caller.
					isLoaded = false;
					throw;
				}
			}
			else
			{
				isLoaded = false;
			}

			// Load(rdr) passes true, so the reader is disposed after a normal read; when false,
			// the caller keeps ownership of the reader.
			if (closeReader)
				rdr.Dispose();
		}
		#endregion
	}
}
