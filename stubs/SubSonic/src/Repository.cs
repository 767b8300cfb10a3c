// Stand-in for SubSonic 3 (SubSonic.Repository): the repository the generated entities save and
// query through (SQL against the provider's database), and the in-memory TestRepository used
// when the connection string is "test".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SubSonic.DataProviders;
using SubSonic.Linq.Structure;
using SubSonic.Query;
using SubSonic.Schema;

namespace SubSonic.Repository
{
    /// <summary>What a repository needs from the generated database class.</summary>
    public interface IQuerySurface
    {
        IDataProvider Provider { get; }
        DbQueryProvider QueryProvider { get; }
        ITable FindTable(string tableName);
    }

    public interface IRepository<T>
    {
        IQueryable<T> GetAll();
        IQueryable<T> Find(Expression<Func<T, bool>> expression);
        PagedList<T> GetPaged(int pageIndex, int pageSize);
        PagedList<T> GetPaged(string sortBy, int pageIndex, int pageSize);
        bool Load<TItem>(TItem item, Expression<Func<TItem, bool>> expression);
        object Add(T item, IDataProvider provider);
        int Update(T item, IDataProvider provider);
        int Delete(object key);
        int Delete(object key, IDataProvider provider);
        int DeleteMany(Expression<Func<T, bool>> expression);
        ITable GetTable();
    }

    /// <summary>Repository over the table of T in the database of the given surface.</summary>
    public class SubSonicRepository<T> : IRepository<T> where T : class, new()
    {
        readonly IDataProvider provider;
        readonly ITable table;

        public SubSonicRepository(IQuerySurface db)
        {
            provider = db.Provider;
            table = provider.FindTable(typeof(T).Name);
            if (table == null)
                throw new InvalidOperationException("No table is registered for " + typeof(T).Name + ".");
        }

        public ITable GetTable()
        {
            return table;
        }

        public IQueryable<T> GetAll()
        {
            return new Query<T>(provider);
        }

        public IQueryable<T> Find(Expression<Func<T, bool>> expression)
        {
            return GetAll().Where(expression);
        }

        /// <summary>pageIndex starts at 0.</summary>
        public PagedList<T> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            return new PagedList<T>(new Select(provider).From(table.Name).OrderAsc(sortBy).Paged(pageIndex + 1, pageSize).ExecuteTypedList<T>());
        }

        public PagedList<T> GetPaged(int pageIndex, int pageSize)
        {
            return GetPaged(table.PrimaryKey.Name, pageIndex, pageSize);
        }

        /// <summary>Fills the item from the first matching row; false when there is none.</summary>
        public bool Load<TItem>(TItem item, Expression<Func<TItem, bool>> expression)
        {
            var cmd = new QueryCommand("", provider);
            cmd.CommandSql = "SELECT * FROM " + Sql.TableRef(table) + " WHERE " + WhereTranslator.Translate(expression, table, cmd) + " LIMIT 1";
            var row = Sql.Rows(cmd).FirstOrDefault();
            if (row == null) return false;
            Sql.Fill(item, row, table);
            return true;
        }

        /// <summary>INSERT of every column but the auto-increment key; returns the new key.</summary>
        public object Add(T item, IDataProvider provider)
        {
            long id;
            Sql.NonQuery(Sql.Insert(table, item), out id);
            if (table.PrimaryKey != null && table.PrimaryKey.AutoIncrement)
                return id;
            var record = item as IActiveRecord;
            return record == null ? null : record.KeyValue();
        }

        /// <summary>UPDATE of the columns changed since the item was loaded.</summary>
        public int Update(T item, IDataProvider provider)
        {
            var record = item as IActiveRecord;
            List<IColumn> dirty = record == null ? null : record.GetDirtyColumns();
            QueryCommand cmd = Sql.Update(table, item, dirty);
            if (cmd == null) return 0;
            int result = Sql.NonQuery(cmd);
            if (dirty != null) dirty.Clear();
            return result;
        }

        public int Delete(object key)
        {
            return Sql.NonQuery(Sql.DeleteByKey(table, key));
        }

        /// <summary>As Add and Update, on the table's own database whatever provider is given.</summary>
        public int Delete(object key, IDataProvider provider)
        {
            return Delete(key);
        }

        public int DeleteMany(Expression<Func<T, bool>> expression)
        {
            var cmd = new QueryCommand("", provider);
            string where;
            if (WhereTranslator.TryTranslate(expression, table, cmd, out where))
            {
                cmd.CommandSql = "DELETE FROM " + Sql.TableRef(table) + " WHERE " + where;
                return Sql.NonQuery(cmd);
            }
            return Find(expression).ToList().Sum(item => Sql.NonQuery(Sql.Delete(table, item)));
        }
    }

    /// <summary>In-memory repository over the public list _items (connection string "test").</summary>
    public class TestRepository<T> : IRepository<T> where T : class, new()
    {
        public List<T> _items = new List<T>();
        readonly ITable table;

        public TestRepository(IQuerySurface db)
        {
            table = db.Provider.FindTable(typeof(T).Name);
        }

        public ITable GetTable()
        {
            return table;
        }

        public IQueryable<T> GetAll()
        {
            return _items.AsQueryable();
        }

        public IQueryable<T> Find(Expression<Func<T, bool>> expression)
        {
            return _items.AsQueryable().Where(expression);
        }

        public PagedList<T> GetPaged(string sortBy, int pageIndex, int pageSize)
        {
            var prop = typeof(T).GetProperty(sortBy);
            var sorted = prop == null ? _items : _items.OrderBy(i => prop.GetValue(i, null)).ToList();
            return new PagedList<T>(sorted.Skip(pageIndex * pageSize).Take(pageSize));
        }

        public PagedList<T> GetPaged(int pageIndex, int pageSize)
        {
            return GetPaged(table.PrimaryKey.Name, pageIndex, pageSize);
        }

        public bool Load<TItem>(TItem item, Expression<Func<TItem, bool>> expression)
        {
            object found = _items.OfType<TItem>().AsQueryable().Where(expression).FirstOrDefault();
            if (found == null) return false;
            var row = table.Columns.ToDictionary(c => c.Name, c => Sql.GetColumnValue(found, c.Name), StringComparer.OrdinalIgnoreCase);
            Sql.Fill(item, row, table);
            return true;
        }

        /// <summary>Adds the item; an auto-increment key gets the next free value.</summary>
        public object Add(T item, IDataProvider provider)
        {
            object key = null;
            if (table != null && table.PrimaryKey != null && table.PrimaryKey.AutoIncrement)
                key = _items.Select(i => Convert.ToInt64(Sql.GetColumnValue(i, table.PrimaryKey.Name))).DefaultIfEmpty(0).Max() + 1;
            _items.Add(item);
            var record = item as IActiveRecord;
            return key ?? (record == null ? null : record.KeyValue());
        }

        /// <summary>The list holds the items themselves, so there is nothing to write.</summary>
        public int Update(T item, IDataProvider provider)
        {
            return _items.Contains(item) ? 1 : 0;
        }

        public int Delete(object key, IDataProvider provider)
        {
            return Delete(key);
        }

        public int Delete(object key)
        {
            return _items.RemoveAll(i => i is IActiveRecord && Equals(((IActiveRecord)i).KeyValue(), key));
        }

        public int DeleteMany(Expression<Func<T, bool>> expression)
        {
            Func<T, bool> predicate = expression.Compile();
            return _items.RemoveAll(i => predicate(i));
        }
    }
}
