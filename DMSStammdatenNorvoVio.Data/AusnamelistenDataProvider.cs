/*
 * Loads all exception lists from N_STAMMDATEN_AUSNAHMELISTEN and adds them to the given
 * DataTransferOptions. For each list, a further query collects the company numbers from
 * N_STAMMDATEN_MDT_NR whose AUSNAHMELISTE_GUID equals the list's SYSROWID. Those numbers are
 * joined into one semicolon-separated string. Everything runs over the SQL connection provided by
 * the work item's connection service.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.WorkItemModel;
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.Diagnostics;

namespace DMSStammdatenNorvoVio.Data
{
    public class AusnamelistenDataProvider : IAusnahmelistenDataProvider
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
        /// Connection zum SQL-Server
        /// </summary>
        /// <returns></returns>
        private IConApiConnection ConApiConnection
        {
            get
            {
                if (conApiConnection == null)
                {
                    // The connection service is looked up once and cached for later calls.
                    conApiConnection = _workItem.Services.Get<IConApiConnection>(true);
                }
                return conApiConnection;
            }
        }

        public AusnamelistenDataProvider([ServiceDependency]WorkItem workItem)
        {
            _workItem = workItem;
        }


        /// <summary>
        /// Appends to dataTransferOptions.Ausnahmelisten without clearing it, so calling this twice
        /// adds each list twice.
        /// </summary>
        public void FillAusnahmelisten(DataTransferOptions dataTransferOptions)
        {
            // One command object is reused for both table reads by changing its CommandText
            // between them.
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = ConApiConnection.SqlConnection;

                // Ausnahmelisten lesen
                command.CommandText = "SELECT * FROM N_STAMMDATEN_AUSNAHMELISTEN";
                using (DataTable dataTableAusnahmelisten = new DataTable())
                {
                    using (SqlDataAdapter dataAdapterAusnahmelisten = new SqlDataAdapter(command))
                    {
                        dataAdapterAusnahmelisten.Fill(dataTableAusnahmelisten);
                    }

                    // Mandanten lesen
                    command.CommandText = "SELECT * FROM N_STAMMDATEN_MDT_NR";
                    using (DataTable dataTableMandanten = new DataTable())
                    {
                        using (SqlDataAdapter dataAdapterMandanten = new SqlDataAdapter(command))
                        {
                            dataAdapterMandanten.Fill(dataTableMandanten);
                        }

                        FillAusnahmelistenFromDataTables(dataTableAusnahmelisten, dataTableMandanten, dataTransferOptions, command.Connection);
                    }
                }
            }
        }

        /// <summary>
        /// Rückgabe der Inhalte aus den Ausnahnelisten
        /// </summary>
        /// <param name="dataTableAusnahmelisten"></param>
        /// <param name="dataTableMandanten"></param>
        /// <param name="dataTransferOptions"></param>
        /// <param name="sqlConnection"></param>
        private void FillAusnahmelistenFromDataTables(DataTable dataTableAusnahmelisten, DataTable dataTableMandanten, DataTransferOptions dataTransferOptions, SqlConnection sqlConnection)
        {
            // Each source row yields one AusnahmeListe, in the order the table was read.
            foreach (DataRow rowAusnahmelisteNeu in dataTableAusnahmelisten.Rows)
            {
                AusnahmeListe ausnahmeListe = new AusnahmeListe();
                ausnahmeListe.Berater = rowAusnahmelisteNeu["BERATER_NR"].ToString();
                ausnahmeListe.Typ = rowAusnahmelisteNeu["TYP"].ToString();

                // SYSROWID of the list is the key that its company rows refer to through
                // AUSNAHMELISTE_GUID.
                string guid = rowAusnahmelisteNeu["SYSROWID"].ToString();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = sqlConnection;
                    command.CommandText = "SELECT * FROM N_STAMMDATEN_MDT_NR WHERE AUSNAHMELISTE_GUID = @ausnahmelisteGuid";
                    command.Parameters.Add(new SqlParameter("ausnahmelisteGuid", guid));

                    string werte = "";
                    // ExecuteReader needs the connection to be open already, whereas the adapter's
                    // Fill opens and closes a connection itself.
                    SqlDataReader dataReader = command.ExecuteReader();
                    while (dataReader.Read())
                    {
                        werte = werte + dataReader["MANDANT_NR"].ToString() + ";";
                    }
                    // The reader is closed before the next list's command runs on the same
                    // connection. By default only one open reader per connection is allowed.
                    dataReader.Close();
                    // Removes the trailing separator: rows 1001 and 1002 give "1001;1002". A list
                    // with no company rows gets an empty string.
                    werte = werte.TrimEnd(';');
                    ausnahmeListe.Werte = werte;
                    dataTransferOptions.Ausnahmelisten.Add(ausnahmeListe);
                }
            }
        }
    }
}
