/*
 * Writes a company's tax keys from a DataTable into N_BU_SCHLUESSEL, updating a matching row or
 * inserting a new one for each data row. A row is identified by company number, BU number and
 * SACHVERHALT_NR, and found with a count query before each write. The run shares one timestamp and
 * one TransferResult, whose total is set up front and whose success count grows after each row.
 * The wait dialog is checked for cancellation before each row and shows progress after it. Unlike
 * the article writer, this writer catches no exceptions, so database or cast errors reach the
 * caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Data
{
    [Service(typeof(IBuSchluesselWriter))]
    public class BuSchluesselWriter : IBuSchluesselWriter
    {
        /// <summary>
        /// Referenz zum WorkItem
        /// </summary>
        private WorkItem _workItem;
        /// <summary>
        /// Connection zum Spaltenverzeichnis
        /// </summary>
        private IConApiConnection _conApiConnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="BuSchluesselWriter"/> class.
        /// </summary>
        /// <param name="workItem"></param>
        public BuSchluesselWriter([ServiceDependency] WorkItem workItem)
        {
            _workItem = workItem;
        }

        /// <summary>
        /// Gets Connection zum Spaltenverzeichnis
        /// </summary>
        private IConApiConnection ConApiConnection
        {
            get
            {
                if (_conApiConnection == null)
                {
                    // The connection service is resolved on first use and cached for the lifetime
                    // of this writer.
                    _conApiConnection = _workItem.Services.Get<IConApiConnection>(true);
                }
                return _conApiConnection;
            }
        }

        /// <summary>
        /// BU-Schlüssel in Datenbank speichern
        /// </summary>
        /// <param name="mandantNr"></param>
        /// <param name="buSchluessel"></param>
        /// <param name="waitDialog"></param>
        /// <returns></returns>
        public TransferResult SaveBuSchluessel(string mandantNr, DataTable buSchluessel, IWaitDialog waitDialog)
        {
            using (var method = Tracer.TraceMethod(Level.Verbose, Namespace.TraceCategory, this, mandantNr, buSchluessel != null ? buSchluessel.Rows.Count.ToString() : "0"))
            {
                TransferResult transferResult = new TransferResult();
                // The total is the input row count and is set before any check, so a missing SQL
                // connection returns this total with 0 successful.
                transferResult.CountTotal = buSchluessel != null ? buSchluessel.Rows.Count : 0;
                int countSuccessfull = 0;
                string sysModifyUser = "DMSStammdatenNorvoVio";

                // A null table or no SQL connection means nothing is written.
                if (buSchluessel != null && ConApiConnection.SqlConnection != null)
                {
                    DateTime _zeitstempel = DateTime.Now;
                    // All rows of one call share this second-precision timestamp: 10:15:30.457
                    // becomes 10:15:30.000.
                    _zeitstempel = _zeitstempel.AddMilliseconds(-_zeitstempel.Millisecond);

                    foreach (DataRow buSchluesselRow in buSchluessel.Rows)
                    {
                        // Canceling stops before the next row; earlier rows stay written and
                        // counted.
                        if (CheckWaitingCanceled(waitDialog, transferResult))
                        {
                            break;
                        }

                        // Unboxing requires the column to hold exactly Int32, and decimal for the
                        // tax rate below. A DBNull or a different numeric type throws
                        // InvalidCastException.
                        Int32 buSchluesselNr = (Int32)buSchluesselRow["BuSchl"];
                        decimal mwst = (decimal)buSchluesselRow["BuProzSteuerAktuell"];
                        string ustGesetz = buSchluesselRow["UstGesetz"].ToString();
                        string funktionsbeschreibung = buSchluesselRow["FktBeschr"].ToString();
                        Int32 sachverhaltNr = (Int32)buSchluesselRow["SachverhaltNr"];
                        string ski = buSchluesselRow["SkiBuSchl"].ToString();

                        Int32 countBuSchluessel = 0;
                        using (SqlCommand command = new SqlCommand())
                        {
                            command.Connection = ConApiConnection.SqlConnection;
                            // Only rows with SYSINDEXSTATE at most 65000 are counted as existing;
                            // other rows lead to an insert.
                            command.CommandText = "SELECT COUNT(*) FROM N_BU_SCHLUESSEL WHERE MANDANT_NR = @mandantNr AND BU = @bu AND SACHVERHALT_NR = @sachverhaltNr AND SYSINDEXSTATE <= 65000";
                            command.Parameters.Add(new SqlParameter("mandantNr", mandantNr));
                            command.Parameters.Add(new SqlParameter("bu", buSchluesselNr));
                            command.Parameters.Add(new SqlParameter("sachverhaltNr", sachverhaltNr));
                            countBuSchluessel = (Int32)command.ExecuteScalar();
                        }

                        // One or more matches are updated; with none a new row is inserted.
                        if (countBuSchluessel >= 1)
                        {
                            // The update keeps SYSINDEXSTATE as stored but overwrites
                            // SYSMODIFYUSER, unlike the article update.
                            using (SqlCommand command = new SqlCommand("UPDATE N_BU_SCHLUESSEL SET MWST = @mwst, FKT_BESCHREIBUNG = @funktionsbeschreibung, UST_GESETZ = @ustGesetz, SKI = @ski, SYSTIMESTAMP = @systimestamp, SYSMODIFYUSER = @sysmodifyuser WHERE MANDANT_NR = @mandantNr AND BU = @BU AND SACHVERHALT_NR = @sachverhaltNr AND SYSINDEXSTATE <= 65000", ConApiConnection.SqlConnection))
                            {
                                // SqlClient binds parameters by name, so the order in which they
                                // are added does not matter.
                                command.Parameters.Add(new SqlParameter("mwst", mwst));
                                command.Parameters.Add(new SqlParameter("funktionsbeschreibung", funktionsbeschreibung));
                                command.Parameters.Add(new SqlParameter("sachverhaltNr", sachverhaltNr));
                                command.Parameters.Add(new SqlParameter("ustGesetz", ustGesetz));

                                command.Parameters.Add(new SqlParameter("mandantNr", mandantNr));
                                command.Parameters.Add(new SqlParameter("bu", buSchluesselNr));

                                command.Parameters.Add(new SqlParameter("ski", ski));
                                command.Parameters.Add(new SqlParameter("systimestamp", _zeitstempel));
                                command.Parameters.Add(new SqlParameter("sysmodifyuser", sysModifyUser));
                                command.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            // New rows get SYSINDEXSTATE 0 and a fresh GUID string as SYSROWID.
                            using (SqlCommand command = new SqlCommand("INSERT INTO N_BU_SCHLUESSEL (BU, MWST, MANDANT_NR, UST_GESETZ, FKT_BESCHREIBUNG, SACHVERHALT_NR, SKI, SYSTIMESTAMP, SYSMODIFYUSER, SYSINDEXSTATE, SYSROWID) VALUES (@bu, @mwst, @mandantNr, @ustGesetz, @funktionsbeschreibung, @sachverhaltNr, @ski, @systimestamp, @sysmodifyuser, @sysindexstate, @sysrowid)", ConApiConnection.SqlConnection))
                            {
                                command.Parameters.Add(new SqlParameter("mwst", mwst));
                                command.Parameters.Add(new SqlParameter("funktionsbeschreibung", funktionsbeschreibung));
                                command.Parameters.Add(new SqlParameter("ustGesetz", ustGesetz));

                                command.Parameters.Add(new SqlParameter("mandantNr", mandantNr));
                                command.Parameters.Add(new SqlParameter("bu", buSchluesselNr));
                                command.Parameters.Add(new SqlParameter("sachverhaltNr", sachverhaltNr));
                                command.Parameters.Add(new SqlParameter("ski", ski));

                                command.Parameters.Add(new SqlParameter("systimestamp", _zeitstempel));
                                command.Parameters.Add(new SqlParameter("sysmodifyuser", sysModifyUser));
                                command.Parameters.Add(new SqlParameter("sysindexstate", "0"));
                                command.Parameters.Add(new SqlParameter("sysrowid", Guid.NewGuid().ToString()));
                                command.ExecuteNonQuery();
                            }
                        }

                        // Pre-increment makes the first progress text read "1 von N", and the
                        // result always matches the rows written so far.
                        transferResult.CountSuccessful = ++countSuccessfull;
                        SetWaitingSubText(waitDialog, String.Format("Für Unternehmen: {0}, Bu-Schlüssel: {1} von {2}", mandantNr, countSuccessfull, transferResult.CountTotal));
                    }
                }
                return transferResult;
            }
        }

        /// <summary>
        /// Setzt den Fortschritt des Warm- bzw. Kaltstrarts.
        /// </summary>
        /// <param name="subText">Der angezeige Text</param>
        private void SetWaitingSubText(IWaitDialog waitDialog, string subText)
        {
            if (waitDialog == null)
            {
                return;
            }

            // The sub text is set only when a dialog is present.
            waitDialog.SubStatusText = subText;
        }

        /// <summary>
        /// Prüft waehrend des Warm- oder Kaltstarts ob der Benutzer den Vorgang
        /// abgebrochen hat.
        /// </summary>
        /// <returns>true, wenn der Vorgang abgebrochen wurde, ansonsten false.</returns>
        private bool CheckWaitingCanceled(IWaitDialog waitingDialog, TransferResult transferResult)
        {
            if (waitingDialog != null)
            {
                if (waitingDialog.CancellationToken.IsCancellationRequested)
                {
                    // Sets the shared result to Canceled; the loop breaks on the returned true.
                    transferResult.ResultCode = ResultCode.Canceled;
                    return true;
                }
            }
            return false;
        }
    }
}
