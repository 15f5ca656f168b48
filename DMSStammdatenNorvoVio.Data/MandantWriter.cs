/*
 * Writes the company list into the N_MANDANT table of the document database, one row per company
 * keyed by a nine-digit MANDANT_ID. For each company it counts existing rows with that key, then
 * runs either an UPDATE or an INSERT. All writes use one timestamp taken before the loop, and the
 * wait dialog advances after each write. The SQL connection comes from an IConApiConnection
 * service that is looked up once and must already be open.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;

namespace DMSStammdatenNorvoVio.Data
{
    /// <summary>
    /// Registered as the IMandantWriter service and built with the current work item.
    /// </summary>
    [Service(typeof (IMandantWriter))]
    public class MandantWriter : IMandantWriter
    {
        private WorkItem _workItem;
        private IConApiConnection _conApiConnection;

        public MandantWriter([ServiceDependency] WorkItem workItem)
        {
            _workItem = workItem;
        }

        private IConApiConnection ConApiConnection
        {
            get
            {
                // Looked up on first use only; a missing service throws rather than returning
                // null.
                return _conApiConnection ?? (_conApiConnection = _workItem.Services.Get<IConApiConnection>(throwIfMissing: true));
            }
        }


   
      

        #region SaveMandantenAndKost

        /// <summary>
        /// Returns how many companies were written. An exception is traced and ends the loop, so
        /// the count then tells how far it got. Without a SqlConnection it returns 0 and writes
        /// nothing.
        /// </summary>
        public int SaveMandanten(IWaitDialog waitDialog, List<IMandant> mandanten)
        {
            using (Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this))
            {
                var countSaved = 0;
                var mandantBez = "";
                var mandantNr = "";
                var mandantOrt = "";
                var mandantPlz = "";
                var mandantStrasse = "";
                var mandantStatus = "";
                var mandantId = "";
                // Bound only by the INSERT; the UPDATE writes index state 0 as a literal and
                // leaves SYSMODIFYUSER as it is.
                var sysIndexStat = 0;
                var sysModifyUser = "DMSStammdatenNorvoVio";
                var mandantUStBesteuerung = "";

                try
                {
                    if (ConApiConnection.SqlConnection != null)
                    {
                        var countMandanten = mandanten.Count;
                        var systemDateTime = DateTime.Now;
                        // One timestamp without milliseconds is shared by every company of this
                        // call; 10:15:30.742 becomes 10:15:30.000.
                        systemDateTime = systemDateTime.AddMilliseconds(-systemDateTime.Millisecond);

                        foreach (var mandant in mandanten)
                        {
                            Tracer.Verbose(Namespace.TraceCategory, "Übernahme Unternehmen {0}", mandant.MandantNr);

                            mandantBez = mandant.MandantBez;
                            mandantNr = mandant.MandantNr;
                            // A missing address part or VAT method is written as an empty text; a
                            // null parameter value would not be sent at all.
                            mandantOrt = mandant.MandantOrt ?? "";
                            mandantPlz = mandant.MandantPLZ ?? "";
                            mandantStrasse = mandant.MandantStr ?? "";
                            // Status is bound only by the INSERT, so an update keeps the existing
                            // status.
                            mandantStatus = "aktiv";
                            // WICHTIG Länger als 9 Stellen erzeugt Fehler bei Datenbank und Übertragung
                            mandantId = new string('0', 9-mandant.MandantNr.Length) + mandant.MandantNr;
                            mandantUStBesteuerung = mandant.UStBesteuerung ?? "";

                            // The key pads MandantNr to nine digits, e.g. 4711 becomes 000004711.
                            // A longer number makes the padding count negative, which throws
                            // ArgumentOutOfRangeException and ends the loop through the catch
                            // below.
                            int countExists = 0;
                            using (SqlCommand checkExistingMandantRowCmd = new SqlCommand())
                            {
                                checkExistingMandantRowCmd.Connection = ConApiConnection.SqlConnection;
                                checkExistingMandantRowCmd.CommandText = "SELECT COUNT(*) FROM N_MANDANT WHERE MANDANT_ID = @mandantid";
                                checkExistingMandantRowCmd.Parameters.Add(new SqlParameter("mandantid", mandantId));

                                // COUNT(*) comes back as a boxed int, so the cast holds.
                                countExists = (int)checkExistingMandantRowCmd.ExecuteScalar();
                            }

                            // One or more existing rows lead to an UPDATE; zero rows lead to an
                            // INSERT.
                            if (countExists >= 1)
                            {
                                // Rewrites name, number, address, VAT method and timestamp, but
                                // keeps MANDANT_STATUS, SYSMODIFYUSER and SYSROWID.
                                using (SqlCommand updateMandantCmd = new SqlCommand("UPDATE N_MANDANT SET MANDANT_BEZ=@mandantbezeichnung, MANDANT_NR=@mandantnr, MANDANT_ORT=@mandantort, MANDANT_PLZ=@mandantplz, MANDANT_STR=@mandantstrasse, MANDANT_USTBESTEUERUNG = @mandantustbesteuerung, SYSTIMESTAMP = @systimestamp, SYSINDEXSTATE = 0 WHERE MANDANT_ID = @mandantid", ConApiConnection.SqlConnection))
                                {
                                    updateMandantCmd.Parameters.Add(new SqlParameter("mandantbezeichnung", mandantBez));
                                    updateMandantCmd.Parameters.Add(new SqlParameter("mandantnr", mandantNr));
                                    updateMandantCmd.Parameters.Add(new SqlParameter("mandantid", mandantId));
                                    updateMandantCmd.Parameters.Add(new SqlParameter("mandantort", mandantOrt));
                                    updateMandantCmd.Parameters.Add(new SqlParameter("mandantplz", mandantPlz));
                                    updateMandantCmd.Parameters.Add(new SqlParameter("mandantstrasse", mandantStrasse));
                                    updateMandantCmd.Parameters.Add(new SqlParameter("systimestamp", systemDateTime));
                                    updateMandantCmd.Parameters.Add(new SqlParameter("mandantustbesteuerung", mandantUStBesteuerung));
                                    countExists = updateMandantCmd.ExecuteNonQuery();
                                }
                            }
                            else
                            {
                                using (SqlCommand insertMandantCmd = new SqlCommand("INSERT INTO N_MANDANT (MANDANT_BEZ, MANDANT_ID,  MANDANT_NR, MANDANT_ORT,  MANDANT_PLZ,  MANDANT_STR, MANDANT_STATUS, MANDANT_USTBESTEUERUNG, SYSTIMESTAMP, SYSMODIFYUSER, SYSINDEXSTATE, SYSROWID) Values (@mandantbezeichnung, @mandantid, @mandantnr, @mandantort,  @mandantplz, @mandantstrasse, @mandantstatus, @mandantustbesteuerung, @systimestamp, @sysmodifyuser, @sysindexstate, @sysrowid)", ConApiConnection.SqlConnection))
                                {
                                    insertMandantCmd.Parameters.Add(new SqlParameter("mandantbezeichnung", mandantBez));
                                    insertMandantCmd.Parameters.Add(new SqlParameter("mandantid", mandantId));
                                    insertMandantCmd.Parameters.Add(new SqlParameter("mandantnr", mandantNr));
                                    insertMandantCmd.Parameters.Add(new SqlParameter("mandantort", mandantOrt));
                                    insertMandantCmd.Parameters.Add(new SqlParameter("mandantplz", mandantPlz));
                                    insertMandantCmd.Parameters.Add(new SqlParameter("mandantstrasse", mandantStrasse));
                                    insertMandantCmd.Parameters.Add(new SqlParameter("systimestamp", systemDateTime));
                                    insertMandantCmd.Parameters.Add(new SqlParameter("sysmodifyuser", sysModifyUser));
                                    insertMandantCmd.Parameters.Add(new SqlParameter("mandantstatus", mandantStatus));
                                    insertMandantCmd.Parameters.Add(new SqlParameter("sysindexstate", sysIndexStat));
                                    // Each inserted row gets a fresh GUID string as SYSROWID.
                                    insertMandantCmd.Parameters.Add(new SqlParameter("sysrowid", Guid.NewGuid().ToString()));
                                    insertMandantCmd.Parameters.Add(new SqlParameter("mandantustbesteuerung", mandantUStBesteuerung));
                                    countExists = insertMandantCmd.ExecuteNonQuery();
                                }
                            }

                            // countSaved is incremented before the text is built, so after the third of
                            // ten companies the dialog shows 3 von 10. It counts only companies
                            // whose write returned.
                            SetWaitingSubText(waitDialog, $"Unternehmen: {++countSaved} von {countMandanten}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                }

                return countSaved;
            }
        }

        #endregion SaveMandantenAndKost

        /// <summary>
        /// A null dialog is allowed and ignored.
        /// </summary>
        private void SetWaitingSubText(IWaitDialog waitDialog, string subText)
        {
            if (waitDialog == null) { return; }
            waitDialog.SubStatusText = subText;
        }
        
    }


}
