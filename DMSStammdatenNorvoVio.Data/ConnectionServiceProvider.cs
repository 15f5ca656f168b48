/*
 * Opens and closes a connection to the accounting data service. The connection string comes from a
 * template file, Mandant.xml, stored beside this assembly. ConnectionOpen fills the template and
 * stores the opened service connection in the public IrwConnection field. Other code, such as the
 * tax-key reader, then uses that field until ConnectionClose closes it, disposes it and clears it,
 * so the two calls must be made in that order.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using Torderel.Irw.SystemComponents.ServiceProvider.Interface;

using Torderel.Framework.Diagnostics;

namespace DMSStammdatenNorvoVio.Data
{
    /// <summary>
    /// Handling eines Torderel Connection Had
    /// </summary>
    public class ConnectionServiceProvider
    {
        /// <summary>
        /// Assigned by ConnectionOpen and reset to null by ConnectionClose. Callers read it between
        /// the two calls.
        /// </summary>
        public IServiceConnection IrwConnection;

        /// <summary>
        /// Aufbau einer Verbindung mit Hilfe des IRW ServiceProvider
        /// </summary>
        /// <param name="datenpfad"></param>
        /// <param name="berater"></param>
        /// <param name="mandant"></param>
        /// <param name="wjbegin"></param>
        /// <returns></returns>
        public bool ConnectionOpen(string datenpfad, string berater, string mandant, string wjbegin)
        {
            using (var method = Tracer.TraceMethod(Level.Verbose, Namespace.TraceCategory, this, mandant, berater))
            {
                try
                {
                    // Empty values are replaced by "0" so that the template always receives a
                    // value for each placeholder.
                    if (string.IsNullOrEmpty(berater))
                    {
                        berater = "0";
                    }
                    if (string.IsNullOrEmpty(mandant))
                    {
                        mandant = "0";
                    }
                    if (string.IsNullOrEmpty(wjbegin))
                    {
                        wjbegin = "0";
                    }

                    // The template is looked up next to this assembly, which may differ from the
                    // executable's folder.
                    string location =
                        Path.GetDirectoryName(typeof(ConnectionServiceProvider).Assembly.Location) +
                        "\\" + "Mandant.xml";
                    // This helper does not catch, so a missing file throws into the catch below
                    // and the method returns false.
                    string xmlMandantConnection = GetXmlStringFromFile(location);

                    // Fills {0} with the data path, {1} with berater, {2} with mandant and {3}
                    // with the financial-year start.
                    string connectionString = String.Format(xmlMandantConnection, datenpfad, berater, mandant, wjbegin);

                    IrwConnection = (IServiceConnection)ServiceProviderFactory.GetObject(typeof(IServiceConnection));
                    IrwConnection.Open(connectionString);

                    // ErrorInfo is logged as an error even when the connection opens, but it does
                    // not by itself make the call fail.
                    if (!String.IsNullOrEmpty(IrwConnection.ErrorInfo))
                    {
                        Tracer.Error(Namespace.TraceCategory, IrwConnection.ErrorInfo);
                    }
                    // The only success signal is an Open state; any other state returns false.
                    if (IrwConnection.State == System.Data.ConnectionState.Open)
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                }

                return false;
            }
        }

        /// <summary>
        /// Schließt die Verbindung zum Torderel Connection Hub
        /// </summary>
        public void ConnectionClose()
        {
            using (var method = Tracer.TraceMethod(Level.Verbose, Namespace.TraceCategory, this))
            {
                try
                {
                    // Nothing to close when ConnectionOpen failed before assigning IrwConnection,
                    // or when the connection was closed already.
                    if (this.IrwConnection == null)
                    {
                        return;
                    }
                    // Close is called only when the connection is open, but disposal always
                    // follows.
                    if (this.IrwConnection.State == ConnectionState.Open)
                    {
                        this.IrwConnection.Close();
                    }

                    if (!String.IsNullOrEmpty(this.IrwConnection.ErrorInfo))
                    {
                        Tracer.Verbose(Namespace.TraceCategory, this.IrwConnection.ErrorInfo);
                    }

                    this.IrwConnection.Dispose();
                    // Cleared so that later reads of the field cannot use the disposed connection.
                    this.IrwConnection = null;
                }
                catch (Exception ex)
                {
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                    if (!String.IsNullOrEmpty(this.IrwConnection.ErrorInfo))
                    {
                        Tracer.Verbose(Namespace.TraceCategory, this.IrwConnection.ErrorInfo);
                    }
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
            // Reads the whole file as text; exceptions go to the caller.
            using (StreamReader inputStreamReader = new StreamReader(xmlDatei))
            {
                xmlString = inputStreamReader.ReadToEnd();
            }
            return xmlString;
        }
    }
}
