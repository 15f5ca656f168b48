/*
 * Reads and writes a timestamp for each pair of category and value in the table
 * N_STAMMDATEN_TIMESTAMPS, using a SQL connection taken from the work item's services.
 * SaveTimestamp first counts the matching rows and then either updates the matches or inserts a
 * new row. GetTimestamp reads the stored moment back, or returns a fixed fallback date. Both methods
 * skip the database entirely when the connection's SqlConnection is null.
 */
using System;
using System.Data.SqlClient;

using Torderel.Framework.WorkItemModel;

using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Data
{
    [Torderel.Framework.PlugInModel.ServiceAttribute(typeof(ITimestampManager))]
    public class TimestampManager
        : ITimestampManager
    {
        WorkItem _workItem;
        IConApiConnection _conApiConnection;
        public TimestampManager([Torderel.Framework.ServiceModel.ServiceDependency]
            WorkItem workItem)
        {
            _workItem = workItem;
        }

        IConApiConnection ConApiConnection
        {
            get
            {
                // The service is looked up on first access and cached in the field, so later calls
                // reuse the same connection object.
                return _conApiConnection ?? (_conApiConnection 
                    = _workItem.Services.Get<IConApiConnection>(true));
            }
        }

        public void SaveTimestamp(string kategorie, string value, DateTime timestamp)
        {
            if (ConApiConnection.SqlConnection != null)
            {
                int rowCount = 0;
                using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM N_STAMMDATEN_TIMESTAMPS "
                    + "WHERE KATEGORIE = @kategorie AND VALUE= @value", ConApiConnection.SqlConnection))
                {
                    cmd.Parameters.Add(new SqlParameter("kategorie", kategorie));
                    cmd.Parameters.Add(new SqlParameter("value", value));
                    // COUNT(*) comes back as an int from SQL Server, which is why the direct cast
                    // works.
                    rowCount = (int) cmd.ExecuteScalar();
                }
                // One or more matches are updated; only a count of 0 falls through to the insert.
                if (rowCount >= 1)
                {
                    using (SqlCommand cmd = new SqlCommand("UPDATE N_STAMMDATEN_TIMESTAMPS SET "
                        + "TIMESTAMP=@timestamp "
                        + "WHERE KATEGORIE = @kategorie AND VALUE = @value", ConApiConnection.SqlConnection))
                    {
                        cmd.Parameters.Add(new SqlParameter("timestamp", timestamp));
                        cmd.Parameters.Add(new SqlParameter("kategorie", kategorie));
                        cmd.Parameters.Add(new SqlParameter("value", value));
                        rowCount = cmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    using (SqlCommand cmd = new SqlCommand("INSERT INTO N_STAMMDATEN_TIMESTAMPS "
                        + "(SYSROWID, KATEGORIE, VALUE, TIMESTAMP) "
                        + "VALUES (@sysrowid, @kategorie, @value, @timestamp)", ConApiConnection.SqlConnection))
                    {
                        // Each inserted row gets a fresh GUID string as its SYSROWID.
                        cmd.Parameters.Add(new SqlParameter("sysrowid", Guid.NewGuid().ToString()));
                        cmd.Parameters.Add(new SqlParameter("kategorie", kategorie));
                        cmd.Parameters.Add(new SqlParameter("value", value));
                        cmd.Parameters.Add(new SqlParameter("timestamp", timestamp));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }
        public DateTime GetTimestamp(string kategorie, string value)
        {
            // This fallback date is returned when there is no connection or no matching row.
            DateTime ts = new DateTime(1980, 1, 1);
            if (ConApiConnection.SqlConnection != null)
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = ConApiConnection.SqlConnection;
                    cmd.CommandText = "SELECT TIMESTAMP FROM N_STAMMDATEN_TIMESTAMPS "
                        + "WHERE KATEGORIE = @kategorie AND VALUE = @value";
                    cmd.Parameters.Add(new SqlParameter("kategorie", kategorie));
                    cmd.Parameters.Add(new SqlParameter("value", value));
                    SqlDataReader reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        // Only the first row is read. With duplicates and no ORDER BY, which row
                        // comes first is not fixed.
                        reader.Read();
                        // The cast requires a non-null DateTime value; a DBNull in the column
                        // would throw InvalidCastException.
                        ts = (DateTime) reader[0];
                    }
                    reader.Close();
                }
            }
            return ts;
        }
    }
}
