/*
 * Finds documents in one package of an archive table whose area, folder or register references are
 * missing, disagree with the reference tables or link inconsistently, and returns them as
 * ARPQueryResult rows. ExecuteArpValidationQuery drives the work: for each table it takes the SQL
 * from GetStatementByTable, skips tables whose archive setup is finished, binds the package bounds
 * from the plug-in status and maps every row through MapToARPQueryResult. MapToARPQueryResult uses
 * GetIntValueFromField for the numeric columns. All commands run on the connection and transaction
 * of the connection manager taken from the WorkItem, and every method records itself in a
 * DmsRecorder scope.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.OpCodes;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using Torderel.PeldeRel.Shared.Interfaces.Services.Data;
using Torderel.Framework.WorkItemModel;

namespace Torderel.PeldeRel.DQTool.PlugIn.ARP.Data
{
    public class ARPDataAccess
    {
        #region Data Members

        /// <summary>
        /// Cache for the connection manager; stays null until DataModelConnectionManager is first
        /// read.
        /// </summary>
        private IDmsDataModelConnectionManager _dataModelConnectionManager;

        #endregion

        #region Properties

        private WorkItem WorkItem { get; set; }

        /// <summary>
        /// Resolves the manager from the WorkItem's services on first access and reuses it
        /// afterwards, so the service must be registered by the time the first query runs, not when
        /// the object is built.
        /// </summary>
        private IDmsDataModelConnectionManager DataModelConnectionManager
        {
            get
            {
                if (_dataModelConnectionManager == null)
                {
                    _dataModelConnectionManager = WorkItem.Services.Get<IDmsDataModelConnectionManager>();
                }
                return _dataModelConnectionManager;
            }
        }
        #endregion
        public ARPDataAccess(WorkItem workItem)
        {
            WorkItem = workItem;
        }

        /// <summary>
        /// Returns one combined list for all given tables, in table order and, within a table,
        /// ordered by DOKU_NR. A missing archive setup or any database error ends the whole call
        /// with a DQPlugInException wrapping the cause, and rows already read for earlier tables
        /// are not returned.
        /// </summary>
        public IEnumerable<ARPQueryResult> ExecuteArpValidationQuery(IList<string> tableNames, DQToolPlugInStatus state)
        {
            using (IRecorderScope scope = DmsRecorder.RecordScope(Reasons.ReadOnly, DataBaseAccessModule.ExcuteArpValidationQuery, "", "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                IList<ARPQueryResult> arpQueryResultList = new List<ARPQueryResult>();
                try
                {
                    foreach (string table in tableNames)
                    {
                        string query = GetStatementByTable(table);
                        // Each table name must have an entry in state.ArchiveSetup under the exact
                        // same name; a missing entry throws inside the try, so it reaches the
                        // caller wrapped like a database error.
                        var archiveSetup = state.ArchiveSetup.FirstOrDefault(s => s.Archive == table);
                        if (archiveSetup == null)
                        {
                            throw new DQPlugInException("archiveSetup is <null>");
                        }

                        // A finished archive still needs its setup entry but adds no rows.
                        if (!archiveSetup.IsFinished)
                        {
                            // Both connection and transaction come from the handler, so the read
                            // runs inside the handler's current transaction.
                            using (
                                SqlCommand cmd = new SqlCommand(query,
                                    DataModelConnectionManager.GetConnectionHandler().SqlConnection,
                                    DataModelConnectionManager.GetConnectionHandler().SqlTransaction))
                            {
                                // Ten minutes, given in seconds; a query that runs longer raises a
                                // SqlException, which the catch below wraps.
                                cmd.CommandTimeout = 600;
                                // Package bounds come from the shared status: with
                                // CurrentDocumentPosition 5000 and PackageSize 1000 the parameters
                                // are 5000 and 6000, which the statement compares with DOKU_NR.
                                // This method never changes CurrentDocumentPosition, so a second
                                // call with the same status reads the same package again.
                                cmd.Parameters.AddWithValue("@docFrom", state.CurrentDocumentPosition);
                                cmd.Parameters.AddWithValue("@docTo", state.CurrentDocumentPosition + state.PackageSize);
                                using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.Default))
                                {
                                    while (reader.Read())
                                    {
                                        // The table name is passed along because the selected
                                        // columns do not carry it.
                                        ARPQueryResult result = MapToARPQueryResult(reader, table);
                                        arpQueryResultList.Add(result);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The original exception is recorded before it is wrapped, so its details
                    // reach the log even though the caller only receives the resource message with
                    // it as inner exception.
                    DmsRecorder.RecordError(DataBaseAccessModule.ExcuteArpValidationQuery, e);
                    throw new DQPlugInException(Resources.Exc00001, e);
                }

                // The count covers all tables together.
                scope.RecordInformation("ARPQueryResultList Count: {0}", arpQueryResultList.Count);
                scope.SetScopeReturnValue(arpQueryResultList);
                return arpQueryResultList;
            }
        }

        /// <summary>
        /// Reads columns by name, so both statements must keep these column names. A NULL text
        /// column arrives as DBNull, whose ToString gives an empty string, while a NULL numeric
        /// column becomes -1 through GetIntValueFromField.
        /// </summary>
        private ARPQueryResult MapToARPQueryResult(SqlDataReader reader, string table)
        {
            using (IRecorderScope scope = DmsRecorder.RecordScope(Reasons.ReadOnly, DataBaseAccessModule.ExcuteArpValidationQuery, "", "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                var result = new ARPQueryResult();
                result.XXSysId = GetIntValueFromField(reader["XXSYSID"]);
                result.XHDoc = reader["XHDOC"].ToString();
                result.DdcName = table;
                result.UniqueDocId = reader["UNIQUE_DOK_ID"].ToString();
                result.DokuNr = GetIntValueFromField(reader["DOKU_NR"]);
                result.BereichBez = reader["ARP_BEREICH_BEZ"].ToString();
                result.BereichId = GetIntValueFromField(reader["ARP_BEREICH_ID"]);
                result.OrdnerBez = reader["ARP_ORDNER_BEZ"].ToString();
                result.OrdnerId = GetIntValueFromField(reader["ARP_ORDNER_ID"]);
                result.RegisterBez = reader["ARP_REGISTER_BEZ"].ToString();
                result.RegisterId = GetIntValueFromField(reader["ARP_REGISTER_ID"]);
                result.MandantBez = reader["MANDANT_BEZ"].ToString();
                result.MandantNr = GetIntValueFromField(reader["MANDANT_NR"]);
                scope.SetScopeReturnValue(result);
                return result;
            }
        }

        /// <summary>
        /// Turns a column value into an int by parsing its text, with -1 as the fallback: null
        /// gives -1, DBNull gives an empty string that fails to parse and so -1, a value of 42
        /// gives 42, and non-numeric text or a number outside the int range also gives -1. A stored
        /// -1 therefore cannot be told apart from a missing value.
        /// </summary>
        private int GetIntValueFromField(object fieldValue)
        {
            using (IRecorderScope scope = DmsRecorder.RecordScope(Reasons.ReadOnly, DataBaseAccessModule.GetIntValueFromField, "", "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                // Wenn  fieldValue == null .. dann -1
                int result;
                if (!int.TryParse(fieldValue == null ? "-1" : fieldValue.ToString(), out result))
                {
                    result = -1;
                }
                scope.SetScopeReturnValue(result);
                return result;
            }
        }

        private string GetStatementByTable(string table)
        {
            using (IRecorderScope scope = DmsRecorder.RecordScope(Reasons.ReadOnly, DataBaseAccessModule.GetStatementByTable, $"{table}", "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                string result = string.Empty;
                // The switch compares names exactly and case-sensitively, so a lower-case table
                // name matches neither case.
                switch (table)
                {
                    case "I_ARCHIV":
                        // Joins each document with SYSINDEXSTATE below 65000 to register, folder
                        // and area rows that are also below 65000, and keeps it when any group
                        // holds: a register name is set but its id is empty, zero or unmatched, or
                        // the folder or area id is empty, zero or unmatched; the folder name
                        // differs from the folder row, or the area name from the area row's
                        // ARP_BEREICH_BEZ_DMS; the area id differs from the folder's area link, or
                        // the folder id from the register's folder link, where a null folder link
                        // counts as matching.
                        result =
                            @"SELECT 
                                A.XXSYSID, A.XHDOC, A.UNIQUE_DOK_ID, A.DOKU_NR, A.ARP_BEREICH_BEZ, A.ARP_BEREICH_ID, A.ARP_ORDNER_BEZ, A.ARP_ORDNER_ID, 
                                A.ARP_REGISTER_BEZ, A.ARP_REGISTER_ID, A.ARP_FACH_BEZ, A.MANDANT_NR, A.MANDANT_BEZ 
                                --,REG.*, ORD.*, BER.*
                            FROM I_ARCHIV AS A 
                            LEFT OUTER JOIN N_ARP_REGISTER AS REG
                                  ON A.ARP_REGISTER_ID = REG.ARP_REGISTER_ID 
                                        AND REG.SYSINDEXSTATE < 65000
                            LEFT OUTER JOIN N_ARP_ORDNER AS ORD
                                  ON A.ARP_ORDNER_ID = ORD.ARP_ORDNER_ID
                                        AND ORD.SYSINDEXSTATE < 65000
                            LEFT OUTER JOIN N_ARP_BEREICH AS BER
                                  ON A.ARP_BEREICH_ID = BER.ARP_BEREICH_ID
                                        AND BER.SYSINDEXSTATE < 65000
      
                            WHERE       A.SYSINDEXSTATE < 65000
                                  --AND A.ARP_REGISTER_BEZ IS NOT NULL 
                                  AND 
                                  (
                                        (
                                              ((REG.ARP_REGISTER_ID IS NULL OR ISNULL(A.ARP_REGISTER_ID, 0) = 0 OR A.ARP_REGISTER_ID = '') 
                                                AND ISNULL(A.ARP_REGISTER_BEZ, '') <> '')
                                              OR 
                                                (ORD.ARP_ORDNER_ID IS NULL OR ISNULL(A.ARP_ORDNER_ID, 0) = 0 OR A.ARP_ORDNER_ID = '') 
                                              OR (BER.ARP_BEREICH_ID IS NULL OR ISNULL(A.ARP_BEREICH_ID, 0) = 0 OR A.ARP_BEREICH_ID = '')
                                        )
                                        OR
                                        (
                                              --ISNULL(A.ARP_REGISTER_BEZ, '') != ISNULL(REG.ARP_REGISTER_BEZ, '')
                                              --OR 
                                                ISNULL(A.ARP_ORDNER_BEZ, '') != ISNULL(ORD.ARP_ORDNER_BEZ, '')
                                              OR ISNULL(A.ARP_BEREICH_BEZ, '') != ISNULL(BER.ARP_BEREICH_BEZ_DMS, '')
                                        )
                                        OR
                                        (
                                              -- Prüfung ob die LINK <-> ID Verbindung passt
                                              ISNULL(BER.ARP_BEREICH_ID, -1) != ISNULL(ORD.ARP_BEREICH_LINK, -1)
                                              OR ORD.ARP_ORDNER_ID != ISNULL(REG.ARP_ORDNER_LINK, ORD.ARP_ORDNER_ID)
                                        )
                                  ) 
                                  AND DOKU_NR > @docFrom AND DOKU_NR <= @docTo 
                                  ";
                        break;
                    case "I_KAMMER":
                        // Same conditions as for I_ARCHIV except that the register is not checked
                        // in the first group, so a register name with a missing or unmatched
                        // register id does not by itself select a document from I_KAMMER.
                        result =
                            @"SELECT 
                                A.XXSYSID, A.XHDOC, A.UNIQUE_DOK_ID, A.DOKU_NR, A.ARP_BEREICH_BEZ, A.ARP_BEREICH_ID, A.ARP_ORDNER_BEZ, A.ARP_ORDNER_ID, 
                                A.ARP_REGISTER_BEZ, A.ARP_REGISTER_ID, A.ARP_FACH_BEZ, A.MANDANT_NR, A.MANDANT_BEZ 
                                --,REG.*, ORD.*, BER.*
                            FROM I_KAMMER AS A 
                            LEFT OUTER JOIN N_ARP_REGISTER AS REG
                                  ON A.ARP_REGISTER_ID = REG.ARP_REGISTER_ID 
                                        AND REG.SYSINDEXSTATE < 65000
                            LEFT OUTER JOIN N_ARP_ORDNER AS ORD
                                  ON A.ARP_ORDNER_ID = ORD.ARP_ORDNER_ID
                                        AND ORD.SYSINDEXSTATE < 65000
                            LEFT OUTER JOIN N_ARP_BEREICH AS BER
                                  ON A.ARP_BEREICH_ID = BER.ARP_BEREICH_ID
                                        AND BER.SYSINDEXSTATE < 65000
      
                            WHERE       A.SYSINDEXSTATE < 65000
                                  --AND A.ARP_REGISTER_BEZ IS NOT NULL 
                                  AND 
                                  (
                                        (
                                              --(REG.ARP_REGISTER_ID IS NULL OR ISNULL(A.ARP_REGISTER_ID, 0) = 0 OR A.ARP_REGISTER_ID = '') 
                                              --OR 
                                                (ORD.ARP_ORDNER_ID IS NULL OR ISNULL(A.ARP_ORDNER_ID, 0) = 0 OR A.ARP_ORDNER_ID = '') 
                                              OR (BER.ARP_BEREICH_ID IS NULL OR ISNULL(A.ARP_BEREICH_ID, 0) = 0 OR A.ARP_BEREICH_ID = '')
                                        )
                                        OR
                                        (
                                              --ISNULL(A.ARP_REGISTER_BEZ, '') != ISNULL(REG.ARP_REGISTER_BEZ, '')
                                              --OR 
                                                ISNULL(A.ARP_ORDNER_BEZ, '') != ISNULL(ORD.ARP_ORDNER_BEZ, '')
                                              OR ISNULL(A.ARP_BEREICH_BEZ, '') != ISNULL(BER.ARP_BEREICH_BEZ_DMS, '')
                                        )
                                        OR
                                        (
                                              -- Prüfung ob die LINK <-> ID Verbindung passt
                                              ISNULL(BER.ARP_BEREICH_ID, -1) != ISNULL(ORD.ARP_BEREICH_LINK, -1)
                                              OR ORD.ARP_ORDNER_ID != ISNULL(REG.ARP_ORDNER_LINK, ORD.ARP_ORDNER_ID)
                                        )
                                  )     
                                  AND DOKU_NR > @docFrom AND DOKU_NR <= @docTo 
                                  ";
                        break;
                }
                // Appended to either statement so that a table's rows come back sorted by DOKU_NR.
                // For any other table name the statement is only this clause, which SQL Server
                // rejects when it is executed; the caller then reports that as a
                // DQPlugInException.
                result += " ORDER BY DOKU_NR ";
                scope.SetScopeReturnValue(result);
                return result;
            }
        }
    }
}
