// Stand-in for the maker's application framework: database connections by key (Torderel.Framework.Data).
// A configuration's DatabasePathName "\\server\database" (server may be "host,port") becomes a
// System.Data.SqlClient connection string for the SQL Server stand-in.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Torderel.Framework.Data
{
    /// <summary>How a configuration names its database.</summary>
    public enum DatabaseDefinition
    {
        DirectlyInConfiguration
    }

    public class ConnectionConfiguration
    {
        public string Key { get; set; }
        public string DatabaseUserName { get; set; }
        public string ApplicationName { get; set; }
        public bool UseConserve { get; set; }
        public DatabaseDefinition DatabaseIsDefinedBy { get; set; }
        public string DatabasePathName { get; set; }

        /// <summary>The connection string: server and database from DatabasePathName; UseConserve keeps pooled
        /// connections.</summary>
        public string ToConnectionString()
        {
            string[] parts = (DatabasePathName ?? "").TrimStart('\\').Split(new[] { '\\' }, 2);
            if (parts.Length != 2 || parts[0].Length == 0)
            {
                throw new ArgumentException("The database path \"" + DatabasePathName + "\" is not \\\\server\\database.");
            }
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = parts[0],
                InitialCatalog = parts[1],
                UserID = DatabaseUserName ?? "",
                Password = "",
                ApplicationName = ApplicationName ?? "",
                Pooling = UseConserve
            };
            return builder.ConnectionString;
        }
    }

    public interface ITorderelSqlConnection
    {
        SqlConnection Connection { get; }
    }

    public interface IConnectionManager
    {
        bool ContainsKey(string key);
        void AddNew(ConnectionConfiguration configuration);
        T Get<T>(string key);
    }

    public class TorderelSqlConnection : ITorderelSqlConnection
    {
        public TorderelSqlConnection(ConnectionConfiguration configuration)
        {
            Connection = new SqlConnection(configuration.ToConnectionString());
        }

        public SqlConnection Connection { get; }
    }

    /// <summary>Holds one connection per configuration key.</summary>
    public class ConnectionManager : IConnectionManager
    {
        private readonly Dictionary<string, TorderelSqlConnection> _connections = new Dictionary<string, TorderelSqlConnection>();

        public bool ContainsKey(string key)
        {
            return _connections.ContainsKey(key);
        }

        public void AddNew(ConnectionConfiguration configuration)
        {
            _connections.Add(configuration.Key, new TorderelSqlConnection(configuration));
        }

        public T Get<T>(string key)
        {
            return (T)(object)_connections[key];
        }
    }
}
