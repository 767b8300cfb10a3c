/*
 * Sets up a SubSonic-style data context over one database provider. Each constructor resolves an
 * IDataProvider and then calls Init. Init builds a single DbQueryProvider that every typed Query
 * property shares, and it fills the provider's schema with table definitions when that schema is
 * empty. The Queue methods collect queries into a lazily created BatchQuery that ExecuteBatch
 * later runs, while ExecuteTransaction runs ready-made commands together. The aggregate helpers
 * build Select, Delete and aggregate queries that map an entity type's name to a table through the
 * provider.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SubSonic.Linq.Structure;
using SubSonic.DataProviders;
using SubSonic.Query;
using Constraint = SubSonic.Query.Constraint;
using SubSonic.Schema;
using SubSonic.Repository;
using SubSonic.Extensions;

namespace DataAccess.Entities{
    /// <summary>
    /// Implements IQuerySurface so callers can build and run queries through this object without
    /// touching the provider directly.
    /// </summary>
    public class MethodicConstructorDB: IQuerySurface
    {
        /// <summary>
        /// The Provider property reads and writes this same field, and so do all the helper
        /// methods. Assigning a new value after construction does not rerun Init, so the shared
        /// query provider and the Query fields stay bound to the provider that was current when
        /// Init ran.
        /// </summary>
        public IDataProvider DataProvider;
        /// <summary>
        /// Created once in Init from the current DataProvider, then passed to every Query field, to
        /// GetQuery and to each BatchQuery.
        /// </summary>
        public DbQueryProvider provider;
        /// <summary>
        /// Compares the resolved connection string itself, not the connection string name, ignoring
        /// case, so "Test" or "TEST" also count. When it is true, ExecuteTransaction does nothing
        /// and ExecuteBatch returns null.
        /// </summary>
        public bool TestMode { get { return DataProvider.ConnectionString.Equals("test", StringComparison.InvariantCultureIgnoreCase); } }
		
		public MethodicConstructorDB()
        {
            // Uses the fixed connection string name "MethodicConstructorCS", which ProviderFactory
            // resolves to a provider.
            DataProvider = ProviderFactory.GetProvider("MethodicConstructorCS");
            Init();
        }
        
		/// <summary>
		/// Same as the default constructor, but the caller chooses which connection string name
		/// ProviderFactory resolves.
		/// </summary>
		public MethodicConstructorDB(string connectionStringName)
        {
            DataProvider = ProviderFactory.GetProvider(connectionStringName);
            Init();
        }    
		
        /// <summary>
        /// Builds the provider from a raw connection string plus a provider name, instead of
        /// looking up a named entry.
        /// </summary>
        public MethodicConstructorDB(string connectionString, string providerName)
        {
            DataProvider = ProviderFactory.GetProvider(connectionString, providerName);
            Init();
        }

        /// <summary>
        /// Finds a table by its primary key name, ignoring case. SingleOrDefault returns null when
        /// no table matches and throws when two or more tables share that key name.
        /// </summary>
        public ITable FindByPrimaryKey(string pkName) {
            return DataProvider.Schema.Tables.SingleOrDefault(x => x.PrimaryKey.Name.Equals(pkName, StringComparison.InvariantCultureIgnoreCase));
        }

		/// <summary>
		/// Gives a Query for any entity type, including types with no property below, bound to the
		/// same shared query provider as the properties.
		/// </summary>
		public Query<T> GetQuery<T>() {
            return new Query<T>(provider);
        }

        /// <summary>
        /// Passes the lookup straight to the provider. The aggregate helpers below use the same
        /// lookup with an entity type's name.
        /// </summary>
        public ITable FindTable(string tableName) {
            return DataProvider.FindTable(tableName);
        }
		
		/// <summary>
		/// Another route to the DataProvider field. Setting it swaps only the provider used by
		/// later helper calls; it does not rebuild the queries created in Init.
		/// </summary>
		public IDataProvider Provider{
			get {return DataProvider;}
			set {DataProvider = value;}
		}

        /// <summary>
        /// Read-only; the only place provider is assigned is Init.
        /// </summary>
        public DbQueryProvider QueryProvider {
            get { return provider; }
        }

        /// <summary>
        /// Stays null until the first Queue call. This class never sets it back to null, so later
        /// Queue calls keep adding to the same batch.
        /// </summary>
        BatchQuery _batch=null;
        /// <summary>
        /// Creates the batch on first use with the current Provider and QueryProvider, so those
        /// must already be set, which the constructors ensure through Init.
        /// </summary>
        public void Queue<T>(System.Linq.IQueryable<T> qry){
             if(_batch==null)
                 _batch=new BatchQuery(Provider,QueryProvider);
            _batch.Queue<T>(qry);
        }

        /// <summary>
        /// The same lazy batch as the LINQ overload, so LINQ queries and ISqlQuery objects can be
        /// mixed in one batch.
        /// </summary>
        public void Queue(ISqlQuery qry){
            if(_batch==null)
                 _batch=new BatchQuery(Provider,QueryProvider);
            _batch.Queue(qry);        
        }

        /// <summary>
        /// Runs every command inside one transaction on the connection of the first command. In
        /// TestMode it returns without running anything. An empty list fails at commands[0].
        /// </summary>
        public void ExecuteTransaction(IList<DbCommand> commands) {
            if (!TestMode) {
                // The first command's connection is taken over here and disposed when the block
                // ends, so the caller cannot reuse it afterwards.
                using (DbConnection conn = commands[0].Connection) {
                    // Opens the connection only when it is Closed; a connection that is already
                    // open is used as it is.
                    if (conn.State == ConnectionState.Closed) conn.Open();
                    using (DbTransaction dbTran = conn.BeginTransaction()) {
                        // Commands run in list order. Each one is given the shared transaction and
                        // the first command's connection, even if it was built on another
                        // connection.
                        foreach (DbCommand cmd in commands) {
                            cmd.Transaction = dbTran;
                            cmd.Connection = conn;
                            cmd.ExecuteNonQuery();
                        }
                        // Reached only if every ExecuteNonQuery returned without throwing. An
                        // exception skips Commit, and disposing the uncommitted transaction on
                        // leaving the using block rolls it back under ADO.NET rules.
                        dbTran.Commit();
                    }
                    conn.Close();
                }
            }
        }
        
		/// <summary>
		/// Needs at least one earlier Queue call, or it throws InvalidOperationException. In
		/// TestMode it returns null instead of a reader, so callers must handle null. Otherwise the
		/// caller receives the open reader and owns it.
		/// </summary>
		public IDataReader ExecuteBatch(){
            if(_batch==null)
                throw new InvalidOperationException("There's nothing in the queue");
            if (!TestMode)
                return _batch.ExecuteReader();
            else
                return null;
        }
		
        #region Query Properties

        /// <summary>
        /// Backing fields, one per entity type. Init fills each of them with a Query bound to the
        /// shared provider.
        /// </summary>
        Query<AnalisysTemplate> _AnalisysTemplates;
        Query<Biomaterial> _Biomaterials;
        Query<Channel> _Channels;
        Query<ChannelSetting> _ChannelSettings;
        Query<ConfigurableParameter> _ConfigurableParameters;
        Query<EnumerableValue> _EnumerableValues;
        Query<FilterFunction> _FilterFunctions;
        Query<FilterFunctionParameter> _FilterFunctionParameters;
        Query<FilterFunctionParameterValue> _FilterFunctionParameterValues;
        Query<Graph> _Graphs;
        Query<GraphComponent> _GraphComponents;
        Query<MatrixAutoFillEnumValue> _MatricesAutoFillEnumValue;
        Query<MatrixAutoFillFunction> _MatricesAutoFillFunction;
        Query<MatrixBiomaterial> _MatricesBiomaterial;
        Query<MatrixClauseColumn> _MatricesClauseColumn;
        Query<MatrixClauseColumnThreasholdValue> _MatricesClauseColumnThreasholdValue;
        Query<MatrixClauseValue> _MatricesClauseValue;
        Query<MatrixRecord> _MatricesRecord;
        Query<MatrixResultColumn> _MatricesResultColumn;
        Query<MatrixResultValue> _MatricesResultValue;
        Query<MatrixSource> _MatricesSource;
        Query<Methodic> _Methodics;
        Query<MethodicBiomaterial> _MethodicBiomaterials;
        Query<MethodicCmptGroup> _MethodicCmptGroups;
        Query<MethodicGroup> _MethodicGroups;
        Query<ReactionMix> _ReactionMixes;
        Query<Reagent> _Reagents;
        Query<ReagentSerie> _ReagentSeries;
        Query<Resource> _Resources;
        Query<ResultCalculationFunction> _ResultCalculationFunctions;
        Query<ResultFunctionParameter> _ResultFunctionParameters;
        Query<ResultInterpretationMatrix> _ResultInterpretationMatrices;
        Query<SerieValue> _SerieValues;
        Query<Test> _Tests;
        Query<TestAvailableValue> _TestAvailableValues;
        Query<User> _Users;
        Query<UserMethodicGroup> _UserMethodicGroups;

        /// <summary>
        /// The setters let a caller replace a query object. A replacement is not required to use
        /// the shared query provider, so it may point at another database.
        /// </summary>
        public Query<AnalisysTemplate> AnalisysTemplates { get { return _AnalisysTemplates; } set { _AnalisysTemplates = value; } }
        public Query<Biomaterial> Biomaterials { get { return _Biomaterials; } set { _Biomaterials = value; } }
        public Query<Channel> Channels { get { return _Channels; } set { _Channels = value; } }
        public Query<ChannelSetting> ChannelSettings { get { return _ChannelSettings; } set { _ChannelSettings = value; } }
        public Query<ConfigurableParameter> ConfigurableParameters { get { return _ConfigurableParameters; } set { _ConfigurableParameters = value; } }
        public Query<EnumerableValue> EnumerableValues { get { return _EnumerableValues; } set { _EnumerableValues = value; } }
        public Query<FilterFunction> FilterFunctions { get { return _FilterFunctions; } set { _FilterFunctions = value; } }
        public Query<FilterFunctionParameter> FilterFunctionParameters { get { return _FilterFunctionParameters; } set { _FilterFunctionParameters = value; } }
        public Query<FilterFunctionParameterValue> FilterFunctionParameterValues { get { return _FilterFunctionParameterValues; } set { _FilterFunctionParameterValues = value; } }
        public Query<Graph> Graphs { get { return _Graphs; } set { _Graphs = value; } }
        public Query<GraphComponent> GraphComponents { get { return _GraphComponents; } set { _GraphComponents = value; } }
        public Query<MatrixAutoFillEnumValue> MatricesAutoFillEnumValue { get { return _MatricesAutoFillEnumValue; } set { _MatricesAutoFillEnumValue = value; } }
        public Query<MatrixAutoFillFunction> MatricesAutoFillFunction { get { return _MatricesAutoFillFunction; } set { _MatricesAutoFillFunction = value; } }
        public Query<MatrixBiomaterial> MatricesBiomaterial { get { return _MatricesBiomaterial; } set { _MatricesBiomaterial = value; } }
        public Query<MatrixClauseColumn> MatricesClauseColumn { get { return _MatricesClauseColumn; } set { _MatricesClauseColumn = value; } }
        public Query<MatrixClauseColumnThreasholdValue> MatricesClauseColumnThreasholdValue { get { return _MatricesClauseColumnThreasholdValue; } set { _MatricesClauseColumnThreasholdValue = value; } }
        public Query<MatrixClauseValue> MatricesClauseValue { get { return _MatricesClauseValue; } set { _MatricesClauseValue = value; } }
        public Query<MatrixRecord> MatricesRecord { get { return _MatricesRecord; } set { _MatricesRecord = value; } }
        public Query<MatrixResultColumn> MatricesResultColumn { get { return _MatricesResultColumn; } set { _MatricesResultColumn = value; } }
        public Query<MatrixResultValue> MatricesResultValue { get { return _MatricesResultValue; } set { _MatricesResultValue = value; } }
        public Query<MatrixSource> MatricesSource { get { return _MatricesSource; } set { _MatricesSource = value; } }
        public Query<Methodic> Methodics { get { return _Methodics; } set { _Methodics = value; } }
        public Query<MethodicBiomaterial> MethodicBiomaterials { get { return _MethodicBiomaterials; } set { _MethodicBiomaterials = value; } }
        public Query<MethodicCmptGroup> MethodicCmptGroups { get { return _MethodicCmptGroups; } set { _MethodicCmptGroups = value; } }
        public Query<MethodicGroup> MethodicGroups { get { return _MethodicGroups; } set { _MethodicGroups = value; } }
        public Query<ReactionMix> ReactionMixes { get { return _ReactionMixes; } set { _ReactionMixes = value; } }
        public Query<Reagent> Reagents { get { return _Reagents; } set { _Reagents = value; } }
        public Query<ReagentSerie> ReagentSeries { get { return _ReagentSeries; } set { _ReagentSeries = value; } }
        public Query<Resource> Resources { get { return _Resources; } set { _Resources = value; } }
        public Query<ResultCalculationFunction> ResultCalculationFunctions { get { return _ResultCalculationFunctions; } set { _ResultCalculationFunctions = value; } }
        public Query<ResultFunctionParameter> ResultFunctionParameters { get { return _ResultFunctionParameters; } set { _ResultFunctionParameters = value; } }
        public Query<ResultInterpretationMatrix> ResultInterpretationMatrices { get { return _ResultInterpretationMatrices; } set { _ResultInterpretationMatrices = value; } }
        public Query<SerieValue> SerieValues { get { return _SerieValues; } set { _SerieValues = value; } }
        public Query<Test> Tests { get { return _Tests; } set { _Tests = value; } }
        public Query<TestAvailableValue> TestAvailableValues { get { return _TestAvailableValues; } set { _TestAvailableValues = value; } }
        public Query<User> Users { get { return _Users; } set { _Users = value; } }
        public Query<UserMethodicGroup> UserMethodicGroups { get { return _UserMethodicGroups; } set { _UserMethodicGroups = value; } }
    

        #endregion
        
        #region ' Aggregate Helpers '

        /// <summary>
        /// Starts a SELECT for the named columns only. Passing no columns hands Select an empty
        /// array.
        /// </summary>
        public Select SelectColumns(params string[] columns)
        {
            return new Select(DataProvider, columns);
        }

        /// <summary>
        /// Builds a new Select on every access, so two uses of this property never share builder
        /// state.
        /// </summary>
        public Select Select {
            get { return new Select(this.Provider); }
        }

        /// <summary>
        /// Also a new builder on every access, bound to the current Provider.
        /// </summary>
        public Insert Insert {
            get { return new Insert(this.Provider); }
        }

        /// <summary>
        /// Returns a new typed update builder each call; T needs a parameterless constructor to
        /// satisfy the builder's constraint.
        /// </summary>
        public Update<T> Update<T>() where T : new() {
            return new Update<T>(this.Provider);
        }

        /// <summary>
        /// Builds a DELETE but does not run it. For example, Delete&lt;User&gt;(x =&gt; x.Id == 5)
        /// creates Delete&lt;User&gt;, sets its table from User with From&lt;User&gt;, then parses
        /// the lambda into one Constraint that is added to the query's constraints.
        /// </summary>
        public SqlQuery Delete<T>(Expression<Func<T, bool>> column) where T : new() {
            LambdaExpression expression = column;
            SqlQuery result = new Delete<T>(this.Provider);
            // From<T> returns the query with its table set, and the code keeps using that returned
            // instance so later constraints go onto it.
            result = result.From<T>();
            Constraint constraint = expression.ParseConstraint();
            result.Constraints.Add(constraint);
            return result;
        }

        /// <summary>
        /// Reads the column name from the lambda and the table from the provider. For example,
        /// Max&lt;Reagent&gt;(x =&gt; x.Price) parses "Price", looks up the table for the type name
        /// "Reagent", and selects MAX of that column from the table name the provider reports. The
        /// query is only built here, not executed.
        /// </summary>
        public SqlQuery Max<T>(Expression<Func<T, object>> column) {
            LambdaExpression expression = column;
            string parsedColName = expression.ParseObjectValue();
            string tableName = typeof(T).Name;
            // Uses the table name the provider reports rather than the CLR type name, so the SQL
            // matches the schema even if the two differ in spelling.
            string actualTableName = DataProvider.FindTable(tableName).Name;
            return new Select(DataProvider, new Aggregate(parsedColName, AggregateFunction.Max)).From(actualTableName);
        }

        /// <summary>
        /// Same lookup as Max, using the Provider property, which returns the same DataProvider
        /// field; only the aggregate function differs.
        /// </summary>
        public SqlQuery Min<T>(Expression<Func<T, object>> column) {
            LambdaExpression expression = column;
            string parsedColName = expression.ParseObjectValue();
            string tableName = typeof(T).Name;
            string actualTableName = Provider.FindTable(tableName).Name;
            return new Select(Provider, new Aggregate(parsedColName, AggregateFunction.Min)).From(actualTableName);
        }

        /// <summary>
        /// Same pattern with SUM; whether the column type can be summed is settled by the database
        /// when the query runs, not here.
        /// </summary>
        public SqlQuery Sum<T>(Expression<Func<T, object>> column) {
            LambdaExpression expression = column;
            string parsedColName = expression.ParseObjectValue();
            string tableName = typeof(T).Name;
            string actualTableName = Provider.FindTable(tableName).Name;
            return new Select(Provider, new Aggregate(parsedColName, AggregateFunction.Sum)).From(actualTableName);
        }

        /// <summary>
        /// Same pattern with the average aggregate.
        /// </summary>
        public SqlQuery Avg<T>(Expression<Func<T, object>> column) {
            LambdaExpression expression = column;
            string parsedColName = expression.ParseObjectValue();
            string tableName = typeof(T).Name;
            string actualTableName = Provider.FindTable(tableName).Name;
            return new Select(Provider, new Aggregate(parsedColName, AggregateFunction.Avg)).From(actualTableName);
        }

        /// <summary>
        /// Counts the parsed column with the same table lookup; nothing is executed, so the count
        /// comes only from running the returned query.
        /// </summary>
        public SqlQuery Count<T>(Expression<Func<T, object>> column) {
            LambdaExpression expression = column;
            string parsedColName = expression.ParseObjectValue();
            string tableName = typeof(T).Name;
            string actualTableName = Provider.FindTable(tableName).Name;
            return new Select(Provider, new Aggregate(parsedColName, AggregateFunction.Count)).From(actualTableName);
        }

        /// <summary>
        /// Same pattern with the variance aggregate (AggregateFunction.Var).
        /// </summary>
        public SqlQuery Variance<T>(Expression<Func<T, object>> column) {
            LambdaExpression expression = column;
            string parsedColName = expression.ParseObjectValue();
            string tableName = typeof(T).Name;
            string actualTableName = Provider.FindTable(tableName).Name;
            return new Select(Provider, new Aggregate(parsedColName, AggregateFunction.Var)).From(actualTableName);
        }

        /// <summary>
        /// Same pattern with the standard deviation aggregate (AggregateFunction.StDev).
        /// </summary>
        public SqlQuery StandardDeviation<T>(Expression<Func<T, object>> column) {
            LambdaExpression expression = column;
            string parsedColName = expression.ParseObjectValue();
            string tableName = typeof(T).Name;
            string actualTableName = Provider.FindTable(tableName).Name;
            return new Select(Provider, new Aggregate(parsedColName, AggregateFunction.StDev)).From(actualTableName);
        }
        #endregion
        
        #region ' Init Repos '

        /// <summary>
        /// Every constructor calls this after setting DataProvider. The query provider must be
        /// created first, because each Query below captures it, and all of them then share one
        /// instance.
        /// </summary>
        void Init(){
            provider = new DbQueryProvider(this.Provider);
            _AnalisysTemplates = new Query<AnalisysTemplate>(provider);
            _Biomaterials = new Query<Biomaterial>(provider);
            _Channels = new Query<Channel>(provider);
            _ChannelSettings = new Query<ChannelSetting>(provider);
            _ConfigurableParameters = new Query<ConfigurableParameter>(provider);
            _EnumerableValues = new Query<EnumerableValue>(provider);
            _FilterFunctions = new Query<FilterFunction>(provider);
            _FilterFunctionParameters = new Query<FilterFunctionParameter>(provider);
            _FilterFunctionParameterValues = new Query<FilterFunctionParameterValue>(provider);
            _Graphs = new Query<Graph>(provider);
            _GraphComponents = new Query<GraphComponent>(provider);
            _MatricesAutoFillEnumValue = new Query<MatrixAutoFillEnumValue>(provider);
            _MatricesAutoFillFunction = new Query<MatrixAutoFillFunction>(provider);
            _MatricesBiomaterial = new Query<MatrixBiomaterial>(provider);
            _MatricesClauseColumn = new Query<MatrixClauseColumn>(provider);
            _MatricesClauseColumnThreasholdValue = new Query<MatrixClauseColumnThreasholdValue>(provider);
            _MatricesClauseValue = new Query<MatrixClauseValue>(provider);
            _MatricesRecord = new Query<MatrixRecord>(provider);
            _MatricesResultColumn = new Query<MatrixResultColumn>(provider);
            _MatricesResultValue = new Query<MatrixResultValue>(provider);
            _MatricesSource = new Query<MatrixSource>(provider);
            _Methodics = new Query<Methodic>(provider);
            _MethodicBiomaterials = new Query<MethodicBiomaterial>(provider);
            _MethodicCmptGroups = new Query<MethodicCmptGroup>(provider);
            _MethodicGroups = new Query<MethodicGroup>(provider);
            _ReactionMixes = new Query<ReactionMix>(provider);
            _Reagents = new Query<Reagent>(provider);
            _ReagentSeries = new Query<ReagentSerie>(provider);
            _Resources = new Query<Resource>(provider);
            _ResultCalculationFunctions = new Query<ResultCalculationFunction>(provider);
            _ResultFunctionParameters = new Query<ResultFunctionParameter>(provider);
            _ResultInterpretationMatrices = new Query<ResultInterpretationMatrix>(provider);
            _SerieValues = new Query<SerieValue>(provider);
            _Tests = new Query<Test>(provider);
            _TestAvailableValues = new Query<TestAvailableValue>(provider);
            _Users = new Query<User>(provider);
            _UserMethodicGroups = new Query<UserMethodicGroup>(provider);
            
            // Registers the table definitions only when the schema holds no tables at all. If the
            // provider's schema already has any table, even one, nothing is added, so running Init
            // again over a filled schema adds no duplicates.
            if(DataProvider.Schema.Tables.Count==0)
            {
                // Each table definition gets the same DataProvider. FindTable and FindByPrimaryKey
                // search these definitions, in the order they are added here.
                DataProvider.Schema.Tables.Add(new AnalisysTemplateTable(DataProvider));
                DataProvider.Schema.Tables.Add(new BiomaterialTable(DataProvider));
                DataProvider.Schema.Tables.Add(new ChannelTable(DataProvider));
                DataProvider.Schema.Tables.Add(new ChannelSettingsTable(DataProvider));
                DataProvider.Schema.Tables.Add(new ConfigurableParameterTable(DataProvider));
                DataProvider.Schema.Tables.Add(new EnumerableValueTable(DataProvider));
                DataProvider.Schema.Tables.Add(new FilterFunctionTable(DataProvider));
                DataProvider.Schema.Tables.Add(new FilterFunctionParameterTable(DataProvider));
                DataProvider.Schema.Tables.Add(new FilterFunctionParameterValueTable(DataProvider));
                DataProvider.Schema.Tables.Add(new GraphTable(DataProvider));
                DataProvider.Schema.Tables.Add(new GraphComponentTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MatrixAutoFillEnumValueTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MatrixAutoFillFunctionTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MatrixBiomaterialTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MatrixClauseColumnTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MatrixClauseColumnThreasholdValueTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MatrixClauseValueTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MatrixRecordTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MatrixResultColumnTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MatrixResultValueTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MatrixSourceTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MethodicTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MethodicBiomaterialTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MethodicCmptGroupTable(DataProvider));
                DataProvider.Schema.Tables.Add(new MethodicGroupTable(DataProvider));
                DataProvider.Schema.Tables.Add(new ReactionMixTable(DataProvider));
                DataProvider.Schema.Tables.Add(new ReagentTable(DataProvider));
                DataProvider.Schema.Tables.Add(new ReagentSerieTable(DataProvider));
                DataProvider.Schema.Tables.Add(new ResourceTable(DataProvider));
                DataProvider.Schema.Tables.Add(new ResultCalculationFunctionTable(DataProvider));
                DataProvider.Schema.Tables.Add(new ResultFunctionParameterTable(DataProvider));
                DataProvider.Schema.Tables.Add(new ResultInterpretationMatrixTable(DataProvider));
                DataProvider.Schema.Tables.Add(new SerieValueTable(DataProvider));
                DataProvider.Schema.Tables.Add(new TestTable(DataProvider));
                DataProvider.Schema.Tables.Add(new TestAvailableValueTable(DataProvider));
                DataProvider.Schema.Tables.Add(new UserTable(DataProvider));
                DataProvider.Schema.Tables.Add(new UserMethodicGroupsTable(DataProvider));
            }
             
        }
        
        #endregion
    }
}
