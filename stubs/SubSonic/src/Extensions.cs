// Stand-in for SubSonic 3 (SubSonic.Extensions): the extension methods the generated entities
// call: ChangeTypeTo, IDataReader.Load, the entity INSERT/UPDATE/DELETE queries and the lambda
// helpers of the generated database class.
using System;
using System.Data;
using System.Linq.Expressions;
using SubSonic.DataProviders;
using SubSonic.Query;
using SubSonic.Schema;
using Constraint = SubSonic.Query.Constraint;

namespace SubSonic.Extensions
{
    public static class Objects
    {
        /// <summary>Converts a value (e.g. a generated key) to T; null and DBNull give default(T).</summary>
        public static T ChangeTypeTo<T>(this object value)
        {
            return (T)Sql.ChangeType(value, typeof(T));
        }
    }

    public static class Readers
    {
        /// <summary>Fills the item's properties from the reader's current row.</summary>
        public static void Load<T>(this IDataReader rdr, T item)
        {
            Sql.Fill(item, Sql.ReadRow(rdr), null);
        }
    }

    /// <summary>Entity statements, e.g. for a transaction of several saves.</summary>
    public static class Database
    {
        static ITable TableOf(object item, IDataProvider provider)
        {
            ITable table = provider.FindTable(item.GetType().Name);
            if (table == null)
                throw new InvalidOperationException("No table is registered for " + item.GetType().Name + ".");
            return table;
        }

        public static ISqlQuery ToInsertQuery<T>(this T item, IDataProvider provider)
        {
            return new CommandQuery(Sql.Insert(TableOf(item, provider), item));
        }

        /// <summary>UPDATE of the changed columns (every column when the item tracks none).</summary>
        public static ISqlQuery ToUpdateQuery<T>(this T item, IDataProvider provider)
        {
            var record = item as IActiveRecord;
            var dirty = record == null ? null : record.GetDirtyColumns();
            return new CommandQuery(Sql.Update(TableOf(item, provider), item, dirty != null && dirty.Count > 0 ? dirty : null));
        }

        public static ISqlQuery ToDeleteQuery<T>(this T item, IDataProvider provider)
        {
            return new CommandQuery(Sql.Delete(TableOf(item, provider), item));
        }
    }

    public static class Lambda
    {
        /// <summary>The predicate as one WHERE/AND condition of a query.</summary>
        public static Constraint ParseConstraint(this LambdaExpression expression)
        {
            return new Constraint(ConstraintType.Where, expression);
        }

        /// <summary>The member a lambda such as x =&gt; x.Id reads ("Id").</summary>
        public static string ParseObjectValue(this LambdaExpression expression)
        {
            Expression body = expression.Body;
            while (body.NodeType == ExpressionType.Convert) body = ((UnaryExpression)body).Operand;
            var member = body as MemberExpression;
            if (member == null)
                throw new ArgumentException("Expected a member access: " + expression);
            return member.Member.Name;
        }
    }
}
