/*
 * Writes a collection of articles for one company into N_ARTIKEL one at a time, updating a
 * matching row or inserting a new one. The SQL connection comes from the work item's services on
 * first use and is then kept. For each article, SaveArtikelDaten runs a count query and then an
 * update or an insert over that connection. The wait dialog is checked for cancellation before
 * each article, and its sub text shows progress after each one. The returned TransferResult is
 * updated inside the loop, so after a cancel or an error it still holds the count reached so far.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;

namespace DMSStammdatenNorvoVio.Data
{
    /// <summary>
    /// Declared through the Service attribute under IArtikelWriter. All database access goes
    /// through the connection service resolved from the WorkItem passed to the constructor.
    /// </summary>
    [Service(typeof(IArtikelWriter))]
    public class ArtikelWriter : IArtikelWriter
    {
        /// <summary>
        /// Referenz zum WorkItem
        /// </summary>
        private WorkItem _workItem;
        /// <summary>
        /// Connection zum Spaltenverzeichnis
        /// </summary>
        private IConApiConnection conApiConnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtikelWriter"/> class.
        /// </summary>
        /// <param name="workItem"></param>
        public ArtikelWriter([ServiceDependency] WorkItem workItem)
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
                // The connection service is looked up only on first access and then reused for the
                // lifetime of this writer.
                if (conApiConnection == null)
                {
                    conApiConnection = _workItem.Services.Get<IConApiConnection>(true);
                }
                return conApiConnection;
            }
        }

        /// <summary>
        /// Artikel in Datenbank speichern
        /// </summary>
        /// <param name="mandantNr"></param>
        /// <param name="sddObjectCollection"></param>
        /// <param name="waitDialog"></param>
        /// <returns></returns>
        public TransferResult SaveArtikelDaten(string mandantNr, ISddObjectCollection sddObjectCollection, IWaitDialog waitDialog)
        {
            TransferResult transferResult = new TransferResult();

            using (var method = Tracer.TraceMethod(Level.Verbose, Namespace.TraceCategory, this, mandantNr))
            {
                try
                {
                    // Counts every article that was written, whether it was updated or inserted.
                    int countSuccessfull = 0;
                    string sysModifyUser = "DMSStammdatenNorvoVio";
                    string mandantID = "";
                    string artikelID = "";
                    string artikelBez = "";
                    string artikelNr = "";
                    string artikelUID = "";
                    // If the collection is null or empty, or no SQL connection is available,
                    // nothing is written. The method then returns a TransferResult whose counts
                    // were never set.
                    if (sddObjectCollection != null && sddObjectCollection.Count() > 0 && ConApiConnection.SqlConnection != null)
                    {
                        int countTotal = sddObjectCollection.Count();
                        // One timestamp is used for the whole run, with its milliseconds removed:
                        // 10:15:30.457 becomes 10:15:30.000. Every row written in this call
                        // therefore gets the same SYSTIMESTAMP.
                        DateTime _zeitstempel = DateTime.Now;
                        _zeitstempel = _zeitstempel.AddMilliseconds(-_zeitstempel.Millisecond);

                        foreach (ISddObject sddObject in sddObjectCollection)
                        {
                            // Checked before each article, so a cancel stops ahead of the next
                            // write. Articles already written stay written, and the result keeps
                            // their count.
                            if (CheckWaitingCanceled(waitDialog, transferResult))
                            {
                                break;
                            }

                            Tracer.Verbose(Namespace.TraceCategory, "Übernahme Artikel {0}, {1}", sddObject.Name, sddObject.Number);

                            artikelUID = sddObject.Id;
                            artikelBez = sddObject.Name;
                            artikelNr = sddObject.Number;
                            // Left-pads the company number with zeros to nine characters: "42"
                            // becomes "000000042". A number longer than nine characters makes the
                            // string constructor throw, and the catch below handles it.
                            mandantID = new string('0', 9 - mandantNr.Length) + mandantNr;
                            // Nine-character company part followed by the article number padded to
                            // fifty characters, 59 characters in all. For "42" and "A7" this gives
                            // "000000042", then 48 zeros, then "A7".
                            artikelID = new string('0', 9 - mandantNr.Length) + mandantNr + new string('0', 50 - artikelNr.Length) + artikelNr;

                            Int32 countArtikel = 0;
                            using (SqlCommand command = new SqlCommand())
                            {
                                command.Connection = ConApiConnection.SqlConnection;
                                // Rows are matched on company number plus article UID. Rows whose
                                // SYSINDEXSTATE is above 65000 are not counted, so for them a new
                                // row is inserted.
                                command.CommandText = "SELECT COUNT(*) FROM N_ARTIKEL WHERE MANDANT_NR = @mandantNr AND ARTIKEL_UID = @artikelUID AND SYSINDEXSTATE <= 65000";
                                command.Parameters.Add(new SqlParameter("mandantNr", mandantNr));
                                command.Parameters.Add(new SqlParameter("artikelUID", artikelUID));
                                countArtikel = (Int32)command.ExecuteScalar();
                            }

                            // One or more matches are updated; only a count of 0 leads to the
                            // insert branch.
                            if (countArtikel >= 1)
                            {
                                // Only the name, the number and the timestamp are refreshed, and
                                // SYSINDEXSTATE is reset to 0. MANDANT_ID, ARTIKEL_ID and
                                // SYSMODIFYUSER keep their stored values. The field is read
                                // directly here; the property access in the check above has
                                // already filled it.
                                using (SqlCommand command = new SqlCommand("UPDATE N_ARTIKEL SET ARTIKEL_BEZ = @artikelBez, ARTIKEL_NR = @artikelNr, SYSTIMESTAMP = @systimestamp, SYSINDEXSTATE = 0 WHERE MANDANT_NR = @mandantNr AND ARTIKEL_UID = @artikelUID AND SYSINDEXSTATE <= 65000", conApiConnection.SqlConnection))
                                {
                                    command.Parameters.Add(new SqlParameter("artikelBez", artikelBez));
                                    command.Parameters.Add(new SqlParameter("artikelNr", artikelNr));
                                    command.Parameters.Add(new SqlParameter("systimestamp", _zeitstempel));

                                    command.Parameters.Add(new SqlParameter("mandantNr", mandantNr));
                                    command.Parameters.Add(new SqlParameter("artikelUID", artikelUID));
                                    command.ExecuteNonQuery();
                                }
                            }
                            else
                            {
                                // A new row gets the padded company and article IDs, the fixed
                                // modify user and SYSINDEXSTATE 0.
                                using (SqlCommand command = new SqlCommand("INSERT INTO N_ARTIKEL (MANDANT_ID, MANDANT_NR, ARTIKEL_BEZ, ARTIKEL_NR, ARTIKEL_ID, SYSTIMESTAMP, SYSMODIFYUSER, SYSINDEXSTATE, ARTIKEL_UID) VALUES (@mandantid, @mandantNr, @artikelBez, @artikelNr, @artikelID, @systimestamp, @sysmodifyuser, 0, @artikelUID)", ConApiConnection.SqlConnection))
                                {
                                    command.Parameters.Add(new SqlParameter("mandantid", mandantID));
                                    command.Parameters.Add(new SqlParameter("mandantNr", mandantNr));
                                    command.Parameters.Add(new SqlParameter("artikelBez", artikelBez));
                                    command.Parameters.Add(new SqlParameter("artikelNr", artikelNr));
                                    command.Parameters.Add(new SqlParameter("artikelID", artikelID));
                                    command.Parameters.Add(new SqlParameter("systimestamp", _zeitstempel));
                                    command.Parameters.Add(new SqlParameter("sysmodifyuser", sysModifyUser));
                                    command.Parameters.Add(new SqlParameter("artikelUID", artikelUID));
                                    command.ExecuteNonQuery();
                                }
                            }

                            // The counter is incremented before formatting, so the first article
                            // shows "Artikel: 1 von N".
                            SetWaitingSubText(waitDialog, String.Format("Für Unternehmen: {0}, Artikel: {1} von {2}", mandantNr, ++countSuccessfull, countTotal));
                            // Both counts are written on every pass, so a break or an exception
                            // leaves the result at the last completed article.
                            transferResult.CountSuccessful = countSuccessfull;
                            transferResult.CountTotal = countTotal;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The caller gets the partial counts with ResultCode.Error.
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                    transferResult.ResultCode = ResultCode.Error;
                }
            }
            return transferResult;
        }

        /// <summary>
        /// Setzt den Fortschritt des Warm- bzw. Kaltstrarts.
        /// </summary>
        /// <param name="subText">Der angezeige Text</param>
        private void SetWaitingSubText(IWaitDialog waitDialog, string subText)
        {
            // A null dialog is allowed, so the writer can run without a UI.
            if (waitDialog == null)
            {
                return;
            }

            waitDialog.SubStatusText = subText;
        }

        /// <summary>
        /// Prüft waehrend des Warm- oder Kaltstarts ob der Benutzer den Vorgang
        /// abgebrochen hat.
        /// </summary>
        /// <returns>true, wenn der Vorgang abgebrochen wurde, ansonsten false.</returns>
        private bool CheckWaitingCanceled(IWaitDialog waitingDialog, TransferResult transferResult)
        {
            // Without a dialog there is no token, so the run is never reported as canceled.
            if (waitingDialog != null)
            {
                if (waitingDialog.CancellationToken.IsCancellationRequested)
                {
                    // Marks the shared result as canceled; the caller's loop then stops.
                    transferResult.ResultCode = ResultCode.Canceled;
                    return true;
                }
            }
            return false;
        }
    }
}
