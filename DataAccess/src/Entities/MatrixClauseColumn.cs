/*
 * Maps one row of a matrix clause column table to an object that can load, insert, update and
 * delete itself, and that has static query helpers. Each instance picks its repository in Init:
 * the shared static test repository when its connection string is "test", otherwise a SubSonic
 * repository over its own database object. The static helpers build a new database object and
 * repository through GetRepo on every call. Property setters record changed columns only after the
 * row is marked loaded, and Update writes only when such a record exists. Save chooses between
 * insert and update from the isNew flag. Navigation properties fetch related rows lazily and cache
 * them against the current foreign-key value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.ComponentModel;
using System.Data.Common;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic;
using SubSonic.Extensions;
using SubSonic.Query;
using SubSonic.Repository;
using System.Reflection.Emit;
using System.Collections;
/*
This is an object class that allows for basic database row manipulations - updates and selects
and inserts and deletes
*/
namespace DataAccess.Entities{        
	/// <summary>
	/// Active record class for matrix clause columns.
	/// </summary>
    [Serializable]
    public class MatrixClauseColumn : IBasicRecord, IActiveRecord, System.ComponentModel.INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged only when a handler is attached. Every property setter calls it
		/// after storing the new value, so handlers read the updated property.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
        /// <summary>
        /// One repository shared by all instances and all static helpers that run in test mode. It
        /// is created lazily, so items added through Setup stay visible until ResetTestRepo is
        /// called.
        /// </summary>
        static TestRepository<MatrixClauseColumn> testRepo;
        public bool TestMode = false;
        private static void SetTestRepo()
        {
            // Creates the repository only when none exists, so repeated calls keep the items
            // already added.
            testRepo = (testRepo == null) ? new TestRepository<MatrixClauseColumn>(new MethodicConstructorDB()) : testRepo;
        }
        /// <summary>
        /// Drops the current test repository and its items, then creates an empty one.
        /// </summary>
        public static void ResetTestRepo()
        {
            testRepo = null;
            SetTestRepo();
        }
        public static void Setup(List<MatrixClauseColumn> testlist)
        {
            SetTestRepo();
            // Stores the caller's list as the repository's items, replacing any items added
            // earlier.
            testRepo._items = testlist;
        }
        public static void Setup(MatrixClauseColumn item)
        {
            SetTestRepo();
            testRepo._items.Add(item);
        }
        /// <summary>
        /// Adds testItems blank instances; zero or a negative count adds nothing.
        /// </summary>
        public static void Setup(int testItems)
        {
            SetTestRepo();
            for (int i = 0; i < testItems; i++)
            {
                // Each item runs Init through the parameterless constructor. In test mode that
                // reuses the same static repository the item is being added to.
                MatrixClauseColumn item = new MatrixClauseColumn();
                testRepo._items.Add(item);
            }
        }
        private IRepository<MatrixClauseColumn> repo;
		private ITable tbl;
		private bool isNew;
        public bool IsNew()
        {
            return isNew;
        }
		public bool IsNewProperty { get { return isNew; } }
		public void SetIsNew(bool state)
		{
			isNew = state;
		}
        private bool isLoaded;
        public bool IsLoaded()
        {
            return isLoaded;
        }
        public void SetIsLoaded(bool state)
        {
            isLoaded = state;
        }
        /// <summary>
        /// Columns changed since the row was loaded. IsDirty and Update depend on it, and each
        /// setter adds a column at most once.
        /// </summary>
        private List<IColumn> dirtyColumns;
        public bool IsDirty()
        {
            return dirtyColumns.Count > 0;
        }
        public List<IColumn> GetDirtyColumns()
        {
            return dirtyColumns;
        }
		/// <summary>
		/// Each constructor assigns this before calling Init, because Init reads its connection
		/// string to choose test mode.
		/// </summary>
		readonly MethodicConstructorDB db;
        public MatrixClauseColumn(string connectionString, string providerName)
        {
            db = new MethodicConstructorDB(connectionString, providerName);
            Init();
        }
        private void Init()
        {
            // The comparison ignores case, so "TEST" or "Test" also turns on test mode.
            TestMode = (db.DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase));
            dirtyColumns = new List<IColumn>();
            if (TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<MatrixClauseColumn>(db);
            }
            // Setters use this column metadata to find the column to mark dirty by name.
            tbl = repo.GetTable();
            isNew = true;//until proven otherwise
        }
        public MatrixClauseColumn()
        {
            db = new MethodicConstructorDB();
            Init();
        }
        public IList<IColumn> Columns
        {
            get { return tbl.Columns; }
        }
        /// <summary>
        /// When no row matches, isLoaded stays false and the object stays new, so a later Save
        /// inserts it instead of updating.
        /// </summary>
        public MatrixClauseColumn(Expression<Func<MatrixClauseColumn, bool>> expression) : this()
        {
            isLoaded = repo.Load<MatrixClauseColumn>(this, expression);
            if (isLoaded)
            {
                isNew = false;
            }
        }
        /// <summary>
        /// An empty or null connection string selects the parameterless database object, and
        /// providerName is then ignored. Outside test mode, every call builds a fresh database
        /// object and repository.
        /// </summary>
        internal static IRepository<MatrixClauseColumn> GetRepo(string connectionString, string providerName)
        {
            MethodicConstructorDB db;
            if (String.IsNullOrEmpty(connectionString))
            {
                db = new MethodicConstructorDB();
            }
            else
            {
                db = new MethodicConstructorDB(connectionString, providerName);
            }
            IRepository<MatrixClauseColumn> repo;
            // Test mode here comes from the database object's own TestMode, not from the string
            // comparison Init uses.
            if (db.TestMode)
            {
                SetTestRepo();
                repo = testRepo;
            }
            else
            {
                repo = new SubSonicRepository<MatrixClauseColumn>(db);
            }
            return repo;		
		}
        internal static IRepository<MatrixClauseColumn> GetRepo()
        {
            return GetRepo("", "");
        }
        /// <summary>
        /// FirstOrDefault takes the first match, so several matches do not throw. A found row is
        /// flagged loaded and not new, so later edits are tracked and Save updates it.
        /// </summary>
        private static MatrixClauseColumn SingleOrDefault(IRepository<MatrixClauseColumn> repo, Expression<Func<MatrixClauseColumn, bool>> expression)
        {
            var results = repo.Find(expression).FirstOrDefault();
            if (results != null)
            {
                results.SetIsLoaded(true);
                results.SetIsNew(false);
                return results;
            }
            else return null;
        }
        public static MatrixClauseColumn SingleOrDefault(Expression<Func<MatrixClauseColumn, bool>> expression)
        {
            IRepository<MatrixClauseColumn> repo = GetRepo();
            return SingleOrDefault(repo, expression);
        }
        public static MatrixClauseColumn SingleOrDefault(Expression<Func<MatrixClauseColumn, bool>> expression, string connectionString, string providerName)
        {
            IRepository<MatrixClauseColumn> repo = GetRepo(connectionString, providerName);
            return SingleOrDefault(repo, expression);
        }
        /// <summary>
        /// Same lookup as SingleOrDefault, but a miss returns a fresh unsaved object in place of
        /// null.
        /// </summary>
        private static MatrixClauseColumn SingleOrNew(IRepository<MatrixClauseColumn> repo, Expression<Func<MatrixClauseColumn, bool>> expression)
        {
            var results = repo.Find(expression).FirstOrDefault();
            if (results != null)
            {
                results.SetIsLoaded(true);
                results.SetIsNew(false);
                return results;
            }
            else
            {
                // Built with the parameterless constructor, so this object uses the default
                // database settings whatever connection string the caller passed.
                results = new MatrixClauseColumn();
                return results;
            }
        }
        public static MatrixClauseColumn SingleOrNew(Expression<Func<MatrixClauseColumn, bool>> expression)
        {
            IRepository<MatrixClauseColumn> repo = GetRepo();
            return SingleOrNew(repo, expression);
        }
        public static MatrixClauseColumn SingleOrNew(Expression<Func<MatrixClauseColumn, bool>> expression, string connectionString, string providerName)
        {
            IRepository<MatrixClauseColumn> repo = GetRepo(connectionString, providerName);
            return SingleOrNew(repo, expression);
        }
        /// <summary>
        /// Runs Any over the queryable that All returns, so the repository evaluates the filter.
        /// </summary>
        public static bool Exists(Expression<Func<MatrixClauseColumn, bool>> expression, string connectionString, string providerName)
        {
            return All(connectionString, providerName).Any(expression);
        }
        public static bool Exists(Expression<Func<MatrixClauseColumn, bool>> expression)
        {
            return All().Any(expression);
        }
		public static IList<MatrixClauseColumn> Find(Expression<Func<MatrixClauseColumn, bool>> expression)
		{
            IRepository<MatrixClauseColumn> repo = GetRepo();
            return repo.Find(expression).ToList();
		}
        public static IList<MatrixClauseColumn> Find(Expression<Func<MatrixClauseColumn, bool>> expression, string connectionString, string providerName)
        {
            IRepository<MatrixClauseColumn> repo = GetRepo(connectionString, providerName);
            return repo.Find(expression).ToList();
        }
		/// <summary>
		/// Returns a deferred query; nothing is read until it is enumerated.
		/// </summary>
		public static IQueryable<MatrixClauseColumn> All(string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetAll();
		}
		public static IQueryable<MatrixClauseColumn> All()
        {
            return GetRepo().GetAll();
		}

		/// <summary>
		/// Paging and sorting are passed straight to the repository's GetPaged.
		/// </summary>
		public static PagedList<MatrixClauseColumn> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(sortBy, pageIndex, pageSize);
		}
		public static PagedList<MatrixClauseColumn> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(sortBy, pageIndex, pageSize);
		}
		public static PagedList<MatrixClauseColumn> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName)
        {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex, pageSize);
		}
		public static PagedList<MatrixClauseColumn> GetPaged(int pageIndex, int pageSize)
        {
            return GetRepo().GetPaged(pageIndex, pageSize);
		}
        /// <summary>
        /// Returns the column name of the primary key for this table
        /// </summary>
        /// <returns></returns>
		public string KeyName()
        {
            return "Id";
        }
        /// <summary>
        /// Returns the value of the primary key for this instance
        /// </summary>
        /// <returns></returns>
		public object KeyValue()
        {
            return (object)Id;
        }
        /// <summary>
        /// sets the value of the primary key for this row
        /// </summary>
        /// <param name="value"></param>
		public void SetKeyValue(object value)
		{
			// Null and DBNull are ignored, which leaves Id unchanged. Other values are converted
			// to Int64 and written through reflection to the property KeyName names, so the Id
			// setter runs. For example, a key returned as decimal 5 becomes 5L.
			if (value != null && value != DBNull.Value)
                {
                    var convertedValue = value.ChangeTypeTo<Int64>();
                    this.GetType().GetProperty(KeyName()).SetValue(this, convertedValue, null);
                }
		}
        public override string ToString()
        {
            // Shows ChannelName when it is set, otherwise the default type name.
            if(ChannelName != null)
            {
                return ChannelName.ToString();
            }
            else return  base.ToString();
        }
        public static bool operator ==(MatrixClauseColumn a, MatrixClauseColumn b)
        {
            // The casts to object below compare with plain references, which keeps this operator
            // from calling itself.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return a.Equals(b);
        }
        public static bool operator !=(MatrixClauseColumn a, MatrixClauseColumn b)
        {
            return !(a == b);
        }
        public override bool Equals(object obj)
        {
            // Only this instance's isNew flag is checked. A saved row with Id 7 equals any other
            // instance whose key is 7, even a different object, while a new instance falls back to
            // reference equality.
            if (obj is MatrixClauseColumn && KeyValue() != null && !isNew)
                return KeyValue().Equals(((MatrixClauseColumn)obj).KeyValue());
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            // Matches Equals: saved rows hash by key, and new rows by reference.
            if (!isNew && KeyValue() != null)
                return KeyValue().GetHashCode();
            return base.GetHashCode();
        }
        public string DescriptorValue()
        {
            // Returns an empty string rather than null when ChannelName is unset.
            if(ChannelName != null)
            {
                return ChannelName.ToString();
            }
            else return String.Empty;
        }
        public string DescriptorColumn()
        {
            return "ChannelName";
        }
		public static string GetKeyColumn()
        {
            return "Id";
        }
        public static string GetDescriptorColumn()
        {
            return "ChannelName";
        }
				#region Closures
						        Channel channelDbColumn;
        public Channel Channel
        {
            get
            {
				// Queries again when nothing is cached or the cached Id differs from IdChannel.
				// IdChannel is nullable, so when it is null the lifted comparison never matches,
				// and each read queries again and returns null.
				if (channelDbColumn == null || channelDbColumn.Id != idChannelDbColumn)
				{
                    return channelDbColumn = Channel.SingleOrDefault(x => x.Id == idChannelDbColumn);
				}
                return channelDbColumn;
            }
        	set  
        	{
        	    // Clearing the channel nulls the foreign key. Setting one copies its Id through
        	    // the IdChannel setter, which marks that column dirty on a loaded row.
        	    if(value == null)
        	    {
    				IdChannel = null;
    				channelDbColumn = null;
        	    }
        	    else
        	    {
    				IdChannel = value.Id;
    				channelDbColumn = value;
        	    }
        	}
        }
				#endregion
						        MatrixSource matrixSourceDbColumn;
        public MatrixSource MatrixSource
        {
            get
            {
				// IdMatrixSource is not nullable and starts at 0, so an unset row looks up source
				// 0.
				if (matrixSourceDbColumn == null || matrixSourceDbColumn.Id != idMatrixSourceDbColumn)
				{
                    matrixSourceDbColumn = MatrixSource.SingleOrDefault(x => x.Id == idMatrixSourceDbColumn);
				}
                return matrixSourceDbColumn;
            }
        	set  
        	{
        	    if(value == null)
        	    {
    				// The key is a non-nullable long, so -1 marks "no source" here instead of
    				// null.
    				IdMatrixSource = -1;
    				matrixSourceDbColumn = null;
        	    }
        	    else
        	    {
    				IdMatrixSource = value.Id;
    				matrixSourceDbColumn = value;
        	    }
        	}
        }
						        MatrixClauseColumnThreasholdValue negativeThreasholdValueDbColumn;
        public MatrixClauseColumnThreasholdValue NegativeThreasholdValue
        {
            get
            {
				// Same cache-or-refetch rule as Channel, keyed on IdNegativeThreasholdValue.
				if (negativeThreasholdValueDbColumn == null || negativeThreasholdValueDbColumn.Id != idNegativeThreasholdValueDbColumn)
				{
                    negativeThreasholdValueDbColumn = MatrixClauseColumnThreasholdValue.SingleOrDefault(x => x.Id == idNegativeThreasholdValueDbColumn);
				}
                return negativeThreasholdValueDbColumn;
            }
        	set  
        	{
        	    if(value == null)
        	    {
    				IdNegativeThreasholdValue = null;
    				negativeThreasholdValueDbColumn = null;
        	    }
        	    else
        	    {
    				IdNegativeThreasholdValue = value.Id;
    				negativeThreasholdValueDbColumn = value;
        	    }
        	}
        }
						        MatrixClauseColumnThreasholdValue positiveThreasholdValueDbColumn;
        public MatrixClauseColumnThreasholdValue PositiveThreasholdValue
        {
            get
            {
				// Same cache-or-refetch rule, keyed on IdPositiveThreasholdValue. It uses a
				// separate cache field from the negative value even though both have the same
				// type.
				if (positiveThreasholdValueDbColumn == null || positiveThreasholdValueDbColumn.Id != idPositiveThreasholdValueDbColumn)
				{
                    positiveThreasholdValueDbColumn = MatrixClauseColumnThreasholdValue.SingleOrDefault(x => x.Id == idPositiveThreasholdValueDbColumn);
				}
                return positiveThreasholdValueDbColumn;
            }
        	set  
        	{
        	    if(value == null)
        	    {
    				IdPositiveThreasholdValue = null;
    				positiveThreasholdValueDbColumn = null;
        	    }
        	    else
        	    {
    				IdPositiveThreasholdValue = value.Id;
    				positiveThreasholdValueDbColumn = value;
        	    }
        	}
        }
						        ReactionMix reactionMixDbColumn;
        public ReactionMix ReactionMix
        {
            get
            {
				// Same cache-or-refetch rule, keyed on IdReactionMix.
				if (reactionMixDbColumn == null || reactionMixDbColumn.Id != idReactionMixDbColumn)
				{
                    reactionMixDbColumn = ReactionMix.SingleOrDefault(x => x.Id == idReactionMixDbColumn);
				}
                return reactionMixDbColumn;
            }
        	set  
        	{
        	    if(value == null)
        	    {
    				IdReactionMix = null;
    				reactionMixDbColumn = null;
        	    }
        	    else
        	    {
    				IdReactionMix = value.Id;
    				reactionMixDbColumn = value;
        	    }
        	}
        }
				#region Foreign Keys
						        /// <summary>
        /// Returns a query of MatrixClauseValue objects from the MatrixClauseValue table
		/// where the foreign key given by MatrixClauseValue.IdMatrixClauseColumn is equal to this object's primary key value. 
        /// </summary>
        /// <returns>IQueryable of MatrixClauseValue</returns>
		public IQueryable<MatrixClauseValue> MatricesClauseValue
        {
			get
			{
			 	// Each read builds a default repository and returns a deferred query filtered on
			 	// this row's current Id.
			 	IRepository<MatrixClauseValue> repo = MatrixClauseValue.GetRepo();
                return repo.GetAll().Where(items => items.IdMatrixClauseColumn == idDbColumn);				
			}
		}
						#endregion
		#region ' Property Setters '		
        long idDbColumn;
				        public long Id
        {			
            get
			{
				return idDbColumn;
			}
            set
            {
				// Acts only on a real change, so assigning the same value neither marks the column
				// dirty nor raises PropertyChanged.
				if(idDbColumn != value)
				{
					// Finds the column metadata by name. LINQ SingleOrDefault throws if the table
					// lists two columns with the same name.
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "Id");
					idDbColumn = value;
					if (col != null)
						if (!dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
						{
							dirtyColumns.Add(col);
						}
					OnPropertyChanged("Id");
				}
            }
		}
        long idMatrixSourceDbColumn;
				        /// <summary>
				        /// Same change-tracking pattern as Id, for the matrix source foreign key.
				        /// </summary>
				        public long IdMatrixSource
        {			
            get
			{
				return idMatrixSourceDbColumn;
			}
            set
            {
				if(idMatrixSourceDbColumn != value)
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdMatrixSource");
					idMatrixSourceDbColumn = value;
					if (col != null)
						if (!dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
						{
							dirtyColumns.Add(col);
						}
					OnPropertyChanged("IdMatrixSource");
				}
            }
		}
        long? idReactionMixDbColumn;
				        /// <summary>
				        /// Nullable foreign key; a change between null and a value counts as a
				        /// change and is tracked.
				        /// </summary>
				        public long? IdReactionMix
        {			
            get
			{
				return idReactionMixDbColumn;
			}
            set
            {
				if(idReactionMixDbColumn != value)
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdReactionMix");
					idReactionMixDbColumn = value;
					if (col != null)
						if (!dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
						{
							dirtyColumns.Add(col);
						}
					OnPropertyChanged("IdReactionMix");
				}
            }
		}
        long? idPositiveThreasholdValueDbColumn;
				        /// <summary>
				        /// Same tracking pattern; the PositiveThreasholdValue property writes
				        /// through here.
				        /// </summary>
				        public long? IdPositiveThreasholdValue
        {			
            get
			{
				return idPositiveThreasholdValueDbColumn;
			}
            set
            {
				if(idPositiveThreasholdValueDbColumn != value)
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdPositiveThreasholdValue");
					idPositiveThreasholdValueDbColumn = value;
					if (col != null)
						if (!dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
						{
							dirtyColumns.Add(col);
						}
					OnPropertyChanged("IdPositiveThreasholdValue");
				}
            }
		}
        long? idNegativeThreasholdValueDbColumn;
				        /// <summary>
				        /// Same tracking pattern; the NegativeThreasholdValue property writes
				        /// through here.
				        /// </summary>
				        public long? IdNegativeThreasholdValue
        {			
            get
			{
				return idNegativeThreasholdValueDbColumn;
			}
            set
            {
				if(idNegativeThreasholdValueDbColumn != value)
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdNegativeThreasholdValue");
					idNegativeThreasholdValueDbColumn = value;
					if (col != null)
						if (!dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
						{
							dirtyColumns.Add(col);
						}
					OnPropertyChanged("IdNegativeThreasholdValue");
				}
            }
		}
        long? idChannelDbColumn;
				        /// <summary>
				        /// Same tracking pattern; the Channel property writes through here.
				        /// </summary>
				        public long? IdChannel
        {			
            get
			{
				return idChannelDbColumn;
			}
            set
            {
				if(idChannelDbColumn != value)
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "IdChannel");
					idChannelDbColumn = value;
					if (col != null)
						if (!dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
						{
							dirtyColumns.Add(col);
						}
					OnPropertyChanged("IdChannel");
				}
            }
		}
        string channelNameDbColumn;
				        /// <summary>
				        /// ChannelName is also the descriptor column and the ToString text, so
				        /// changes here alter display as well as the stored row.
				        /// </summary>
				        public string ChannelName
        {
			get
			{
				return channelNameDbColumn;
			}
            set
            {
				if(channelNameDbColumn != value)
				{
					var col = tbl.Columns.SingleOrDefault(x => x.Name == "ChannelName");
					channelNameDbColumn = value;
					if (col != null)
						if (!dirtyColumns.Any(x => x.Name == col.Name) && this.isLoaded)
						{
							dirtyColumns.Add(col);
						}
					OnPropertyChanged("ChannelName");
				}
            }
		}
		#endregion
        public DbCommand GetUpdateCommand()
        {
            // In test mode this returns an empty command from the provider. Otherwise it builds an
            // update from the current property values.
            if (TestMode) return db.DataProvider.CreateCommand(); else return this.ToUpdateQuery<MatrixClauseColumn>(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetInsertCommand()
        {
            if (TestMode) return db.DataProvider.CreateCommand(); else return this.ToInsertQuery<MatrixClauseColumn>(db.Provider).GetCommand().ToDbCommand();
        }
        public DbCommand GetDeleteCommand()
        {
            if (TestMode) return db.DataProvider.CreateCommand(); else return this.ToDeleteQuery<MatrixClauseColumn>(db.Provider).GetCommand().ToDbCommand();
        }
		public void Update()
        {
            Update(db.DataProvider);
		}
		public void Update(IDataProvider provider)
        {
            // Does nothing when no column is dirty, for example on a freshly constructed object.
            // This method leaves the dirty list as it is.
            if (dirtyColumns.Count > 0) repo.Update(this, provider);
		}
		public void Add()
        {
            Add(db.DataProvider);
		}
		public void Add(IDataProvider provider)
        {
            // The repository's returned key goes through SetKeyValue before isLoaded is set. The
            // Id change is therefore not recorded as dirty, while edits after this point are.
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
            // A new object is inserted; a loaded or found one goes through the dirty-column
            // update.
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
            // Deletes by this row's key through the instance's repository and returns the
            // repository's result count.
            var result = repo.Delete(this.KeyValue());
            return result;
        }
		public void Delete()
        {
            this.Delete(db.DataProvider);
		}
		public static int Delete(Expression<Func<MatrixClauseColumn, bool>> expression)
        {
            IRepository<MatrixClauseColumn> repo = GetRepo();
            // Deletes every row matching the expression through the default repository.
            return repo.DeleteMany(expression);
		}
        public void Load(IDataReader rdr)
        {
            Load(rdr, true);
        }
        public void Load(IDataReader rdr, bool closeReader)
        {
            // Reads one row only. If the reader is empty, isLoaded becomes false and isNew keeps
            // its previous value.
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
                    // A failed load clears isLoaded and rethrows. The rethrow skips the dispose
                    // below, so the reader stays open.
                    isLoaded = false;
                    throw;
                }
            }
            else
            {
                isLoaded = false;
            }
			// The reader is disposed after both a successful read and an empty one.
			if(closeReader)
				rdr.Dispose();
        }
    }

}
