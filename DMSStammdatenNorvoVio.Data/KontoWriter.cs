/*
 * Writes one client's account master data into SQL tables through a connection that is looked up
 * lazily from the work item's services and then shared by every method. SaveKontoDaten always
 * stores the general ledger accounts first. Only when the matching application setting reads
 * "true" does it go on to the main-function supplements and then the chart of accounts, in that
 * order. The general ledger accounts go in one batch: each row gets a computed KontoId, the table
 * is serialized to XML, and one SQL batch shreds that XML to update matching rows and insert
 * missing ones. Supplements are upserted row by row, while the chart of accounts is deleted for
 * the client and then reinserted, with progress text sent to an optional wait dialog.
 */
using TORDEREL.DMS.Saperion;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;

namespace DMSStammdatenNorvoVio.Data
{
    /// <summary>
    /// Registered as the IKontoWriter service so the plug-in framework can hand the instance to
    /// callers; once resolved, the connection stays cached in the instance.
    /// </summary>
    [Service(typeof(IKontoWriter))]
    public class KontoWriter : IKontoWriter
    {
        #region Properties

        /// <summary>
        /// Work item supplied by the framework; its service collection is the only place the
        /// connection comes from.
        /// </summary>
        private WorkItem _workItem;
        /// <summary>
        /// Null until ConApiConnection is first read, then holds the resolved connection for the
        /// rest of the instance's life.
        /// </summary>
        private IConApiConnection _conApiConnection;

        private IConApiConnection ConApiConnection
        {
            // Resolves the connection on first access and caches it, so all saves in one call
            // share the same IConApiConnection and its SqlConnection.
            get { return _conApiConnection ?? (_conApiConnection = _workItem.Services.Get<IConApiConnection>(true)); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="workItem"></param>
        public KontoWriter([ServiceDependency] WorkItem workItem)
        {
            // The constructor only stores the work item and does not look up the connection, so
            // construction does not need the connection service to be available yet.
            _workItem = workItem;
        }

        #endregion
        #region Public member

        /// <summary>
        /// Methode zum Speichern von Kontostammdaten aus dem NExtrakt Plugin.
        /// </summary>
        /// <param name="kontoInformationen"></param>
        /// <param name="waitDialog"></param>
        /// <returns></returns>
        public TransferResult SaveKontoDaten(IKontoInformationen kontoInformationen, IWaitDialog waitDialog)
        {
            // The trace scope records the client number and wraps the whole save, including the
            // catch below.
            using (Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this, kontoInformationen.MandantNr))
            {
                // Any exception from the three saves is traced, and the method then returns a
                // result with ResultCode.Error. Rows written by an earlier step remain when a
                // later step throws.
                try
                {
                    // General ledger accounts are always written first, and their result is the
                    // one returned on success; counts from the optional steps do not reach the
                    // caller.
                    TransferResult transferResultSachkonten = SaveSachkonten(kontoInformationen.Sachkonten, kontoInformationen.MandantNr, waitDialog);
                    // A Canceled result ends the sequence before either optional step runs.
                    if (transferResultSachkonten.ResultCode == ResultCode.Canceled)
                        return transferResultSachkonten;

                    // The setting is lower-cased and compared with "true", so "True" or "TRUE"
                    // also enable it; any other value, including the default "false", skips the
                    // supplements.
                    if (DMS.Application.ReadString("RPClassic.Stammdaten", "Hauptfunktionen", "false").ToLower() == "true")
                    {
                        TransferResult transferResultHauptFunktion = SaveHauptfunktionerg(kontoInformationen.Hauptfunktionserg, kontoInformationen.MandantNr, waitDialog);
                        if (transferResultHauptFunktion.ResultCode == ResultCode.Canceled)
                            return transferResultHauptFunktion;
                    }

                    // Same switch for the chart of accounts. Its save returns nothing, so it
                    // cannot cancel the sequence or change the returned result.
                    if (DMS.Application.ReadString("RPClassic.Stammdaten", "Kontenplan", "false").ToLower() == "true")
                    {
                        SaveKontenplan(kontoInformationen.Kontenplan, kontoInformationen.MandantNr, waitDialog);
                    }

                    return transferResultSachkonten;
                }
                catch (Exception ex)
                {
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                }
            }

            // Reached only after an exception was caught above.
            return new TransferResult(ResultCode.Error);
        }

        #endregion

        #region Private member

        /// <summary>
        /// Methode zum Speichern der Sachkonten
        /// </summary>
        /// <param name="sachkonten"></param>
        /// <param name="mandant"></param>
        /// <param name="waitDialog"></param>
        /// <returns></returns>
        private TransferResult SaveSachkonten(DataTable sachkonten, string mandant, IWaitDialog waitDialog)
        {
            using (Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this, sachkonten, mandant))
            {
                // CountTotal comes from the input row count even when no SQL connection exists; in
                // that case nothing is written, but the total is still reported.
                TransferResult transferResult = new TransferResult();
                transferResult.CountTotal = sachkonten.Rows.Count;
                // A cancel requested before this client's accounts ends the save here.
                if (CheckWaitingCanceled(waitDialog, transferResult))
                    return transferResult;

                // Without a SQL connection the batch is skipped and no error is raised.
                if (this.ConApiConnection.SqlConnection != null)
                {
                    // Must run before the XML is built, because the SQL batch joins on the KontoId
                    // element. It adds a column to the caller's DataTable, so passing the same
                    // table in a second time fails on the duplicate column.
                    AddKontoID(sachkonten, mandant);

                    DateTime systimestamp = DateTime.Now;
                    // Example: 14:03:27.845 becomes 14:03:27.000. The value is then formatted to
                    // whole seconds below.
                    systimestamp = systimestamp.AddMilliseconds(-systimestamp.Millisecond);//Die Millisekunden werden bei der Datenübertragung (SQL-Dump) nicht übermittelt. 
                    // The timestamp is spliced into the SQL text as an ODBC timestamp escape of
                    // the form { ts 'yyyy-MM-dd HH:mm:ss' } rather than passed as a parameter.
                    string datetimestring = "{ ts '" + systimestamp.ToString("yyyy-MM-dd HH:mm:ss") + "' }";

                    // The XML has a DocumentElement root with one element per row, named after the
                    // table, so the OPENXML path in the batch matches only when the DataTable is
                    // named KontoInformationList.
                    string xmlString = this.TransformDataTableToXml(sachkonten);

                    //Sql Prozedur übermittelt Daten an TORDEREL-Tabellen
                    SetWaitingSubText(waitDialog, string.Format("Sachkonten lesen für Unternehmen {0}", mandant));
                    // One batch does both steps. First, rows whose KONTO_ID already exists get the
                    // new label, timestamp, index state 0 and modify user. Then rows with no match
                    // are inserted with account type 'x' and the client number. Because the update
                    // runs first, freshly inserted rows are never touched by it. OPENXML flag 2
                    // reads element-centric values, matching the WriteXml output, and the document
                    // handle is released at the end.
                    string procedure = "DECLARE @hdoc int                        \r\n" +
                        "                        EXEC sp_xml_preparedocument @hdoc OUTPUT, @doc;\r\n" +
                        "                        \r\n" +
                        "                        -- Vorhandene Datensätze aktualisieren\r\n" +
                        "                        UPDATE N_KONTO_SKIL SET KONTO_BEZ = mapping.Beschriftung, SYSTIMESTAMP = {1}, SYSINDEXSTATE = 0, SYSMODIFYUSER = 'DMS StammdatenNorvoVio' FROM N_KONTO_SKIL konto INNER JOIN OPENXML (@hdoc, 'DocumentElement/KontoInformationList', 2) WITH (KontoId nvarchar(30), Beschriftung nvarchar(40)) as mapping ON konto.KONTO_ID = mapping.KontoId\r\n\r\n" +
                        "                        -- Neue Datensätze einfügen\r\n" +
                        "                        INSERT INTO N_KONTO_SKIL(KONTO_ID, KONTO_BEZ, KONTO_NR, KONTO_ART, KONTO_MANDANT_NR, SYSTIMESTAMP, SYSMODIFYUSER, SYSINDEXSTATE) \r\n" +
                        "                        SELECT mapping.kontoId, mapping.Beschriftung, mapping.KontoNr, 'x', @mandant, {1}, 'DMSStammdatenNorvoVio', 0 FROM OPENXML(@hdoc, 'DocumentElement/KontoInformationList', 2) WITH (KontoId nvarchar(30), KontoNr nvarchar(10), Beschriftung nvarchar(40)) as mapping LEFT OUTER JOIN N_KONTO_SKIL as konto ON konto.KONTO_ID = mapping.KontoId WHERE konto.KONTO_ID is null\r\n\r\n" +
                        "                        EXEC sp_xml_removedocument @hdoc";
                    // Fills the {1} placeholders with the timestamp literal; the XML and the
                    // client number reach SQL through the parameters below. The batch text has no
                    // other braces, which string.Format would reject.
                    procedure = string.Format(procedure, mandant, datetimestring);
                    using (SqlCommand saveSachkonten = new SqlCommand(procedure, ConApiConnection.SqlConnection))
                    {
                        // The whole XML document goes in as a single string parameter, so the
                        // server receives all rows in one call.
                        saveSachkonten.Parameters.AddWithValue("@doc", xmlString);
                        saveSachkonten.Parameters.AddWithValue("@mandant", mandant);
                        saveSachkonten.CommandTimeout = 0; //0 = kein Zeitlimit
                        // Any SQL error propagates to SaveKontoDaten, which traces it and returns
                        // an error result.
                        saveSachkonten.ExecuteNonQuery();
                    }
                }

                return transferResult;
            }
        }

        /// <summary>
        /// Methode zum Speichern von Hauptfunktion Ergänzung.
        /// </summary>
        /// <param name="hauptFunktionerg"></param>
        /// <param name="mandant"></param>
        /// <param name="waitDialog"></param>
        /// <returns></returns>
        private TransferResult SaveHauptfunktionerg(DataTable hauptFunktionerg, string mandant, IWaitDialog waitDialog)
        {
            using (Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this, hauptFunktionerg, mandant))
            {
                // The total is taken from the input before the connection check, as in
                // SaveSachkonten.
                TransferResult transferResult = new TransferResult();
                transferResult.CountTotal = hauptFunktionerg.Rows.Count;

                if (this.ConApiConnection.SqlConnection != null)
                {
                    // count drives the progress text; it is pre-incremented there, so the first
                    // row shows 1 of total.
                    int count = 0;
                    int total = hauptFunktionerg.Rows.Count;

                    // One truncated timestamp is shared by every row written in this call.
                    DateTime systimestamp = DateTime.Now;
                    systimestamp = systimestamp.AddMilliseconds(-systimestamp.Millisecond);//Die Millisekunden werden bei der Datenübertragung (SQL-Dump) nicht übermittelt. 

                    // Each row costs a SELECT plus an UPDATE or INSERT. A row without one of the
                    // six read columns throws ArgumentException from the indexer and ends the
                    // whole save.
                    foreach (DataRow dr in hauptFunktionerg.Rows)
                    {
                        if (CheckWaitingCanceled(waitDialog, transferResult))
                            break;

                        var functionErgaenzung = dr["FunktionsErgaenzung"].ToString();
                        var functionErgaenzungText = dr["FunktionsErgaenzungText"].ToString();
                        // A decimal comma becomes a point, e.g. 19,5 becomes 19.5; the value is
                        // still sent as a string parameter.
                        var buProzent = dr["BuProzSteuerAktuell"].ToString().Replace(',', '.');
                        var buProzentSub = dr["BuProzSteuerSubAktuell"].ToString().Replace(',', '.');
                        var gueltigVon = dr["GueltigVonAktuell"].ToString();
                        var gueltigBis = dr["GueltigBisAktuell"].ToString();

                        var dataExist = 0;
                        using (var queryCommand = new SqlCommand())
                        {
                            queryCommand.Connection = ConApiConnection.SqlConnection;
                            // Counts only rows with SYSINDEXSTATE of 65000 or less for this
                            // supplement and client.
                            queryCommand.CommandText = "SELECT COUNT(*) FROM N_HAUPTFUNKTIONERG WHERE FunktionsErgaenzung = @funktionsErgaenzung AND MANDANT_NR = @mandant AND SYSINDEXSTATE <= 65000";
                            // SqlClient accepts parameter names without the @ prefix and still
                            // binds them to @funktionsErgaenzung and @mandant in the text.
                            queryCommand.Parameters.Add(new SqlParameter("funktionsErgaenzung", functionErgaenzung));
                            queryCommand.Parameters.Add(new SqlParameter("mandant", mandant));

                            // COUNT(*) comes back as an int, so the unboxing cast matches the
                            // result type.
                            dataExist = (int)queryCommand.ExecuteScalar();
                        }

                        // A count of 1 or more takes the update path; only a count of 0 takes the
                        // insert path.
                        if (dataExist >= 1)
                        {
                            // The update matches on supplement and client without the
                            // SYSINDEXSTATE filter, writes a fresh GUID as SYSROWID and sets the
                            // shared timestamp.
                            using (var updateCommand = new SqlCommand("UPDATE N_HAUPTFUNKTIONERG SET FunktionsErgaenzungText=@funktionsErgaenzungText, BuProzSteuerAktuell=@buProzSteuerAktuell, BuProzSteuerSubAktuell=@buProzSteuerSubAktuell, GueltigVonAktuell=@gueltigVonAktuell, GueltigBisAktuell=@gueltigBisAktuell, SYSROWID=@sysrowid, SYSTIMESTAMP=@systimestamp WHERE FunktionsErgaenzung=@funktionsErgaenzung AND MANDANT_NR = @mandant", ConApiConnection.SqlConnection))
                            {
                                updateCommand.Parameters.Add(new SqlParameter("funktionsErgaenzungText", functionErgaenzungText));
                                updateCommand.Parameters.Add(new SqlParameter("buProzSteuerAktuell", buProzent));
                                updateCommand.Parameters.Add(new SqlParameter("buProzSteuerSubAktuell", buProzentSub));
                                updateCommand.Parameters.Add(new SqlParameter("gueltigVonAktuell", gueltigVon));
                                updateCommand.Parameters.Add(new SqlParameter("gueltigBisAktuell", gueltigBis));
                                updateCommand.Parameters.Add(new SqlParameter("sysrowid", Guid.NewGuid().ToString()));
                                updateCommand.Parameters.Add(new SqlParameter("systimestamp", systimestamp));
                                updateCommand.Parameters.Add(new SqlParameter("funktionsErgaenzung", functionErgaenzung));
                                updateCommand.Parameters.Add(new SqlParameter("mandant", mandant));

                                updateCommand.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            // New rows get a fresh GUID as SYSROWID, the shared timestamp and
                            // index state 0.
                            using (var insertCommand = new SqlCommand("INSERT INTO N_HAUPTFUNKTIONERG (FunktionsErgaenzung, FunktionsErgaenzungText, BuProzSteuerAktuell, BuProzSteuerSubAktuell, GueltigVonAktuell, GueltigBisAktuell, MANDANT_NR, SYSROWID, SYSTIMESTAMP, SYSINDEXSTATE) Values (@funktionsErgaenzung, @funktionsErgaenzungText, @buProzSteuerAktuell, @buProzSteuerSubAktuell, @gueltigVonAktuell, @gueltigBisAktuell, @mandant, @sysrowid, @systimestamp, @sysindexstate)", ConApiConnection.SqlConnection))
                            {
                                insertCommand.Parameters.Add(new SqlParameter("funktionsErgaenzung", functionErgaenzung));
                                insertCommand.Parameters.Add(new SqlParameter("funktionsErgaenzungText", functionErgaenzungText));
                                insertCommand.Parameters.Add(new SqlParameter("buProzSteuerAktuell", buProzent));
                                insertCommand.Parameters.Add(new SqlParameter("buProzSteuerSubAktuell", buProzentSub));
                                insertCommand.Parameters.Add(new SqlParameter("gueltigVonAktuell", gueltigVon));
                                insertCommand.Parameters.Add(new SqlParameter("gueltigBisAktuell", gueltigBis));
                                insertCommand.Parameters.Add(new SqlParameter("mandant", mandant));
                                insertCommand.Parameters.Add(new SqlParameter("sysrowid", Guid.NewGuid().ToString()));
                                insertCommand.Parameters.Add(new SqlParameter("systimestamp", systimestamp));
                                insertCommand.Parameters.Add(new SqlParameter("sysindexstate", "0"));

                                insertCommand.ExecuteNonQuery();
                            }
                        }

                        // Example: with three rows, the texts read 1 von 3, 2 von 3, 3 von 3.
                        SetWaitingSubText(waitDialog, string.Format("Konto-Hauptfunktionen für Unternehmen {0}: {1} von {2}", mandant, ++count, total));
                        transferResult.CountSuccessful = count;
                    }
                }

                return transferResult;
            }
        }

        /// <summary>
        /// Methode zum Speichern des Kontenplans
        /// </summary>
        /// <param name="kontenplan"></param>
        /// <param name="mandant"></param>
        /// <param name="waitDialog"></param>
        private void SaveKontenplan(DataTable kontenplan, string mandant, IWaitDialog waitDialog)
        {
            using (Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this, kontenplan, mandant))
            {
                // Progress counter only, incremented once per inserted row.
                int count = 0;

                if (this.ConApiConnection.SqlConnection != null)
                {
                    // Disposed without the commit below, the transaction rolls back the delete and
                    // the inserts made before a failed insert.
                    using var transaction = ConApiConnection.SqlConnection.BeginTransaction();
                    //erst alle Kontenpläne der Mandanten löschen
                    using (var deleteCommand = new SqlCommand())
                    {
                        // The client's whole chart is deleted first, so afterwards the table holds
                        // exactly the rows passed in, and an empty input leaves the client with no
                        // chart. A failed insert leaves the client's chart as it was.
                        deleteCommand.Connection = ConApiConnection.SqlConnection;
                        deleteCommand.Transaction = transaction;
                        deleteCommand.CommandText = "DELETE FROM N_KONTENPLAN WHERE MANDANT_NR = @mandant";
                        deleteCommand.Parameters.Add(new SqlParameter("mandant", mandant));
                        deleteCommand.ExecuteNonQuery();
                    }

                    // One truncated timestamp is shared by every inserted row.
                    DateTime systimestamp = DateTime.Now;
                    systimestamp = systimestamp.AddMilliseconds(-systimestamp.Millisecond);//Die Millisekunden werden bei der Datenübertragung (SQL-Dump) nicht übermittelt. 

                    foreach (DataRow dr in kontenplan.Rows)
                    {
                        var functionErgaenzung = dr["FE"].ToString();
                        var wj = dr["WJ"].ToString();
                        // KTOVON and KTOBIS are unboxed directly, so these columns must hold Int32
                        // values; DBNull or another numeric type throws InvalidCastException.
                        var ktoVon = (int)dr["KTOVON"];
                        var ktoBis = (int)dr["KTOBIS"];
                        var stRechTyp = dr["STRECHTYP"].ToString();
                        var hauptfunktionTyp = dr["HFTyp"].ToString();
                        var hauptfunktionNr = dr["HFNr"].ToString();
                        var f2Proz = dr["F2PROZ"].ToString();
                        var f2ProzNKS = dr["F2PROZNKS"].ToString();
                        var f2Kto1 = dr["F2KTO1"].ToString();
                        var f2Kto2 = dr["F2KTO2"].ToString();
                        var skiKtoFkt = dr["SKIKTOFKT"].ToString();
                        var ihfTyp = dr["IHFTYP"].ToString();
                        var ihfNr = dr["IHFNR"].ToString();
                        var ifeVon = dr["IFEVON"].ToString();
                        var ifeBis = dr["IFEBIS"].ToString();
                        var iFktBeschr = dr["IFKTBESCHR"].ToString();
                        var beschriftung = dr["BESCHRIFTUNG"].ToString();
                        var skiBeschriftung = dr["SKIBESCHRIFTUNG"].ToString();
                        var kontenzweck = dr["KONTENZWECK"].ToString();
                        var skiKontenzweck = dr["SIKONTENZWECK"].ToString();
                        var oposFunktion = dr["OPOSFUNKTION"].ToString();
                        var automAusglBelegfeld1 = dr["AutomAusglBelegfeld1"].ToString();
                        var kontenzweckNr = dr["KONTENZWECKNR"].ToString();
                        var anspFkt = dr["ANSPFKT"].ToString();
                        var skiAnspFkt = dr["SKIANSPFKT"].ToString();

                        // Daten anlegen
                        using (var insertCommand = new SqlCommand("INSERT INTO N_KONTENPLAN ( SYSROWID, SYSTIMESTAMP, FunktionsErgaenzung, WJ, KTOVON, KTOBIS, STRECHTYP, HAUPTFUNKTIONTYP, HAUPTFUNKTIONNR, F2PROZ, F2PROZNKS, F2KTO1, F2KTO2, SKIKTOFKT, IHFTYP, IHFNR, IFEVON,  IFEBIS, IFKTBESCHR, BESCHRIFTUNG, SKIBESCHRIFTUNG, KONTENZWECK, SIKONTENZWECK, OPOSFUNKTION, AUTOMAUSGLBELEGFELD1, KONTENZWECKNR, ANSPFKT, SKIANSPFKT, MANDANT_NR, SYSINDEXSTATE) VALUES (@sysrowid, @systimestamp, @funktionsergaenzung, @wj, @ktoVon, @ktoBis, @stRechTyp, @hauptfunktionTyp, @hauptfunktionNr, @f2Proz, @f2ProzNKS, @f2Kto1, @f2Kto2, @skiKtoFkt, @ihfTyp, @ihfNr, @ifeVon, @ifeBis, @iFktBeschr, @beschriftung, @skiBeschriftung, @kontenzweck, @skiKontenzweck, @oposFunktion, @automAusglBelegfeld1, @kontenzweckNr, @anspFkt, @skiAnspFkt, @mandant, @sysindexstate )", ConApiConnection.SqlConnection))
                        {
                            insertCommand.Transaction = transaction;
                            // Each row gets its own GUID as SYSROWID, while all rows in one call
                            // share the timestamp.
                            insertCommand.Parameters.Add(new SqlParameter("sysrowid", Guid.NewGuid().ToString()));
                            insertCommand.Parameters.Add(new SqlParameter("systimestamp", systimestamp));
                            insertCommand.Parameters.Add(new SqlParameter("funktionsergaenzung", functionErgaenzung));
                            insertCommand.Parameters.Add(new SqlParameter("wj", wj));
                            insertCommand.Parameters.Add(new SqlParameter("ktoVon", ktoVon));
                            insertCommand.Parameters.Add(new SqlParameter("ktoBis", ktoBis));
                            insertCommand.Parameters.Add(new SqlParameter("stRechTyp", stRechTyp));
                            insertCommand.Parameters.Add(new SqlParameter("hauptfunktionTyp", hauptfunktionTyp));
                            insertCommand.Parameters.Add(new SqlParameter("hauptfunktionNr", hauptfunktionNr));
                            insertCommand.Parameters.Add(new SqlParameter("f2Proz", f2Proz));
                            insertCommand.Parameters.Add(new SqlParameter("f2ProzNKS", f2ProzNKS));
                            insertCommand.Parameters.Add(new SqlParameter("f2Kto1", f2Kto1));
                            insertCommand.Parameters.Add(new SqlParameter("f2Kto2", f2Kto2));
                            insertCommand.Parameters.Add(new SqlParameter("skiKtoFkt", skiKtoFkt));
                            insertCommand.Parameters.Add(new SqlParameter("ihfTyp", ihfTyp));
                            insertCommand.Parameters.Add(new SqlParameter("ihfNr", ihfNr));
                            insertCommand.Parameters.Add(new SqlParameter("ifeVon", ifeVon));
                            insertCommand.Parameters.Add(new SqlParameter("ifeBis", ifeBis));
                            insertCommand.Parameters.Add(new SqlParameter("iFktBeschr", iFktBeschr));
                            insertCommand.Parameters.Add(new SqlParameter("beschriftung", beschriftung));
                            insertCommand.Parameters.Add(new SqlParameter("skiBeschriftung", skiBeschriftung));
                            insertCommand.Parameters.Add(new SqlParameter("kontenzweck", kontenzweck));
                            insertCommand.Parameters.Add(new SqlParameter("skiKontenzweck", skiKontenzweck));
                            insertCommand.Parameters.Add(new SqlParameter("oposFunktion", oposFunktion));
                            insertCommand.Parameters.Add(new SqlParameter("automAusglBelegfeld1", automAusglBelegfeld1));
                            insertCommand.Parameters.Add(new SqlParameter("kontenzweckNr", kontenzweckNr));
                            insertCommand.Parameters.Add(new SqlParameter("anspFkt", anspFkt));
                            insertCommand.Parameters.Add(new SqlParameter("skiAnspFkt", skiAnspFkt));
                            insertCommand.Parameters.Add(new SqlParameter("mandant", mandant));
                            insertCommand.Parameters.Add(new SqlParameter("sysindexstate", "0"));

                            insertCommand.ExecuteNonQuery();
                            // Progress is updated after every insert, e.g. "5 von 120", with the
                            // total read from the table's row count.
                            SetWaitingSubText(waitDialog, string.Format("Kontenplan für Unternehmen {0}: {1} von {2}", mandant, ++count, kontenplan.Rows.Count));
                        }
                    }
                    transaction.Commit();
                }
            }
        }


        /// <summary>
        /// Setzt den Text im optionalen Dialog
        /// </summary>
        /// <param name="waitDialog"></param>
        /// <param name="subText"></param>
        private void SetWaitingSubText(IWaitDialog waitDialog, string subText)
        {
            // The dialog is optional; with null, no progress is shown and the save runs unchanged.
            if (waitDialog == null)
                return;

            waitDialog.SubStatusText = subText;
        }

        /// <summary>
        /// Prüft, ob der optionale Dialog abgebrochen wurde
        /// </summary>
        /// <param name="waitingDialog"></param>
        /// <param name="transferResult"></param>
        /// <returns></returns>
        private bool CheckWaitingCanceled(IWaitDialog waitingDialog, TransferResult transferResult)
        {
            // With a dialog whose cancellation token has been signaled, ResultCode is set to
            // Canceled on the given result and true is returned. Without a dialog the result is
            // left alone and false is returned.
            if (waitingDialog != null)
            {
                if (waitingDialog.CancellationToken.IsCancellationRequested)
                {
                    transferResult.ResultCode = ResultCode.Canceled;
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Die Methode transformiert eine DataTable in einen XML-String.
		/// </summary>
		/// <param name="dataTable">DataTable</param>
		/// <returns>XmlString</returns>
		private string TransformDataTableToXml(DataTable dataTable)
		{
			// WriteXml writes data only, without a schema. The table needs a TableName, because
			// DataTable.WriteXml refuses to serialize an unnamed table.
			string xml = "";
			using (StringWriter stringWriter = new StringWriter())
			{
				dataTable.WriteXml(stringWriter);
				xml = stringWriter.ToString();
			}
			return xml;
		}

		/// <summary>
		/// Die Methode fügt der DataTable noch das Feld für die KontoId hinzu.
		/// </summary>
		/// <param name="dataTable"></param>
		/// <param name="mandant"></param>
		/// <returns></returns>
		private void AddKontoID(DataTable dataTable, string mandant)
		{			
			// Add throws if the table already has a KontoId column.
			dataTable.Columns.Add("KontoId", typeof(string));
			foreach (DataRow row in dataTable.Rows)
			{
				string kontoNr = row["KontoNr"].ToString();
				// Builds a 19-character key: the client number zero-padded to 9 digits, an 'x',
				// then the account number zero-padded to 9 digits. For example, client 12345 and
				// account 4400 give 000012345x000004400. A number longer than 9 characters makes
				// the pad count negative, and the string constructor throws
				// ArgumentOutOfRangeException.
				string kontoId = new string('0', 9 - mandant.Length) + mandant + "x" + new string('0', 9 - kontoNr.Length) + kontoNr;
				row["KontoId"] = kontoId;
			}
		}
		#endregion
    }
}
