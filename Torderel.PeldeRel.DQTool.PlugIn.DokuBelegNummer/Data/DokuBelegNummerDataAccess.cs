/*
 * Runs fixed per-table SQL checks that find archive, voucher and folder records whose number is
 * zero or shared by several rows, and asks the datastore service for the next free number. Each
 * public check loops over the given table names, builds the query for each name, runs it on the
 * shared connection handler's connection and transaction, and maps every row into a
 * DQToolDocumentResult tagged with an issue key. Both services are resolved lazily and cached in
 * the private fields. Every method runs inside a recorder scope, and any failure is recorded and
 * rethrown as DQPlugInException.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Module;
using Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer.OpCodes;
using Torderel.PeldeRel.Shared.Interfaces;
using Torderel.PeldeRel.Shared.Interfaces.Recorder;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using Torderel.PeldeRel.Shared.Interfaces.Services.Data;
using Torderel.PeldeRel.Shared.Saperion.Interfaces.Data;
using Torderel.Framework.WorkItemModel;

#endregion

namespace Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer.Data
{
    /// <summary>
    ///     Data access class for the DQ tool plugin.
    /// </summary>
    public class DokuBelegNummerDataAccess
    {
        #region private fields

        /// <summary>
        /// Null until the first read of DataModelConnectionManager, then reused for the lifetime of
        /// this instance.
        /// </summary>
        private IDmsDataModelConnectionManager _dataModelConnectionManager;
        private IDmsDatastoreManagementService _datastoreManagementService;

        #endregion

        #region properties

        /// <summary>
        /// Set only by the constructor; its Services collection supplies the connection manager, so
        /// a null WorkItem throws NullReferenceException at the first query.
        /// </summary>
        private WorkItem WorkItem { get; set; }

        private IDmsDataModelConnectionManager DataModelConnectionManager
        {
            get
            {
                // Resolved once per instance, so a service registered after the first access is
                // never picked up here.
                if (_dataModelConnectionManager == null)
                {
                    _dataModelConnectionManager =
                        WorkItem.Services.Get<IDmsDataModelConnectionManager>();
                }

                return _dataModelConnectionManager;
            }
        }

        private IDmsDatastoreManagementService DatastoreManagementService
        {
            get
            {
                if (_datastoreManagementService == null)
                {
                    // Taken from the static DmsServiceProvider, not from the WorkItem, so this
                    // lookup does not depend on the WorkItem's services.
                    _datastoreManagementService = DmsServiceProvider.GetService<IDmsDatastoreManagementService>();
                }

                return _datastoreManagementService;
            }
        }

        #endregion

        #region constructors

        /// <summary>
        ///     Constructor for the DokuBelegNummerDataAccess
        /// </summary>
        /// <param name="workItem">WorkItem on which to perform the data access.</param>
        public DokuBelegNummerDataAccess(WorkItem workItem)
        {
            WorkItem = workItem;
        }

        #endregion

        #region public

        /// <summary>
        ///     data access for the executeDokuBelegNumberIsZero command
        /// </summary>
        /// <param name="tableNames">the tables where the doc number should be checked</param>
        /// <returns>a list of these documents</returns>
        public IList<DQToolDocumentResult> ExecuteDokuBelegNumberIsZero(IList<string> tableNames)
        {
            using (
                var scope = DmsRecorder.RecordScope(Reasons.DataAccess,
                    DataAccessModule.ExecuteDokuBelegNumberIsZero))
            {


                // Rows from all tables are appended in the order of tableNames; an empty list of
                // names yields an empty result.
                IList<DQToolDocumentResult> issueDocuments = new List<DQToolDocumentResult>();

                try
                {
                    // query all tables
                    foreach (var tableName in tableNames)
                    {
                        // Reads run on the handler's open connection inside its current
                        // transaction. GetDokuBelegNummerIsZero returns an empty string for names
                        // other than the three known tables, and ExecuteReader then throws.
                        using (
                            var command = new SqlCommand(GetDokuBelegNummerIsZero(tableName),
                                DataModelConnectionManager.GetConnectionHandler().SqlConnection,
                                DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                        {
                            // CommandTimeout is in seconds, so each table query may run up to ten
                            // minutes before SqlClient aborts it.
                            command.CommandTimeout = 600;
                            using (var reader = command.ExecuteReader(CommandBehavior.Default))
                            {
                                while (reader.Read())
                                {
                                    var doc = MapToDocResult(reader, tableName);
                                    // The key is the resource prefix followed by the record id,
                                    // for example the prefix plus 4711 for XXSYSID 4711, so it
                                    // identifies both the issue and the record.
                                    doc.IssueKeys.Add(Resource.IssueKeyDokuBelegNummerIsZero + doc.XXSysId);
                                    issueDocuments.Add(doc);
                                }
                            }
                        }
                    }
                    // Reached only when every table was read; a failure in any table discards the
                    // rows already collected.
                    scope.SetScopeReturnValue(issueDocuments);
                    return issueDocuments;
                }
                catch (Exception ex)
                {
                    // The exception is recorded here and kept as the inner exception, so callers
                    // see one exception type for every data error.
                    DmsRecorder.RecordError(DataAccessModule.ExecuteDokuBelegNumberIsZero, ex);
                    throw new DQPlugInException(Resource.EXC00001, ex);
                }
            }
        }

        /// <summary>
        ///     data access for the executeDuplicateDokuBelegNummer command
        /// </summary>
        /// <param name="tableNames">the tables where the doc number should be checked</param>
        /// <returns>a list of these documents</returns>
        public IList<DQToolDocumentResult> ExecuteDuplicateDokuBelegNummer(IList<string> tableNames)
        {
            using (
                var scope = DmsRecorder.RecordScope(Reasons.DataAccess,
                    DataAccessModule.ExecuteDuplicateDokuBelegNumber))
            {


                   // Same flow as ExecuteDokuBelegNumberIsZero; only the query and the issue key
                   // prefix differ, so one record can be reported by both checks under different
                   // keys.
                   IList<DQToolDocumentResult> issueDocuments = new List<DQToolDocumentResult>();

                try
                {
                    // query all tables
                    foreach (var tableName in tableNames)
                    {
                        using (
                            var command = new SqlCommand(GetDuplicateDokuBelegNummer(tableName),
                                DataModelConnectionManager.GetConnectionHandler().SqlConnection,
                                DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                        {
                            command.CommandTimeout = 600;
                            using (var reader = command.ExecuteReader(CommandBehavior.Default))
                            {
                                while (reader.Read())
                                {
                                    var doc = MapToDocResult(reader, tableName);
                                    doc.IssueKeys.Add(Resource.IssueKeyDuplicateDokuBelegNummer + doc.XXSysId);
                                    issueDocuments.Add(doc);
                                }
                            }
                        }
                    }
                    scope.SetScopeReturnValue(issueDocuments);
                    return issueDocuments;
                }
                catch (Exception ex)
                {
                    DmsRecorder.RecordError(DataAccessModule.ExecuteDuplicateDokuBelegNumber, ex);
                    throw new DQPlugInException(Resource.EXC00001, ex);
                }
            }
        }

        /// <summary>
        ///     retrieves the next free documentNumber for archive, folder, comment
        /// </summary>
        /// <param name="tableName">the tables where the doc number should be checked</param>
        /// <returns>the next free docNumber</returns>
        public int GetNextFreeDocumentNumber(string tableName)
        {
            // The table name is passed to the scope so the recorded call shows which table was
            // queried.
            using (
               DmsRecorder.RecordScope(Reasons.DataAccess,
                    DataAccessModule.ExecuteNextFreeDocumentNumber, $"{tableName}"))
            {
         
            try
            {
                IReadOnlyCollection<string> docNumbers;

                // Asks the datastore service for exactly one number for the given table; a false
                // result means none could be obtained.
                if (!DatastoreManagementService.GetArchiveNumbers(tableName, 1, out docNumbers))
                {
                    // This exception is caught by the handler below and wrapped again, so callers
                    // receive EXC00001 with this message as the inner exception.
                    throw new DQPlugInException("Could not retrieve DocumentNumbers from " + tableName);
                }
                else
                {
                        // Only the first returned string is used. Convert.ToInt32 throws on
                        // non-numeric text or on values beyond Int32, and an empty collection
                        // makes First throw; all of these end in the catch below.
                        return Convert.ToInt32(docNumbers.First());
                   
                }
            }
            catch (Exception ex)
            {
                //logging
                DmsRecorder.RecordError(DataAccessModule.GetNextFreeDocumentNumber, ex);
                throw new DQPlugInException(Resource.EXC00001, ex);
            }
            }

        }
        #endregion

        #region private

        /// <summary>
        /// Returns the zero-number query for I_ARCHIV, I_BELEG or I_KAMMER; any other name leaves
        /// the command as an empty string.
        /// </summary>
        private string GetDokuBelegNummerIsZero(string tableName)
        {
            using (
                var scope = DmsRecorder.RecordScope(Reasons.DataAccess,
                    DataAccessModule.GetDokuBelegNummerIsZero))
            {



                var command = string.Empty;
                switch (tableName)
                {
                    // check issue for Archive
                    case "I_ARCHIV":
                        // The zero test compares the column with the string literal '0', and rows
                        // with SYSINDEXSTATE of 65000 or higher are never reported.
                        command = @" SELECT  A.XXSYSID, A.XHDOC, A.DOKU_NR AS DOKU_NR, A.ARP_BEREICH_BEZ, A.ARP_ORDNER_BEZ,
                                            A.ARP_REGISTER_BEZ, A.MANDANT_NR, A.MANDANT_BEZ 
                                    FROM    I_ARCHIV AS A
                                    WHERE   (A.DOKU_NR = '0') AND A.SYSINDEXSTATE < 65000";
                        break;

                    // check issue for Cluster
                    case "I_BELEG":
                        // BELEG_NR is aliased to DOKU_NR so that all three queries return a
                        // DOKU_NR column.
                        command = @" SELECT  B.XXSYSID, B.XHDOC, B.BELEG_NR AS DOKU_NR, B.BELEG_NR, B.MANDANT_NR, B.MANDANT_BEZ 
                                    FROM    I_BELEG AS B
                                    WHERE   (B.BELEG_NR = '0') AND B.SYSINDEXSTATE < 65000";
                        break;

                    // check issue for Folder
                    case "I_KAMMER":
                        command = @" SELECT  K.XXSYSID, K.XHDOC, K.UNIQUE_DOK_ID, K.DOKU_NR AS DOKU_NR, K.ARP_BEREICH_BEZ, K.ARP_ORDNER_BEZ,
                                            K.ARP_REGISTER_BEZ, K.MANDANT_NR, K.MANDANT_BEZ 
                                    FROM    I_KAMMER AS K
                                    WHERE   (K.DOKU_NR = '0') AND K.SYSINDEXSTATE < 65000";
                        break;
                }

                scope.SetScopeReturnValue(command);
                return command;

            }
        }

        /// <summary>
        /// Builds the duplicate query for one table: the inner GROUP BY counts each number among
        /// rows with SYSINDEXSTATE below 65000, and the outer query returns every such row whose
        /// number occurs more than once.
        /// </summary>
        private string GetDuplicateDokuBelegNummer(string tableName)
        {
            using (
                var scope = DmsRecorder.RecordScope(Reasons.DataAccess,
                    DataAccessModule.GetDuplicateDokuBelegNummer,$"{tableName}"))
            {

     

                var command = string.Empty;
                switch (tableName)
                {
                    // check issue for Archive
                    case "I_ARCHIV":
                        // Example: DOKU_NR 17 appears on three rows, one of which has
                        // SYSINDEXSTATE 65000. The inner query counts 2, so both remaining rows
                        // are returned. NULL numbers never qualify, because COUNT(DOKU_NR) ignores
                        // NULLs.
                        command = @" SELECT  A.XXSYSID, A.XHDOC, A.UNIQUE_DOK_ID, A.DOKU_NR AS DOKU_NR, A.ARP_BEREICH_BEZ, A.ARP_ORDNER_BEZ,
                                            A.ARP_REGISTER_BEZ, A.MANDANT_NR, A.MANDANT_BEZ 
                                    FROM    I_ARCHIV AS A
                                    WHERE   ((NOT A.DOKU_NR IS NULL) AND A.DOKU_NR != '') 
                                            AND A.SYSINDEXSTATE < 65000 
                                            AND A.DOKU_NR 
                                                IN  (SELECT DOKU_NR FROM I_ARCHIV 
                                                    WHERE SYSINDEXSTATE < 65000 GROUP BY DOKU_NR HAVING COUNT(DOKU_NR) > 1)";
                        break;

                    // check issue for Cluster
                    case "I_BELEG":
                        command = @" SELECT  B.XXSYSID, B.XHDOC, B.UNIQUE_DOK_ID, B.BELEG_NR AS DOKU_NR, B.MANDANT_NR, B.MANDANT_BEZ 
                                    FROM    I_BELEG AS B
                                    WHERE   ((NOT B.BELEG_NR IS NULL) AND B.BELEG_NR != '') 
                                            AND B.SYSINDEXSTATE < 65000 
                                            AND B.BELEG_NR 
                                                IN  (SELECT BELEG_NR FROM I_BELEG 
                                                    WHERE SYSINDEXSTATE < 65000 GROUP BY BELEG_NR HAVING COUNT(BELEG_NR) > 1) ";
                        break;

                    // check issue for Folder
                    case "I_KAMMER":
                        command = @" SELECT  K.XXSYSID, K.XHDOC, K.UNIQUE_DOK_ID, K.DOKU_NR AS DOKU_NR, K.ARP_BEREICH_BEZ, K.ARP_ORDNER_BEZ,
                                            K.ARP_REGISTER_BEZ, K.MANDANT_NR, K.MANDANT_BEZ 
                                    FROM    I_KAMMER AS K
                                    WHERE   ((NOT K.DOKU_NR IS NULL) AND K.DOKU_NR != '') 
                                            AND K.SYSINDEXSTATE < 65000 
                                            AND K.DOKU_NR 
                                                IN  (SELECT DOKU_NR FROM I_KAMMER 
                                                    WHERE SYSINDEXSTATE < 65000 GROUP BY DOKU_NR HAVING COUNT(DOKU_NR) > 1) ";
                        break;
                }
                scope.SetScopeReturnValue(command);
                return command;
            }
        }

        /// <summary>
        /// Reads XXSYSID, XHDOC and DOKU_NR from the row, so every query must return those three
        /// columns; all other selected columns stay unread here.
        /// </summary>
        private DQToolDocumentResult MapToDocResult(SqlDataReader reader, string table)
        {
            using (
       var scope = DmsRecorder.RecordScope(Reasons.DataAccess,
            DataAccessModule.MapToDocResult, "{0}--{1}",reader,table))
            {

      
            var doc = new DQToolDocumentResult();
            // A NULL or non-numeric id becomes -1 instead of throwing.
            doc.XXSysId = GetIntValuesFromField(reader["XXSYSID"]);
            doc.DDCName = table;
            doc.XHDoc = reader["XHDOC"].ToString();
            doc.DocumentNumber = GetIntValuesFromField(reader["DOKU_NR"]);
            // The plug-in id is parsed from the resource string for every row; a non-numeric value
            // makes int.Parse throw, and the calling check wraps that exception.
            doc.PlugInId = int.Parse(Resource.PlugInId);
            scope.SetScopeReturnValue(doc);
            return doc;
            }
        }

        /// <summary>
        /// Converts a reader value to int with -1 as the fallback. 42 gives 42. DBNull turns into
        /// an empty string and so gives -1. 3000000000 overflows Int32, so TryParse fails and the
        /// result is -1.
        /// </summary>
        private int GetIntValuesFromField(object fieldValue)
        {
            using (
          var scope = DmsRecorder.RecordScope(Reasons.DataAccess,
               DataAccessModule.GetIntValuesFromField))
            {
            int intValue;
            string value;
            if (fieldValue == null)
            {
                // Null gets the same -1 fallback as text that cannot be parsed.
                value = "-1";
            }
            else
            {
                value = fieldValue.ToString();
            }
            
            if (!int.TryParse(value, out intValue))
            {
                intValue = -1;
            }
            scope.SetScopeReturnValue(intValue);
            return intValue;
            }
        }

        #endregion
    }
}
