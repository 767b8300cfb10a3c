// Stand-in for SubSonic 3 (SubSonic.Schema): table and column descriptions used by the generated
// *Table classes, the active-record contract of the entities, paged lists and the LINQ query root.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using SubSonic.DataProviders;
using SubSonic.Linq.Structure;

namespace SubSonic.Schema
{
    public interface IColumn
    {
        string Name { get; }
        bool IsPrimaryKey { get; }
        bool AutoIncrement { get; }
    }

    public interface ITable
    {
        string Name { get; }
        string ClassName { get; }
        string SchemaName { get; }
        IList<IColumn> Columns { get; }
        IColumn PrimaryKey { get; }
        IDataProvider Provider { get; }
        IColumn GetColumn(string columnName);
        /// <summary>The provider the table belongs to, as the source of a query over it.</summary>
        IDataProvider Scope();
    }

    public class DatabaseTable : ITable
    {
        readonly List<IColumn> columns = new List<IColumn>();

        public DatabaseTable(string tableName, IDataProvider provider)
        {
            Name = tableName;
            ClassName = tableName;
            Provider = provider;
        }

        public string Name { get; set; }
        public string ClassName { get; set; }
        public string SchemaName { get; set; }
        public IDataProvider Provider { get; private set; }
        public IList<IColumn> Columns { get { return columns; } }

        public IColumn PrimaryKey
        {
            get { return columns.FirstOrDefault(c => c.IsPrimaryKey); }
        }

        /// <summary>Column by name, ignoring case; null when the table has none.</summary>
        public IColumn GetColumn(string columnName)
        {
            return columns.FirstOrDefault(c => string.Equals(c.Name, columnName, StringComparison.OrdinalIgnoreCase));
        }

        public IDataProvider Scope()
        {
            return Provider;
        }
    }

    public class DatabaseColumn : IColumn
    {
        public DatabaseColumn(string columnName, ITable table)
        {
            Name = columnName;
            Table = table;
        }

        public string Name { get; set; }
        public ITable Table { get; set; }
        public DbType DataType { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool IsNullable { get; set; }
        public bool AutoIncrement { get; set; }
        public bool IsForeignKey { get; set; }
        public int MaxLength { get; set; }
    }

    /// <summary>What the repositories need from an entity: its key and its new/loaded/dirty state.</summary>
    public interface IActiveRecord
    {
        string KeyName();
        object KeyValue();
        void SetKeyValue(object value);
        bool IsNew();
        void SetIsNew(bool state);
        bool IsLoaded();
        void SetIsLoaded(bool state);
        List<IColumn> GetDirtyColumns();
        void Save();
        void Delete();
    }

    /// <summary>One page of rows.</summary>
    public class PagedList<T> : List<T>
    {
        public PagedList(IEnumerable<T> page)
            : base(page)
        {
        }
    }

    /// <summary>Marks the root of a LINQ query over one table.</summary>
    internal interface IQueryRoot
    {
        Type ElementType { get; }
    }

    /// <summary>LINQ query over the table of T; run by <see cref="DbQueryProvider"/>.</summary>
    public class Query<T> : IOrderedQueryable<T>, IQueryRoot
    {
        readonly DbQueryProvider provider;
        readonly Expression expression;

        public Query(DbQueryProvider provider)
        {
            this.provider = provider;
            expression = Expression.Constant(this);
        }

        public Query(IDataProvider dataProvider)
            : this(new DbQueryProvider(dataProvider))
        {
        }

        internal Query(DbQueryProvider provider, Expression expression)
        {
            this.provider = provider;
            this.expression = expression;
        }

        public Type ElementType { get { return typeof(T); } }
        public Expression Expression { get { return expression; } }
        public IQueryProvider Provider { get { return provider; } }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)provider.Execute(expression)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
