/*
 * Wraps one row of the MatrixResultColumn table as a SubSonic active record. Static methods query,
 * page, check and delete rows through a repository, while each instance carries the row's five id
 * columns, tracks which ones change, and saves itself. Instances and static calls pick their
 * repository the same way: the shared in-memory TestRepository in test mode, otherwise a
 * SubSonicRepository over MethodicConstructorDB. SingleOrDefault, SingleOrNew, Load and Add set
 * isLoaded when they load or save a row, and only after that do property setters record dirty
 * columns; the expression constructor sets it from the repository's result. Save inserts while
 * isNew is true and otherwise updates the recorded columns, and the navigation properties fetch
 * the related rows by their id fields when first read.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using SubSonic;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using System.ComponentModel;
using SubSonic.Repository;

namespace DataAccess.Entities{
    /// <summary>
    /// This is an ActiveRecord class which wraps the MatrixResultColumn table.
    /// </summary>
    public class MatrixResultColumn : IBasicRecord, IActiveRecord, INotifyPropertyChanged {
        /// <summary>
        /// Raised by OnPropertyChanged from each id setter whenever a value actually changes,
        /// whether or not the record is loaded.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check skips raising when nobody has subscribed, since invoking a null delegate
        /// throws NullReferenceException.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region TestRepo
        /// <summary>
        /// Static, so one in-memory repository is shared by every instance and every static query
        /// in test mode; items placed here through Setup are what All, Find and SingleOrDefault
        /// see.
        /// </summary>
        private static TestRepository<MatrixResultColumn> testRepo;

        /// <summary>
        /// Set by Init from the connection string; besides choosing repo, it makes
        /// GetUpdateCommand, GetInsertCommand and GetDeleteCommand return blank commands.
        /// </summary>
        public bool TestMode = false;

        /// <summary>
        /// Creates the shared test repository only if none exists yet, so repeated calls keep the
        /// items already added.
        /// </summary>
        private static void SetTestRepo() {
            testRepo = testRepo ?? new TestRepository<MatrixResultColumn>(new MethodicConstructorDB());
        }
        /// <summary>
        /// Discards the shared test data and starts a fresh empty repository; instances that
        /// already hold the old one in repo keep using it.
        /// </summary>
        public static void ResetTestRepo() {
            testRepo = null;
            SetTestRepo();
        }
        /// <summary>
        /// Assigns the given list itself as the item store, so later changes to testlist show
        /// through the repository.
        /// </summary>
        public static void Setup(List<MatrixResultColumn> testlist) {
            SetTestRepo();
            testRepo._items = testlist;
        }
        public static void Setup(MatrixResultColumn item) {
            SetTestRepo();
            testRepo._items.Add(item);
        }
        /// <summary>
        /// Adds testItems blank records built with the default constructor, e.g. Setup(3) adds
        /// three rows whose ids are all 0; zero or a negative count adds none.
        /// </summary>
        public static void Setup(int testItems) {
            SetTestRepo();
            for (int i = 0; i < testItems; i++) {
                var item = new MatrixResultColumn();
                testRepo._items.Add(item);
            }
        }
        #endregion
        /// <summary>
        /// Chosen once in Init and used by Load, Update, Add and Delete on this instance.
        /// </summary>
        private IRepository<MatrixResultColumn> repo;

        /// <summary>
        /// Table schema from the repository; the setters search its Columns by name to find the
        /// column to mark dirty.
        /// </summary>
        private ITable tbl;
        
        //Default to new
        private bool isNew = true;

        /// <summary>
        /// Becomes true only once a row is read from storage or the record is added; until then
        /// setters do not record dirty columns.
        /// </summary>
        private bool isLoaded = false;

        public bool IsNew() {
            return this.isNew;
        }
        
        public bool IsNewProperty {
            get {
                return this.isNew;
            }
        }
        
        /// <summary>
        /// Flips the Save path: true makes Save insert, false makes it update.
        /// </summary>
        public void SetIsNew(bool state) {
            this.isNew = state;
        }

        public bool IsLoaded() {
            return this.isLoaded;
        }
        
        public void SetIsLoaded(bool state) {
            this.isLoaded = state;
        }

        //tracks our dirty columns - when we call Update, we only update those that
        //have changed
        private List<IColumn> dirtyColumns;
        
        /// <summary>
        /// Counts only changes made after loading, so a fresh unsaved record reports false even
        /// after its properties were set.
        /// </summary>
        public bool IsDirty() {
            return this.dirtyColumns.Count > 0;
        }

        /// <summary>
        /// Gets the dirty columns.
        /// </summary>
        /// <returns></returns>
        public List<IColumn> GetDirtyColumns(){
            // Returns the live list, not a copy, so a caller clearing it also stops the next
            // Update from sending anything.
            return dirtyColumns;
        }

        /// <summary>
        /// Connection used for this instance's repository and for the commands built in the System
        /// Querys region.
        /// </summary>
        readonly MethodicConstructorDB db;
        
        /// <summary>
        /// A connection string equal to "test", compared ignoring case, puts the instance in test
        /// mode.
        /// </summary>
        public MatrixResultColumn(string connectionString, string providerName) {
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }
        /// <summary>
        /// Must run from each constructor before the record is used: it decides TestMode, creates
        /// dirtyColumns and picks repo, and tbl depends on repo, so setters and Columns would hit
        /// null without it.
        /// </summary>
        private void Init() {
            this.TestMode = db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            if (this.TestMode) {
                SetTestRepo();
                repo = testRepo;
            } else {
                repo = new SubSonicRepository<MatrixResultColumn>(db);
            }
            tbl = repo.GetTable();
            this.isNew = true;
        }
        
        /// <summary>
        /// Uses MethodicConstructorDB's default connection; whether this is test mode then depends
        /// on that connection string.
        /// </summary>
        public MatrixResultColumn() {
            db = new MethodicConstructorDB();
            Init();
        }
        
        public IList<IColumn> Columns {
            get {
                return tbl.Columns;
            }
        }
        /// <summary>
        /// Runs the default constructor first so repo and tbl exist, then fills this instance from
        /// the row matching expression; isLoaded reports whether one was found.
        /// </summary>
        public MatrixResultColumn(Expression<Func<MatrixResultColumn, bool>> expression) : this() {
            this.isLoaded = repo.Load(this, expression);

            if (isLoaded) {
            }
        }
        
        /// <summary>
        /// Static counterpart of Init's repository choice: a null or empty connection string falls
        /// back to the default database, and test mode is read from db.TestMode rather than by
        /// comparing the string.
        /// </summary>
        internal static IRepository<MatrixResultColumn> GetRepo(string connectionString, string providerName) {
            MethodicConstructorDB db;
            if (string.IsNullOrEmpty(connectionString)) {
                db = new MethodicConstructorDB();
            }
            else {
                db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<MatrixResultColumn> repo;
            if (db.TestMode) {
                SetTestRepo();
                repo = testRepo;
            }
            else {
                repo = new SubSonicRepository<MatrixResultColumn>(db);
            }
            return repo;
        }
        
        /// <summary>
        /// Empty strings select the default connection.
        /// </summary>
        internal static IRepository<MatrixResultColumn> GetRepo() {
            return MatrixResultColumn.GetRepo("","");
        }

        /// <summary>
        /// Takes the first match, ignoring any others; a found item is marked loaded and not new so
        /// setters track changes and Save updates instead of inserting.
        /// </summary>
        private static MatrixResultColumn SingleOrDefault(IRepository<MatrixResultColumn> repo, Expression<Func<MatrixResultColumn, bool>> expression) {
            var item = repo.Find(expression).FirstOrDefault();
            if (item != null) {
                item.SetIsLoaded(true);
                item.SetIsNew(false);
                return item;
            }
            return null;
        }
        
        public static MatrixResultColumn SingleOrDefault(Expression<Func<MatrixResultColumn, bool>> expression) {
            var repo = GetRepo();
            return MatrixResultColumn.SingleOrDefault(repo, expression);
        }
        
        public static MatrixResultColumn SingleOrDefault(Expression<Func<MatrixResultColumn, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString, providerName);
            return MatrixResultColumn.SingleOrDefault(repo, expression);
        }

        /// <summary>
        /// Same lookup as SingleOrDefault, but on no match returns a blank record from the default
        /// constructor, new and not loaded, so Save inserts it.
        /// </summary>
        private static MatrixResultColumn SingleOrNew(IRepository<MatrixResultColumn> repo, Expression<Func<MatrixResultColumn, bool>> expression) {
            var item = repo.Find(expression).FirstOrDefault();
            if (item != null) {
                item.SetIsLoaded(true);
                item.SetIsNew(false);
                return item;
            }
            item = new MatrixResultColumn();
            return item;

        }

        public static MatrixResultColumn SingleOrNew(Expression<Func<MatrixResultColumn, bool>> expression) {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }

        public static MatrixResultColumn SingleOrNew(Expression<Func<MatrixResultColumn, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }

        /// <summary>
        /// Applies Any to the IQueryable returned by All for the given connection.
        /// </summary>
        public static bool Exists(Expression<Func<MatrixResultColumn, bool>> expression, string connectionString, string providerName) {
            return MatrixResultColumn.All(connectionString, providerName).Any(expression);
        }
        public static bool Exists(Expression<Func<MatrixResultColumn, bool>> expression) {
            return MatrixResultColumn.All().Any(expression);
        }

        //Overload for just a straight-up Lamba
        public static IList<MatrixResultColumn> Find(Expression<Func<MatrixResultColumn, bool>> expression) {
            var repo = GetRepo();
            // ToList runs the query at once, so the returned list does not follow later changes in
            // storage.
            return repo.Find(expression).ToList();
        }
        
        public static IList<MatrixResultColumn> Find(Expression<Func<MatrixResultColumn, bool>> expression, string connectionString, string providerName) {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }
        
        /// <summary>
        /// Returns a deferred IQueryable; nothing is read until it is enumerated.
        /// </summary>
        public static IQueryable<MatrixResultColumn> All(string connectionString, string providerName) {
            return GetRepo(connectionString, providerName).GetAll();
        }
        public static IQueryable<MatrixResultColumn> All() {
            return GetRepo().GetAll();
        }

        /// <summary>
        /// Sorting and paging are done by the repository; sortBy names the column to order by.
        /// </summary>
        public static PagedList<MatrixResultColumn> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }
        public static PagedList<MatrixResultColumn> GetPaged(string sortBy, int pageIndex, int pageSize) {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }
    
        public static PagedList<MatrixResultColumn> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName) {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }
        public static PagedList<MatrixResultColumn> GetPaged(int pageIndex, int pageSize) {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }
        
        /// <summary>
        /// SetKeyValue also uses this name to find the property by reflection, so it must match the
        /// Id property's name.
        /// </summary>
        public string KeyName()
        {
            return "Id";
        }
        
        public object KeyValue()
        {
            // Boxes the long, so the result is never null.
            return this.Id;
        }
        
        /// <summary>
        /// Null and DBNull leave Id unchanged; any other value, such as a key returned by an
        /// insert, is converted with ChangeTypeTo&lt;long&gt; and written through the Id property
        /// so its setter runs.
        /// </summary>
        public void SetKeyValue(object value) {
            if (value != null && value != DBNull.Value) {
                var settable = value.ChangeTypeTo<long>();
                this.GetType().GetProperty(this.KeyName()).SetValue(this,settable,null);
            }
        }
    
        public override string ToString()
        {
            // Shows IdMatrix, the same text DescriptorValue returns, not the row's own Id.
            return this.IdMatrix.ToString();
        }

        /// <summary>
        /// Returns true if both items are equal; otherwise, false.
        /// </summary>
        /// <param name="a">System.Object to check.</param>
        /// <param name="b">System.Object to check.</param>
        /// <returns>Returns true if both items are equal; otherwise, false.</returns>
        public static bool operator==(MatrixResultColumn a, MatrixResultColumn b) {
            // Covers the same instance and the both-null case, e.g. null == null is true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // Casting to object keeps these null tests from calling this operator again.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return a.Equals(b);
        }
        
        /// <summary>
        /// Returns true if both items are unequal; otherwise, false.
        /// </summary>
        /// <param name="a">System.Object to check.</param>
        /// <param name="b">System.Object to check.</param>
        /// <returns>Returns true if both items are unequal; otherwise, false.</returns>
        public static bool operator!=(MatrixResultColumn a, MatrixResultColumn b) {
            return !(a == b);
        }
        
        /// <summary>
        /// Returns true if ==(object a, object b) returns true.
        /// </summary>
        /// <param name="obj">System.Object to check.</param>
        /// <returns>Returns true if ==(object a, object b) returns true.</returns>
        public override bool Equals(object obj)
        {
            // Key equality applies only when this instance is not new; the other object's isNew is
            // not checked. E.g. two loaded records with Id 7 are equal though distinct objects,
            // while a new record equals only itself.
            if(obj is MatrixResultColumn && this.KeyValue() != null && !this.isNew)
            {
                return(this.KeyValue().Equals(((MatrixResultColumn)obj).KeyValue()));
            }
            else
            {
                return base.Equals(obj);
            }
        }
        
        public override int GetHashCode()
        {
            // Mirrors Equals, so equal loaded records hash alike, e.g. a loaded record with Id 7
            // hashes as 7L.GetHashCode().
            if (!this.isNew && this.KeyValue() != null)
            {
                return this.KeyValue().GetHashCode();
            }
            else
            {
                return base.GetHashCode();
            }
        }
        
        /// <summary>
        /// Pairs with DescriptorColumn: the descriptor is IdMatrix as text.
        /// </summary>
        public string DescriptorValue() {
            return this.IdMatrix.ToString();
        }
        public string DescriptorColumn() {
            return "IdMatrix";
        }
        
        public static string GetKeyColumn() {
            return "Id";
        }
        public static string GetDescriptorColumn() {
            return "IdMatrix";
        }

                        
        #region Typed Columns
        
        /// <summary>
        /// Cache for Matrix, reused only while its Id equals IdMatrix.
        /// </summary>
        private ResultInterpretationMatrix matrixDbColumn;
        
        //the column name for the Matrix field
        public ResultInterpretationMatrix Matrix{
            get{
                // Queries again when nothing is cached or IdMatrix has changed since the last
                // fetch, using the one-argument SingleOrDefault of ResultInterpretationMatrix.
                if (this.matrixDbColumn == null || this.matrixDbColumn.Id != idMatrixDbColumn) {
                    matrixDbColumn = ResultInterpretationMatrix.SingleOrDefault(x => x.Id == idMatrixDbColumn);
                }
                return matrixDbColumn;
            }
            set{
                // IdMatrix is not nullable, so clearing stores -1 instead of null, and the getter
                // then looks up Id -1.
                if (value == null) {
                    this.IdMatrix = -1;
                    this.matrixDbColumn = null;
                }
                else {
                    this.IdMatrix = value.Id;
                    this.matrixDbColumn = value;
                    
                }
            }
        }
                        
        private MatrixAutoFillFunction matrixAutoFillDbColumn;
        
        //the column name for the MatrixAutoFill field
        public MatrixAutoFillFunction MatrixAutoFill{
            get{
                // The id is nullable here, so with no id set the lookup compares x.Id with null.
                if (this.matrixAutoFillDbColumn == null || this.matrixAutoFillDbColumn.Id != idMatrixAutoFillDbColumn) {
                    matrixAutoFillDbColumn = MatrixAutoFillFunction.SingleOrDefault(x => x.Id == idMatrixAutoFillDbColumn);
                }
                return matrixAutoFillDbColumn;
            }
            set{
                if (value == null) {
                    // Clearing sets the nullable IdMatrixAutoFill to null rather than -1.
                    this.IdMatrixAutoFill = default(long?);
                    this.matrixAutoFillDbColumn = null;
                }
                else {
                    this.IdMatrixAutoFill = value.Id;
                    this.matrixAutoFillDbColumn = value;
                    
                }
            }
        }
                        
        private Reagent reagentDbColumn;
        
        //the column name for the Reagent field
        public Reagent Reagent{
            get{
                // Same caching rule as Matrix, keyed on IdReagent.
                if (this.reagentDbColumn == null || this.reagentDbColumn.Id != idReagentDbColumn) {
                    reagentDbColumn = DataAccess.Entities.Reagent.SingleOrDefault(x => x.Id == idReagentDbColumn);
                }
                return reagentDbColumn;
            }
            set{
                if (value == null) {
                    this.IdReagent = default(long?);
                    this.reagentDbColumn = null;
                }
                else {
                    this.IdReagent = value.Id;
                    this.reagentDbColumn = value;
                    
                }
            }
        }
                        
        private Test testDbColumn;
        
        //the column name for the Test field
        public Test Test{
            get{
                if (this.testDbColumn == null || this.testDbColumn.Id != idTestDbColumn) {
                    testDbColumn = DataAccess.Entities.Test.SingleOrDefault(x => x.Id == idTestDbColumn);
                }
                return testDbColumn;
            }
            set{
                if (value == null) {
                    // IdTest is not nullable, so clearing stores -1 as Matrix does.
                    this.IdTest = -1;
                    this.testDbColumn = null;
                }
                else {
                    this.IdTest = value.Id;
                    this.testDbColumn = value;
                    
                }
            }
        }

        /// <summary>
        /// Not cached: each get builds a new query for MatrixResultValue rows whose
        /// IdMatrixResultColumn equals this record's Id, read only when enumerated.
        /// </summary>
        public IQueryable<MatrixResultValue> MatricesResultValue {
            get {
                var repo = MatrixResultValue.GetRepo();
                return repo.GetAll().Where(items => items.IdMatrixResultColumn == idDbColumn);
            }

        }

        private long idDbColumn;
        public long Id {
            get {
                return this.idDbColumn;
            }
            set {
                // Setting the same value does nothing and raises no event; a real change marks the
                // column dirty only on a loaded record.
                if (this.idDbColumn != value) {
                    this.idDbColumn = value;
                    
                    //Get list of dirty columns
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
                    // The Any check keeps each column in the list at most once, and the isLoaded
                    // check leaves changes made before loading or Add untracked; SingleOrDefault
                    // throws if the schema holds two columns of that name.
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded) {
                        dirtyColumns.Add(col);
                    }
                    OnPropertyChanged("Id");
                }
        }
        }
        
        private long idMatrixDbColumn;
        public long IdMatrix {
            get {
                return this.idMatrixDbColumn;
            }
            set {
                // Same change test and dirty tracking as Id, for the IdMatrix column.
                if (this.idMatrixDbColumn != value) {
                    this.idMatrixDbColumn = value;
                    
                    //Get list of dirty columns
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdMatrix");
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded) {
                        dirtyColumns.Add(col);
                    }
                    OnPropertyChanged("IdMatrix");
                }
        }
        }
        
        private long? idReagentDbColumn=null;
        public long? IdReagent {
            get {
                return this.idReagentDbColumn;
            }
            set {
                // For nullable ids the != is lifted, so null to 5 and 5 to null both count as
                // changes, while null to null does not.
                if (this.idReagentDbColumn != value) {
                    this.idReagentDbColumn = value;
                    
                    //Get list of dirty columns
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdReagent");
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded) {
                        dirtyColumns.Add(col);
                    }
                    OnPropertyChanged("IdReagent");
                }
        }
        }
        
        private long idTestDbColumn;
        public long IdTest {
            get {
                return this.idTestDbColumn;
            }
            set {
                // Same rules as IdMatrix, for the IdTest column.
                if (this.idTestDbColumn != value) {
                    this.idTestDbColumn = value;
                    
                    //Get list of dirty columns
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdTest");
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded) {
                        dirtyColumns.Add(col);
                    }
                    OnPropertyChanged("IdTest");
                }
        }
        }
        
        private long? idMatrixAutoFillDbColumn=null;
        public long? IdMatrixAutoFill {
            get {
                return this.idMatrixAutoFillDbColumn;
            }
            set {
                // Same nullable rules as IdReagent, for the IdMatrixAutoFill column.
                if (this.idMatrixAutoFillDbColumn != value) {
                    this.idMatrixAutoFillDbColumn = value;
                    
                    //Get list of dirty columns
                    var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdMatrixAutoFill");
                    if (col != null && !dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded) {
                        dirtyColumns.Add(col);
                    }
                    OnPropertyChanged("IdMatrixAutoFill");
                }
        }
        }
        #endregion
        #region System Querys
        /// <summary>
        /// In test mode returns a blank command from the data provider; otherwise builds SubSonic's
        /// update query for this record and converts it to a DbCommand.
        /// </summary>
        public DbCommand GetUpdateCommand() {
            if (this.TestMode) return db.DataProvider.CreateCommand();
            return this.ToUpdateQuery(db.Provider).GetCommand().ToDbCommand();
        }
        
        /// <summary>
        /// Same test-mode rule as GetUpdateCommand, building the insert query.
        /// </summary>
        public DbCommand GetInsertCommand() {
            if (this.TestMode) return db.DataProvider.CreateCommand();
            return this.ToInsertQuery(db.Provider).GetCommand().ToDbCommand();
        }
        
        /// <summary>
        /// Same test-mode rule as GetUpdateCommand, building the delete query.
        /// </summary>
        public DbCommand GetDeleteCommand() {
            if (this.TestMode) return db.DataProvider.CreateCommand();
            return this.ToDeleteQuery(db.Provider).GetCommand().ToDbCommand();
        }
        
        #endregion
        #region Save/Add/Update/Delete
        public void Update() {
            Update(db.DataProvider);
        }
        
        public void Update(IDataProvider provider) {
            // Does nothing unless a setter recorded a change after loading, so an unchanged or
            // never-loaded record sends no update.
            if (this.dirtyColumns.Count > 0) repo.Update(this, provider);
        }
        
        public void Add() {
            Add(db.DataProvider);
        }
        
        public void Add(IDataProvider provider) {
            // The key returned by the repository is written back through SetKeyValue, then the
            // record is marked saved and loaded so later setters are tracked and the next Save
            // becomes an Update.
            SetKeyValue(repo.Add(this,provider));
            this.isNew = false;
            this.isLoaded = true;
        }

        public void Save() {
            Save(db.DataProvider);
        }

        public void Save(IDataProvider provider) {
            // Chooses by isNew alone: a record from SingleOrDefault or Add updates, a fresh or
            // SingleOrNew blank inserts.
            if (this.isNew) {
                Add(provider);
            } else {
                Update(provider);
            }
        }

        public int Delete(IDataProvider provider) {
            // Deletes by this record's key through repo and returns the repository's result.
            var result = repo.Delete(this.KeyValue());
            return result;
        }
        public void Delete() {
            this.Delete(db.DataProvider);
        }

        /// <summary>
        /// Deletes each row matching expression through the default connection's repository,
        /// returning the repository's result.
        /// </summary>
        public static int Delete(Expression<Func<MatrixResultColumn, bool>> expression) {
            var repo = GetRepo();
            return repo.DeleteMany(expression);
        }
        #endregion

        public void Load(IDataReader rdr) {
            // Passes true, so the reader is disposed afterwards.
            Load(rdr, true);
        }

        public void Load(IDataReader rdr, bool closeReader) {
            // Reads at most one row; with no row the record is marked unloaded and isNew is left
            // as it was.
            if (rdr.Read()) {
                try {
                    rdr.Load(this);
                    this.isNew = false;
                    this.isLoaded = true;
                } catch {
                    this.isLoaded = false;
                    throw;
                }
            }else {
                this.isLoaded = false;
            }
            
            if(closeReader) rdr.Dispose();
        }
    }
}
