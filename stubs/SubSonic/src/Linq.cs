// Stand-in for SubSonic 3 (SubSonic.Linq.Structure): the LINQ provider behind Query<T>. The
// Where conditions applied straight to a table (and the predicate of Any/First/Count/...) become
// a parameterised WHERE; what cannot be translated, and every other operator, runs in memory
// over the rows read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SubSonic.DataProviders;
using SubSonic.Query;
using SubSonic.Schema;

namespace SubSonic.Linq.Structure
{
    public class DbQueryProvider : IQueryProvider
    {
        static readonly string[] predicateOperators = { "Any", "First", "FirstOrDefault", "Single", "SingleOrDefault", "Count", "LongCount" };

        public DbQueryProvider(IDataProvider provider)
        {
            DataProvider = provider;
        }

        public IDataProvider DataProvider { get; private set; }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new Query<TElement>(this, expression);
        }

        public IQueryable CreateQuery(Expression expression)
        {
            Type element = ElementType(expression.Type);
            return (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(element),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this, expression }, null);
        }

        public TResult Execute<TResult>(Expression expression)
        {
            return (TResult)Execute(expression);
        }

        public object Execute(Expression expression)
        {
            Expression rewritten = Rewrite(expression);
            IQueryProvider memory = new List<int>().AsQueryable().Provider;
            if (typeof(IEnumerable).IsAssignableFrom(expression.Type) && expression.Type != typeof(string))
                return memory.CreateQuery(rewritten);
            return memory.Execute(rewritten);
        }

        /// <summary>The SELECT for a query whose conditions all translate (used by batches).</summary>
        internal QueryCommand GetCommand(Expression expression)
        {
            Type element;
            var predicates = new List<LambdaExpression>();
            // Only a plain chain of Where calls on a registered table gets a command here;
            // anything else throws, whereas SubSonic's own provider builds the SQL command for a
            // wider LINQ query, ordering and paging included.
            if (!WhereChain(expression, predicates, out element))
                throw new NotSupportedException("Only Where conditions over a table can be batched.");
            QueryCommand cmd;
            if (!TrySelect(element, predicates, out cmd))
                throw new NotSupportedException("The conditions cannot be translated to SQL.");
            return cmd;
        }

        static Type ElementType(Type seqType)
        {
            Type enumerable = seqType.IsGenericType && seqType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? seqType
                : seqType.GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable.GetGenericArguments()[0];
        }

        static LambdaExpression Lambda(Expression e)
        {
            while (e.NodeType == ExpressionType.Quote) e = ((UnaryExpression)e).Operand;
            return e as LambdaExpression;
        }

        /// <summary>True when the expression is Where(...Where(table)...): collects the predicates.</summary>
        static bool WhereChain(Expression e, List<LambdaExpression> predicates, out Type element)
        {
            element = null;
            var constant = e as ConstantExpression;
            if (constant != null && constant.Value is IQueryRoot)
            {
                element = ((IQueryRoot)constant.Value).ElementType;
                return true;
            }
            var call = e as MethodCallExpression;
            if (call != null && call.Method.DeclaringType == typeof(Queryable) && call.Method.Name == "Where"
                && Lambda(call.Arguments[1]).Parameters.Count == 1)
            {
                predicates.Insert(0, Lambda(call.Arguments[1]));
                return WhereChain(call.Arguments[0], predicates, out element);
            }
            return false;
        }

        bool TrySelect(Type element, List<LambdaExpression> predicates, out QueryCommand cmd)
        {
            ITable table = DataProvider.FindTable(element.Name);
            if (table == null)
                throw new InvalidOperationException("No table is registered for " + element.Name + ".");
            cmd = new QueryCommand("", DataProvider);
            var conditions = new List<string>();
            foreach (LambdaExpression predicate in predicates)
            {
                string sql;
                if (!WhereTranslator.TryTranslate(predicate, table, cmd, out sql)) return false;
                conditions.Add(sql);
            }
            cmd.CommandSql = "SELECT * FROM " + Sql.TableRef(table) + (conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", conditions));
            return true;
        }

        Expression Load(Type element, QueryCommand cmd)
        {
            IList rows = Sql.Materialize(element, Sql.Rows(cmd), DataProvider.FindTable(element.Name));
            return Expression.Constant(Queryable.AsQueryable(rows), typeof(IQueryable<>).MakeGenericType(element));
        }

        /// <summary>Replaces the table (with the conditions translated to SQL) by the rows it returns.</summary>
        Expression Rewrite(Expression e)
        {
            Type element;
            var predicates = new List<LambdaExpression>();
            QueryCommand cmd;
            if (WhereChain(e, predicates, out element))
            {
                if (TrySelect(element, predicates, out cmd))
                    return Load(element, cmd);
                if (predicates.Count == 0) throw new InvalidOperationException("A table query could not be built.");
            }
            var call = e as MethodCallExpression;
            if (call == null || call.Arguments.Count == 0) return e;
            if (call.Method.DeclaringType == typeof(Queryable) && predicateOperators.Contains(call.Method.Name)
                && call.Arguments.Count == 2 && WhereChain(call.Arguments[0], predicates = new List<LambdaExpression>(), out element))
            {
                predicates.Add(Lambda(call.Arguments[1]));
                if (TrySelect(element, predicates, out cmd))
                {
                    MethodInfo plain = typeof(Queryable).GetMethods()
                        .First(m => m.Name == call.Method.Name && m.GetParameters().Length == 1)
                        .MakeGenericMethod(element);
                    return Expression.Call(plain, Load(element, cmd));
                }
            }
            var args = call.Arguments.ToList();
            args[0] = Rewrite(args[0]);
            return call.Update(call.Object, args);
        }
    }
}
