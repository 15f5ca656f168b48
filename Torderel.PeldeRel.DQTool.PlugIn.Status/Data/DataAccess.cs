/*
 * Finds documents in I_ARCHIV, I_BELEG and I_KAMMER whose status is either in that table's
 * inactive list or in none of its defined statuses, one window of document numbers per call. Each
 * public query walks the given tables and skips any table with no status list or whose
 * ArchiveSetup entry is finished. For each remaining table it builds an IN or NOT IN statement
 * with one @paramN per cached status plus a @docFrom/@docTo window, then maps every row to a
 * StatusQueryResult. Status lists are read once per table and kept in two dictionaries for the
 * life of the instance, so the statement text and the parameter loop always see the same list.
 * Every command runs on the connection handler's connection and transaction, and every database
 * failure is recorded and rethrown as DQPlugInException.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Torderel.Framework.WorkItemModel;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.Status.OpCodes;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using Torderel.PeldeRel.Shared.Interfaces.Services.Data;

namespace Torderel.PeldeRel.DQTool.PlugIn.Status.Data
{
    /// <summary>
    /// Reusing one instance across pages means each table's status list is read only once, while a
    /// new instance starts with empty caches.
    /// </summary>
    public class DataAccess
    {
        /// <summary>
        /// Stays null until the first use of DataModelConnectionManager.
        /// </summary>
        private IDmsDataModelConnectionManager _dataModelConnectionManager;

        /// <summary>
        /// Maps a table name to the statuses whose NICHTEDITIERBAR flag is 1. It is filled by
        /// GetInactiveStatesByTable and never cleared, so later changes to the status tables are
        /// not seen by this instance.
        /// </summary>
        private IDictionary<string, IList<string>> _cachedInactiveStatesByTable;
        /// <summary>
        /// Maps a table name to every status in that table's status list, whatever the flag. It is
        /// filled by GetExistingStatesByTable and is likewise never cleared.
        /// </summary>
        private IDictionary<string, IList<string>> _cachedExistingStatesByTable;

        /// <summary>
        /// Only source of services for this class; it must be non-null by the time the first query
        /// runs.
        /// </summary>
        private WorkItem WorkItem { get; set; }

        /// <summary>
        /// Resolves the service lazily, so the service only has to be registered in the WorkItem
        /// when the first statement executes, not at construction.
        /// </summary>
        private IDmsDataModelConnectionManager DataModelConnectionManager
        {
            get
            {
                if (_dataModelConnectionManager == null)
                {
                    // The resolved manager is kept and reused for all later commands.
                    _dataModelConnectionManager = WorkItem.Services.Get<IDmsDataModelConnectionManager>();
                }
                return _dataModelConnectionManager;
            }
        }

        /// <summary>
        /// Both cache properties create their dictionary on first access, with no locking.
        /// </summary>
        private IDictionary<string, IList<string>> CachedInactiveStatesByTable
        {
            get
            {
                if (_cachedInactiveStatesByTable == null)
                {
                    _cachedInactiveStatesByTable = new Dictionary<string, IList<string>>();
                }
                return _cachedInactiveStatesByTable;
            }
        }

        private IDictionary<string, IList<string>> CachedExistingStatesByTable
        {
            get
            {
                if (_cachedExistingStatesByTable == null)
                {
                    _cachedExistingStatesByTable = new Dictionary<string, IList<string>>();
                }
                return _cachedExistingStatesByTable;
            }
        }

        /// <summary>
        /// Only stores the work item; no service lookup or database access happens here.
        /// </summary>
        public DataAccess(WorkItem workItem)
        {
            WorkItem = workItem;
        }

        /// <summary>
        /// Returns every document in the current window whose status is in its table's inactive
        /// list, for all given tables in order, with the same window applied to each table. A table
        /// with no inactive statuses is skipped before its ArchiveSetup is looked up, so that table
        /// needs no ArchiveSetup entry. Any other table without an entry aborts the whole call.
        /// </summary>
        public IList<StatusQueryResult> ExecuteInactiveStateSqlQuery(IList<string> tableNames, DQToolPlugInStatus status)
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.ExecuteInactiveStateSqlQuery,
                    "",
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                IList<StatusQueryResult> results = new List<StatusQueryResult>();

                try
                {
                    foreach (var table in tableNames)
                    {
                        // Also fills the cache on the first call. Tables with an empty list are
                        // skipped here, so the IN list built for the statement always has at least
                        // one parameter.
                        if (GetInactiveStatesByTable(table).Count == 0)
                        {
                            continue;
                        }

                        // Matched by exact table name; if there are duplicate entries, only the
                        // first one counts.
                        var archiveSetup = status.ArchiveSetup.FirstOrDefault(s => s.Archive == table);

                        if (archiveSetup == null)
                        {
                            // Thrown inside the try, so the catch below records it and wraps it in
                            // a second DQPlugInException carrying Resource.Exc00001.
                            throw new DQPlugInException("archiveSetup is <null>");
                        }

                        // A finished table adds no rows, and the loop goes on with the next table.
                        if (archiveSetup.IsFinished)
                        {
                            continue;
                        }

                        // The statement text and the parameters below come from the same cached
                        // list, so @param0 to @paramN match the status values by index.
                        using (var cmd = new SqlCommand(
                                GetInactiveStateDocumentsStatementByTable(table),
                                DataModelConnectionManager.GetConnectionHandler().SqlConnection,
                                DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                        {
                            // Adds one parameter per status in list order: with statuses A and B,
                            // @param0 is A and @param1 is B.
                            for (var i = 0; i < GetInactiveStatesByTable(table).Count; i++)
                            {
                                cmd.Parameters.AddWithValue(string.Format("@param{0}", i), GetInactiveStatesByTable(table)[i]);
                            }
                            
                            // Timeout in seconds; every command in this class uses the same value.
                            cmd.CommandTimeout = 600;
                            // With CurrentDocumentPosition 200 and PackageSize 100, @docFrom is
                            // 200 and @docTo is 300. The statement compares the number column
                            // using > @docFrom and <= @docTo.
                            cmd.Parameters.AddWithValue("@docFrom", status.CurrentDocumentPosition);
                            cmd.Parameters.AddWithValue("@docTo", status.CurrentDocumentPosition + status.PackageSize);

                            using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                            {
                                while (reader.Read())
                                {
                                    // The table name goes into each result, so rows from different
                                    // tables can be told apart by DDCName.
                                    results.Add(MapToStatusQueryResult(reader, table));
                                }
                            }
                        }
                    }                
                }
                catch (System.Exception ex)
                {
                    // Any failure discards the rows already gathered from earlier tables, because
                    // only the wrapped exception leaves the method.
                    DmsRecorder.RecordError(DataAccessModule.ExecuteInactiveStateSqlQuery, ex);
                    throw new DQPlugInException(Resource.Exc00001, ex);
                }

                // The logged count covers all tables together.
                scope.RecordInformation("State Issue Document Count: {0}", results.Count);
                scope.SetScopeReturnValue(results);

                return results;
            }            
        }

        /// <summary>
        /// Same flow as ExecuteInactiveStateSqlQuery, but it uses every defined status of the table
        /// with NOT IN, so it returns documents whose status matches none of them.
        /// </summary>
        public IList<StatusQueryResult> ExecuteNotExistingStateSqlQuery(IList<string> tableNames, DQToolPlugInStatus status)
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.ExecuteNotExistingStateSqlQuery,
                    "",
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                // Collects rows from all tables for this one window.
                IList<StatusQueryResult> results = new List<StatusQueryResult>();

                try
                {
                    foreach (var table in tableNames)
                    {
                        // An empty list means the status table has no rows below the SYSINDEXSTATE
                        // limit. The table is then skipped instead of reporting every one of its
                        // documents.
                        if (GetExistingStatesByTable(table).Count == 0)
                        {
                            continue;
                        }

                        var archiveSetup = status.ArchiveSetup.FirstOrDefault(s => s.Archive == table);

                        if (archiveSetup == null)
                        {
                            // Like the inactive query, this is caught below and rewrapped with
                            // Resource.Exc00001.
                            throw new DQPlugInException("archiveSetup is <null>");
                        }

                        if (archiveSetup.IsFinished)
                        {
                            continue;
                        }

                        using (var cmd = new SqlCommand(
                                GetExistingStateDocumentsStatementByTable(table),
                                DataModelConnectionManager.GetConnectionHandler().SqlConnection,
                                DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                        {
                            // These parameters match the NOT IN list built by
                            // GetExistingStateDocumentsStatementByTable from the same cached list.
                            for (var i = 0; i < GetExistingStatesByTable(table).Count; i++)
                            {
                                cmd.Parameters.AddWithValue(string.Format("@param{0}", i), GetExistingStatesByTable(table)[i]);
                            }

                            cmd.CommandTimeout = 600;
                            // Same window as the inactive query: above the position up to position
                            // plus PackageSize.
                            cmd.Parameters.AddWithValue("@docFrom", status.CurrentDocumentPosition);
                            cmd.Parameters.AddWithValue("@docTo", status.CurrentDocumentPosition + status.PackageSize);

                            using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                            {
                                while (reader.Read())
                                {
                                    results.Add(MapToStatusQueryResult(reader, table));
                                }
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Rows from tables that were already read are lost along with the failure.
                    DmsRecorder.RecordError(DataAccessModule.ExecuteNotExistingStateSqlQuery, ex);
                    throw new DQPlugInException(Resource.Exc00001, ex);
                }

                // As in the inactive query, the count spans all tables.
                scope.RecordInformation("State Issue Document Count: {0}", results.Count);
                scope.SetScopeReturnValue(results);

                return results;
            }
        }

        /// <summary>
        /// Returns the N_DOKU_STATUS names whose NICHTEDITIERBAR flag is 0, the opposite set to the
        /// I_ARCHIV inactive lookup. The list is read fresh on every call and is not cached.
        /// </summary>
        public IList<string> GetAllStatesFromNDokuStatus()
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.GetAllStatesFromNDokuStatus,
                    "",
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                IList<string> results = new List<string>();

                try
                {
                    var statement = "SELECT DOKU_STATUS_BEZ AS STATE FROM N_DOKU_STATUS WHERE SYSINDEXSTATE < 65000 AND DOKU_STATUS_NICHTEDITIERBAR = 0";

                    // Joins the handler's current transaction, so it sees uncommitted changes made
                    // in that transaction.
                    using (var cmd = new SqlCommand(statement, DataModelConnectionManager.GetConnectionHandler().SqlConnection, DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                    {
                        cmd.CommandTimeout = 600;

                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // DBNull.ToString gives an empty string, so a NULL name becomes an
                                // empty entry and does not throw.
                                results.Add(reader["STATE"].ToString());
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    DmsRecorder.RecordError(DataAccessModule.GetAllStatesFromNDokuStatus, ex);
                    throw new DQPlugInException(Resource.Exc00001, ex);
                }

                scope.SetScopeReturnValue(results);
           
                return results;
            }
        }

        /// <summary>
        /// Same as GetAllStatesFromNDokuStatus, but for N_BO_DOKU_STATUS, the status table this
        /// class uses for I_KAMMER.
        /// </summary>
        public IList<string> GetAllStatesFromNBoDokuStatus()
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.GetAllStatesFromNBoDokuStatus,
                    "",
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                IList<string> results = new List<string>();


            try
            {
                    // Same filters as the other lookups; only the table differs.
                    var statement = "SELECT DOKU_STATUS_BEZ AS STATE FROM N_BO_DOKU_STATUS WHERE SYSINDEXSTATE < 65000 AND DOKU_STATUS_NICHTEDITIERBAR = 0";

                    using (var cmd = new SqlCommand(statement, DataModelConnectionManager.GetConnectionHandler().SqlConnection, DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                    {
                        cmd.CommandTimeout = 600;

                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                results.Add(reader["STATE"].ToString());
                            }
                        }
                    }                
            }
            catch (System.Exception ex)
            {
                    DmsRecorder.RecordError(DataAccessModule.GetAllStatesFromNBoDokuStatus, ex);
                throw new DQPlugInException(Resource.Exc00001, ex);
            }
                
                scope.SetScopeReturnValue(results);

            return results;
            }
        }

        /// <summary>
        /// Same again for N_BELEG_STATUS, the status table this class uses for I_BELEG, whose
        /// columns carry the BELEG_ prefix.
        /// </summary>
        public IList<string> GetAllStatesFromNBelegStatus()
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.GetAllStatesFromNBelegStatus,
                    "",
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                IList<string> results = new List<string>();

                try
                {
                    // Column names differ from the DOKU lookups, but the STATE alias keeps the
                    // reader code the same.
                    var statement = "SELECT BELEG_STATUS_BEZ AS STATE FROM N_BELEG_STATUS WHERE SYSINDEXSTATE < 65000 AND BELEG_STATUS_NICHTEDITIERBAR = 0";

                    using (var cmd = new SqlCommand(statement, DataModelConnectionManager.GetConnectionHandler().SqlConnection, DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                    {
                        cmd.CommandTimeout = 600;

                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                results.Add(reader["STATE"].ToString());
                            }
                        }
                    }                                        
                }
                catch (System.Exception ex)
                {
                    DmsRecorder.RecordError(DataAccessModule.GetAllStatesFromNBelegStatus, ex);
                    throw new DQPlugInException(Resource.Exc00001, ex);
                }

                scope.SetScopeReturnValue(results);

                return results;
            }
        }

        /// <summary>
        /// Maps a table to the query listing all its status names, with no flag filter. I_KAMMER
        /// uses the DOKU_STATUS columns but reads N_BO_DOKU_STATUS.
        /// </summary>
        private string GetExistingStatesStatementByTable(string tableName)
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.GetExistingStatesStatementByTable,
                    string.Format("{0}", tableName),
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                // Any table name other than the three cases leaves this null.
                string statement = null;
                switch (tableName)
                {
                    case "I_ARCHIV":
                        // The STATE alias is what GetExistingStatesByTable reads.
                        statement = "SELECT DOKU_STATUS_BEZ AS STATE FROM N_DOKU_STATUS WHERE SYSINDEXSTATE < 65000";
                        break;
                    case "I_BELEG":
                        statement = "SELECT BELEG_STATUS_BEZ AS STATE FROM N_BELEG_STATUS WHERE SYSINDEXSTATE < 65000";
                        break;
                    case "I_KAMMER":
                        statement = "SELECT DOKU_STATUS_BEZ AS STATE FROM N_BO_DOKU_STATUS WHERE SYSINDEXSTATE < 65000";
                        break;
                }

                scope.SetScopeReturnValue(statement);

                return statement;
            }
        }

        /// <summary>
        /// Like GetExistingStatesStatementByTable, but only statuses whose NICHTEDITIERBAR flag is
        /// 1.
        /// </summary>
        private string GetInactiveStateStatementByTable(string tableName)
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.GetInactiveStateStatementByTable,
                    string.Format("{0}", tableName),
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                string statement = null;

                switch (tableName)
                {
                    case "I_ARCHIV":
                        // The trailing space in this string has no effect on the query.
                        statement = "SELECT DOKU_STATUS_BEZ AS STATE FROM N_DOKU_STATUS WHERE SYSINDEXSTATE < 65000 AND DOKU_STATUS_NICHTEDITIERBAR = 1 ";
                        break;
                    case "I_BELEG":
                        statement = "SELECT BELEG_STATUS_BEZ AS STATE FROM N_BELEG_STATUS WHERE SYSINDEXSTATE < 65000 AND BELEG_STATUS_NICHTEDITIERBAR = 1";
                        break;
                    case "I_KAMMER":
                        statement = "SELECT DOKU_STATUS_BEZ AS STATE FROM N_BO_DOKU_STATUS WHERE SYSINDEXSTATE < 65000 AND DOKU_STATUS_NICHTEDITIERBAR = 1";
                        break;
                }

                scope.SetScopeReturnValue(statement);

                return statement;
            }
        }

        /// <summary>
        /// Returns the cached list when there is one. Otherwise it reads the list and caches it,
        /// even when it is empty, so an empty status table is not queried again.
        /// </summary>
        private IList<string> GetExistingStatesByTable(string tableName)
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.GetExistingStatesByTable,
                    string.Format("{0}", tableName),
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                // This early return skips the final SetScopeReturnValue, so the scope records the
                // text Found in cache instead of the list.
                if (CachedExistingStatesByTable.ContainsKey(tableName))
                {
                    scope.SetScopeReturnValue("Found in cache");
                    return CachedExistingStatesByTable[tableName];
                }

                IList<string> states = new List<string>();
                // Per-table query text; the reader below expects its STATE alias.
                var statement = GetExistingStatesStatementByTable(tableName);

                try
                {
                    using (var cmd = new SqlCommand(statement, DataModelConnectionManager.GetConnectionHandler().SqlConnection, DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                    {
                        cmd.CommandTimeout = 600;

                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                states.Add(reader["STATE"].ToString());
                            }
                        }

                        // Added only after the reader finished without error, so a failed read
                        // leaves no entry and the next call queries again.
                        CachedExistingStatesByTable.Add(tableName, states);
                    }
                }
                catch (System.Exception ex)
                {
                    DmsRecorder.RecordError(DataAccessModule.GetExistingStatesByTable, ex);
                    throw new DQPlugInException(Resource.Exc00001, ex);
                }

                scope.SetScopeReturnValue(states);

                return states;
            }
        }

        /// <summary>
        /// Same caching rules as GetExistingStatesByTable, applied to the inactive lists.
        /// </summary>
        private IList<string> GetInactiveStatesByTable(string tableName)
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.GetInactiveStatesByTable,
                    string.Format("{0}", tableName),
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                if (CachedInactiveStatesByTable.ContainsKey(tableName))
                {
                    scope.SetScopeReturnValue("Found in cache");
                    return CachedInactiveStatesByTable[tableName];
                }

                IList<string> states = new List<string>();
                // Selects only statuses whose NICHTEDITIERBAR flag is 1.
                var statement = GetInactiveStateStatementByTable(tableName);

                try
                {
                    using (var cmd = new SqlCommand(statement, DataModelConnectionManager.GetConnectionHandler().SqlConnection, DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                    {
                        cmd.CommandTimeout = 600;

                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                states.Add(reader["STATE"].ToString());
                            }
                        }

                        // Cached only on success; a failed read leaves no entry, so the next call
                        // retries.
                        CachedInactiveStatesByTable.Add(tableName, states);
                    }
                }
                catch (System.Exception ex)
                {
                    DmsRecorder.RecordError(DataAccessModule.GetInactiveStatesByTable, ex);
                    throw new DQPlugInException(Resource.Exc00001, ex);
                }

                scope.SetScopeReturnValue(states);
                return states;
            }
        }

        private string GetInactiveStateDocumentsStatementByTable(string tableName)
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.GetInactiveStateDocumentsStatementByTable,
                    string.Format("{0}", tableName),
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {                
                var statement = new System.Text.StringBuilder();
                switch (tableName)
                {
                    case "I_ARCHIV":
                        // The NUMMER and STATE aliases give all three tables the same column
                        // names, which MapToStatusQueryResult relies on.
                        statement.Append(@"SELECT 
                                            A.XXSYSID, A.XHDOC, A.UNIQUE_DOK_ID, A.DOKU_NR AS NUMMER, A.MANDANT_NR, A.MANDANT_BEZ, A.DOKU_STATUS AS STATE
                                        FROM I_ARCHIV AS A 
                                        WHERE DOKU_STATUS IN (");
                        break;
                    case "I_BELEG":
                        statement.Append(@"SELECT 
                                            B.XXSYSID, B.XHDOC, B.UNIQUE_DOK_ID, B.BELEG_NR AS NUMMER, B.MANDANT_NR, B.MANDANT_BEZ, B.BELEG_STATUS AS STATE
                                        FROM I_BELEG AS B
                                        WHERE BELEG_STATUS IN (");
                        break;
                    case "I_KAMMER":
                        statement.Append(@"SELECT 
                                            K.XXSYSID, K.XHDOC, K.UNIQUE_DOK_ID, K.DOKU_NR AS NUMMER, K.MANDANT_NR, K.MANDANT_BEZ, K.DOKU_STATUS AS STATE
                                        FROM I_KAMMER AS K
                                        WHERE DOKU_STATUS IN (");
                        break;
                }

                // The count comes from the cache, so calling it on every iteration causes no
                // further database reads after the first.
                for (var i = 0; i < GetInactiveStatesByTable(tableName).Count; i++)
                {
                    statement.Append(string.Format("@param{0}", i));
                    // Puts a comma between names and none after the last one.
                    if (i + 1 < GetInactiveStatesByTable(tableName).Count)
                    {
                        statement.Append(", ");
                    }
                }

                // Closes the list opened in the first switch.
                statement.Append(") AND SYSINDEXSTATE < 65000");

                statement.Append(" AND ");
                
                // I_KAMMER filters on DOKU_NR just like I_ARCHIV.
                switch (tableName)
                {
                    case "I_ARCHIV":
                    case "I_KAMMER":
                        statement.Append(" DOKU_NR > @docFrom AND DOKU_NR <= @docTo");
                        break;
                    case "I_BELEG":
                        statement.Append(" BELEG_NR > @docFrom AND BELEG_NR <= @docTo");
                        break;
                }

                // Recorded in the scope, so the logged text shows parameter names only.
                var statementText = statement.ToString();
                scope.SetScopeReturnValue(statementText);
                return statementText;
            }
        }

        /// <summary>
        /// Mirror of GetInactiveStateDocumentsStatementByTable that uses NOT IN over the full
        /// status list; its window clause ends with an extra space.
        /// </summary>
        private string GetExistingStateDocumentsStatementByTable(string tableName)
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.GetExistingStateDocumentsStatementByTable,
                    string.Format("{0}", tableName),
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                var statement = new System.Text.StringBuilder();
                switch (tableName)
                {
                    case "I_ARCHIV":
                        statement.Append(@"SELECT 
                                            A.XXSYSID, A.XHDOC, A.UNIQUE_DOK_ID, A.DOKU_NR AS NUMMER, A.MANDANT_NR, A.MANDANT_BEZ, A.DOKU_STATUS AS STATE
                                        FROM I_ARCHIV AS A 
                                        WHERE DOKU_STATUS NOT IN (");
                        break;
                    case "I_BELEG":
                        statement.Append(@"SELECT 
                                            B.XXSYSID, B.XHDOC, B.UNIQUE_DOK_ID, B.BELEG_NR AS NUMMER, B.MANDANT_NR, B.MANDANT_BEZ, B.BELEG_STATUS AS STATE
                                        FROM I_BELEG AS B
                                        WHERE BELEG_STATUS NOT IN (");
                        break;
                    case "I_KAMMER":
                        statement.Append(@"SELECT 
                                            K.XXSYSID, K.XHDOC, K.UNIQUE_DOK_ID, K.DOKU_NR AS NUMMER, K.MANDANT_NR, K.MANDANT_BEZ, K.DOKU_STATUS AS STATE
                                        FROM I_KAMMER AS K
                                        WHERE DOKU_STATUS NOT IN (");
                        break;
                }

                // Parameter names here must match, index for index, the ones added in
                // ExecuteNotExistingStateSqlQuery from the same cached list.
                for (var i = 0; i < GetExistingStatesByTable(tableName).Count; i++)
                {
                    statement.Append(string.Format("@param{0}", i));
                    if (i + 1 < GetExistingStatesByTable(tableName).Count)
                    {
                        statement.Append(", ");
                    }
                }

                statement.Append(") AND SYSINDEXSTATE < 65000");

                statement.Append(" AND ");
                
                switch (tableName)
                {
                    case "I_ARCHIV":
                    case "I_KAMMER":
                        // Same window columns as the inactive query.
                        statement.Append(" DOKU_NR > @docFrom AND DOKU_NR <= @docTo ");
                        break;
                    case "I_BELEG":
                        statement.Append(" BELEG_NR > @docFrom AND BELEG_NR <= @docTo ");
                        break;
                }
                
                // Holds parameter names only, not status values.
                var statementText = statement.ToString();
                scope.SetScopeReturnValue(statementText);
                return statementText;
            }
        }

        /// <summary>
        /// Builds one result from the reader's current row. Columns are read by the aliases the
        /// document statements define, so those aliases must stay in step with this method.
        /// </summary>
        private StatusQueryResult MapToStatusQueryResult(SqlDataReader reader, string table) 
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.MapToStatusQueryResult,
                    "",
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                var result = new StatusQueryResult();
                // Numeric columns go through GetIntValueFromField, so NULL or non-numeric values
                // become -1 instead of throwing.
                result.XXSysId = GetIntValueFromField(reader["XXSYSID"]);
                // DDCName holds the source table name, not a column value.
                result.DDCName = table;
                result.XHDoc = reader["XHDOC"].ToString();
                result.UniqueDocId = reader["UNIQUE_DOK_ID"].ToString();
                result.DocumentNumber = GetIntValueFromField(reader["NUMMER"]);
                // Parsed for every row; int.Parse throws if Resource.PlugInId is not an integer,
                // and the caller's catch then wraps that error.
                result.PlugInId = int.Parse(Resource.PlugInId);
                result.ClientDescription = reader["MANDANT_BEZ"].ToString();
                result.ClientNumber = GetIntValueFromField(reader["MANDANT_NR"]);
                result.State = reader["STATE"].ToString();

                scope.SetScopeReturnValue(result);

                return result;
            }
        }

        /// <summary>
        /// Converts a field to int through its string form. For example, 42 gives 42; DBNull.Value
        /// gives an empty string and so -1; null gives -1; a decimal such as 4.5 or a value beyond
        /// int range also gives -1.
        /// </summary>
        private int GetIntValueFromField(object fieldValue)
        {
            using (var scope = DmsRecorder.RecordScope(
                    Reasons.DataAccess,
                    DataAccessModule.GetIntValueFromField,
                    "",
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                int value;
                // Null skips ToString and goes straight to the -1 fallback.
                var stringValue = fieldValue == null ? "-1" : fieldValue.ToString();
                // A failed parse leaves value at 0, so it is overwritten with -1.
                if (!int.TryParse(stringValue, out value))
                {
                    value = -1;
                }

                scope.SetScopeReturnValue(value);
                return value;
            }
        }
    }
}
