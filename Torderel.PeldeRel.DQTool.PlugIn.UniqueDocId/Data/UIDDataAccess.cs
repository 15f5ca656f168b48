/*
 * Queries the archive, receipt and chamber document tables for rows whose UNIQUE_DOK_ID is
 * duplicated, empty or null, or not in GUID text form, and turns each hit into a
 * DQToolDocumentResult tagged with an issue key. Each public Execute method loops over the given
 * table names, gets the matching SQL text from a private builder, runs it on the connection and
 * transaction of the shared connection handler, and maps every row through MapToDocResult. That
 * handler comes from a connection manager that is resolved lazily from the WorkItem given to the
 * constructor. Every step runs inside a recorder scope, and any database or mapping failure is
 * recorded and then rethrown as a DQPlugInException.
 */
using System;
using System.Collections.Generic;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.UniqueDocId.OpCodes;
using Torderel.PeldeRel.Shared.Interfaces.Checker.CheckTypes.ArchivCheck;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using Torderel.PeldeRel.Shared.Interfaces.Services.Data;
using Torderel.Framework.WorkItemModel;
using System.Data.SqlClient;

namespace Torderel.PeldeRel.DQTool.PlugIn.UniqueDocId.Data
{
    /// <summary>
    /// Class handling the database operations regarding the UniqueDocId DQ Tool Plugin
    /// </summary>
    public class UIDDataAccess
    {
        /// <summary>
        /// Object holding a workitem to access System services via the IWorkItem interface
        /// </summary>
        private WorkItem WorkItem { get; set; }

        /// <summary>
        /// Lazy access to DataModelConnectionManager
        /// </summary>
        private IDmsDataModelConnectionManager DataModelConnectionManager
        {
            get
            {
                // The service is looked up in the WorkItem on first access and cached, so the
                // connection manager must be registered there by the time the first query runs.
                // Later calls reuse the cached instance.
                if (_dataModelConnectionManager == null)
                {
                    _dataModelConnectionManager = WorkItem.Services.Get<IDmsDataModelConnectionManager>();
                }
                return _dataModelConnectionManager;
            }
        }

        /// <summary>
        /// Backing field for the lazy property. It stays null until the first query needs a
        /// connection.
        /// </summary>
        private IDmsDataModelConnectionManager _dataModelConnectionManager = null;

        /// <summary>
        /// Standard Constructor with one parameter
        /// </summary>
        /// <param name="workItem">Object holding a workitem to access System services via the IWorkItem interface</param>
        public UIDDataAccess(WorkItem workItem)
        {
            // Only stores the WorkItem and does no service lookup, so construction works even
            // before the connection manager is available.
            WorkItem = workItem;
        }

        /// <summary>
        /// Method that gets the UIDS result for Multiple UID issue
        /// </summary>
        /// <param name="tableNames">List of Db Table names based on the context</param>
        /// <returns>IList of DQToolDocumentResult</returns>
        public IList<DQToolDocumentResult> ExecuteMultipleUidQuery(IList<string> tableNames)
        {
            // The scope covers the whole run, so it is closed both on the normal return and when
            // the wrapped exception leaves the block.
            using (var recorderScope = DmsRecorder.RecordScope(Reasons.Checks, DataBaseAccessModule.ExecuteMultipleUidQuery, "", "Torderel.PeldeRel.DQTool.PlugIn", this, new object[0]))
            {
                // Rows from every table go into this one list, in table order. Within a table they
                // follow the reader's order, which the statements do not fix with ORDER BY.
                var documentResult = new List<DQToolDocumentResult>();
                try
                {
                    // An empty table list runs no command and returns an empty list.
                    foreach (var table in tableNames)
                    {
                        // The command is given both the connection and the transaction of the
                        // shared handler. When that connection has a pending local transaction,
                        // SqlClient refuses to run a command that is not assigned to it.
                        using (var cmd = new SqlCommand(GetMultipleUidStatementByTable(table),
                            DataModelConnectionManager.GetConnectionHandler().SqlConnection,
                            DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                        {
                            // The value is in seconds, so ten minutes instead of the 30-second
                            // default. This leaves room for full-table work such as the grouped
                            // subquery of the duplicate statement.
                            cmd.CommandTimeout = 600;
                            // The reader is disposed before the next table's command runs, because
                            // without multiple active result sets a connection allows only one
                            // open reader.
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // Every matching row becomes its own result. Three rows
                                    // sharing one UID therefore yield three results, each with the
                                    // same issue key.
                                    var item = MapToDocResult(reader, table);
                                    item.IssueKeys.Add(Resource.IssueKeyMultipleUID);
                                    documentResult.Add(item);
                                }
                            }
                        }
                    }
                    recorderScope.SetScopeReturnValue(documentResult);
                    return documentResult;
                }
                catch (Exception exc)
                {
                    // A failure on any table throws away the rows already collected. The error is
                    // recorded, and the original exception becomes the inner exception of the
                    // DQPlugInException.
                    DmsRecorder.RecordError(DataBaseAccessModule.ExecuteMultipleUidQuery, exc);
                    throw new DQPlugInException(Resource.EXC00001, exc);
                }
            }
        }

        /// <summary>
        /// Method that gets the UIDS result for Empty UID issue
        /// </summary>
        /// <param name="tableNames">List of DB Table names based on the context</param>
        /// <returns>IList of DQToolDocumentResult</returns>
        public IList<DQToolDocumentResult> ExecuteEmptyOrNullUidQuery(IList<string> tableNames)
        {
            using (var recorderScope = DmsRecorder.RecordScope(Reasons.Checks, DataBaseAccessModule.ExecuteNullOrEmptyUidQuery, "", "Torderel.PeldeRel.DQTool.PlugIn", this, new object[0]))
            {
                var documentResult = new List<DQToolDocumentResult>();
                try
                {
                    // Same flow as the duplicate query. Only the statement builder and the
                    // recorder op code differ.
                    foreach (var table in tableNames)
                    {
                        using (var cmd = new SqlCommand(GetEmptyOrNullUidStatementByTable(table),
                            DataModelConnectionManager.GetConnectionHandler().SqlConnection,
                            DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                        {
                            cmd.CommandTimeout = 600;
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    var item = MapToDocResult(reader, table);
                                    item.IssueKeys.Add(Resource.IssueKeyEmptyUID);
                                    documentResult.Add(item);
                                }
                            }
                        }
                    }
                    recorderScope.SetScopeReturnValue(documentResult);
                    return documentResult;
                }
                catch (Exception exc)
                {
                    DmsRecorder.RecordError(DataBaseAccessModule.ExecuteNullOrEmptyUidQuery, exc);
                    throw new DQPlugInException(Resource.EXC00001, exc);
                }
            }         
        }

        /// <summary>
        /// Method that gets the UIDS result of documents whose UniqueDocId is not the typical correct format
        /// </summary>
        /// <param name="tableNames">List of DB Table names based on the context</param>
        /// <returns>IList of DQToolDocumentResult</returns>
        public IList<DQToolDocumentResult> ExecuteUidNotCorrectQuery(IList<string> tableNames)
        {
            using (var recorderScope = DmsRecorder.RecordScope(Reasons.Checks, DataBaseAccessModule.ExecuteUidNotCorrectQuery, "", "Torderel.PeldeRel.DQTool.PlugIn", this, new object[0]))
            {
                var documentResult = new List<DQToolDocumentResult>();
                try
                {
                    foreach (var table in tableNames)
                    {
                        // Rows with a NULL UNIQUE_DOK_ID never reach this loop. NOT LIKE on NULL
                        // is unknown in SQL, so the WHERE clause drops them, and those rows are
                        // found only by the empty-or-null query.
                        using (var cmd = new SqlCommand(GetUidNotCorrectStatementByTable(table),
                            DataModelConnectionManager.GetConnectionHandler().SqlConnection,
                            DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                        {
                            cmd.CommandTimeout = 600;
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    var item = MapToDocResult(reader, table);
                                    item.IssueKeys.Add(Resource.IssueKeyNotCorrectUID);
                                    documentResult.Add(item);
                                }
                            }
                        }
                    }
                    recorderScope.SetScopeReturnValue(documentResult);
                    return documentResult;
                }
                catch (Exception exc)
                {
                    DmsRecorder.RecordError(DataBaseAccessModule.ExecuteUidNotCorrectQuery, exc);
                    throw new DQPlugInException(Resource.EXC00001, exc);
                }
            }
        }

        /// <summary>
        /// Helper method that gets the SQL statement for Multiple UID issue
        /// </summary>
        /// <param name="tableName">Table name </param>
        /// <returns>String SQL statement</returns>
        private string GetMultipleUidStatementByTable(string tableName)
        {
            using (var recorderScope = DmsRecorder.RecordScope(Reasons.Checks, DataBaseAccessModule.GetMultipleUidStatementByTable, "", "Torderel.PeldeRel.DQTool.PlugIn", this, new object[0]))
            {
                var resultString = string.Empty;

                // Only the three table constants produce a statement. Any other name leaves
                // resultString empty.
                switch (tableName)
                {
                    case CheckAllDocuments.I_ARCHIV:
                        // The subquery groups the live rows (SYSINDEXSTATE below the limit) by UID
                        // and keeps groups with more than one row. COUNT of a column ignores
                        // NULLs, so a NULL UID never forms a duplicate group. Example: rows X, X,
                        // Y, NULL give only the two X rows. The same state filter on the outer
                        // query keeps rows at or above the limit both out of the count and out of
                        // the result.
                        resultString = @"SELECT A.XXSYSID, A.UNIQUE_DOK_ID, A.DOKU_NR AS NUMMER, A.ARP_BEREICH_BEZ, A.ARP_ORDNER_BEZ,
                                        A.ARP_REGISTER_BEZ, A.MANDANT_NR, A.MANDANT_BEZ, A.XHDOC 
                                    FROM I_ARCHIV AS A
                                    WHERE ((NOT A.UNIQUE_DOK_ID IS NULL) AND A.UNIQUE_DOK_ID != '') 
                                        AND A.SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE + @" 
                                        AND A.UNIQUE_DOK_ID 
                                            IN (SELECT UNIQUE_DOK_ID FROM I_ARCHIV 
                                                WHERE SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE + @" GROUP BY UNIQUE_DOK_ID HAVING COUNT(UNIQUE_DOK_ID) > 1) ";
                        break;

                    case CheckAllDocuments.I_BELEG:
                        // Receipts have no ARP_* columns and take their number from BELEG_NR. Only
                        // XXSYSID, UNIQUE_DOK_ID and XHDOC are read when mapping, so all three
                        // tables produce the same result shape.
                        resultString = @"SELECT B.XXSYSID, B.UNIQUE_DOK_ID, B.BELEG_NR AS NUMMER, B.MANDANT_NR, B.MANDANT_BEZ, B.XHDOC 
                                    FROM I_BELEG AS B
                                    WHERE ((NOT B.UNIQUE_DOK_ID IS NULL) AND B.UNIQUE_DOK_ID != '') 
                                        AND B.SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE + @" 
                                        AND B.UNIQUE_DOK_ID 
                                            IN (SELECT UNIQUE_DOK_ID FROM I_BELEG 
                                                WHERE SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE + @" GROUP BY UNIQUE_DOK_ID HAVING COUNT(UNIQUE_DOK_ID) > 1) ";
                        break;
                    case CheckAllDocuments.I_KAMMER:
                        resultString = @"SELECT K.XXSYSID, K.UNIQUE_DOK_ID, K.DOKU_NR AS NUMMER, K.ARP_BEREICH_BEZ, K.ARP_ORDNER_BEZ,
                                        K.ARP_REGISTER_BEZ, K.MANDANT_NR, K.MANDANT_BEZ, K.XHDOC 
                                    FROM I_KAMMER AS K
                                    WHERE ((NOT K.UNIQUE_DOK_ID IS NULL) AND K.UNIQUE_DOK_ID != '') 
                                        AND K.SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE + @" 
                                        AND K.UNIQUE_DOK_ID 
                                            IN (SELECT UNIQUE_DOK_ID FROM I_KAMMER 
                                                WHERE SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE + @" GROUP BY UNIQUE_DOK_ID HAVING COUNT(UNIQUE_DOK_ID) > 1) ";
                        break;
                }

                recorderScope.SetScopeReturnValue(resultString);
                return resultString;
            }
        }

        /// <summary>
        /// Helper method that gets the SQL statement for Empty or Null UID issue
        /// </summary>
        /// <param name="tableName">Table name </param>
        /// <returns>String SQL statement</returns>
        private string GetEmptyOrNullUidStatementByTable(string tableName)
        {
            using (var recorderScope = DmsRecorder.RecordScope(Reasons.Checks, DataBaseAccessModule.GetNullOrEmptyUidStatementByTable, "", "Torderel.PeldeRel.DQTool.PlugIn", this, new object[0]))
            {
                var resultString = string.Empty;

                switch (tableName)
                {
                    case CheckAllDocuments.I_ARCHIV:
                        // Selects live rows whose UID is NULL or equal to the empty string. Both
                        // cases come back from MapToDocResult as an empty UniqueDocId.
                        resultString = @"SELECT A.XXSYSID, A.UNIQUE_DOK_ID, A.DOKU_NR AS NUMMER, A.ARP_BEREICH_BEZ, A.ARP_ORDNER_BEZ,
                                        A.ARP_REGISTER_BEZ, A.MANDANT_NR, A.MANDANT_BEZ, A.XHDOC  
                                    FROM I_ARCHIV AS A
                                    WHERE (A.UNIQUE_DOK_ID = '' OR A.UNIQUE_DOK_ID IS NULL) AND A.SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE;
                        break;
                    case CheckAllDocuments.I_BELEG:
                        resultString = @"SELECT B.XXSYSID, B.UNIQUE_DOK_ID, B.BELEG_NR AS NUMMER, B.MANDANT_NR, B.MANDANT_BEZ, B.XHDOC 
                                    FROM I_BELEG AS B
                                    WHERE (B.UNIQUE_DOK_ID = '' OR B.UNIQUE_DOK_ID IS NULL) AND B.SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE;
                        break;
                    case CheckAllDocuments.I_KAMMER:
                        resultString = @"SELECT K.XXSYSID, K.UNIQUE_DOK_ID, K.DOKU_NR AS NUMMER, K.ARP_BEREICH_BEZ, K.ARP_ORDNER_BEZ,
                                        K.ARP_REGISTER_BEZ, K.MANDANT_NR, K.MANDANT_BEZ, K.XHDOC 
                                    FROM I_KAMMER AS K
                                    WHERE (K.UNIQUE_DOK_ID = '' OR K.UNIQUE_DOK_ID IS NULL) AND K.SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE;
                        break;
                }

                recorderScope.SetScopeReturnValue(resultString);
                return resultString;
            }
        }

        /// <summary>
        /// Helper method that gets the SQL statement for a wrong UID format
        /// </summary>
        /// <param name="tableName">Table name </param>
        /// <returns>String SQL statement</returns>
        private string GetUidNotCorrectStatementByTable(string tableName)
        {
            using (var recorderScope = DmsRecorder.RecordScope(Reasons.Checks, DataBaseAccessModule.GetUidNotCorrectStatementByTable, "", "Torderel.PeldeRel.DQTool.PlugIn", this, new object[0]))
            {
                var resultString = string.Empty;

                switch (tableName)
                {
                    case CheckAllDocuments.I_ARCHIV:
                        // REPLACE turns each '0' of the template into a hex character class. The
                        // pattern therefore matches only 36-character values with hyphens after
                        // the 8th, 12th, 16th and 20th digits and a hex digit everywhere else. A
                        // value in braces, a shorter one or one with a letter such as G is
                        // selected.
                        resultString = @"SELECT A.XXSYSID, A.UNIQUE_DOK_ID, A.DOKU_NR AS NUMMER, A.ARP_BEREICH_BEZ, A.ARP_ORDNER_BEZ,
                                        A.ARP_REGISTER_BEZ, A.MANDANT_NR, A.MANDANT_BEZ, A.XHDOC
                                    FROM I_ARCHIV AS A
                                    WHERE A.UNIQUE_DOK_ID NOT LIKE REPLACE('00000000-0000-0000-0000-000000000000', '0', '[0-9a-fA-F]') AND A.SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE;
                        break;

                    case CheckAllDocuments.I_BELEG:
                        resultString = @"SELECT B.XXSYSID, B.UNIQUE_DOK_ID, B.BELEG_NR AS NUMMER, B.MANDANT_NR, B.MANDANT_BEZ, B.XHDOC
                                    FROM I_BELEG AS B
                                    WHERE B.UNIQUE_DOK_ID NOT LIKE REPLACE('00000000-0000-0000-0000-000000000000', '0', '[0-9a-fA-F]') AND B.SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE;
                        break;
                    case CheckAllDocuments.I_KAMMER:
                        resultString = @"SELECT K.XXSYSID, K.UNIQUE_DOK_ID, K.DOKU_NR AS NUMMER, K.ARP_BEREICH_BEZ, K.ARP_ORDNER_BEZ,
                                        K.ARP_REGISTER_BEZ, K.MANDANT_NR, K.MANDANT_BEZ, K.XHDOC
                                    FROM I_KAMMER AS K
                                    WHERE K.UNIQUE_DOK_ID NOT LIKE REPLACE('00000000-0000-0000-0000-000000000000', '0', '[0-9a-fA-F]') AND K.SYSINDEXSTATE < " + Constants.SYSINDEXSTATEVALUE;
                        break;
                }

                recorderScope.SetScopeReturnValue(resultString);
                return resultString;
            }
        }

        /// <summary>
        /// Helper method that Maps a SqlDataReader to a DQToolDocumentResult
        /// </summary>
        /// <param name="reader">SqlDataReader object</param>
        /// <param name="table">Db Table name</param>
        /// <returns>DQToolDocumentResult object</returns>
        private DQToolDocumentResult MapToDocResult(SqlDataReader reader, string table)
        {
            using (var recorderScope = DmsRecorder.RecordScope(Reasons.Checks, DataBaseAccessModule.MapToDocResult, "", "Torderel.PeldeRel.DQTool.PlugIn", this, new object[0]))
            {
                var resultDoc = new DQToolDocumentResult();
                // XXSYSID goes through the tolerant converter, so a NULL or non-numeric id becomes
                // -1 instead of throwing.
                resultDoc.XXSysId = GetIntValueFromField(reader["XXSYSID"]);
                // ToString on a DBNull value gives an empty string, so a NULL XHDOC or UID is
                // stored as empty, not null.
                resultDoc.XHDoc = reader["XHDOC"].ToString();
                // The table name is kept as DDCName so that later steps know which table each
                // result came from.
                resultDoc.DDCName = table;
                resultDoc.UniqueDocId = reader["UNIQUE_DOK_ID"].ToString();
                resultDoc.DocumentNumber = GetIntValueFromField(reader["NUMMER"]);
                // This is parsed for every row. A non-numeric resource value throws
                // FormatException, which the calling Execute method records and wraps.
                resultDoc.PlugInId = int.Parse(Resource.PlugInId);

                recorderScope.SetScopeReturnValue(resultDoc);
                return resultDoc;
            }
        }

        /// <summary>
        /// Helper method that gets an Int Value from a Sql Recordset field
        /// </summary>
        /// <param name="fieldValue">field value</param>
        /// <returns>Int value - it will return -1 if error.</returns>
        private int GetIntValueFromField(object fieldValue)
        {
            using (var recorderScope = DmsRecorder.RecordScope(Reasons.Checks, DataBaseAccessModule.GetIntValueFromField, "", "Torderel.PeldeRel.DQTool.PlugIn", this, new object[0]))
            {
                int intValue;
                // A null reference is turned into "-1" up front, so it takes the same path as a
                // stored -1.
                string value = (fieldValue == null) ? "-1" : fieldValue.ToString();

                // The fallback covers anything TryParse rejects. DBNull gives "" and "12.5" does
                // not parse, so both become -1, while "42" gives 42. A real id of -1 cannot be
                // told apart from a failure.
                if(!int.TryParse(value, out intValue))
                {
                    intValue = -1;
                }

                recorderScope.SetScopeReturnValue(intValue);
                return intValue;
            }
        }
    }
}
