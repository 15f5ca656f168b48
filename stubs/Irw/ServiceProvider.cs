// Stand-in for the accounting system's data service (Torderel.Irw.SystemComponents.ServiceProvider.Interface).
// A connection is opened with an XML text <Connection DataPath="" BeraterNr="" MandantenNr="" Jahr=""/>; an
// empty DataPath means the stand-in's data path (Torderel.Irw.DataFiles.DataFolder). A command is the XML text
// <Command Table="result table" File="CSV file in the data path"> with <Column Name="" Type="System.Int32"/>
// for each result column (string when no type is given) and <Where Column="" Value=""/> for each filter.
// Fill answers it from the CSV file: the rows that meet every filter and match every value of the connection
// (other than the data path, empty or "0") for which the file has a column of the same name.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Torderel.Irw.DataFiles;

namespace Torderel.Irw.SystemComponents.ServiceProvider.Interface
{
    public static class ServiceProviderFactory
    {
        public static object GetObject(Type type)
        {
            if (type == typeof(IServiceConnection))
            {
                return new ServiceConnection();
            }
            if (type == typeof(IServiceDataAdapter))
            {
                return new ServiceDataAdapter();
            }
            throw new ArgumentException("The service provider offers no " + type.FullName + ".");
        }
    }

    public interface IServiceConnection : IDisposable
    {
        ConnectionState State { get; }

        /// <summary>The last error of the connection or of a command run on it; empty if none.</summary>
        string ErrorInfo { get; }

        void Open(string connectionString);

        void Close();
    }

    public interface IServiceDataAdapter : IDisposable
    {
        void Open(string xmlCommand, IServiceConnection connection);

        int Fill(DataTable dataTable);
    }

    internal class ServiceConnection : IServiceConnection
    {
        public ConnectionState State { get; private set; } = ConnectionState.Closed;

        public string ErrorInfo { get; internal set; } = "";

        internal string DataPath { get; private set; }

        /// <summary>BeraterNr, MandantenNr and Jahr of the connection, each filtering a column of that name.</summary>
        internal Dictionary<string, string> Values { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void Open(string connectionString)
        {
            XElement connection = XElement.Parse(connectionString);
            string dataPath = (string)connection.Attribute("DataPath");
            DataPath = string.IsNullOrEmpty(dataPath) ? DataFolder.Path : dataPath;
            foreach (XAttribute value in connection.Attributes().Where(a => a.Name != "DataPath"))
            {
                Values[value.Name.LocalName] = value.Value;
            }
            if (!Directory.Exists(DataPath))
            {
                ErrorInfo = "Data path not found: " + DataPath;
                return;
            }
            ErrorInfo = "";
            State = ConnectionState.Open;
        }

        public void Close()
        {
            State = ConnectionState.Closed;
        }

        public void Dispose()
        {
            Close();
        }
    }

    internal class ServiceDataAdapter : IServiceDataAdapter
    {
        private XElement _command;
        private ServiceConnection _connection;

        public void Open(string xmlCommand, IServiceConnection connection)
        {
            _connection = (ServiceConnection)connection;
            if (_connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection is not open.");
            }
            _command = XElement.Parse(xmlCommand);
        }

        public int Fill(DataTable dataTable)
        {
            dataTable.TableName = (string)_command.Attribute("Table");
            foreach (XElement column in _command.Elements("Column"))
            {
                dataTable.Columns.Add((string)column.Attribute("Name"), Type.GetType((string)column.Attribute("Type") ?? "System.String", true));
            }
            string file = Path.Combine(_connection.DataPath, (string)_command.Attribute("File"));
            if (!File.Exists(file))
            {
                _connection.ErrorInfo = "Data file not found: " + file;
            }
            var filters = _command.Elements("Where").Select(where => new KeyValuePair<string, string>((string)where.Attribute("Column"), (string)where.Attribute("Value"))).ToList();
            var connectionValues = _connection.Values.Where(value => value.Value != "" && value.Value != "0").ToList();
            int count = 0;
            foreach (Dictionary<string, string> row in DataFolder.ReadCsv(file).Where(row =>
                filters.All(filter => row.TryGetValue(filter.Key, out string text) && text == filter.Value) &&
                connectionValues.All(value => !row.ContainsKey(value.Key) || row[value.Key] == value.Value)))
            {
                DataRow dataRow = dataTable.NewRow();
                foreach (DataColumn column in dataTable.Columns)
                {
                    row.TryGetValue(column.ColumnName, out string text);
                    dataRow[column] = string.IsNullOrEmpty(text) && column.DataType != typeof(string)
                        ? DBNull.Value : Convert.ChangeType(text ?? "", column.DataType, CultureInfo.InvariantCulture);
                }
                dataTable.Rows.Add(dataRow);
                count++;
            }
            return count;
        }

        public void Dispose()
        {
        }
    }
}
