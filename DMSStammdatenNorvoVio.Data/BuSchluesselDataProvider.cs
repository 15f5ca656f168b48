/*
 * Reads the tax keys (BU-Schlüssel) of one company from the accounting data service into a
 * DataTable. It opens a connection through ConnectionServiceProvider and loads a command template
 * from GetBuSchluessel.xml next to the executable. The financial-year start is inserted into that
 * template, and the result is filled through an IServiceDataAdapter before the connection is
 * closed again. Read and fill errors are logged, not thrown, so the caller gets a null, empty or
 * partially filled table instead of an exception.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Torderel.Irw.SystemComponents.ServiceProvider.Interface;
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.WorkItemModel;

using Torderel.Framework.Diagnostics;

namespace DMSStammdatenNorvoVio.Data
{
    [Service(typeof(IBuSchluesselDataProvider))]
    public class BuSchluesselDataProvider : IBuSchluesselDataProvider
    {
        public DataTable GetBuSchluessel(IWaitDialog waitingDialog, string datenpfad, string berater, string mandant, string wjBegin)
        {
            // WaitDialog-Text setzen
            SetWaitingSubText(waitingDialog, String.Format("Lese BU-Schlüssel für Unternehmen {0}", mandant));

            ConnectionServiceProvider connectionServiceProvider = new ConnectionServiceProvider();
            // If the connection cannot be opened, null is returned, unlike a failed read, which
            // returns a table.
            if (!connectionServiceProvider.ConnectionOpen(datenpfad, berater, mandant, wjBegin))
            {
                return null;
            }

            #region Ankertabelle auslesen    
            string entryPath = Path.GetDirectoryName(Application.ExecutablePath);
            // The template is looked up next to the running executable, not next to this assembly.
            string xmlFilePath = entryPath + "\\" + "GetBuSchluessel.xml";

            // A missing or unreadable file yields an empty string, which is then sent as the
            // command.
            string xmlCommand = GetXmlStringFromFile(xmlFilePath);

            // Replaces {0} in the template with wjBegin. Any literal braces in the file must be
            // doubled, or String.Format throws.
            xmlCommand = String.Format(xmlCommand, wjBegin);

            DataTable dataTable = ReadDataTableFromService(connectionServiceProvider, xmlCommand, datenpfad, berater, mandant, wjBegin);
            #endregion

            // Reached on every path after a successful open, because the helper methods catch
            // their own exceptions.
            connectionServiceProvider.ConnectionClose();
            return dataTable;
        }

        private DataTable ReadDataTableFromService(ConnectionServiceProvider connectionServiceProvider, string xmlCommand, string datenpfad, string berater, string mandant, string wjbeginn)
        {
            using (var method = Tracer.TraceMethod(Level.Verbose, Namespace.TraceCategory, this, xmlCommand, datenpfad, berater, mandant, wjbeginn))
            {
                using (DataTable dataTable = new DataTable())
                {
                    // DataAdapter öffnen.
                    using (IServiceDataAdapter dataAdapter = (IServiceDataAdapter)ServiceProviderFactory.GetObject(typeof(IServiceDataAdapter)))
                    {
                        // Datatable füllen.
                        try
                        {
                            // The service adapter runs the XML command on the connection opened in
                            // GetBuSchluessel.
                            dataAdapter.Open(xmlCommand, connectionServiceProvider.IrwConnection);
                            dataAdapter.Fill(dataTable);
                        }
                        catch (Exception ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                            // ErrorInfo from the service connection is logged as well, since it
                            // may hold more detail than the exception.
                            if (!String.IsNullOrEmpty(connectionServiceProvider.IrwConnection.ErrorInfo))
                            {
                                Tracer.Verbose(Namespace.TraceCategory, connectionServiceProvider.IrwConnection.ErrorInfo);
                            }
                        }
                    }
                    // Rows filled before a failure stay in the table, so an error can still return
                    // partial data.
                    return dataTable;
                }
            }
        }

        /// <summary>
        /// Lesen eines XML-Strings aus einer .xml-Datei.
        /// </summary>
        /// <param name="xmlDatei"></param>
        /// <returns></returns>
        static private string GetXmlStringFromFile(string xmlDatei)
        {
            string xmlString = "";
            try
            {
                using (StreamReader inputStreamReader = new StreamReader(xmlDatei))
                {
                    xmlString = inputStreamReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and an empty string is returned instead of throwing.
                Tracer.ErrorException(Namespace.TraceCategory, ex);
            }
            return xmlString;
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

            waitDialog.SubStatusText = subText;
        }
    }
}
