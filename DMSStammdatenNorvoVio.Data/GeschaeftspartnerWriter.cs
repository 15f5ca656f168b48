/*
 * Writes the business partners of one mandant into the N_DEBKRED table, and the bank accounts of
 * fully loaded partners into N_DEBKRED_KONTO, over the SqlConnection of the shared
 * IConApiConnection service. SaveGeschaeftspartnerKompakt handles flat partner records, and
 * SaveGeschaeftspartner handles full records with Adressat data; SaveSingleGeschaeftspartner wraps
 * one record in a list for the latter. For each partner the code builds a 25-character DEBKRED_ID,
 * counts the matching rows and then runs an UPDATE or an INSERT; partners without a name are
 * skipped. Both loops check the wait dialog for cancellation before each partner and update its
 * progress text after it. Any exception is traced, and the TransferResult built so far is returned
 * with ResultCode.Error.
 */
using TORDEREL.DMS.Saperion;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;
using Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface;
using DMSStammdatenNorvoVio.Interface;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace DMSStammdatenNorvoVio.Data
{
    /// <summary>
    /// The framework offers this class as the IGeschaeftspartnerWriter service and supplies the
    /// WorkItem through the constructor.
    /// </summary>
    [Service(typeof(IGeschaeftspartnerWriter))]
    public class GeschaeftspartnerWriter : IGeschaeftspartnerWriter
    {
        /// <summary>
        /// Service container from which the connection service is resolved on first use.
        /// </summary>
        private WorkItem _workItem;
        /// <summary>
        /// Stays null until the ConApiConnection property is first read, then holds the resolved
        /// service for every later command of this instance.
        /// </summary>
        private IConApiConnection _conApiConnection;

        /// <summary>
        /// Only stores the WorkItem, so building the writer needs no registered connection service
        /// yet.
        /// </summary>
        public GeschaeftspartnerWriter([ServiceDependency]WorkItem workItem)
        {
            _workItem = workItem;
        }

        /// <summary>
        /// Resolves the connection service lazily and caches it; every SQL command in this class
        /// reads its connection through here, so they all share the one SqlConnection the service
        /// exposes.
        /// </summary>
        private IConApiConnection ConApiConnection
        {
            get
            {
                if (_conApiConnection == null)
                {
                    _conApiConnection = _workItem.Services.Get<IConApiConnection>(true);
                }

                return _conApiConnection;
            }
        }

        /// <summary>
        /// Inserts or updates flat partner records. Only name, short name, first address fields,
        /// telephone, post box, VAT data, account number and AdressatId are written, and bank
        /// accounts are not touched. The result carries CountTotal, the running counter, and
        /// ResultCode.Canceled when the dialog was cancelled.
        /// </summary>
        public TransferResult SaveGeschaeftspartnerKompakt(IWaitDialog waitDialog, string mandantNr,IEnumerable<GeschaeftspartnerKompakt> geschaeftsPartnerList)
        {
            // The trace scope spans the whole method and receives the mandant number.
            using (Tracer.TraceMethod(Level.Trace, Namespace.TraceCategory, this, mandantNr))
            {
                TransferResult transferResult = new TransferResult();
                // Count() walks the whole sequence once before the foreach walks it again, so the
                // sequence must yield the same items twice. An empty sequence gives CountTotal 0
                // and no writes.
                transferResult.CountTotal = geschaeftsPartnerList.Count();

                int count = 0;
                try
                {
                    // Without a SqlConnection nothing is written, and the result carries only
                    // CountTotal.
                    if (ConApiConnection.SqlConnection != null)
                    {
                        // The setting is read once per call. Only the text "true", in any letter
                        // case, selects GeschaeftspartnerNummer as the partner number; any other
                        // value, or the default "false", selects KontonummerFachlich.
                        bool kundenNr = TORDEREL.DMS.Saperion.DMS.Application.ReadString("RPClassic.Stammdaten", "KundenNr", "false").ToLower() == "true";
                        DateTime systimstamp = DateTime.Now;
                        // Removes the milliseconds so the stamp holds whole seconds, e.g.
                        // 10:15:42.736 becomes 10:15:42.000. The same stamp is written for every
                        // partner of this run.
                        systimstamp = systimstamp.AddMilliseconds(-systimstamp.Millisecond);
                        foreach (var geschaeftspartner in geschaeftsPartnerList)
                        {
                            // Checked before each partner, so a cancel request stops the loop
                            // before the next row is written; rows already written stay in the
                            // table.
                            if (CheckWaitingCanceled(waitDialog, transferResult))
                            {
                                break;
                            }

                            // This number becomes DEBKRED_NR and the right-hand part of the ID.
                            string intlNr;

                            if (kundenNr)
                            {
                                intlNr = geschaeftspartner.GeschaeftspartnerNummer;
                            }
                            else
                            {
                                intlNr = geschaeftspartner.KontonummerFachlich.ToString();
                            }


                            // Compares the enum's text: only the value named Kunde gives "D", and
                            // every other type gives "K". The letter goes into the ID and is also
                            // written as DEBKRED_SATZART.
                            string debitorBzk = (geschaeftspartner.GeschaeftspartnerTyp.ToString() == "Kunde") ? "D" : "K";
                            // Left-pads the mandant to 9 and the number to 15 characters around
                            // the letter, 25 characters in all. Example: mandantNr "12345" and
                            // intlNr "10001" give "000012345" + "D" + "000000000010001". A mandant
                            // longer than 9 or a number longer than 15 characters makes the
                            // padding count negative, so new string throws and the catch below
                            // ends the whole run.
                            string debkredId = new string('0', 9 - mandantNr.Length) + mandantNr + debitorBzk + new string('0', 15 - intlNr.Length) + intlNr;

                            //Wenn die Bezeichnung null ist, wird der Geschäftspartner nicht übernommen.
                            if (!String.IsNullOrEmpty(geschaeftspartner.BezeichnungZusammengesetzt))
                            {
                                // Traces the ID, so a traced run shows which partners were taken
                                // over.
                                Tracer.Verbose(Namespace.TraceCategory, "Übernahme Geschäftspartner {0}", debkredId);

                                //Alle benötigten AbfrageParameter im richtigen Datentyp abrufen
                                string adressatId = geschaeftspartner.AdressatId.ToString();
                                // Written as DEBKRED_ABW_NR whatever the KundenNr setting is, so
                                // the account number is stored even when the ID is built from
                                // GeschaeftspartnerNummer.
                                string kontoNr = geschaeftspartner.KontonummerFachlich.ToString();

                                string debkredBez = String.IsNullOrEmpty(geschaeftspartner.BezeichnungZusammengesetzt) ? string.Empty : geschaeftspartner.BezeichnungZusammengesetzt;
                                string telNr = String.IsNullOrEmpty(geschaeftspartner.PrimaerTelefonNummer) ? string.Empty : geschaeftspartner.PrimaerTelefonNummer.ToString();
                                string postfach = String.IsNullOrEmpty(geschaeftspartner.PrimaerPostfach) ? string.Empty : geschaeftspartner.PrimaerPostfach.ToString();
                                string debkredKurzBez = String.IsNullOrEmpty(geschaeftspartner.Kurzbezeichnung) ? string.Empty : geschaeftspartner.Kurzbezeichnung.ToString();
                                string ort = String.IsNullOrEmpty(geschaeftspartner.PrimaerOrt) ? string.Empty : geschaeftspartner.PrimaerOrt.ToString();
                                string plz = String.IsNullOrEmpty(geschaeftspartner.PrimaerPLZ) ? string.Empty : geschaeftspartner.PrimaerPLZ.ToString();
                                string strasse = String.IsNullOrEmpty(geschaeftspartner.PrimaerStrasse) ? string.Empty : geschaeftspartner.PrimaerStrasse.ToString();
                                // Spaces are removed; the first two characters become the country
                                // part and the rest the number. Example: "DE 123 456 789" gives
                                // "DE" here and "123456789" on the next line. A value with fewer
                                // than two non-space characters gives only a shorter country part.
                                string UStEG = string.IsNullOrEmpty(geschaeftspartner.UStId) ? string.Empty : new string(geschaeftspartner.UStId.Replace(" ", "").Take(2).ToArray());
                                string UStID = string.IsNullOrEmpty(geschaeftspartner.UStId) ? string.Empty : new string(geschaeftspartner.UStId.Replace(" ", "").Skip(2).ToArray());

                                // These stay empty; only the INSERT writes them, so a new row
                                // starts with empty due-date fields while an update leaves the
                                // stored ones alone.
                                string zsBrutto = "";
                                string zs5Faellig = "";
                                string zs4Faellig = "";
                                string zs2Faellig = "";
                                string zs1Faellig = "";
                                string faelligTage = "";

                                // First receives the COUNT result and is then overwritten by the
                                // row count of the write, which is not read afterwards.
                                var rowsAffected = 0;
                                using (SqlCommand selectCommand = new SqlCommand())
                                {
                                    selectCommand.Connection = ConApiConnection.SqlConnection;
                                    // Counts the rows with this ID whose SYSINDEXSTATE is at most
                                    // 65000. Rows with a higher state are not counted, so such an
                                    // ID takes the INSERT branch.
                                    selectCommand.CommandText = $@"SELECT COUNT(*) FROM N_DEBKRED WHERE DEBKRED_ID = @debkredId AND SYSINDEXSTATE <= 65000";
                                    selectCommand.Parameters.Add(new SqlParameter("debkredId", debkredId));
                                    rowsAffected = (int)selectCommand.ExecuteScalar();
                                }

                                // One or more counted rows lead to the UPDATE. Its WHERE has the
                                // same SYSINDEXSTATE filter, so only the counted rows are updated.
                                if (rowsAffected >= 1)
                                {
                                    // Resets SYSINDEXSTATE to 0 and refreshes SYSTIMESTAMP.
                                    // DEBKRED_MANDANTNR is not rewritten because the mandant is
                                    // already part of the ID the WHERE matches.
                                    using (SqlCommand sqlUpdateCommand = new SqlCommand($@"UPDATE N_DEBKRED SET DEBKRED_BEZ=@debkredBezeichnung, DEBKRED_NR=@debkredNr, DEBKRED_ORT=@ort, DEBKRED_PLZ=@plz, DEBKRED_STR=@strasse, SYSTIMESTAMP = @systimestamp, DEBKRED_KURZBEZ = @kurzBezeichnung , DEBKRED_SATZART = @geschaeftspartnerTyp, DEBKRED_POSTFACH = @postfach, DEBKRED_TELNR = @telNr,DEBKRED_EGLAND=@egustEG, DEBKRED_EGUSTID=@egustID, DEBKRED_ABW_NR= @kontoNr, DEBKRED_SDDUID = @adressatID, SYSINDEXSTATE = 0 WHERE DEBKRED_ID = @debkredID AND SYSINDEXSTATE <= 65000", ConApiConnection.SqlConnection))
                                    {
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("debkredBezeichnung", debkredBez));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("debkredNr", intlNr));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("ort", ort));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("plz", plz));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("strasse", strasse));
                                        sqlUpdateCommand.Parameters.AddWithValue("systimestamp", systimstamp);
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("kurzBezeichnung", debkredKurzBez));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("geschaeftspartnerTyp", debitorBzk));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("postfach", postfach));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("telNr", telNr));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("egustEG", UStEG));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("egustID", UStID));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("kontoNr", kontoNr));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("adressatID", adressatId));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("debkredID", debkredId));
                                        rowsAffected = sqlUpdateCommand.ExecuteNonQuery();
                                    }
                                }
                                else
                                {
                                    // Besides the fields the update writes, a new row gets
                                    // DEBKRED_MANDANTNR, SYSINDEXSTATE 0 and the empty due-date
                                    // and payment-term columns.
                                    using (SqlCommand sqlInsertCommand = new SqlCommand($@"INSERT INTO N_DEBKRED (DEBKRED_BEZ, DEBKRED_ID, DEBKRED_MANDANTNR, DEBKRED_NR, DEBKRED_ORT, DEBKRED_PLZ,DEBKRED_STR, SYSTIMESTAMP, SYSINDEXSTATE, DEBKRED_KURZBEZ, DEBKRED_SATZART, DEBKRED_TELNR, DEBKRED_POSTFACH, DEBITOR_FAELLIGTAGE, KREDITOR_ZS1FAELLIG,KREDITOR_ZS2FAELLIG, KREDITOR_ZS4FAELLIG, KREDITOR_ZS5FAELLIG, KREDITOR_ZSBRUTTO, DEBKRED_EGLAND, DEBKRED_EGUSTID, DEBKRED_ABW_NR, DEBKRED_SDDUID) Values (@debkredBezeichnung, @debkredId, @mandantNr, @debkredNr, @ort,  @plz, @strasse, @systimestamp, 0, @kurzBezeichnung, @geschaeftspartnerTyp,@telNr, @postfach, @faelligTage, @zs1Faellig, @zs2Faellig, @zs4Faellig, @zs5Faellig,@zsBrutto, @egustEG, @egustID, @kontoNr, @adressatID)", ConApiConnection.SqlConnection))
                                    {
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("debkredBezeichnung", debkredBez));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("debkredId", debkredId));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("mandantNr", mandantNr));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("debkredNr", intlNr));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("ort", ort));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("plz", plz));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("strasse", strasse));
                                        sqlInsertCommand.Parameters.AddWithValue("systimestamp", systimstamp);
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("kurzBezeichnung", debkredKurzBez));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("geschaeftspartnerTyp", debitorBzk));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("telNr", telNr));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("postfach", postfach));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("faelligTage", faelligTage));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("zs1Faellig", zs1Faellig));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("zs2Faellig", zs2Faellig));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("zs4Faellig", zs4Faellig));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("zs5Faellig", zs5Faellig));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("zsBrutto", zsBrutto));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("egustEG", UStEG));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("egustID", UStID));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("kontoNr", kontoNr));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("adressatID", adressatId));
                                        rowsAffected = sqlInsertCommand.ExecuteNonQuery();
                                    }
                                }
                            }

                            else
                            {
                                // A skipped partner writes nothing but still moves the counter and
                                // the progress text below.
                                Tracer.Verbose(Namespace.TraceCategory, "Überspringe Geschäftspartner {0} => Bezeichnung fehlt", debkredId);
                            }
                            // The pre-increment makes the text show the 1-based position, e.g.
                            // "Geschäftspartner: 3 von 10" after the third partner. A null dialog
                            // is ignored.
                            SetWaitingSubText(waitDialog, String.Format("Für Unternehmen: {0}, Geschäftspartner: {1} von {2}", mandantNr, ++count, transferResult.CountTotal));
                            // Skipped partners are counted like written ones.
                            transferResult.CountSuccessful = count;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, whether from SQL or the ID padding, ends the loop here. The
                    // caller gets the counts reached so far with ResultCode.Error.
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                    transferResult.ResultCode = ResultCode.Error;
                }
                // The same object is returned on success, cancel and error; ResultCode.Canceled
                // marks a cancelled run and ResultCode.Error a failed one.
                return transferResult;
            }
        }

        /// <summary>
        /// Inserts or updates full partner records: name from the Adressat type, first address,
        /// business phone, e-mail and fax, and the main bank connection on the partner row, then
        /// every bank connection in N_DEBKRED_KONTO. ID building, cancellation, progress and error
        /// handling work as in SaveGeschaeftspartnerKompakt.
        /// </summary>
        public TransferResult SaveGeschaeftspartner(IWaitDialog waitDialog, string mandantNr, IEnumerable<Geschaeftspartner> geschaeftsPartnerList)
        {
            using (Tracer.TraceMethod(Level.Trace, Namespace.TraceCategory, this, mandantNr))
            {
                TransferResult transferResult = new TransferResult();
                // CountTotal includes partners that are later skipped for a missing name.
                transferResult.CountTotal = geschaeftsPartnerList.Count();

                int count = 0;

                //Alle benötigten Abfrageparameter
                string kontonummer = "";
                // These bank fields are declared outside the loop and are therefore reset for each
                // partner further down.
                string IBAN = "";
                string BIC = "";
                string laenderKennzeichen = "";
                string BLZ = "";
                string bankBezeichnung = "";
                string kontoInhaber = "";
                string sddNr = "";

                try
                {
                    if (ConApiConnection.SqlConnection != null)
                    {
                        // Same setting and rule as in the flat method: only "true" in any letter
                        // case uses GeschaeftspartnerNummer.
                        bool kundenNr = TORDEREL.DMS.Saperion.DMS.Application.ReadString("RPClassic.Stammdaten", "KundenNr", "false").ToLower() == "true";
                        DateTime systimstamp = DateTime.Now;
                        systimstamp = systimstamp.AddMilliseconds(-systimstamp.Millisecond);
                        foreach (var geschaeftspartner in geschaeftsPartnerList)
                        {
                            if (CheckWaitingCanceled(waitDialog, transferResult))
                            {
                                break;
                            }

                            // Here the type is compared as an enum value; every type other than
                            // Kunde gives "K".
                            string debitorBzk = (geschaeftspartner.Typ == GeschaeftspartnerTyp.Kunde) ? "D" : "K";

                            string intlNr;
                            if (kundenNr)
                            {
                                intlNr = geschaeftspartner.GeschaeftspartnerNummer;
                            }
                            else
                            {
                                intlNr = geschaeftspartner.KontonummerFachlich.ToString();
                            }


                            // Same 25-character layout as in the flat method; a mandant or number
                            // that is too long throws and ends the run.
                            string debkredId = new string('0', 9 - mandantNr.Length) + mandantNr + debitorBzk + new string('0', 15 - intlNr.Length) + intlNr;

                            Tracer.Verbose(Namespace.TraceCategory, "Übernahme Geschäftspartner {0}", debkredId);

                            // An empty result leads to the partner being skipped. Such a result
                            // comes from an unknown Adressat type, missing names or a traced cast
                            // error.
                            var debkredBez = GetDebkredBez(geschaeftspartner);

                            //Wenn die Bezeichnung null ist, wird der Geschäftspartner nicht übernommen.
                            if (!String.IsNullOrEmpty(debkredBez))
                            {
                                //Alle benötigten AbfrageParameter im richtigen Datentyp abrufen
                                string debkredKurzBez = String.IsNullOrEmpty(geschaeftspartner.Adressat.BezeichnungKurz) ? string.Empty : geschaeftspartner.Adressat.BezeichnungKurz.ToString();
                                string adressatId = geschaeftspartner.Adressat.AdressatId.ToString();

                                // Unlike the flat method, the country code and the VAT number come
                                // from separate fields and are written unchanged.
                                string UStEG = String.IsNullOrEmpty(geschaeftspartner.Adressat.UStEgLaenderKennzeichen) ? string.Empty : geschaeftspartner.Adressat.UStEgLaenderKennzeichen.ToString();
                                string UStID = String.IsNullOrEmpty(geschaeftspartner.Adressat.UStId) ? string.Empty : geschaeftspartner.Adressat.UStId.ToString();

                                // This number text is what the INSERT stores as DEBKRED_ABW_NR.
                                string debkredSddNr = String.IsNullOrEmpty(geschaeftspartner.KontonummerFachlich.ToString()) ? string.Empty : geschaeftspartner.KontonummerFachlich.ToString();

                                // Needed because the fields live outside the loop: without the
                                // reset, a partner with no bank connection would carry the
                                // previous partner's bank data into its row.
                                kontonummer = "";
                                IBAN = "";
                                BIC = "";
                                laenderKennzeichen = "";
                                BLZ = "";
                                bankBezeichnung = "";
                                kontoInhaber = "";

                                int countBankverbindungen = geschaeftspartner.Adressat.Bankverbindungen.Count;
                                // A single connection is taken as it is. With several, the first
                                // one flagged IstGeschaeftspartnerBank is used, or else the first
                                // one; with none, the fields stay empty.
                                if (countBankverbindungen == 1)
                                {
                                    kontonummer = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[0].Kontonummer) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[0].Kontonummer.ToString();
                                    IBAN = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[0].Iban) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[0].Iban.ToString();
                                    BIC = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[0].Bic) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[0].Bic.ToString();
                                    laenderKennzeichen = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[0].Laenderkennzeichen) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[0].Laenderkennzeichen.ToString();
                                    BLZ = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[0].Blz) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[0].Blz.ToString();
                                    bankBezeichnung = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[0].BankBezeichnung) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[0].BankBezeichnung.ToString();
                                    kontoInhaber = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[0].AbweichenderKontoInhaber) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[0].AbweichenderKontoInhaber.ToString();
                                }
                                else if (countBankverbindungen > 1)
                                {
                                    // Example: with three connections where only the second is
                                    // flagged, bankIndex is 1; with none flagged it is 0.
                                    int bankIndex = IstGeschaeftspartnerBankCheck(geschaeftspartner, countBankverbindungen);

                                    kontonummer = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[bankIndex].Kontonummer) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[bankIndex].Kontonummer.ToString();
                                    IBAN = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[bankIndex].Iban) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[bankIndex].Iban.ToString();
                                    BIC = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[bankIndex].Bic) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[bankIndex].Bic.ToString();
                                    laenderKennzeichen = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[bankIndex].Laenderkennzeichen) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[bankIndex].Laenderkennzeichen.ToString();
                                    BLZ = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[bankIndex].Blz) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[bankIndex].Blz.ToString();
                                    bankBezeichnung = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[bankIndex].BankBezeichnung) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[bankIndex].BankBezeichnung.ToString();
                                    kontoInhaber = String.IsNullOrEmpty(geschaeftspartner.Adressat.Bankverbindungen[bankIndex].AbweichenderKontoInhaber) ? string.Empty : geschaeftspartner.Adressat.Bankverbindungen[bankIndex].AbweichenderKontoInhaber.ToString();
                                }

                                ////Alle benötigten Abfrageparameter im richtigen Datentyp alloziieren
                                string ort = "";
                                // These stay empty when the Adressat has no address.
                                string plz = "";
                                string strasse = "";
                                string postfach = "";
                                string adresszusatz = "";

                                int countAdressen = geschaeftspartner.Adressat.Adressen.Count;
                                // Only the first address is used; any further addresses are
                                // ignored.
                                if (countAdressen > 0)
                                {
                                    ort = String.IsNullOrEmpty(geschaeftspartner.Adressat.Adressen[0].Ort) ? string.Empty : geschaeftspartner.Adressat.Adressen[0].Ort.ToString();
                                    plz = String.IsNullOrEmpty(geschaeftspartner.Adressat.Adressen[0].Plz) ? string.Empty : geschaeftspartner.Adressat.Adressen[0].Plz.ToString();
                                    strasse = String.IsNullOrEmpty(geschaeftspartner.Adressat.Adressen[0].Strasse) ? string.Empty : geschaeftspartner.Adressat.Adressen[0].Strasse.ToString();
                                    postfach = String.IsNullOrEmpty(geschaeftspartner.Adressat.Adressen[0].Postfach) ? string.Empty : geschaeftspartner.Adressat.Adressen[0].Postfach.ToString();
                                    adresszusatz = String.IsNullOrEmpty(geschaeftspartner.Adressat.Adressen[0].Adresszusatz) ? string.Empty : geschaeftspartner.Adressat.Adressen[0].Adresszusatz.ToString();
                                }

                                //Kommunikationen
                                //Nachrichten werden allozuiert
                                string telefonNr = "";
                                string email = "";
                                string fax = "";

                                // With no communications, phone, e-mail and fax are written as
                                // empty strings.
                                int countKommunikationen = geschaeftspartner.Adressat.Kommunikationen.Count;

                                if (countKommunikationen > 0)
                                {
                                    // Every entry is checked against all three media, and a later
                                    // entry of the same medium overwrites an earlier one. With two
                                    // TelefonDienstlich entries, the second number is written.
                                    for (int zaehler = 0; zaehler < countKommunikationen; zaehler++)
                                    {
                                        KommunikationsMedium komMedium = geschaeftspartner.Adressat.Kommunikationen[zaehler].Medium;

                                        //Telefonnr 1
                                        if (komMedium == KommunikationsMedium.TelefonDienstlich)
                                        {
                                            telefonNr = geschaeftspartner.Adressat.Kommunikationen[zaehler].Inhalt.ToString();
                                        }

                                        //Mailadresse 2
                                        if (komMedium == KommunikationsMedium.EMailDienstlich)
                                        {
                                            email = geschaeftspartner.Adressat.Kommunikationen[zaehler].Inhalt.ToString();
                                        }

                                        //Faxnummer 5
                                        if (komMedium == KommunikationsMedium.FaxDienstlich)
                                        {
                                            fax = geschaeftspartner.Adressat.Kommunikationen[zaehler].Inhalt.ToString();
                                        }
                                    }
                                }


                                //Variablen mit festen Werten
                                string zs5Faellig = "";
                                // Fixed values: the due-date fields are written empty on both
                                // insert and update, SYSINDEXSTATE as "0", and the program name as
                                // SYSMODIFYUSER.
                                string zs4Faellig = "";
                                string zs2Faellig = "";
                                string zs1Faellig = "";
                                string zsBrutto = "";
                                string faelligTage = "";
                                string sysindexstate = "0";
                                string sysmodifyuser = "DMSStammdatenNorvoVio";

                                var rowsAffected = 0;

                                // Same existence check as in the flat method: only rows with
                                // SYSINDEXSTATE up to 65000 count.
                                using (SqlCommand selectCommand = new SqlCommand())
                                {
                                    selectCommand.Connection = ConApiConnection.SqlConnection;
                                    selectCommand.CommandText = $@"SELECT COUNT(*) FROM N_DEBKRED WHERE DEBKRED_ID = @debkredId AND SYSINDEXSTATE <= 65000";
                                    selectCommand.Parameters.Add(new SqlParameter("debkredId", debkredId));
                                    rowsAffected = (int)selectCommand.ExecuteScalar();
                                }

                                // One or more counted rows lead to the update of those rows;
                                // otherwise a new row is inserted.
                                if (rowsAffected >= 1)
                                {
                                    //update
                                    //werden alle benötigten Attribute für das UPDATE-Statement im richtigen Format für die Query hinterlegt
                                    using (SqlCommand sqlUpdateCommand = new SqlCommand($@"UPDATE N_DEBKRED SET DEBKRED_BEZ=@debkredBez, DEBKRED_ORT=@ort, DEBKRED_PLZ=@plz, DEBKRED_STR = @strasse, DEBKRED_ZUSTELLZUSATZ = @adresszusatz, DEBKRED_POSTFACH=@postfach,  DEBKRED_BANKKONTO=@kontonummer, DEBKRED_BANKORT=@bankBezeichnung, DEBKRED_BLZ=@BLZ, DEBKRED_LAENDERKZ = @laenderKennzeichen, DEBKRED_IBAN = @IBAN, DEBKRED_SWIFT= @BIC, DEBKRED_ABW_KONTOINH =@kontoInhaber, DEBKRED_KURZBEZ=@debkredKurzBez, DEBKRED_SATZART=@geschaeftspartnerTyp, DEBKRED_TELNR=@telefonNr, DEBKRED_FAX=@fax, DEBKRED_EMAIL=@email, SYSTIMESTAMP= @systimestamp, SYSINDEXSTATE=@sysindexstate, DEBITOR_FAELLIGTAGE=@faelligTage, KREDITOR_ZS1FAELLIG=@zs1Faellig, KREDITOR_ZS2FAELLIG=@zs2Faellig, KREDITOR_ZS4FAELLIG=@zs4Faellig, KREDITOR_ZS5FAELLIG=@zs5Faellig,KREDITOR_ZSBRUTTO=@zsBrutto,DEBKRED_EGLAND=@UStEG, DEBKRED_EGUSTID=@UStID, DEBKRED_SDDUID=@adressatID, SYSMODIFYUSER=@sysmodifyuser WHERE DEBKRED_ID = @debkredID AND SYSINDEXSTATE <= 65000", ConApiConnection.SqlConnection))
                                    {
                                        // The update rewrites address, main bank, contact, VAT and
                                        // the fixed fields, so the due-date columns are emptied.
                                        // DEBKRED_NR, DEBKRED_MANDANTNR and DEBKRED_ABW_NR keep
                                        // their stored values.
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("debkredBez", debkredBez));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("ort", ort));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("plz", plz));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("strasse", strasse));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("adresszusatz", adresszusatz));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("postfach", postfach));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("kontonummer", kontonummer));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("bankBezeichnung", bankBezeichnung));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("BLZ", BLZ));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("laenderKennzeichen", laenderKennzeichen));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("IBAN", IBAN));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("BIC", BIC));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("kontoInhaber", kontoInhaber));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("debkredKurzBez", debkredKurzBez));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("geschaeftspartnerTyp", debitorBzk));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("telefonNr", telefonNr));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("fax", fax));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("email", email));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("systimestamp", systimstamp));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("sysindexstate", sysindexstate));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("faelligTage", faelligTage));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("zs1Faellig", zs1Faellig));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("zs2Faellig", zs2Faellig));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("zs4Faellig", zs4Faellig));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("zs5Faellig", zs5Faellig));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("zsBrutto", zsBrutto));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("UStEG", UStEG));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("UStID", UStID));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("adressatID", adressatId));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("debkredId", debkredId));
                                        sqlUpdateCommand.Parameters.Add(new SqlParameter("sysmodifyuser", sysmodifyuser));
                                        rowsAffected = sqlUpdateCommand.ExecuteNonQuery();
                                    }
                                }
                                else
                                {
                                    // Besides the update fields, the insert writes the ID,
                                    // mandant, partner number, DEBKRED_SDDNR from sddNr and
                                    // DEBKRED_ABW_NR from debkredSddNr. After either branch,
                                    // SaveBankverbindungen replaces the account rows of this ID.
                                    using (SqlCommand sqlInsertCommand = new SqlCommand($@"INSERT INTO N_DEBKRED (DEBKRED_ID, DEBKRED_BEZ, DEBKRED_ORT, DEBKRED_PLZ, DEBKRED_STR, DEBKRED_ZUSTELLZUSATZ, DEBKRED_POSTFACH, DEBKRED_BANKKONTO, DEBKRED_BANKORT, DEBKRED_BLZ, DEBKRED_LAENDERKZ, DEBKRED_IBAN, DEBKRED_SWIFT, DEBKRED_ABW_KONTOINH, DEBKRED_SDDNR, DEBKRED_MANDANTNR,  SYSTIMESTAMP, SYSMODIFYUSER, SYSINDEXSTATE, DEBKRED_NR, DEBKRED_KURZBEZ, DEBKRED_SATZART, DEBKRED_TELNR, DEBKRED_FAX, DEBKRED_EMAIL, DEBITOR_FAELLIGTAGE, KREDITOR_ZS1FAELLIG, KREDITOR_ZS2FAELLIG, KREDITOR_ZS4FAELLIG, KREDITOR_ZS5FAELLIG, KREDITOR_ZSBRUTTO, DEBKRED_EGLAND, DEBKRED_EGUSTID, DEBKRED_ABW_NR, DEBKRED_SDDUID) Values (@debkredID, @debkredBez, @ort, @plz, @strasse, @adresszusatz, @postfach, @kontonummer, @bankBezeichnung, @BLZ, @laenderKennzeichen, @IBAN, @BIC, @kontoInhaber, @debkredSddNr, @mandantNr,  @systimestamp, @sysmodifyuser, @sysindexstate, @debkredNr, @debkredKurzBez, @geschaeftspartnerTyp, @telefonNr, @fax, @email, @faelligTage, @zs1Faellig, @zs2Faellig, @zs4Faellig, @zs5Faellig, @zsBrutto, @UStEG, @UStID, @kontoNr, @adressatID)", ConApiConnection.SqlConnection))
                                    {
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("debkredId", debkredId));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("debkredBez", debkredBez));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("ort", ort));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("plz", plz));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("strasse", strasse));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("adresszusatz", adresszusatz));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("postfach", postfach));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("kontonummer", kontonummer));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("bankBezeichnung", bankBezeichnung));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("BLZ", BLZ));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("laenderKennzeichen", laenderKennzeichen));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("IBAN", IBAN));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("BIC", BIC));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("kontoInhaber", kontoInhaber));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("debkredSddNr", sddNr));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("mandantNr", mandantNr));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("systimestamp", systimstamp));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("sysmodifyuser", sysmodifyuser));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("sysindexstate", sysindexstate));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("debkredNr", intlNr));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("debkredKurzBez", debkredKurzBez));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("geschaeftspartnerTyp", debitorBzk));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("telefonNr", telefonNr));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("fax", fax));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("email", email));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("faelligTage", faelligTage));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("zs1Faellig", zs1Faellig));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("zs2Faellig", zs2Faellig));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("zs4Faellig", zs4Faellig));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("zs5Faellig", zs5Faellig));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("zsBrutto", zsBrutto));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("UStEG", UStEG));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("UStID", UStID));
                                        // The kontoNr parameter is bound to debkredSddNr, the
                                        // KontonummerFachlich text.
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("kontoNr", debkredSddNr));
                                        sqlInsertCommand.Parameters.Add(new SqlParameter("adressatID", adressatId));
                                        rowsAffected = sqlInsertCommand.ExecuteNonQuery();
                                    }
                                }

                                //Bankverbindungen
                                SaveBankverbindungen(debkredId, geschaeftspartner, systimstamp);
                            }
                            else
                            {
                                Tracer.Verbose(Namespace.TraceCategory, "Überspringe Geschäftspartner {0} => Bezeichnung fehlt", debkredId);
                            }
                            // Progress shows the 1-based position of the partner just handled.
                            SetWaitingSubText(waitDialog, String.Format("Für Unternehmen: {0}, Geschäftspartner: {1} von {2}", mandantNr, ++count, transferResult.CountTotal));
                            transferResult.CountSuccessful = count;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures in the main row, the name lookup, the ID building or the bank
                    // accounts stop the run here.
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                    transferResult.ResultCode = ResultCode.Error;
                }

                return transferResult;
            }
        }

        /// <summary>
        /// Returns the index of the first connection flagged IstGeschaeftspartnerBank among the
        /// first bankVerbindungenCount entries, or 0 when none is flagged. For a non-empty list the
        /// caller therefore always gets a valid index.
        /// </summary>
        private int IstGeschaeftspartnerBankCheck(Geschaeftspartner geschaeftsPartner, int bankVerbindungenCount)
        {
            for (int zaehler = 0; zaehler < bankVerbindungenCount; zaehler++)
            {
                if (geschaeftsPartner.Adressat.Bankverbindungen[zaehler].IstGeschaeftspartnerBank)
                    return zaehler;
            }
            // Fallback to the first entry; the caller uses this method only when the count is
            // above one.
            return 0;
        }

        /// <summary>
        /// Builds the display name from the concrete Adressat type: Name for KeineAngabe,
        /// "Nachname, Vorname" for a natural person, and Unternehmensname for a company. Any other
        /// type leaves the empty string.
        /// </summary>
        private string GetDebkredBez(Geschaeftspartner geschaeftspartner)
        {
            using (Tracer.TraceMethod(Level.Trace, Namespace.TraceCategory, this))
            {
                // Stays empty if none of the three types matches or a cast fails.
                string debkredBez = "";
                try
                {
                    // The casts below rely on Typ matching the runtime class of Adressat. A
                    // mismatch throws InvalidCastException, which is traced and yields whatever
                    // name was set before, normally the empty string.
                    AdressatTyp typ = geschaeftspartner.Adressat.Typ;
                    if (typ == AdressatTyp.KeineAngabe)
                    {
                        debkredBez = ((KeineAngabe)geschaeftspartner.Adressat).Name;
                    }

                    if (typ == AdressatTyp.NatuerlichePerson)
                    {
                        // Example: Nachname "Meier" and Vorname "Anna" give "Meier, Anna".
                        debkredBez = ((NatuerlichePerson)geschaeftspartner.Adressat).Nachname + ", " + ((NatuerlichePerson)geschaeftspartner.Adressat).Vorname;
                        // TrimEnd removes the comma and blank left by an empty Vorname: "Meier, "
                        // gives "Meier".
                        debkredBez = debkredBez.TrimEnd(',', ' ');
                    }

                    if (typ == AdressatTyp.UnternehmenVereinigung)
                    {
                        debkredBez = ((UnternehmenVereinigung)geschaeftspartner.Adressat).Unternehmensname;
                    }
                }
                catch (Exception ex)
                {
                    // The error is traced only, so the caller sees an empty name and skips the
                    // partner instead of aborting the run.
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                }
                // A null name property becomes the empty string, so the caller's IsNullOrEmpty
                // check skips the partner.
                return debkredBez ?? string.Empty;
            }
        }

        /// <summary>
        /// Replaces all account rows of one partner: it deletes those with SYSINDEXSTATE up to
        /// 65000, then inserts one row per bank connection in list order. The delete and the
        /// inserts form one transaction, so a failing insert leaves the old rows in place. The
        /// error is traced and passed on to the caller, which ends the run with ResultCode.Error.
        /// </summary>
        private void SaveBankverbindungen(string debkredId, Geschaeftspartner geschaeftsPartner, DateTime systimestamp)
        {
            using (Tracer.TraceMethod(Level.Trace, Namespace.TraceCategory, this))
            {
                try
                {
                    // Disposed without the commit below, the transaction rolls back the delete and
                    // the inserts made before a failed insert.
                    using var transaction = ConApiConnection.SqlConnection.BeginTransaction();
                    //ALLE Bankverbindungen werden gelöscht
                    using (SqlCommand deleteCommand = new SqlCommand())
                    {
                        deleteCommand.Connection = ConApiConnection.SqlConnection;
                        deleteCommand.Transaction = transaction;
                        // Runs even when the partner has no bank connection, so its stored
                        // accounts are removed in that case.
                        deleteCommand.CommandText = $@"DELETE FROM N_DEBKRED_KONTO WHERE DEBKRED_ID = @debkredId AND SYSINDEXSTATE <= 65000";
                        deleteCommand.Parameters.Add(new SqlParameter("debkredId", debkredId));
                        deleteCommand.ExecuteNonQuery();
                    }

                    //Alle Label für Abfrageparameter
                    int countBankverbindungen = geschaeftsPartner.Adressat.Bankverbindungen.Count;
                    // With zero connections nothing is inserted after the delete.
                    if (countBankverbindungen > 0)
                    {
                        for (int zaehler = 0; zaehler < countBankverbindungen; zaehler++)
                        {
                            string kontonummer = String.IsNullOrEmpty(geschaeftsPartner.Adressat.Bankverbindungen[zaehler].Kontonummer) ? string.Empty : geschaeftsPartner.Adressat.Bankverbindungen[zaehler].Kontonummer.ToString();
                            string IBAN = String.IsNullOrEmpty(geschaeftsPartner.Adressat.Bankverbindungen[zaehler].Iban) ? string.Empty : geschaeftsPartner.Adressat.Bankverbindungen[zaehler].Iban.ToString();
                            string BIC = String.IsNullOrEmpty(geschaeftsPartner.Adressat.Bankverbindungen[zaehler].Bic) ? string.Empty : geschaeftsPartner.Adressat.Bankverbindungen[zaehler].Bic.ToString();
                            string laenderKennzeichen = String.IsNullOrEmpty(geschaeftsPartner.Adressat.Bankverbindungen[zaehler].Laenderkennzeichen) ? string.Empty : geschaeftsPartner.Adressat.Bankverbindungen[zaehler].Laenderkennzeichen.ToString();
                            string BLZ = String.IsNullOrEmpty(geschaeftsPartner.Adressat.Bankverbindungen[zaehler].Blz) ? string.Empty : geschaeftsPartner.Adressat.Bankverbindungen[zaehler].Blz.ToString();
                            string bankBezeichnung = String.IsNullOrEmpty(geschaeftsPartner.Adressat.Bankverbindungen[zaehler].BankBezeichnung) ? string.Empty : geschaeftsPartner.Adressat.Bankverbindungen[zaehler].BankBezeichnung.ToString();
                            string kontoInhaber = String.IsNullOrEmpty(geschaeftsPartner.Adressat.Bankverbindungen[zaehler].AbweichenderKontoInhaber) ? string.Empty : geschaeftsPartner.Adressat.Bankverbindungen[zaehler].AbweichenderKontoInhaber.ToString();
                            // Running number starting at 1: three connections get DEBKRED_LFD_NR
                            // 1, 2 and 3.
                            int lfdNr = zaehler + 1;

                            // The account rows get an empty string as SYSINDEXSTATE, while the
                            // partner row gets "0".
                            string sysindexstate = "";
                            string sysmodifyuser = "DMSStammdatenNorvoVio";

                            // Every connection is written with all its fields here, whereas the
                            // partner row keeps only the main one.
                            using (SqlCommand sqlInsertCommand = new SqlCommand($@"INSERT INTO N_DEBKRED_KONTO (DEBKRED_ID, DEBKRED_BANKKONTO, DEBKRED_BANKORT, DEBKRED_BLZ, DEBKRED_LAENDERKZ, DEBKRED_IBAN, DEBKRED_SWIFT, DEBKRED_ABW_KONTOINH, SYSTIMESTAMP, SYSMODIFYUSER, SYSINDEXSTATE, DEBKRED_LFD_NR) Values (@debkredID, @kontonummer, @bankBezeichnung, @BLZ, @laenderKennzeichen, @IBAN, @BIC, @kontoInhaber, @systimestamp, @sysmodifyuser, @sysindexstate, @lfdNr)", ConApiConnection.SqlConnection))
                            {
                                sqlInsertCommand.Transaction = transaction;
                                sqlInsertCommand.Parameters.Add(new SqlParameter("debkredId", debkredId));
                                sqlInsertCommand.Parameters.Add(new SqlParameter("kontonummer", kontonummer));
                                sqlInsertCommand.Parameters.Add(new SqlParameter("bankBezeichnung", bankBezeichnung));
                                sqlInsertCommand.Parameters.Add(new SqlParameter("BLZ", BLZ));
                                sqlInsertCommand.Parameters.Add(new SqlParameter("laenderKennzeichen", laenderKennzeichen));
                                sqlInsertCommand.Parameters.Add(new SqlParameter("IBAN", IBAN));
                                sqlInsertCommand.Parameters.Add(new SqlParameter("BIC", BIC));
                                sqlInsertCommand.Parameters.Add(new SqlParameter("kontoInhaber", kontoInhaber));
                                sqlInsertCommand.Parameters.Add(new SqlParameter("systimestamp", systimestamp));
                                sqlInsertCommand.Parameters.Add(new SqlParameter("sysmodifyuser", sysmodifyuser));
                                sqlInsertCommand.Parameters.Add(new SqlParameter("sysindexstate", sysindexstate));
                                sqlInsertCommand.Parameters.Add(new SqlParameter("lfdNr", lfdNr));
                                sqlInsertCommand.ExecuteNonQuery();
                            }
                        }
                    }
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // The partner row written by the caller remains; the caller's catch ends the
                    // run.
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Wraps one partner in a list for SaveGeschaeftspartner. A null partner yields an empty
        /// list, so CountTotal is 0 and no partner row is written.
        /// </summary>
        public TransferResult SaveSingleGeschaeftspartner(IWaitDialog waitDialog, string mandantNr, Geschaeftspartner geschaeftspartner)
        {
            List<Geschaeftspartner> geschaeftsPartnerList = new List<Geschaeftspartner>();
            if (geschaeftspartner != null)
            {
                geschaeftsPartnerList.Add(geschaeftspartner);
            }

            return SaveGeschaeftspartner(waitDialog, mandantNr, geschaeftsPartnerList);
        }

        /// <summary>
        /// Tolerates a null dialog, so callers without a UI can pass null.
        /// </summary>
        private void SetWaitingSubText(IWaitDialog waitDialog, string subText)
        {
            if (waitDialog == null)
                return;

            waitDialog.SubStatusText = subText;
        }

        /// <summary>
        /// Returns true and sets ResultCode.Canceled once cancellation has been requested. A null
        /// dialog never cancels, and otherwise ResultCode is left untouched.
        /// </summary>
        private bool CheckWaitingCanceled(IWaitDialog waitingDialog, TransferResult transferResult)
        {
            if (waitingDialog != null)
            {
                if (waitingDialog.CancellationToken.IsCancellationRequested)
                {
                    // Setting the code here lets the caller simply break out of its loop and
                    // return the same result object.
                    transferResult.ResultCode = ResultCode.Canceled;
                    return true;
                }
            }

            return false;
        }
    }
}
