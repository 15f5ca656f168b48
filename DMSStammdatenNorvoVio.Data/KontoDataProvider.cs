/*
 * Loads one client's account master data for a fiscal year through a connection opened with the
 * data path, BeraterNr, MandantNrRewe and year. Each query is an XML command template read from a
 * file beside the executable, with the year filled in where needed. A service data adapter then
 * fills one DataTable per query. General ledger accounts are always read; main function
 * assignments and chart ranges are read only when their settings are true. All results go into one
 * KontoInformationen.
 */
using Torderel.Framework.Diagnostics;
using Torderel.Framework.PlugInModel;
using Torderel.Irw.SystemComponents.ServiceProvider.Interface;
using DMSStammdatenNorvoVio.Interface;
using System;
using System.IO;
using System.Windows.Forms;

namespace DMSStammdatenNorvoVio.Data
{
    [Service(typeof(IKontoDataProvider))]
    public class KontoDataProvider : IKontoDataProvider
    {
        public KontoDataProvider()
        {
			
        }

        /// <summary>
        /// Returns null both when the connection cannot be opened and when any step throws, so
        /// callers cannot tell the two cases apart; a missing template file, for example, ends in
        /// the catch below.
        /// </summary>
        public IKontoInformationen GetKontoInformationen(IWaitDialog waitingDialog, string datenpfad, IMandant mandant, DataTransferOptions dataTransferOptions)
        {
			// The trace scope records the client's numbers and name and ends on every return path,
			// because the using block exits there.
			using (var methodTrace = Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this, mandant.MandantNr, mandant.BeraterNr, mandant.MandantBez))
			{
				string sGetKontoXmlFile = "";
				string sGetXmlstring = "";
				string sCopyXmlstring = "";

				IKontoInformationen kontoInformationen = new KontoInformationen();
				ConnectionServiceProvider cn = new ConnectionServiceProvider();

				try
                {
                    // When opening fails, nothing is read and the method returns null.
                    if (cn.ConnectionOpen(datenpfad, mandant.BeraterNr, mandant.MandantNrRewe, mandant.Jahr.ToString()))
                    {
                        SetWaitingSubText(waitingDialog, string.Format("Sachkonten lesen für Unternehmen {0}", mandant.MandantNr));
                        sGetKontoXmlFile = Path.GetDirectoryName(Application.ExecutablePath) + "\\GetKontoSkil.xml";
                        sGetXmlstring = GetXmlStringFromFile(sGetKontoXmlFile);
                        // Fills format item {0} with the year, so any literal braces in the
                        // template must be doubled or string.Format throws FormatException.
                        sCopyXmlstring = string.Format(sGetXmlstring, mandant.Jahr);
                        kontoInformationen.Sachkonten = ReadDataTable_Sachkonten(cn, sCopyXmlstring);

                        // Only a case-insensitive "true" enables this read; a missing setting
                        // defaults to "false".
                        if (TORDEREL.DMS.Saperion.DMS.Application.ReadString("RPClassic.Stammdaten", "Hauptfunktionen", "false").ToLower() == "true")
                        {
                            SetWaitingSubText(waitingDialog, string.Format("Hauptfunktionen lesen für Unternehmen {0}", mandant.MandantNr));
                            sGetKontoXmlFile = Path.GetDirectoryName(Application.ExecutablePath) + "\\GetKontoHauptfunktionen.xml";
                            sGetXmlstring = GetXmlStringFromFile(sGetKontoXmlFile);
                            // No arguments are passed, so this template must not contain format
                            // items.
                            sCopyXmlstring = string.Format(sGetXmlstring);
                            kontoInformationen.Hauptfunktionserg = ReadDataTable_Hauptfunktionerg(cn, sCopyXmlstring);
                        }

                        // Read without updating the wait dialog text, unlike the other two tables.
                        if (TORDEREL.DMS.Saperion.DMS.Application.ReadString("RPClassic.Stammdaten", "Kontenplan", "false").ToLower() == "true")
                        {
                            sGetKontoXmlFile = Path.GetDirectoryName(Application.ExecutablePath) + "\\GetKontoDetails.xml";
                            sGetXmlstring = GetXmlStringFromFile(sGetKontoXmlFile);
                            sCopyXmlstring = string.Format(sGetXmlstring, mandant.Jahr);
                            kontoInformationen.Kontenplan = ReadDataTable_Kontenplan(cn, sCopyXmlstring);
                        }

                        // Chooses the client number the caller receives: MandantNr when the option
                        // is set, otherwise MandantNrRewe, which was used to open the connection.
                        if (dataTransferOptions.UseMandantZmsdNr)
                            kontoInformationen.MandantNr = mandant.MandantNr;
                        else
                            kontoInformationen.MandantNr = mandant.MandantNrRewe;

                        cn.ConnectionClose();
                        return kontoInformationen;
                    }

                    return null;
                }
                catch (Exception ex)
				{
					Tracer.ErrorException(Namespace.TraceCategory, ex);
					cn.ConnectionClose();
				}
				return null;
			}
		}

        /// <summary>
        /// Opens the command on the shared connection and traces any error text without stopping,
        /// then fills a new table; the other two readers work the same way. A null adapter from the
        /// factory throws, and GetKontoInformationen catches it.
        /// </summary>
        private System.Data.DataTable ReadDataTable_Sachkonten(ConnectionServiceProvider connectionServiceProvider, string xmlCommand)
        {
            using (var dataTable = new System.Data.DataTable())
            using (var serviceAdapter = ServiceProviderFactory.GetObject(typeof(IServiceDataAdapter)) as IServiceDataAdapter)
            {
                serviceAdapter.Open(xmlCommand, connectionServiceProvider.IrwConnection);
                if (!string.IsNullOrEmpty(connectionServiceProvider.IrwConnection.ErrorInfo))
                    Tracer.Verbose(Namespace.TraceCategory, connectionServiceProvider.IrwConnection.ErrorInfo);

                serviceAdapter.Fill(dataTable);
                return dataTable;
            }
        }

        private System.Data.DataTable ReadDataTable_Hauptfunktionerg(ConnectionServiceProvider connectionServiceProvider, string xmlCommand)
        {
            using (var dataTable = new System.Data.DataTable())
            using (var serviceAdapter = ServiceProviderFactory.GetObject(typeof(IServiceDataAdapter)) as IServiceDataAdapter)
            {
                serviceAdapter.Open(xmlCommand, connectionServiceProvider.IrwConnection);
                if (!string.IsNullOrEmpty(connectionServiceProvider.IrwConnection.ErrorInfo))
                    Tracer.Verbose(Namespace.TraceCategory, connectionServiceProvider.IrwConnection.ErrorInfo);

                serviceAdapter.Fill(dataTable);
                return dataTable;
            }
        }

        private System.Data.DataTable ReadDataTable_Kontenplan(ConnectionServiceProvider connectionServiceProvider, string xmlCommand)
        {
            using (var dataTable = new System.Data.DataTable())
            using (var serviceAdapter = ServiceProviderFactory.GetObject(typeof(IServiceDataAdapter)) as IServiceDataAdapter)
            {
                serviceAdapter.Open(xmlCommand, connectionServiceProvider.IrwConnection);
                if (!string.IsNullOrEmpty(connectionServiceProvider.IrwConnection.ErrorInfo))
                    Tracer.Verbose(Namespace.TraceCategory, connectionServiceProvider.IrwConnection.ErrorInfo);

                serviceAdapter.Fill(dataTable);
                return dataTable;
            }
        }

        /// <summary>
        /// Reads the whole file as text; a missing or unreadable file throws to the caller.
        /// </summary>
        private static string GetXmlStringFromFile(string xmlDatei)
		{
			string sGetXMLstring = "";
			using (System.IO.StreamReader st = new StreamReader(xmlDatei))
			{
				sGetXMLstring = st.ReadToEnd();
			}
			return sGetXMLstring;
		}

        /// <summary>
        /// Lets callers pass no dialog, in which case the text is dropped.
        /// </summary>
        private void SetWaitingSubText(IWaitDialog waitDialog, string subText)
        {
            if(waitDialog == null)
            {
                return;
            }

            waitDialog.SubStatusText = subText;
        }
    }
}
