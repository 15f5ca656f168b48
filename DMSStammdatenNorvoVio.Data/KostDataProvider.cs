/*
 * Loads one client's cost centres or cost objects for one year from an accounting service.
 * GetKostInformationen opens a service connection with the adviser number, the client's accounting
 * number and the year. It reads a query template from GetKostenstellen.xml next to the executable,
 * fills the template's placeholder with the cost type, and has a service data adapter fill a
 * DataTable. The result carries that table plus the adviser, cost type and year, and a client
 * number chosen by the transfer options.
 */
using Torderel.Irw.SystemComponents.ServiceProvider.Interface;
using DMSStammdatenNorvoVio.Interface;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.PlugInModel;

namespace DMSStammdatenNorvoVio.Data
{
    /// <summary>
    /// Registered as the IKostDataProvider service; it holds no state between calls.
    /// </summary>
    [Service(typeof(IKostDataProvider))]
    public class KostDataProvider : IKostDataProvider
    {
        #region Konstruktor

        public KostDataProvider()
        {
        }
        #endregion

        /// <summary>
        /// Methode zum Laden der Kostenstellen.
        /// </summary>
        /// <param name="waitingDialog"></param>
        /// <param name="kostTyp"></param>
        /// <param name="mandant"></param>
        /// <param name="dataTransferOptions"></param>
        /// <returns></returns>
        public IKostInformationen GetKostInformationen(IWaitDialog waitingDialog, string kostTyp, IMandant mandant, DataTransferOptions dataTransferOptions)
        {
            // mandant must not be null, since it is dereferenced here, outside the try block.
            using (Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this, mandant.MandantNr, mandant.BeraterNr, mandant.MandantBez))
            {
                // Returned only when every step succeeded; a failed connection open or an
                // exception returns null.
                IKostInformationen kostInformationen = new KostInformationen();
                ConnectionServiceProvider connection = new ConnectionServiceProvider();

                try
                {
                    SetWaitingSubText(waitingDialog, string.Format("Kostenstellen/-träger lesen für Unternehmen {0}", mandant.MandantNr));

                    string datenpfad = "";
                    // The open call's boolean result decides between filling the result and
                    // returning null; the year is passed as text.
                    if (connection.ConnectionOpen(datenpfad, mandant.BeraterNr, mandant.MandantNrRewe, mandant.Jahr.ToString()))
                    {
                        var xmlPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\GetKostenstellen.xml";
                        var xmlString = GetXmlStringFromFile(xmlPath);
                        // The template's {0} receives the cost type, and any other unescaped brace
                        // in the file would make string.Format throw into the catch below.
                        var xmlCommand = string.Format(xmlString, kostTyp);

                        var kostDataTable = ReadDataTableFromService(connection, xmlCommand);

                        kostInformationen.Kostenstellen = kostDataTable;
                        kostInformationen.Berater = mandant.BeraterNr;
                        kostInformationen.KostTyp = kostTyp;
                        // Picks the client number written to the result: MandantNr when the option
                        // is set, otherwise MandantNrRewe, the number also used to open the
                        // connection.
                        if (dataTransferOptions.UseMandantZmsdNr)
                        {
                            kostInformationen.MandantNr = mandant.MandantNr;
                        }
                        else
                        {
                            kostInformationen.MandantNr = mandant.MandantNrRewe;
                        }
                        kostInformationen.WjBeginn = mandant.Jahr.ToString();

                        connection.ConnectionClose();
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (System.Exception e)
                {
                    Tracer.ErrorException(Namespace.TraceCategory, e);
                    connection.ConnectionClose();
                    return null;
                }

                return kostInformationen;
            }
        }

        /// <summary>
        /// Sendet den xmlCommand and den WebService und erhält das Ergebnis in einer DataTable.
        /// </summary>
        /// <param name="connectionServiceProvider"></param>
        /// <param name="xmlCommand"></param>
        /// <returns></returns>
        private DataTable ReadDataTableFromService(ConnectionServiceProvider connectionServiceProvider, string xmlCommand)
        {
            using (DataTable dataTable = new DataTable())
            {
                // The adapter comes from the service factory. An ErrorInfo set by Open is only
                // traced verbosely, and Fill still runs afterwards.
                using (IServiceDataAdapter adapter = (IServiceDataAdapter)ServiceProviderFactory.GetObject(typeof(IServiceDataAdapter)))
                {
                    adapter.Open(xmlCommand, connectionServiceProvider.IrwConnection);
                    if (!string.IsNullOrEmpty(connectionServiceProvider.IrwConnection.ErrorInfo))
                    {
                        Tracer.Verbose(Namespace.TraceCategory, connectionServiceProvider.IrwConnection.ErrorInfo);
                    }
                    adapter.Fill(dataTable);
                }

                return dataTable;
            }
        }

        /// <param name="xmlDatei"></param>
        /// <returns></returns>
        private static string GetXmlStringFromFile(string xmlDatei)
        {
            string xmlString = "";
            try
            {
                using (StreamReader streamReader = new StreamReader(xmlDatei))
                {
                    xmlString = streamReader.ReadToEnd();
                }
            }
            catch (System.Exception e)
            {
                Tracer.ErrorException(Namespace.TraceCategory, e);
                throw;
            }

            return xmlString;
        }

        #region Private Member

        /// <summary>
        /// Setzt den Text im optionalen Dialog
        /// </summary>
        /// <param name="waitDialog"></param>
        /// <param name="subText"></param>
        private void SetWaitingSubText(IWaitDialog waitDialog, string subText)
        {
            // With no dialog, nothing is shown.
            if (waitDialog == null)
                return;

            waitDialog.SubStatusText = subText;
        }

        #endregion

    }

    /// <summary>
    /// Property bag returned by GetKostInformationen; DataTransferOptions decides which client
    /// number it carries.
    /// </summary>
    public class KostInformationen : IKostInformationen
    {
        public KostInformationen() { }

        #region Properties

        public string MandantNr { get; set; }
        public string Berater { get; set; }
        public string WjBeginn { get; set; }
        public string KostTyp { get; set; }

        public string OutputFile { get; set; }

        public DataTable Kostenstellen { get; set; }

        #endregion
    }

}
