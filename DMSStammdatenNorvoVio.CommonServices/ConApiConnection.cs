/*
 * Opens the SQL connection to the DMS database through the TORDEREL connection manager and exposes it
 * as SqlConnection for other services. Connect_DMSDB reads the database name from the DMS
 * application settings and turns a "DATABASE=" value into a UNC-style path. It then calls Connect
 * with a fixed database user. Connect registers a named connection configuration only once,
 * fetches the connection and opens it. Any exception is traced and reported as false.
 */
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;
using Torderel.Framework.Data;
using TORDEREL.DMS.Saperion;
using Torderel.Framework.Diagnostics;
using System;
using System.Data.Sql;
using System.Data.SqlClient;

namespace DMSStammdatenNorvoVio.CommonServices
{
    [Service(typeof(IConApiConnection))]
    public class ConApiConnection : IConApiConnection
    {
        private readonly WorkItem _workItem;
        private IConnectionManager _connectionManager;
        private ITorderelSqlConnection TorderelSqlConnection { get; set; }
        public SqlConnection SqlConnection { get; set; }
        private IConnectionManager ConnectionManager => _connectionManager ?? (_connectionManager = _workItem.Services.Get<IConnectionManager>(true));


        public ConApiConnection([ServiceDependency] WorkItem workItem)
            {
                _workItem = workItem;
            }

        /// <summary>
        /// Returns true only when registering, fetching and opening all complete without an
        /// exception.
        /// </summary>
        bool Connect(string strDBName, string strDBUser)
        {
            using (Tracer.TraceMethod(Level.MethodParameters, Namespace.TraceCategory, this, strDBName, strDBUser))
            {
                try
                {
                    // Reuses an existing registration under the same key, so repeated calls add no
                    // duplicate configuration.
                    if (!ConnectionManager.ContainsKey("DMSStammdatenNorvoVio.Connection"))
                    {
                        var settings = new ConnectionConfiguration();
                        settings.Key = "DMSStammdatenNorvoVio.Connection";
                        settings.DatabaseUserName = strDBUser;
                        settings.ApplicationName = "DMSStammdatenNorvoVio";
                        settings.UseConserve = true;
                        settings.DatabaseIsDefinedBy = DatabaseDefinition.DirectlyInConfiguration;
                        settings.DatabasePathName = strDBName;
                        ConnectionManager.AddNew(settings);
                    }

                    TorderelSqlConnection = ConnectionManager.Get<ITorderelSqlConnection>("DMSStammdatenNorvoVio.Connection");

                    SqlConnection = TorderelSqlConnection.Connection;
                    // Opening a connection that is already open throws, so a second Connect
                    // without Disconnect returns false.
                    SqlConnection.Open();

                }
                catch (Exception e)
                {
                    Tracer.ErrorException(Namespace.TraceCategory, e);
                    return false;
                }
                return true;
            }
        }

		public bool Connect_DMSDB()
		{
			string strDBname, strDBuser;

			// Uppercasing makes the prefix check case-insensitive; a missing setting yields the
			// empty default.
			strDBname = TORDEREL.DMS.Saperion.DMS.Application.ReadString("TORDEREL Database", "Database", "").ToUpper();
			if (strDBname.StartsWith("DATABASE="))
			{
				// Removes the nine characters of "DATABASE="; for example "DATABASE=SRV\DMS"
				// becomes "SRV\DMS" and then "\\SRV\DMS".
				strDBname = strDBname.Substring(9, strDBname.Length - 9);
				strDBname = @"\\" + strDBname;
			}

			strDBuser = "D_A_DMSDB";

			return Connect(strDBname, strDBuser);
		}

		/// <summary>
		/// Requires an earlier Connect that reached the point of fetching the connection, since
		/// TorderelSqlConnection is unset before that.
		/// </summary>
		public bool Disconnect()
        {
			TorderelSqlConnection.Connection.Close();
            return true;
        }
    }
}
