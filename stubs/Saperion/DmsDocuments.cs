// Stand-in for the DMS's document store (TORDEREL.DMS.Saperion) and its database link
// (Torderel.PeldeRel.Shared.Interfaces.Services): a new document's files are copied into the store folder and its
// index fields become one row of the named table of the DMS database.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Torderel.PeldeRel.Shared.Interfaces.Services;

namespace Torderel.PeldeRel.Shared.Interfaces.Services
{
    /// <summary>The DMS database named by the setting [TORDEREL Database] Database (DATABASE=server\database).</summary>
    public static class DmsDatabase
    {
        public static string ConnectionString
        {
            get
            {
                string setting = TORDEREL.DMS.Saperion.DMS.Application.ReadString("TORDEREL Database", "Database", string.Empty);
                if (setting.StartsWith("DATABASE=", StringComparison.OrdinalIgnoreCase))
                {
                    setting = setting.Substring(9);
                }
                int separator = setting.LastIndexOf('\\');
                return new SqlConnectionStringBuilder
                {
                    DataSource = setting.Substring(0, Math.Max(separator, 0)),
                    InitialCatalog = setting.Substring(separator + 1),
                    UserID = "D_A_DMSDB",
                    Password = string.Empty,
                    Pooling = false
                }.ConnectionString;
            }
        }

        public static SqlConnection Open()
        {
            SqlConnection connection = new SqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }
    }
}

namespace TORDEREL.DMS.Saperion
{
    public static class DmsDocuments
    {
        /// <summary>Folder of the stored files: [TORDEREL Store] Path, else DmsStore in the temporary folder.</summary>
        public static string StorePath =>
            DMS.Application.ReadString("TORDEREL Store", "Path", Path.Combine(Path.GetTempPath(), "DmsStore"));

        /// <summary>Stores the files as a new document of the table and returns its document handle (XHDOC).
        /// An index field that is no column of the table is refused.</summary>
        public static string AddNewDocument(string table, string description, IList<string> files, IDictionary<string, string> index)
        {
            CheckName(table);
            string documentHandle = Guid.NewGuid().ToString("N").ToUpperInvariant();
            using (SqlConnection connection = DmsDatabase.Open())
            {
                Dictionary<string, Type> columns = ReadColumns(connection, table);
                string unknown = index.Keys.FirstOrDefault(key => !columns.ContainsKey(key));
                if (unknown != null)
                {
                    throw new ArgumentException("The table " + table + " has no field " + unknown + ".", nameof(index));
                }
                string folder = Path.Combine(StorePath, table, documentHandle);
                Directory.CreateDirectory(folder);
                for (int i = 0; i < files.Count; i++)
                {
                    string name = (i == 0 ? description : description + "_" + (i + 1)) + Path.GetExtension(files[i]);
                    File.Copy(files[i], Path.Combine(folder, string.Join("_", name.Split(Path.GetInvalidFileNameChars()))));
                }
                List<string> names = index.Keys.ToList();
                string statement = "INSERT INTO " + table + " (XHDOC, DOKU_NR, SYSINDEXSTATE"
                    + string.Concat(names.Select(name => ", [" + name + "]")) + ") VALUES (@xhdoc, (SELECT COALESCE(MAX(DOKU_NR), 0) + 1 FROM "
                    + table + "), 0" + string.Concat(names.Select((name, i) => ", @p" + i)) + ")";
                using (SqlCommand command = new SqlCommand(statement, connection))
                {
                    command.Parameters.AddWithValue("@xhdoc", documentHandle);
                    for (int i = 0; i < names.Count; i++)
                    {
                        command.Parameters.AddWithValue("@p" + i, ToFieldValue(index[names[i]], columns[names[i]]));
                    }
                    command.ExecuteNonQuery();
                }
            }
            return documentHandle;
        }

        /// <summary>The document number of the table's document with the unique id, or null when there is none.</summary>
        public static string GetDocumentNumberByUniqueDocId(string table, string uniqueDocId)
        {
            CheckName(table);
            using (SqlConnection connection = DmsDatabase.Open())
            using (SqlCommand command = new SqlCommand("SELECT DOKU_NR FROM " + table + " WHERE UNIQUE_DOK_ID = @uid AND SYSINDEXSTATE < 65000", connection))
            {
                command.Parameters.AddWithValue("@uid", uniqueDocId);
                object number = command.ExecuteScalar();
                return number == null || number is DBNull ? null : Convert.ToString(number);
            }
        }

        /// <summary>An index value as the DMS takes it for a field of that type: dates as dd.MM.yyyy (with the time
        /// HH:mm:ss), an empty value of a field that holds no text as no value.</summary>
        private static object ToFieldValue(string value, Type fieldType)
        {
            if (fieldType == typeof(string))
            {
                return value ?? string.Empty;
            }
            if (string.IsNullOrEmpty(value))
            {
                return DBNull.Value;
            }
            return fieldType == typeof(DateTime)
                ? (object)DateTime.ParseExact(value, new[] { "dd.MM.yyyy", "dd.MM.yyyy HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None)
                : value;
        }

        private static Dictionary<string, Type> ReadColumns(SqlConnection connection, string table)
        {
            using (SqlCommand command = new SqlCommand("SELECT * FROM " + table + " WHERE 1 = 0", connection))
            using (SqlDataReader reader = command.ExecuteReader())
            {
                return Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, reader.GetFieldType, StringComparer.OrdinalIgnoreCase);
            }
        }

        private static void CheckName(string table)
        {
            if (!Regex.IsMatch(table, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                throw new ArgumentException("No table name: " + table, nameof(table));
            }
        }
    }
}
