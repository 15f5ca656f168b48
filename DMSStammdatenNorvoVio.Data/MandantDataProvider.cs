/*
 * Reads the company list from the accounting database and turns each eligible row into a Mandant.
 * GetMandanten loads the list through GetBmjList and drops rows that fail the option filters, the
 * year window or the exception lists. For each remaining company it opens a connection twice:
 * inside GetAdresse for the postal address, and again for the account number length and VAT
 * method. All query text comes from XML files beside the assembly, read by GetXmlStringFromFile.
 * Errors are traced, not thrown, so callers get whatever was collected before a failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.Environment;
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;
using Torderel.Irw.SystemComponents.ServiceProvider.Interface;

namespace DMSStammdatenNorvoVio.Data
{
    /// <summary>
    /// Registered as the IMandantDataProvider service and built with the current work item.
    /// </summary>
    [Service(typeof (IMandantDataProvider))]
    public class MandantDataProvider : IMandantDataProvider
    {
        private WorkItem _workItem;

        public MandantDataProvider([ServiceDependency] WorkItem workItem)
        {
            _workItem = workItem;
        }

        #region Mandant-Einlesen Methoden

        /// <summary>
        /// Returns an empty list when nothing matches. An exception anywhere in the loop ends it,
        /// and the companies added so far are returned.
        /// </summary>
        public List<IMandant> GetMandanten(DataTransferOptions dataTransferOptions)
        {
            using (Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this, dataTransferOptions))
            {
                // Receive GetAdresse's out values and are overwritten for every company.
                var strasse = "";
                var ort = "";
                var plz = "";

                var mandantenList = new List<IMandant>();
                var ausnahmen = new CheckAusnahmenListe();
                // The connection of the company being read, closed by the catch when a read fails.
                ConnectionServiceProvider connectionServiceProvider = null;
                try
                {
                    var bmjList = GetBmjList();
                    foreach (DataRow row in bmjList.Rows)
                    {
                        // When a GUID is requested, rows whose SddId differs are skipped.
                        if (dataTransferOptions.MandantGuid != null)
                        {
                            if (dataTransferOptions.MandantGuid.ToString() != row["SddId"].ToString())
                            {
                                continue;
                            }
                        }

                        if (dataTransferOptions.MandantNr != null)
                        {
                            // Compares against ZmsdNr or MandantenNr depending on
                            // UseMandantZmsdNr, the same switch that later decides which number
                            // becomes MandantNr.
                            if (dataTransferOptions.UseMandantZmsdNr)
                            {
                                if (dataTransferOptions.MandantNr.ToString() != row["ZmsdNr"].ToString())
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (dataTransferOptions.MandantNr.ToString() != row["MandantenNr"].ToString())
                                {
                                    continue;
                                }
                            }
                        }

                        IMandant mandant = new Mandant();

                        mandant.MandantBez = row["Unternehmensbezeichnung"].ToString();
                        // Rows without a company name are skipped before any database lookup.
                        if (string.IsNullOrEmpty(mandant.MandantBez))
                        {
                            continue;
                        }
                      
                        // Nur Mandanten des aktuellen Jahres und des Vorjahres übernehmen
                        var dmsJahr = (int)row["Jahr"];
                        // The unboxing cast needs Jahr to be a non-null Int32; anything else
                        // throws and ends the whole read.
                        if (dmsJahr != DateTime.Now.Year && dmsJahr != DateTime.Now.Year - 1)
                        {
                            continue;
                        }
                        mandant.Jahr = dmsJahr;


                        if (dataTransferOptions.UseMandantZmsdNr)
                        {
                            mandant.MandantNr = row["ZmsdNr"].ToString();

                            // Numbers longer than nine characters are skipped because
                            // MandantWriter pads MandantNr to nine digits.
                            if (mandant.MandantNr.Length > 9)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            mandant.MandantNr = row["MandantenNr"].ToString();
                        }

                        // Kept separately because the accounting connections below are opened with
                        // MandantenNr even when MandantNr holds ZmsdNr.
                        mandant.MandantNrRewe = row["MandantenNr"].ToString();
                        var beraterNr = row["BeraterNr"].ToString();
                        mandant.BeraterNr = beraterNr;
                        // An SddId that is not a GUID string throws FormatException, which ends
                        // the loop.
                        mandant.MandantGuid = new Guid(row["SddId"].ToString());
                        mandant.WjBeginn = row["WjBeginn"].ToString();

                        // With no exception lists every remaining row is kept; otherwise
                        // CheckAusnahmenliste decides. Only kept rows trigger the two lookups.
                        if (dataTransferOptions.Ausnahmelisten.Count == 0 || (dataTransferOptions.Ausnahmelisten.Count > 0 && ausnahmen.CheckAusnahmenliste(mandant, dataTransferOptions)))
                        {
                            // Passes an empty data path and the fiscal year start as the last
                            // argument, whereas the second connection below passes the year.
                            GetAdresse("", beraterNr, mandant.MandantNrRewe, mandant.WjBeginn, out strasse, out ort, out plz);
                            mandant.MandantStr = strasse;
                            mandant.MandantOrt = ort;
                            mandant.MandantPLZ = plz;
                            connectionServiceProvider = new ConnectionServiceProvider();

                            if(connectionServiceProvider.ConnectionOpen("", mandant.BeraterNr, mandant.MandantNrRewe, mandant.Jahr.ToString()) == true)
                            {
                                var dir = Path.GetDirectoryName(typeof (MandantDataProvider).Assembly.Location);
                                var xmlFilePath = dir + @"\GetMdtDaten.xml";
                                var commandTextXml = GetXmlStringFromFile(xmlFilePath);

                                // The starting values survive when the query returns no row. If
                                // the connection does not open, the properties keep their
                                // defaults, 0 and null.
                                short laengeSachKtoNr = -1;
                                string besteuerungsart = "";
                                GetAdditionalInformations(connectionServiceProvider, commandTextXml, ref laengeSachKtoNr, ref besteuerungsart);
                                mandant.LaengeSachKtoNr = laengeSachKtoNr;
                                mandant.UStBesteuerung = besteuerungsart;
                            }
                            // Close is called whether or not the open succeeded, and the company
                            // is added either way.
                            connectionServiceProvider.ConnectionClose();
                            mandantenList.Add(mandant);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                    connectionServiceProvider?.ConnectionClose();
                }

                return mandantenList;
            }
        }

        /// <summary>
        /// Lesen Postadresse eines Unternehmen
        /// </summary>
        /// <param name="datenpfad">
        /// Pfad auf die Datenbank
        /// </param>
        /// <param name="berater">
        /// Berater-Nr des Unternehmens
        /// </param>
        /// <param name="mandant">
        /// UnternehmenNr des Unternehmens
        /// </param>
        /// <param name="wjBegin">
        /// Beginn des Wirtschaftsjahres
        /// </param>
        /// <param name="strasse">Straße des Unternehmens</param>
        /// <param name="ort">Ort des Unternehmens</param>
        /// <param name="plz">Postleitzahl des Unternehmens</param>
        private void GetAdresse(string datenpfad, string berater, string mandant, string wjBegin, out string strasse, out string ort, out string plz)
        {
            // Outputs are set to empty strings first, so a failed connection or a traced exception
            // still leaves defined values.
            using (Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this))
            {
                strasse = "";
                ort = "";
                plz = "";
                ConnectionServiceProvider connectionServiceProvider = new ConnectionServiceProvider();
                try
                {
                    if (connectionServiceProvider.ConnectionOpen(datenpfad, berater, mandant, wjBegin) == true)
                    {
                        Tracer.Verbose(Namespace.TraceCategory, "Übernahme Unternehmen {0}", mandant);
                     
                        var dir = Path.GetDirectoryName(typeof (MandantDataProvider).Assembly.Location);
                        var xmlFilePath = Path.Combine(dir, "GetMdtAdresse.xml");

                        var commandTextXml = GetXmlStringFromFile(xmlFilePath);
                        // Format without arguments only turns doubled braces into single ones; a
                        // placeholder such as {0} in the file would throw FormatException.
                        var commandText = string.Format(commandTextXml);

                        var serviceDataAdapter = (IServiceDataAdapter) ServiceProviderFactory.GetObject(typeof (IServiceDataAdapter));

                        using (serviceDataAdapter)
                        {
                            serviceDataAdapter.Open(commandText, connectionServiceProvider.IrwConnection);
                            if (!string.IsNullOrEmpty(connectionServiceProvider.IrwConnection.ErrorInfo))
                            {
                                Tracer.Verbose(Namespace.TraceCategory, connectionServiceProvider.IrwConnection.ErrorInfo);
                            }
                            var datatable = new DataTable();
                            using (datatable)
                            {
                                serviceDataAdapter.Fill(datatable);

                                // Each row overwrites the outputs, so the last row wins; with no
                                // rows they stay empty.
                                foreach (DataRow row in datatable.Rows)
                                {
                                    strasse = row["Strasse"].ToString();
                                    plz = row["PLZ"].ToString();
                                    ort = row["Ort"].ToString();
                                }
                            }
                            connectionServiceProvider.ConnectionClose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                    connectionServiceProvider.ConnectionClose();
                }
            }
        }

        /// <summary>
        /// Reads only the first row. The cast needs LaengeSachKtoNr as a boxed Int16, otherwise it
        /// throws InvalidCastException. With no rows the ref arguments keep the caller's values.
        /// </summary>
        private void GetAdditionalInformations(ConnectionServiceProvider connectionServiceProvider, string xmlCommand, ref short laengeSachKtoNr, ref string besteuerungsart)
        {
            using (var dataAdapter = (IServiceDataAdapter)ServiceProviderFactory.GetObject(typeof(IServiceDataAdapter)))
            {
                dataAdapter.Open(xmlCommand, connectionServiceProvider.IrwConnection);
                if (!String.IsNullOrEmpty(connectionServiceProvider.IrwConnection.ErrorInfo))
                {
                    Tracer.Verbose(Namespace.TraceCategory, connectionServiceProvider.IrwConnection.ErrorInfo);
                }

                using (var dataTable = new DataTable())
                {
                    dataAdapter.Fill(dataTable);

                    if (dataTable.Rows.Count > 0)
                    {
                        laengeSachKtoNr = (short)dataTable.Rows[0]["LaengeSachKtoNr"];
                        besteuerungsart = dataTable.Rows[0]["UStBesteuerungsart"].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// If looking up the data path of component IRW10000 fails, the error is traced and the
        /// connection is tried with an empty path. When the connection does not open, a table
        /// without columns is returned, and GetMandanten then finds no rows.
        /// </summary>
        public DataTable GetBmjList()
        {
            var databasePath = "";
            try
            {
                var services = _workItem.Services.Get<IEnvironmentManager>();

                var irwService = services.GetComponent("IRW10000");
                databasePath = irwService.ActiveDataPathData;

            }
            catch (Exception ex)
            {
                Tracer.ErrorException(Namespace.TraceCategory, ex);
            }

            using (var zmdatenMandantenList = new DataTable())
            {
                ConnectionServiceProvider connectionServiceProvider = new ConnectionServiceProvider();
                try
                {
                    if (connectionServiceProvider.ConnectionOpen(databasePath, "", "", ""))
                    {
                        var dir = Path.GetDirectoryName(typeof (MandantDataProvider).Assembly.Location);
                        var xmlFilePath = Path.Combine(dir, "GetBmjList.xml");

                        var commandTextXml = GetXmlStringFromFile(xmlFilePath);
                        var commandText = string.Format(commandTextXml);

                        using (var serviceDataAdapter = (IServiceDataAdapter) ServiceProviderFactory.GetObject(typeof (IServiceDataAdapter)))
                        {
                            serviceDataAdapter.Open(commandText, connectionServiceProvider.IrwConnection);
                            if (!string.IsNullOrEmpty(connectionServiceProvider.IrwConnection.ErrorInfo))
                            {
                                Tracer.Verbose(Namespace.TraceCategory, connectionServiceProvider.IrwConnection.ErrorInfo);
                            }
                            // Fill creates the columns from the query result, so every column
                            // GetMandanten reads (SddId, ZmsdNr, MandantenNr, Jahr, BeraterNr,
                            // WjBeginn and the name) must come from GetBmjList.xml.
                            serviceDataAdapter.Fill(zmdatenMandantenList);
                        }
                    }
                }
                finally
                {
                    // Also when reading the list throws, and when the connection did not open.
                    connectionServiceProvider.ConnectionClose();
                }
                return zmdatenMandantenList;
            }
        }
        /// <summary>
        /// Liest die Sql aus einer xml-Datei
        /// </summary>
        /// <param name="xmlDatei">Xml-Datei mit der SQl-Command</param>
        /// <returns></returns>
        private static string GetXmlStringFromFile(string xmlDatei)
        {
            // Reads the whole file as text; a missing file throws, and the callers' catch blocks
            // trace it.
            var retVal = "";
            using (var xmlDoc = new StreamReader(xmlDatei))
            {
                retVal = xmlDoc.ReadToEnd();
            }

            return retVal;
        }
        #endregion
    }
}
