/*
 * Writes the cost centres of one company into the table N_KOST plus cost type of the document
 * database. The interface method unpacks an IKostInformationen and hands over to the detailed
 * overload. That overload gives every row a composite key, turns the DataTable into XML and sends
 * one SQL batch. The batch first updates rows whose key already exists and then inserts the rest.
 * The SQL connection comes from an IConApiConnection service that is looked up once, reused, and
 * must already be open.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;


namespace DMSStammdatenNorvoVio.Data
{
    /// <summary>
    /// Registered as the IKostWriter service, so the framework builds it with the current work
    /// item.
    /// </summary>
    [Service(typeof (IKostWriter))]
    public class KostWriter : IKostWriter
    {
        private WorkItem _workItem;
        /// <summary>
        /// Cached connection service; it stays null until ConApiConnection is first read.
        /// </summary>
        private IConApiConnection _conApiConnection;

        public KostWriter([ServiceDependency] WorkItem workItem)
        {
            _workItem = workItem;
        }

        private IConApiConnection ConApiConnection
        {
            get
            {
                // Resolves the service only on first access; throwIfMissing makes an absent
                // service throw here instead of yielding null.
                return _conApiConnection ?? (_conApiConnection = _workItem.Services.Get<IConApiConnection>(throwIfMissing: true));
            }
        }

        /// <summary>
        /// Any exception from the write is traced, and the method then returns a result with
        /// ResultCode.Error.
        /// </summary>
        public TransferResult SaveKostDaten(IKostInformationen kostenInformationenList, IWaitDialog waitDialog)
        {
            using (Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this, kostenInformationenList.MandantNr, kostenInformationenList.Berater))
            {
                try
                {
                    this.SaveKostDaten(kostenInformationenList.Kostenstellen, kostenInformationenList.Berater, kostenInformationenList.MandantNr, kostenInformationenList.KostTyp, kostenInformationenList.WjBeginn, waitDialog);
                }
                catch (Exception ex)
                {
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                    return new TransferResult(ResultCode.Error);
                }
            }
            return new TransferResult();
        }

        /// <summary>
        /// Preconditions: kostenstellenList has a Kostenstelle column but no KostID column yet.
        /// Without a SqlConnection nothing is written and nothing is reported. Exceptions are not
        /// caught here.
        /// </summary>
        public void SaveKostDaten(DataTable kostenstellenList, string berater, string mandant, string kostTyp, string wjbeginn, IWaitDialog waitDialog)
        {
            using (Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this, berater, mandant, kostTyp, wjbeginn))
            {
                if (ConApiConnection.SqlConnection != null)
                {
                    // Kostennummer muss für Primary Key unique sein
                    AddKostID(kostenstellenList, mandant, kostTyp);
                    // Millisekunden müssen abgeschnitten werden, da die Spalte SYSTIMESTAMP nur auf Sekunden genau ist,
                    // Andernfalls werden die Sekunden aufgerundet und somit ein anderer SYSTIMESTAMP geschrieben als die Variable
                    var systemDateTime = DateTime.Now;
                    // Example: 10:15:30.742 has 742 ms subtracted and becomes 10:15:30.000.
                    systemDateTime = systemDateTime.AddMilliseconds(-systemDateTime.Millisecond);
                    // A table name cannot be an SQL parameter, so it is built from kostTyp and
                    // bracket-quoted; kostTyp 1 gives [N_KOST1].
                    var kostTableName = QuoteTableName("N_KOST" + kostTyp);


                    // Must run after AddKostID so the KostID column is in the XML. For a table
                    // outside a DataSet, WriteXml writes a DocumentElement root with one element
                    // per row named after TableName, and each column as a child element. That is
                    // the shape the OPENXML path and flag 2 expect, so rows only match when the
                    // table is named KostKostenstellenList.
                    var xmlString = TransformDataTableToXml(kostenstellenList);

                    SetWaitingSubText(waitDialog, $"Für Unternehmen: {mandant}, Kost {kostTyp}");

                    // Kommentar: Versuche vorhandene Datensätze zu updaten, bevor neue angelegt werden,
                    // um Fehlermeldung zu unterdrücken wenn der Primary Key doppelt vergeben wird
                    // Erster Update versucht alle Datensätze zu updaten (update from select nimmt alle Daten von der Auswahl )
                    // kommt bei den Auswahlparametern kein Ergebnis raus, dann kommt nach der Meldung "(0 rows affected)"
                    // Danach die Meldung "(x row(s) affected)" für den Insert (x Neue Kostenstellen)
                    string sqlCmdText = @"DECLARE @hdoc int                        
                        EXEC sp_xml_preparedocument @hdoc OUTPUT, @doc;
                        
                        -- Vorhandene Datensätze aktualisieren
                        UPDATE {0} SET KOST_LANGBEZ = mapping.Langbezeichnung, KOST_KURZBEZ = mapping.Kurzbezeichnung, KOST_WJ = @wjbeginn, SYSTIMESTAMP = @systimestamp,  SYSMODIFYUSER = 'DMSStammdatenNorvoVio', SYSINDEXSTATE = 0
                        FROM {0} kostenstellen INNER JOIN OPENXML (@hdoc, 'DocumentElement/KostKostenstellenList', 2) 
                        WITH (KostID nvarchar(30), Langbezeichnung nvarchar(70), Kurzbezeichnung nvarchar(20), Kostenstelle nvarchar(20)) as mapping ON kostenstellen.KOST_ID = mapping.KostID

                        -- Neue Datensätze einfügen
                        INSERT INTO {0} (KOST_LANGBEZ, KOST_KURZBEZ, KOST_ID, SYSTIMESTAMP, KOST_MANDANTNR, KOST_NR, KOST_WJ, KOST_TYP,  SYSMODIFYUSER, SYSINDEXSTATE) 
                        SELECT mapping.Langbezeichnung, mapping.Kurzbezeichnung, mapping.KostID, @systimestamp, @mandant, mapping.Kostenstelle, @wjbeginn, @kosttyp, 'DMSStammdatenNorvoVio', 0 
                        FROM OPENXML(@hdoc, 'DocumentElement/KostKostenstellenList', 2) 
                        WITH (KostID nvarchar(30), Langbezeichnung nvarchar(70), Kurzbezeichnung nvarchar(20), Kostenstelle nvarchar(20)) as mapping LEFT OUTER JOIN {0} as kostenstellen 
                        ON kostenstellen.KOST_ID = mapping.KostID WHERE kostenstellen.KOST_ID is null

                        EXEC sp_xml_removedocument @hdoc";
                    // Every {0} takes the same quoted table name. The UPDATE runs first, and the
                    // INSERT keeps only XML rows without a matching KOST_ID (left join, null
                    // check), so a rerun updates cost centres instead of inserting duplicate keys.
                    sqlCmdText = string.Format(sqlCmdText, kostTableName);

                    // The command borrows the shared connection and neither opens nor closes it.
                    using (var myCommand = new SqlCommand(sqlCmdText, ConApiConnection.SqlConnection))
                    {
                        myCommand.Parameters.AddWithValue("@doc", xmlString);
                        myCommand.Parameters.AddWithValue("@wjbeginn", wjbeginn);
                        myCommand.Parameters.AddWithValue("@systimestamp", systemDateTime);
                        myCommand.Parameters.AddWithValue("@mandant", mandant);
                        // KOST_TYP gets the prefixed type, e.g. KOST1 for kostTyp 1.
                        myCommand.Parameters.AddWithValue("@kosttyp", "KOST" + kostTyp);
                        // A timeout of 0 means no limit, instead of the default 30 seconds.
                        myCommand.CommandTimeout = 0; // Restore infinity command timeout
                        myCommand.ExecuteNonQuery();
                    }
                }
            }
        }


        /// <summary>
        /// Setzt einen Tabellennamen in eckige Klammern.
        /// </summary>
        private static string QuoteTableName(string tableName)
        {
            // Closing brackets are doubled so the name stays one identifier; a]b becomes [a]]b].
            return "[" + tableName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Transformiert eine DataTable in einen XML-String.
        /// </summary>
        /// <param name="dataTable">STellt eine Tabelle von Daten im Arbeitsspeicher dar</param>
        /// <returns>Gibt einen XML-String wieder</returns>
        private string TransformDataTableToXml(DataTable dataTable)
        {
            var retVal = "";
            using (StringWriter sw = new StringWriter())
            {
                dataTable.WriteXml(sw);
                retVal = sw.ToString();
            }
            return retVal;
        }

        /// <summary>
        /// Anzeigen eines dynamischen Ladefensters mit Nachrichten für den Nutzer
        /// </summary>
        /// <param name="waitDialog">Interface zur Verwendung des WaitDialogs</param>
        private void SetWaitingSubText(IWaitDialog waitDialog, string subText)
        {
            // A null dialog is allowed and simply ignored.
            if (waitDialog == null) { return; }
            waitDialog.SubStatusText = subText;
        }

        /// <summary>
        /// Erzeugt eine eindeutige ID fuer jede Kostenstelle
        /// Die ID setzt sich wie folgt zusammen:
        /// Unternehmensnummer, maximal 9-stellig ergänzt um "0" -> 9
        /// 4 Zeichen fester Text "KOST" -> 4
        /// Kostentyp
        /// Kostenstelle, maximal 9-stellig, ergänzt um "0" -> 9
        /// </summary>
        /// <param name="dataTable">Tabelle von Daten im Arbeitsspeicher</param>
        /// <param name="mandant">Enthält die Unternehmensnummer</param>
        private void AddKostID(DataTable dataTable, string mandant, string kostTyp)
        {
            // Adding the column throws DuplicateNameException if KostID already exists, so the
            // same DataTable cannot be saved twice. Example: mandant 12345, kostTyp 1 and
            // Kostenstelle " 4711 " give 000012345 + KOST + 1 + 000004711, i.e.
            // 000012345KOST1000004711. That is 23 characters, within the nvarchar(30) mapping.
            dataTable.Columns.Add("KostID", typeof (string));

            foreach (DataRow row in dataTable.Rows)
            {
                var trimmedKostStelle = row["Kostenstelle"].ToString().Trim();
                // Only the Kostenstelle is trimmed. A mandant or Kostenstelle longer than nine
                // characters makes the padding count negative, and the string constructor throws
                // ArgumentOutOfRangeException.
                var kostId = new string('0', 9 - mandant.Length) + mandant + "KOST" + kostTyp + new string('0', 9 - trimmedKostStelle.Length) + trimmedKostStelle;

                row["KostID"] = kostId;
            }
        }

        /// <summary>
        /// Sets Canceled and returns true only when a dialog is given and its token is cancelled; a
        /// null dialog counts as not cancelled.
        /// </summary>
        private bool CheckWaitingCanceled(IWaitDialog waitingDialog, TransferResult transferResult)
        {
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
    }
}
