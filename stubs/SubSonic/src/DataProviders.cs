// Stand-in for SubSonic 3 (SubSonic.DataProviders): the data provider and its factory, reading the
// connection string by name from the application's configuration and talking to MariaDB/MySQL
// through MySqlConnector. Only the members the data layer calls are here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data.Common;
using System.Linq;
using MySqlConnector;
using SubSonic.Schema;

namespace SubSonic.DataProviders
{
    /// <summary>A database reached through one connection string, with the tables registered on it.</summary>
    public interface IDataProvider
    {
        string ConnectionString { get; }
        IDatabaseSchema Schema { get; }
        ITable FindTable(string tableName);
        DbCommand CreateCommand();
    }

    /// <summary>The tables that the generated code registers on a provider.</summary>
    public interface IDatabaseSchema
    {
        IList<ITable> Tables { get; }
    }

    public class DatabaseSchema : IDatabaseSchema
    {
        readonly TableList tables = new TableList();
        public IList<ITable> Tables { get { return tables; } }
    }

    /// <summary>Tables of a schema; entities built on several threads may register them at once.</summary>
    internal class TableList : Collection<ITable>
    {
        protected override void InsertItem(int index, ITable item)
        {
            lock (this) base.InsertItem(index, item);
        }
    }

    /// <summary>MySQL/MariaDB provider over MySqlConnector.</summary>
    public class DbDataProvider : IDataProvider
    {
        readonly IDatabaseSchema schema = new DatabaseSchema();

        public DbDataProvider(string connectionString)
        {
            ConnectionString = connectionString ?? "";
        }

        public string ConnectionString { get; private set; }
        public IDatabaseSchema Schema { get { return schema; } }

        /// <summary>Matches the table name or the entity class name, ignoring case; null when none.</summary>
        public ITable FindTable(string tableName)
        {
            lock (schema.Tables)
            {
                return schema.Tables.FirstOrDefault(t => string.Equals(t.Name, tableName, StringComparison.OrdinalIgnoreCase))
                       ?? schema.Tables.FirstOrDefault(t => string.Equals(t.ClassName, tableName, StringComparison.OrdinalIgnoreCase));
            }
        }

        public DbCommand CreateCommand()
        {
            return new MySqlCommand();
        }
    }

    /// <summary>Hands out one cached provider per connection string name or raw connection string.</summary>
    public static class ProviderFactory
    {
        static readonly ConcurrentDictionary<string, IDataProvider> providers = new ConcurrentDictionary<string, IDataProvider>();

        /// <summary>Provider for the connection string of that name in the application's configuration.</summary>
        public static IDataProvider GetProvider(string connectionStringName)
        {
            return providers.GetOrAdd("name=" + connectionStringName, key =>
            {
                ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[connectionStringName];
                if (settings == null)
                    throw new ConfigurationErrorsException("Connection string '" + connectionStringName + "' is not in the application configuration.");
                return new DbDataProvider(settings.ConnectionString);
            });
        }

        /// <summary>Provider for a raw connection string ("test" gives the in-memory test repositories).</summary>
        public static IDataProvider GetProvider(string connectionString, string providerName)
        {
            return providers.GetOrAdd("cs=" + connectionString, key => new DbDataProvider(connectionString));
        }
    }
}
