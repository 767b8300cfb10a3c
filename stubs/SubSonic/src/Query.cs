// Stand-in for SubSonic 3 (SubSonic.Query): the fluent SELECT/DELETE builder (Select, Delete<T>,
// SqlQuery, Constraint) that the item providers and managers use, rendered as parameterised
// MySQL. Update<T>, Insert, Aggregate and BatchQuery are there for the generated helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;
using SubSonic.DataProviders;
using SubSonic.Linq.Structure;
using SubSonic.Schema;

namespace SubSonic.Query
{
    public enum ConstraintType
    {
        Where,
        And,
        Or
    }

    /// <summary>
    /// This stub's enum has fewer members than SubSonic's Comparison, which also covers comparisons
    /// such as not-equal and strict greater-than or less-than; the Expression member exists only
    /// here, for the lambda conditions.
    /// </summary>
    public enum Comparison
    {
        Equal,
        GreaterOrEquals,
        LessOrEquals,
        Like,
        In,
        NotIn,
        CloseParentheses,
        Expression
    }

    public enum AggregateFunction
    {
        Max,
        Min,
        Sum,
        Avg,
        Count,
        Var,
        StDev
    }

    public class Aggregate
    {
        public Aggregate(string columnName, AggregateFunction function)
        {
            ColumnName = columnName;
            Function = function;
        }

        public string ColumnName { get; private set; }
        public AggregateFunction Function { get; private set; }

        internal string ToSql(ITable table)
        {
            string fn = Function == AggregateFunction.Var ? "VARIANCE" : Function == AggregateFunction.StDev ? "STDDEV" : Function.ToString().ToUpperInvariant();
            return fn + "(" + Sql.ColumnRef(table, ColumnName) + ") AS " + Sql.Quote(ColumnName);
        }
    }

    /// <summary>Anything that can give its SQL command.</summary>
    public interface ISqlQuery
    {
        QueryCommand GetCommand();
    }

    /// <summary>One condition of a query's WHERE: column, comparison and value(s).</summary>
    public class Constraint
    {
        readonly SqlQuery query;

        /// <summary>
        /// The qualifiedColumnName argument is ignored in this stub; only the plain column name and
        /// the fragment's leading brackets are used when the SQL is rendered.
        /// </summary>
        public Constraint(ConstraintType condition, string columnName, string qualifiedColumnName, string constructionFragment, SqlQuery query)
        {
            Condition = condition;
            ColumnName = columnName;
            ConstructionFragment = constructionFragment;
            this.query = query;
        }

        internal Constraint(ConstraintType condition, LambdaExpression expression)
        {
            Condition = condition;
            Comparison = Comparison.Expression;
            Expression = expression;
        }

        internal ConstraintType Condition { get; private set; }
        internal string ColumnName { get; private set; }
        internal string ConstructionFragment { get; private set; }
        public Comparison Comparison { get; set; }
        internal object ParameterValue { get; private set; }
        internal IEnumerable InValues { get; private set; }
        internal SqlQuery InSelect { get; private set; }
        internal LambdaExpression Expression { get; private set; }
        /// <summary>Set by AndExpression: the condition opens a group closed before the next AND.</summary>
        internal bool OpensGroup { get; set; }

        SqlQuery Set(Comparison comparison, object value)
        {
            Comparison = comparison;
            ParameterValue = value;
            if (!query.Constraints.Contains(this))
                query.Constraints.Add(this);
            return query;
        }

        public SqlQuery IsEqualTo(object value) { return Set(Comparison.Equal, value); }
        public SqlQuery IsGreaterThanOrEqualTo(object value) { return Set(Comparison.GreaterOrEquals, value); }
        public SqlQuery IsLessThanOrEqualTo(object value) { return Set(Comparison.LessOrEquals, value); }
        public SqlQuery Like(string value) { return Set(Comparison.Like, value); }
        public SqlQuery In(IEnumerable values) { InValues = values; return Set(Comparison.In, null); }
        public SqlQuery In(SqlQuery select) { InSelect = select; return Set(Comparison.In, null); }
        public SqlQuery NotIn(IEnumerable values) { InValues = values; return Set(Comparison.NotIn, null); }

        internal string ToSql(ITable table, QueryCommand cmd)
        {
            if (Comparison == Comparison.Expression)
                return WhereTranslator.Translate(Expression, table, cmd);
            // Opening brackets written into the fragment (e.g. "(Status") are kept; the rest must be a column.
            string open = ConstructionFragment == null ? "" : new string('(', ConstructionFragment.TakeWhile(ch => ch == '(').Count());
            string column = Sql.ColumnRef(table, ColumnName);
            switch (Comparison)
            {
                case Comparison.Equal:
                    return open + column + (ParameterValue == null ? " IS NULL" : " = " + cmd.AddParameter(ParameterValue));
                case Comparison.GreaterOrEquals: return open + column + " >= " + cmd.AddParameter(ParameterValue);
                case Comparison.LessOrEquals: return open + column + " <= " + cmd.AddParameter(ParameterValue);
                case Comparison.Like: return open + column + " LIKE " + cmd.AddParameter(ParameterValue);
                case Comparison.In:
                case Comparison.NotIn:
                    string not = Comparison == Comparison.NotIn ? "NOT " : "";
                    if (InSelect != null)
                        return open + column + " " + not + "IN (" + InSelect.BuildSelect(cmd, false) + ")";
                    // NULLs never match an IN list, so they are left out of it.
                    var names = InValues.Cast<object>().Where(v => v != null).Select(cmd.AddParameter).ToList();
                    if (names.Count == 0) return open + (not == "" ? "1 = 0" : "1 = 1");
                    return open + column + " " + not + "IN (" + string.Join(", ", names) + ")";
            }
            throw new NotSupportedException("Comparison " + Comparison);
        }
    }

    /// <summary>A SELECT (or DELETE) over one table, built step by step.</summary>
    public class SqlQuery : ISqlQuery
    {
        protected readonly IDataProvider provider;
        internal ITable fromTable;
        internal readonly List<string> selectColumns = new List<string>();
        internal readonly List<Aggregate> aggregates = new List<Aggregate>();
        readonly List<KeyValuePair<string, bool>> orderBy = new List<KeyValuePair<string, bool>>();
        readonly List<Constraint> constraints = new List<Constraint>();
        int pageIndex, pageSize;
        protected bool isDelete;

        public SqlQuery(IDataProvider provider)
        {
            this.provider = provider;
        }

        public List<Constraint> Constraints { get { return constraints; } }

        ITable Table(string name)
        {
            ITable table = provider.FindTable(name);
            if (table == null)
                throw new InvalidOperationException("No table is registered for " + name + ".");
            return table;
        }

        public SqlQuery From<T>()
        {
            fromTable = Table(typeof(T).Name);
            return this;
        }

        public SqlQuery From(string tableName)
        {
            fromTable = Table(tableName);
            return this;
        }

        public Constraint Where(string columnName)
        {
            return new Constraint(ConstraintType.Where, columnName, columnName, columnName, this);
        }

        public Constraint And(string columnName)
        {
            return new Constraint(ConstraintType.And, columnName, columnName, columnName, this);
        }

        public Constraint Or(string columnName)
        {
            return new Constraint(ConstraintType.Or, columnName, columnName, columnName, this);
        }

        /// <summary>AND ( column ... : the group closes itself before the next AND or at the end.</summary>
        public Constraint AndExpression(string columnName)
        {
            return new Constraint(ConstraintType.And, columnName, columnName, columnName, this) { OpensGroup = true };
        }

        /// <summary>Adds a predicate; its members are resolved by name against the FROM table.</summary>
        public SqlQuery Where<T>(Expression<Func<T, bool>> expression)
        {
            constraints.Add(new Constraint(constraints.Count == 0 ? ConstraintType.Where : ConstraintType.And, expression));
            return this;
        }

        public SqlQuery OrderAsc(params string[] columns)
        {
            orderBy.AddRange(columns.Select(c => new KeyValuePair<string, bool>(c, true)));
            return this;
        }

        public SqlQuery OrderDesc(params string[] columns)
        {
            orderBy.AddRange(columns.Select(c => new KeyValuePair<string, bool>(c, false)));
            return this;
        }

        /// <summary>Limits the result to one page; pageIndex starts at 1.</summary>
        public SqlQuery Paged(int pageIndex, int pageSize)
        {
            this.pageIndex = pageIndex;
            this.pageSize = pageSize;
            return this;
        }

        ITable From()
        {
            if (fromTable == null) throw new InvalidOperationException("The query has no FROM table.");
            return fromTable;
        }

        string BuildWhere(QueryCommand cmd)
        {
            var sb = new StringBuilder();
            bool first = true, groupOpen = false;
            foreach (Constraint c in constraints)
            {
                if (c.Comparison == Comparison.CloseParentheses)
                {
                    sb.Append(")");
                    continue;
                }
                if (groupOpen && c.Condition != ConstraintType.Or)
                {
                    sb.Append(")");
                    groupOpen = false;
                }
                sb.Append(first ? " WHERE " : c.Condition == ConstraintType.Or ? " OR " : " AND ");
                if (c.OpensGroup)
                {
                    sb.Append("(");
                    groupOpen = true;
                }
                sb.Append(c.ToSql(From(), cmd));
                first = false;
            }
            if (groupOpen) sb.Append(")");
            return sb.ToString();
        }

        internal string BuildSelect(QueryCommand cmd, bool withPaging)
        {
            ITable table = From();
            var columns = selectColumns.Select(c => Sql.ColumnRef(table, c)).Concat(aggregates.Select(a => a.ToSql(table))).ToList();
            var sb = new StringBuilder("SELECT ");
            sb.Append(columns.Count == 0 ? Sql.TableRef(table) + ".*" : string.Join(", ", columns));
            sb.Append(" FROM ").Append(Sql.TableRef(table));
            sb.Append(BuildWhere(cmd));
            if (!withPaging) return sb.ToString();
            var order = orderBy.ToList();
            if (order.Count == 0 && pageSize > 0 && table.PrimaryKey != null)
                order.Add(new KeyValuePair<string, bool>(table.PrimaryKey.Name, true));
            if (order.Count > 0)
                sb.Append(" ORDER BY ").Append(string.Join(", ", order.Select(o => Sql.ColumnRef(table, o.Key) + (o.Value ? " ASC" : " DESC"))));
            if (pageSize > 0)
                sb.Append(" LIMIT ").Append(pageSize).Append(" OFFSET ").Append(Math.Max(0, pageIndex - 1) * pageSize);
            return sb.ToString();
        }

        public QueryCommand GetCommand()
        {
            var cmd = new QueryCommand("", provider);
            cmd.CommandSql = isDelete ? "DELETE FROM " + Sql.TableRef(From()) + BuildWhere(cmd) : BuildSelect(cmd, true);
            return cmd;
        }

        /// <summary>Runs the statement; returns the rows affected.</summary>
        public int Execute()
        {
            return Sql.NonQuery(GetCommand());
        }

        public List<T> ExecuteTypedList<T>()
        {
            return Sql.Materialize<T>(Sql.Rows(GetCommand()), provider.FindTable(typeof(T).Name));
        }

        public List<T> ToList<T>()
        {
            return ExecuteTypedList<T>();
        }

        public T ExecuteSingle<T>()
        {
            return ExecuteTypedList<T>().FirstOrDefault();
        }

        /// <summary>Number of rows the conditions select, without ordering or paging.</summary>
        public int GetRecordCount()
        {
            var cmd = new QueryCommand("", provider);
            cmd.CommandSql = "SELECT COUNT(*) FROM " + Sql.TableRef(From()) + BuildWhere(cmd);
            return Convert.ToInt32(Sql.Scalar(cmd));
        }
    }

    public class Select : SqlQuery
    {
        public Select(IDataProvider provider)
            : base(provider)
        {
        }

        public Select(IDataProvider provider, params string[] columns)
            : base(provider)
        {
            selectColumns.AddRange(columns);
        }

        public Select(IDataProvider provider, params Aggregate[] aggregates)
            : base(provider)
        {
            this.aggregates.AddRange(aggregates);
        }
    }

    /// <summary>DELETE FROM the table of T.</summary>
    public class Delete<T> : SqlQuery where T : new()
    {
        public Delete(IDataProvider provider)
            : base(provider)
        {
            isDelete = true;
            From<T>();
        }
    }

    /// <summary>UPDATE of the table of T (created by the generated helpers only).</summary>
    public class Update<T> where T : new()
    {
        /// <summary>
        /// The provider is ignored and the class has no members in this stub, unlike SubSonic's
        /// Update&lt;T&gt;, which builds and runs an UPDATE statement.
        /// </summary>
        public Update(IDataProvider provider)
        {
        }
    }

    /// <summary>INSERT builder (created by the generated helpers only).</summary>
    public class Insert
    {
        /// <summary>
        /// The provider is ignored and the class has no members in this stub, unlike SubSonic's
        /// Insert, which builds and runs an INSERT statement.
        /// </summary>
        public Insert(IDataProvider provider)
        {
        }
    }

    /// <summary>A ready command (the entity INSERT/UPDATE/DELETE statements).</summary>
    internal class CommandQuery : ISqlQuery
    {
        readonly QueryCommand command;

        public CommandQuery(QueryCommand command)
        {
            this.command = command;
        }

        public QueryCommand GetCommand()
        {
            return command;
        }
    }

    /// <summary>Several queries sent as one batch, read back as one multi-result reader.</summary>
    public class BatchQuery
    {
        readonly IDataProvider provider;
        readonly DbQueryProvider queryProvider;
        readonly List<QueryCommand> commands = new List<QueryCommand>();

        public BatchQuery(IDataProvider provider, DbQueryProvider queryProvider)
        {
            this.provider = provider;
            this.queryProvider = queryProvider;
        }

        public void Queue<T>(IQueryable<T> query)
        {
            commands.Add(queryProvider.GetCommand(query.Expression));
        }

        public void Queue(ISqlQuery query)
        {
            commands.Add(query.GetCommand());
        }

        /// <summary>The caller disposes the reader, which closes its connection.</summary>
        public IDataReader ExecuteReader()
        {
            var connection = new MySqlConnection(provider.ConnectionString);
            var cmd = new MySqlCommand("", connection);
            var sql = new StringBuilder();
            for (int i = 0; i < commands.Count; i++)
            {
                string prefix = "@b" + i + "_";
                sql.Append(Regex.Replace(commands[i].CommandSql, @"@p(\d+)\b", m => prefix + m.Groups[1].Value)).Append(";\n");
                foreach (var p in commands[i].Parameters)
                    cmd.Parameters.AddWithValue(prefix + p.Key.Substring(2), p.Value);
            }
            cmd.CommandText = sql.ToString();
            connection.Open();
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }
    }
}
