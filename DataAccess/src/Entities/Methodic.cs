/*
 * Represents one row of the Methodic table as a SubSonic active-record entity. Instances keep
 * column values in private fields, track which columns changed, and insert, update, load or delete
 * themselves through a repository, while static helpers query the same table. Every constructor
 * runs Init, which picks the repository and reads the table schema that the property setters
 * depend on. A single static TestRepository is used when the connection string is "test", and a
 * SubSonicRepository otherwise. Setters record a column as dirty only after the instance has been
 * loaded or added, and Update writes only when something is dirty. Foreign-key properties cache
 * the related entity, and the reverse accessors build child-table queries filtered by this Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using SubSonic.Extensions;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Linq.Structure;
using SubSonic.Query;
using SubSonic.Repository;

namespace DataAccess.Entities
{
    // Методика
    public class Methodic: IBasicRecord, IActiveRecord, IResourcedEntity, System.ComponentModel.INotifyPropertyChanged
    {
        #region События изменения свойства объекта
        /// <summary>
        /// Raised by every column setter, and only when the new value differs from the stored one;
        /// the foreign-key setters raise it indirectly through the Id properties they assign.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual so a subclass can intercept notifications; with no subscribers the null check
        /// makes it a no-op.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Variable Declarations

        /// <summary>
        /// One repository shared by all instances and static helpers in test mode; it is created
        /// lazily by SetTestRepo and filled by the Setup overloads.
        /// </summary>
        static TestRepository<Methodic> testRepo;
        /// <summary>
        /// Set by Init from the connection string; in test mode the Get*Command methods return
        /// blank commands instead of generated SQL.
        /// </summary>
        public bool TestMode;
        /// <summary>
        /// Repository this instance adds, updates, deletes and loads through; chosen once in Init
        /// and not changed afterwards.
        /// </summary>
        IRepository<Methodic> repo;
        /// <summary>
        /// Schema of the table, read in Init; each setter looks up its column here to record it as
        /// dirty.
        /// </summary>
        ITable tbl;
        /// <summary>
        /// True until the instance is added or loaded. Save uses it to choose between insert and
        /// update, and Equals and GetHashCode fall back to reference identity while it is set.
        /// </summary>
        bool isNew;
        /// <summary>
        /// Gates dirty tracking: setters add columns to dirtyColumns only while this is true, so
        /// values assigned before the first load or insert are not tracked.
        /// </summary>
        bool isLoaded;
        /// <summary>
        /// Columns changed since the last load or update, each recorded once by name; only Update
        /// clears it, after repo.Update returns.
        /// </summary>
        List<IColumn> dirtyColumns;

        /// <summary>
        /// Connection context built by the constructors; its DataProvider supplies the connection
        /// string checked for test mode and the default provider for Save, Update, Add and Delete.
        /// </summary>
        readonly MethodicConstructorDB db;

        /// <summary>
        /// Cache for the FilterFunction navigation property; reused only while its Id still matches
        /// idFilterFunctionDbColumn.
        /// </summary>
        FilterFunction filterFunctionDbColumn;
        MethodicCmptGroup methodicCmptGroupDbColumn;
        MethodicGroup methodicGroupDbColumn;
        Resource resourceDbColumn;
        /// <summary>
        /// Backing fields for the mapped columns; the public properties below are the only writers
        /// shown here and keep dirty tracking and notifications in step.
        /// </summary>
        long idDbColumn;
        string name1DbColumn;
        string codeDbColumn;
        string shortName1DbColumn;
        int statusDbColumn;
        long idMethodicGroupDbColumn;
        long idMethodicCmptGroupDbColumn;
        long versionDbColumn;
        int isAllowReuseCalibrationDbColumn;
        DateTime lastStatusChangeDateDbColumn;
        long? idResourceDbColumn;
        long? idFilterFunctionDbColumn;
        int isUseIntermideateProcessingDbColumn;
        string name2DbColumn;
        string shortName2DbColumn;
        #endregion

        #region TestRepository Utility Methods
        /// <summary>
        /// Builds the shared repository only if none exists yet, so repeated calls and every
        /// test-mode constructor reuse the same item list.
        /// </summary>
        static void SetTestRepo()
        {
            testRepo = testRepo ?? new TestRepository<Methodic>(new MethodicConstructorDB());
        }

        /// <summary>
        /// Drops the shared repository and builds a new one, discarding the items that earlier
        /// Setup calls added.
        /// </summary>
        public static void ResetTestRepo()
        {
            testRepo = null;
            SetTestRepo();
        }

        /// <summary>
        /// Installs the caller's list object itself as the item list, so later changes to that list
        /// are seen by test-mode queries.
        /// </summary>
        public static void Setup(List<Methodic> testlist)
        {
            SetTestRepo();
            testRepo._items = testlist;
        }

        /// <summary>
        /// Appends one entity to the existing item list, keeping earlier ones.
        /// </summary>
        public static void Setup(Methodic item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }

        /// <summary>
        /// Appends testItems blank entities built with the parameterless constructor; zero or a
        /// negative count adds nothing.
        /// </summary>
        public static void Setup(int testItems)
        {

            SetTestRepo();
            for (int i = 0; i < testItems; i++)
            {
                var item = new Methodic();
                testRepo._items.Add(item);
            }
        }

        #endregion
        #region Common utilities

        /// <summary>
        /// Same value as IsNewProperty; the method and the property read the same field.
        /// </summary>
        public bool IsNew()
        {
            return isNew;
        }
        // Если объект является вновь создаваемым (еще не сохранялся в БД)
        public bool IsNewProperty
        {
            get { return isNew; }
        }

        /// <summary>
        /// Changes only the flag: it neither clears dirtyColumns nor touches the database. Setting
        /// false on an unsaved entity makes Save call Update instead of Add, and that Update writes
        /// nothing when no column is dirty.
        /// </summary>
        public void SetIsNew(bool state)
        {
            isNew = state;
        }
        // Если ранее была произведена выборка из БД
        public bool IsLoaded()
        {
            return isLoaded;
        }

        /// <summary>
        /// Setting true makes later setter changes count as dirty; SingleOrDefault and SingleOrNew
        /// call this on found rows before returning them.
        /// </summary>
        public void SetIsLoaded(bool state)
        {
            isLoaded = state;
        }

        /// <summary>
        /// An entity that was never loaded or added is never dirty, because the setters record
        /// nothing until isLoaded is true.
        /// </summary>
        public bool IsDirty()
        {
            return GetDirtyColumns().Count > 0;
        }

        /// <summary>
        /// Returns the live list itself, so a caller that modifies it changes what Update sees.
        /// </summary>
        public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Uses the given connection for this instance; Init then decides test mode from that
        /// context's connection string.
        /// </summary>
        public Methodic(string connectionString, string providerName)
        {
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }

        /// <summary>
        /// Must run before any property is set: the setters read tbl and dirtyColumns, which are
        /// null until this has run.
        /// </summary>
        void Init()
        {

            // Exact, case-insensitive match, so "Test" or "TEST" selects test mode but a longer
            // string that merely contains it does not.
            TestMode = this.db.DataProvider.ConnectionString.Equals("test",
                StringComparison.InvariantCultureIgnoreCase);
            dirtyColumns = new List<IColumn>();
            if (TestMode)
            {

                SetTestRepo();
                repo = testRepo;
            }
            else
            {

                repo = new SubSonicRepository<Methodic>(db);
            }
            // The schema comes from whichever repository was chosen, so in test mode it is read
            // from the test repository.
            tbl = repo.GetTable();
            // A fresh instance counts as unsaved until Add, a load or SetIsNew says otherwise.
            isNew = true;
        }

        /// <summary>
        /// Uses the context's default connection.
        /// </summary>
        public Methodic()
        {
            db = new MethodicConstructorDB();
            Init();
        }

        public IList<IColumn> Columns { get { return tbl.Columns; } }

        /// <summary>
        /// Runs the parameterless constructor first, so the lookup goes through the default
        /// connection's repository.
        /// </summary>
        public Methodic(Expression<Func<Methodic, bool>> expression)
            : this()
        {
            // isLoaded reflects whether a row matched, and isNew is cleared when one was found. Save
            // on this instance therefore updates a found row and inserts otherwise.
            isLoaded = repo.Load(this, expression);
            isNew = !isLoaded;
        }

        #endregion
        #region GetRepo overloads

        /// <summary>
        /// A null or empty connection string selects the default context and ignores providerName.
        /// In test mode every call returns the same shared repository; otherwise each call builds a
        /// new SubSonicRepository.
        /// </summary>
        internal static IRepository<Methodic> GetRepo(string connectionString, string providerName)
        {
            MethodicConstructorDB _db;
            if (string.IsNullOrEmpty(connectionString))
            {
                _db = new MethodicConstructorDB();
            }
            else
            {
                _db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<Methodic> _repo;
            if (_db.TestMode)
            {
                SetTestRepo();
                _repo = testRepo;
            }
            else
            {
                _repo = new SubSonicRepository<Methodic>(_db);
            }
            return _repo;
        }

        /// <summary>
        /// Empty strings route to the default context.
        /// </summary>
        internal static IRepository<Methodic> GetRepo()
        {

            return GetRepo("", "");
        }
        #endregion

        #region Load Helpers

        // Helper method to retrieve a single one based on the supplied expression
        static Methodic SingleOrDefault(IRepository<Methodic> repo, Expression<Func<Methodic, bool>> expression)
        {
            // Takes the first match when several rows qualify and returns null when none do. A
            // found item is marked loaded and not new, so its later edits are tracked and Save
            // updates it.
            Methodic item = repo.Find(expression).FirstOrDefault();
            if (item != null)
            {
                item.SetIsLoaded(true);
                item.SetIsNew(false);
                return item;
            }
            return null;
        }

        /// <summary>
        /// Queries through the default-connection repository.
        /// </summary>
        public static Methodic SingleOrDefault(Expression<Func<Methodic, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }

        /// <summary>
        /// An empty connectionString falls back to the default context, as in GetRepo.
        /// </summary>
        public static Methodic SingleOrDefault(Expression<Func<Methodic, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }

        // Helper method to fetch with an Expression
        static Methodic SingleOrNew(IRepository<Methodic> repo, Expression<Func<Methodic, bool>> expression)
        {
            // Same lookup as SingleOrDefault, but a miss yields an unsaved entity instead of null.
            Methodic item = repo.Find(expression).FirstOrDefault();
            if (item != null)
            {
                item.SetIsLoaded(true);
                item.SetIsNew(false);
                return item;
            }
            // The replacement comes from the parameterless constructor, so it uses the default
            // connection even when the caller's overload passed another one. It is new, so Save
            // inserts it, and none of the expression's values are copied onto it.
            item = new Methodic();
            return item;

        }

        public static Methodic SingleOrNew(Expression<Func<Methodic, bool>> expression)
        {
            var repo = GetRepo();
            return SingleOrNew(repo, expression);
        }

        public static Methodic SingleOrNew(Expression<Func<Methodic, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }
        // Return true if a record exists based on the supplied expression
        public static bool Exists(Expression<Func<Methodic, bool>> expression, string connectionString, string providerName)
        {
            // Applies the predicate to All() with Any, giving true when at least one row matches.
            return All(connectionString, providerName).Any<Methodic>(expression);
        }

        public static bool Exists(Expression<Func<Methodic, bool>> expression)
        {
            return All().Any<Methodic>(expression);
        }
        #endregion

        #region Find helpers

        // Returns an Enumerable array of all results from the supplied expression
        public static IList<Methodic> Find(Expression<Func<Methodic, bool>> expression)
        {
            var repo = GetRepo();
            // ToList runs the query at once, so callers get a fixed list rather than a deferred
            // query.
            return repo.Find(expression).ToList();
        }

        public static IList<Methodic> Find(Expression<Func<Methodic, bool>> expression, string connectionString, string providerName)
        {
            var repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }
        #endregion

        # region Property Definitions
        // Return the list of all records
        public static IQueryable<Methodic> All(string connectionString, string providerName)
        {
            // Returns an unexecuted query, so callers can add filters or ordering before it runs.
            return GetRepo(connectionString, providerName).GetAll();
        }

        public static IQueryable<Methodic> All()
        {
            return GetRepo().GetAll();
        }

        // Return a paged list of records
        public static PagedList<Methodic> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            // Sorting and paging are left entirely to the repository's GetPaged.
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
        }

        public static PagedList<Methodic> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
        }

        public static PagedList<Methodic> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
        }

        public static PagedList<Methodic> GetPaged(int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(pageIndex, pageSize);
        }

        #endregion


        #region Keys

        /// <summary>
        /// Name that SetKeyValue looks up by reflection, so it has to match the Id property.
        /// </summary>
        public string KeyName()
        {
            return "Id";
        }

        /// <summary>
        /// Boxes Id as a long; an entity whose Id was never assigned reports 0.
        /// </summary>
        public object KeyValue()
        {
            return this.Id;
        }

        /// <summary>
        /// Ignores null and DBNull, leaving Id as it was. Any other value is converted to long and
        /// assigned through the Id property, so that setter's notification and dirty tracking run
        /// too. Example: repo.Add returning 42 as an int sets Id to 42L.
        /// </summary>
        public void SetKeyValue(object value)
        {
            if (value != null && value != DBNull.Value)
            {

                var convertedValue = value.ChangeTypeTo<long>();

                GetType().GetProperty(KeyName()).SetValue(this, convertedValue, null);
            }
        }
        #endregion

        #region Misc

        /// <summary>
        /// Shows Name1 when set; otherwise falls back to object's default, the full type name.
        /// </summary>
        public override string ToString()
        {
            if (this.Name1 != null)
            {
                return this.Name1.ToString();
            }
            return base.ToString();
        }
        #endregion

        #region Equality And HashCode

        /// <summary>
        /// ReferenceEquals covers both the same-instance and the both-null cases; once neither side
        /// is null, the comparison is left to Equals.
        /// </summary>
        public static bool operator ==(Methodic a, Methodic b)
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
            return a.Equals(b);
        }
        public static bool operator !=(Methodic a, Methodic b) { return !(a == b); }
        /// <summary>
        /// A saved entity equals any Methodic with the same key, while an unsaved one equals only
        /// itself. Example: two instances loaded separately for Id 7 are equal, but two new
        /// instances with Id 0 are not, because isNew routes them to reference equality. Only this
        /// instance's isNew is checked, not obj's.
        /// </summary>
        public override bool Equals(object obj)
        {
            var result = false;

            if ((obj is Methodic) && !(this.KeyValue() == null) && !this.isNew)
            {
                result = this.KeyValue().Equals((obj as Methodic).KeyValue());
            }
            else
            {
                result = base.Equals(obj);
            }
            return result;
        }
        /// <summary>
        /// Mirrors Equals: identity hash while new, key hash once saved. Add clears isNew, so the
        /// hash changes on insert, and an instance placed in a hash set or used as a dictionary key
        /// before Save stays filed under its old hash.
        /// </summary>
        public override int GetHashCode()
        {
            var result = 0;
            if (this.isNew || this.KeyValue() == null)
            {
                result = base.GetHashCode();
            }
            else
            {
                result = this.KeyValue().GetHashCode();
            }
            return result;
        }

        #endregion

        #region IDescribable Members
        // Expose a method to return the "primary" description for an entity
        // (ID values are usually meaningless to end users, so they need a value 
        //  which is more "user friendly")
        public string DescriptorValue()
        {
            // Returns an empty string rather than null when Name1 is unset, unlike ToString, which
            // falls back to the type name.
            if (this.Name1 != null)
            {
                return this.Name1.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Column name paired with DescriptorValue; GetDescriptorColumn returns the same name
        /// statically.
        /// </summary>
        public string DescriptorColumn()
        {
            return "Name1";
        }

        /// <summary>
        /// Static counterpart of KeyName.
        /// </summary>
        public static string GetKeyColumn()
        {
            return "Id";
        }

        public static string GetDescriptorColumn()
        {
            return "Name1";
        }
        #endregion

        #region Reverse One-Many Accessors
        // ideally, these would be IRepository, but not all implementations of IRepository
        // have a good default schema for composing queries ( e.g. RestRepository or SerializedRepository )


        public IQueryable<ChannelSetting> ChannelSettings
        {
            get
            {
                // Each read builds a new query on the default-connection repository, not on this
                // instance's connection. The lambda refers to this instance, so the Id it compares
                // against is the one current when the query runs; an unsaved entity with Id 0
                // matches child rows whose IdMethodic is 0.
                IRepository<ChannelSetting> repo = ChannelSetting.GetRepo();
                return repo.GetAll().Where(items => items.IdMethodic == this.idDbColumn);
            }
        }


        public IQueryable<ConfigurableParameter> ConfigurableParameters
        {
            get
            {
                // Same pattern as ChannelSettings: default repository, rows whose IdMethodic
                // equals this Id.
                IRepository<ConfigurableParameter> repo = ConfigurableParameter.GetRepo();
                return repo.GetAll().Where(items => items.IdMethodic == this.idDbColumn);
            }
        }


        public IQueryable<FilterFunctionParameterValue> FilterFunctionParameterValues
        {
            get
            {
                // Deferred query; nothing is fetched until it is enumerated.
                IRepository<FilterFunctionParameterValue> repo = FilterFunctionParameterValue.GetRepo();
                return repo.GetAll().Where(items => items.IdMethodic == this.idDbColumn);
            }
        }


        public IQueryable<Graph> Graphs
        {
            get
            {
                // Same default-repository filter on IdMethodic.
                IRepository<Graph> repo = Graph.GetRepo();
                return repo.GetAll().Where(items => items.IdMethodic == this.idDbColumn);
            }
        }


        public IQueryable<MethodicBiomaterial> MethodicBiomaterials
        {
            get
            {
                // Same default-repository filter on IdMethodic.
                IRepository<MethodicBiomaterial> repo = MethodicBiomaterial.GetRepo();
                return repo.GetAll().Where(items => items.IdMethodic == this.idDbColumn);
            }
        }


        public IQueryable<ReactionMix> ReactionMixes
        {
            get
            {
                // Same default-repository filter on IdMethodic.
                IRepository<ReactionMix> repo = ReactionMix.GetRepo();
                return repo.GetAll().Where(items => items.IdMethodic == this.idDbColumn);
            }
        }


        public IQueryable<Reagent> Reagents
        {
            get
            {
                // Same default-repository filter on IdMethodic.
                IRepository<Reagent> repo = Reagent.GetRepo();
                return repo.GetAll().Where(items => items.IdMethodic == this.idDbColumn);
            }
        }


        public IQueryable<ReagentSerie> ReagentSeries
        {
            get
            {
                // Same default-repository filter on IdMethodic.
                IRepository<ReagentSerie> repo = ReagentSerie.GetRepo();
                return repo.GetAll().Where(items => items.IdMethodic == this.idDbColumn);
            }
        }


        public IQueryable<ResultCalculationFunction> ResultCalculationFunctions
        {
            get
            {
                // Same default-repository filter on IdMethodic.
                IRepository<ResultCalculationFunction> repo = ResultCalculationFunction.GetRepo();
                return repo.GetAll().Where(items => items.IdMethodic == this.idDbColumn);
            }
        }


        public IQueryable<ResultInterpretationMatrix> ResultInterpretationMatrices
        {
            get
            {
                // Same default-repository filter on IdMethodic.
                IRepository<ResultInterpretationMatrix> repo = ResultInterpretationMatrix.GetRepo();
                return repo.GetAll().Where(items => items.IdMethodic == this.idDbColumn);
            }
        }


        public IQueryable<Test> Tests
        {
            get
            {
                // Same default-repository filter on IdMethodic.
                IRepository<Test> repo = Test.GetRepo();
                return repo.GetAll().Where(items => items.IdMethodic == this.idDbColumn);
            }
        }


        #endregion
        #region Foreign Keys
        // Fetches FilterFunction by foreign key

        public FilterFunction FilterFunction
        {
            get
            {
                // Re-fetches when nothing is cached or when the cached entity's Id differs from
                // IdFilterFunction. With IdFilterFunction null, comparing it to a long gives
                // false, so every read queries again.
                if (!(this.filterFunctionDbColumn != null && this.filterFunctionDbColumn.Id==this.idFilterFunctionDbColumn))
                {
                    // Looks up through the default connection and yields null when no row matches.
                    this.filterFunctionDbColumn = DataAccess.Entities.FilterFunction.SingleOrDefault(x => x.Id == this.idFilterFunctionDbColumn);
                }
                return this.filterFunctionDbColumn;
            }
            set
            {
                // On a loaded entity, clearing the nullable key marks IdFilterFunction dirty and
                // raises its change event if it held a value.
                if (value == null)
                {
                    this.IdFilterFunction = null;
                    this.filterFunctionDbColumn = null;
                }
                else
                {
                    // Setting both the key and the cache makes the getter's Id check pass, so the
                    // next read returns value without a query.
                    this.IdFilterFunction = value.Id;
                    this.filterFunctionDbColumn = value;
                }
            }
        }

        // Fetches MethodicCmptGroup by foreign key

        public MethodicCmptGroup MethodicCmptGroup
        {
            get
            {
                // Re-queries only when the cache is empty or holds a group other than the one
                // IdMethodicCmptGroup points to.
                if (this.methodicCmptGroupDbColumn == null || this.methodicCmptGroupDbColumn.Id != this.idMethodicCmptGroupDbColumn)
                {
                    this.methodicCmptGroupDbColumn = DataAccess.Entities.MethodicCmptGroup.SingleOrDefault(x => x.Id == this.idMethodicCmptGroupDbColumn);
                }
                return this.methodicCmptGroupDbColumn;
            }
            set
            {
                if (value == null)
                {
                    // The key is a long, not a long?, so clearing stores -1. The next read then
                    // looks up Id -1 and returns null unless such a row exists.
                    this.IdMethodicCmptGroup = -1;
                    this.methodicCmptGroupDbColumn = null;
                }
                else
                {
                    this.IdMethodicCmptGroup = value.Id;
                    this.methodicCmptGroupDbColumn = value;
                }
            }
        }

        // Fetches MethodicGroup by foreign key

        public MethodicGroup MethodicGroup
        {
            get
            {
                // Changing IdMethodicGroup directly leaves the cache stale, but this check notices
                // the mismatch and reloads.
                if (this.methodicGroupDbColumn == null || this.methodicGroupDbColumn.Id != this.idMethodicGroupDbColumn)
                {
                    this.methodicGroupDbColumn = DataAccess.Entities.MethodicGroup.SingleOrDefault(x => x.Id == this.idMethodicGroupDbColumn);
                }
                return this.methodicGroupDbColumn;
            }
            set
            {
                if (value == null)
                {
                    // Clears to -1 because IdMethodicGroup is a long, not a long?.
                    this.IdMethodicGroup = -1;
                    this.methodicGroupDbColumn = null;
                }
                else
                {
                    this.IdMethodicGroup = value.Id;
                    this.methodicGroupDbColumn = value;
                }
            }
        }

        // Fetches Resource by foreign key

        public Resource Resource
        {
            get
            {
                // Same cache rule as FilterFunction: a null IdResource never matches, so each read
                // queries again.
                if (!(this.resourceDbColumn != null && this.resourceDbColumn.Id==this.idResourceDbColumn))
                {
                    this.resourceDbColumn = DataAccess.Entities.Resource.SingleOrDefault(x => x.Id == this.idResourceDbColumn);
                }
                return this.resourceDbColumn;
            }
            set
            {
                if (value == null)
                {
                    // Goes through the IdResource setter, so the change is tracked on a loaded
                    // entity.
                    this.IdResource = null;
                    this.resourceDbColumn = null;
                }
                else
                {
                    this.IdResource = value.Id;
                    this.resourceDbColumn = value;
                }
            }
        }
        #endregion 
        #region Columns
        #region Id

        public long Id
        {
            get
            {
                return idDbColumn;
            }
            set
            {
                // A change stores the new value and finds the column by name in the schema. It
                // adds the column to dirtyColumns once, and only while loaded, then raises
                // PropertyChanged. SingleOrDefault throws if the schema lists the name twice.
                // Example: on a loaded row, setting Id from 5 to 6 marks Id dirty, and setting 6
                // again does nothing.
                if (this.idDbColumn != value)
                {
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Id");
                    idDbColumn = value;
                    // A column absent from the schema still gets its value and notification but is
                    // not recorded as dirty.
                    if (col != null)
                    {
                        // Add assigns the generated key through this setter before it sets
                        // isLoaded, so an insert does not leave Id marked dirty.
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("Id");
                }
            }
        }
        #endregion
        #region Name1

        public string Name1
        {
            get
            {
                return name1DbColumn;
            }
            set
            {
                // string inequality compares by value, so an equal string is not a change, while
                // null versus empty is.
                if (this.name1DbColumn != value)
                {
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Name1");
                    name1DbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("Name1");
                }
            }
        }
        #endregion
        #region Code

        public string Code
        {
            get
            {
                return codeDbColumn;
            }
            set
            {
                if (this.codeDbColumn != value)
                {
                    // Same tracking pattern as Id.
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Code");
                    codeDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("Code");
                }
            }
        }
        #endregion
        #region ShortName1

        public string ShortName1
        {
            get
            {
                return shortName1DbColumn;
            }
            set
            {
                if (this.shortName1DbColumn != value)
                {
                    // Same tracking pattern as Id.
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "ShortName1");
                    shortName1DbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("ShortName1");
                }
            }
        }
        #endregion
        #region Status

        public int Status
        {
            get
            {
                return statusDbColumn;
            }
            set
            {
                if (this.statusDbColumn != value)
                {
                    // Tracked on its own; nothing here updates LastStatusChangeDate when Status
                    // changes.
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Status");
                    statusDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("Status");
                }
            }
        }
        #endregion
        #region IdMethodicGroup

        public long IdMethodicGroup
        {
            get
            {
                return idMethodicGroupDbColumn;
            }
            set
            {
                if (this.idMethodicGroupDbColumn != value)
                {
                    // Changing the key directly leaves methodicGroupDbColumn stale until the
                    // MethodicGroup getter notices the mismatch.
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IdMethodicGroup");
                    idMethodicGroupDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("IdMethodicGroup");
                }
            }
        }
        #endregion
        #region IdMethodicCmptGroup

        public long IdMethodicCmptGroup
        {
            get
            {
                return idMethodicCmptGroupDbColumn;
            }
            set
            {
                if (this.idMethodicCmptGroupDbColumn != value)
                {
                    // Also written by the MethodicCmptGroup setter, including -1 when that setter
                    // clears it.
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IdMethodicCmptGroup");
                    idMethodicCmptGroupDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("IdMethodicCmptGroup");
                }
            }
        }
        #endregion
        #region Version

        public long Version
        {
            get
            {
                return versionDbColumn;
            }
            set
            {
                if (this.versionDbColumn != value)
                {
                    // Compared by value, so reassigning the same number leaves dirtyColumns
                    // untouched.
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Version");
                    versionDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("Version");
                }
            }
        }
        #endregion
        #region IsAllowReuseCalibration

        public int IsAllowReuseCalibration
        {
            get
            {
                return isAllowReuseCalibrationDbColumn;
            }
            set
            {
                if (this.isAllowReuseCalibrationDbColumn != value)
                {
                    // Stored as an int column with the same tracking pattern.
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IsAllowReuseCalibration");
                    isAllowReuseCalibrationDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("IsAllowReuseCalibration");
                }
            }
        }
        #endregion
        #region LastStatusChangeDate

        public DateTime LastStatusChangeDate
        {
            get
            {
                return lastStatusChangeDateDbColumn;
            }
            set
            {
                // DateTime inequality compares ticks only, so values that differ just in Kind
                // count as equal and do not mark the column dirty.
                if (this.lastStatusChangeDateDbColumn != value)
                {
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "LastStatusChangeDate");
                    lastStatusChangeDateDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("LastStatusChangeDate");
                }
            }
        }
        #endregion
        #region IdResource

        public long? IdResource
        {
            get
            {
                return idResourceDbColumn;
            }
            set
            {
                // Lifted comparison on long?: null to 5 or 5 to null is a change, while null to
                // null is not.
                if (this.idResourceDbColumn != value)
                {
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IdResource");
                    idResourceDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("IdResource");
                }
            }
        }
        #endregion
        #region IdFilterFunction

        public long? IdFilterFunction
        {
            get
            {
                return idFilterFunctionDbColumn;
            }
            set
            {
                // Also written by the FilterFunction setter, including null when that setter
                // clears it.
                if (this.idFilterFunctionDbColumn != value)
                {
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IdFilterFunction");
                    idFilterFunctionDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("IdFilterFunction");
                }
            }
        }
        #endregion
        #region IsUseIntermideateProcessing

        public int IsUseIntermideateProcessing
        {
            get
            {
                return isUseIntermideateProcessingDbColumn;
            }
            set
            {
                if (this.isUseIntermideateProcessingDbColumn != value)
                {
                    // Same tracking pattern as the other int columns.
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "IsUseIntermideateProcessing");
                    isUseIntermideateProcessingDbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("IsUseIntermideateProcessing");
                }
            }
        }
        #endregion
        #region Name2

        public string Name2
        {
            get
            {
                return name2DbColumn;
            }
            set
            {
                // Name2 and ShortName2 play no part in ToString or DescriptorValue, which read
                // only Name1.
                if (this.name2DbColumn != value)
                {
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "Name2");
                    name2DbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("Name2");
                }
            }
        }
        #endregion
        #region ShortName2

        public string ShortName2
        {
            get
            {
                return shortName2DbColumn;
            }
            set
            {
                if (this.shortName2DbColumn != value)
                {
                    // Same tracking pattern as Name2.
                    IColumn col = this.tbl.Columns.SingleOrDefault(x => x.Name == "ShortName2");
                    shortName2DbColumn = value;
                    if (col != null)
                    {
                        if (!this.dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
                        {
                            this.dirtyColumns.Add(col);
                        }
                    }
                    OnPropertyChanged("ShortName2");
                }
            }
        }
        #endregion

        #endregion
        #region Active Record

        #region Insert / Update / Delete
        public DbCommand GetUpdateCommand()
        {
            // Test mode returns an empty command from the provider; no SQL is generated.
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
        public void Update()
        {
            this.Update(this.db.DataProvider);
        }
        public void Update(IDataProvider provider)
        {
            // Skips the round trip when nothing changed, so on a never-loaded entity Update writes
            // nothing. The list is cleared only after repo.Update returns; if that call throws,
            // the columns stay marked dirty.
            if (this.dirtyColumns.Count > 0)
            {
                repo.Update(this, provider);
                this.dirtyColumns.Clear();
            }
        }
        public void Add()
        {
            this.Add(this.db.DataProvider);
        }
        public void Add(IDataProvider provider)
        {
            // repo.Add returns the new key, which SetKeyValue stores while isLoaded is still
            // false. The flags then flip, so later edits are tracked and the next Save updates.
            SetKeyValue(repo.Add(this, provider));
            this.isNew = false;
            this.isLoaded = true;
        }
        public void Save()
        {
            this.Save(this.db.DataProvider);
        }
        public void Save(IDataProvider provider)
        {
            // isNew alone decides: a new entity is inserted even if it already has an Id, and any
            // other goes to Update, which does nothing when no column is dirty.
            if (this.isNew)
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
            // Deletes the row whose key equals KeyValue and returns the repository's result; isNew
            // and isLoaded are left as they were.
            var result = repo.Delete(this.KeyValue());
            return result;
        }
        public void Delete()
        {
            // The count returned by Delete(provider) is discarded.
            this.Delete(this.db.DataProvider);
        }

        /// <summary>
        /// Deletes every matching row through the default-connection repository and returns the
        /// repository's count.
        /// </summary>
        public static int Delete(Expression<Func<Methodic, bool>> expression)
        {
            var repo = GetRepo();
            return repo.DeleteMany(expression);
        }
        #endregion
        #region DataReaders

        public void Load(IDataReader rdr)
        {
            // Closes the reader after reading one row.
            Load(rdr, true);
        }

        public void Load(IDataReader rdr, bool closeReader)
        {
            // Only one row is consumed; the reader is not advanced further.
            if (rdr.Read())
            {
                try
                {
                    // isLoaded turns true only after the fill, so setter calls made while filling
                    // do not mark columns dirty unless the entity was already loaded.
                    rdr.Load(this);
                    isNew = false;
                    isLoaded = true;
                }
                catch
                {
                    // On failure the entity is marked not loaded and the exception is rethrown;
                    // the dispose below is skipped, so the reader stays open.
                    isLoaded = false;
                    throw;
                }
            }
            else
            {
                // No row: isLoaded becomes false and isNew keeps its previous value.
                isLoaded = false;
            }

            // Passing false keeps the reader open so the caller can read further rows from it.
            if (closeReader)
                rdr.Dispose();
        }

        #endregion
        #endregion
    }
}
