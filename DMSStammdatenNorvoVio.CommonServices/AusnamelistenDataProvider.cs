/*
 * Loads every exception list from N_STAMMDATEN_AUSNAHMELISTEN and, for each one, queries
 * N_STAMMDATEN_MDT_NR for the client numbers linked by AUSNAHMELISTE_GUID. Each list is appended
 * to DataTransferOptions.Ausnahmelisten with those numbers joined by semicolons. All queries run
 * on the connection held by the IConApiConnection service. ExecuteReader needs that connection
 * open, so Connect_DMSDB must have succeeded before FillAusnahmelisten is called.
 */
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;
using Torderel.Framework.Diagnostics;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DMSStammdatenNorvoVio.CommonServices
{
	[Service(typeof(IAusnahmelistenDataProvider))]
	public class AusnamelistenDataProvider : IAusnahmelistenDataProvider
	{
		private readonly WorkItem _workItem;

		public AusnamelistenDataProvider([ServiceDependency] WorkItem workItem)
		{
			_workItem = workItem;
		}

		private IConApiConnection conApiConnection;
		/// <summary>
		/// Resolved from the work item's services on first access and cached for later calls.
		/// </summary>
		private IConApiConnection ConApiConnection => conApiConnection ?? (conApiConnection = _workItem.Services.Get<IConApiConnection>(true));


		public void FillAusnahmelisten(DataTransferOptions dataTransferOptions)
		{
            using (SqlCommand sqlCommand = new SqlCommand())
            {
                sqlCommand.Connection = ConApiConnection.SqlConnection;
				sqlCommand.CommandText = @"SELECT * FROM N_STAMMDATEN_AUSNAHMELISTEN";
                using (DataTable dataTableAusnahmelisten = new DataTable())
                {
                    using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
                    {
                        sqlDataAdapter.Fill(dataTableAusnahmelisten);
                    }

					sqlCommand.CommandText = @"SELECT * FROM N_STAMMDATEN_MDT_NR";
					using (DataTable dataTableMandanten = new DataTable())
					{
						using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
						{
							sqlDataAdapter.Fill(dataTableMandanten);
						}

						// The per-list client numbers are not taken from the loaded tables but
						// fetched again in one query per exception list.
						FillAusnahmelistenFromDataTables(dataTableAusnahmelisten, dataTableMandanten, dataTransferOptions, sqlCommand.Connection);
					}
				}
			}
        }

		private void FillAusnahmelistenFromDataTables(DataTable dataTableAusnahmelisten, DataTable dataTableMandanten, DataTransferOptions dataTransferOptions, SqlConnection sqlConnection)
		{
			foreach (DataRow dataRowAusnahmelisten in dataTableAusnahmelisten.Rows)
			{
				AusnahmeListe ausnahmeListe = new AusnahmeListe();
				ausnahmeListe.Berater = dataRowAusnahmelisten["BERATER_NR"].ToString();
				ausnahmeListe.Typ = dataRowAusnahmelisten["TYP"].ToString();
				// SYSROWID is the key that client rows point back to through their
				// AUSNAHMELISTE_GUID column.
				string sysrowidAusnahmeliste = dataRowAusnahmelisten["SYSROWID"].ToString();

				using (SqlCommand sqlCommand = new SqlCommand())
				{
					sqlCommand.Connection = sqlConnection;
					sqlCommand.CommandText = @"SELECT * FROM N_STAMMDATEN_MDT_NR WHERE AUSNAHMELISTE_GUID = @ausnahmelisteGuid";

					// Passing the key as a parameter keeps it as data rather than part of the SQL
					// text.
					sqlCommand.Parameters.Add(new SqlParameter("ausnahmelisteGuid", sysrowidAusnahmeliste));

					string mandanten = "";
					SqlDataReader reader = sqlCommand.ExecuteReader();
					while (reader.Read())
					{
						mandanten += reader["MANDANT_NR"].ToString() + ";";
					}
					// The reader must be closed before the next list's command runs, because an
					// open reader blocks further commands on the same connection.
					reader.Close();

					// For example, "1001;1002;" becomes "1001;1002"; a list without client rows
					// gets an empty string.
					mandanten = mandanten.TrimEnd(';');
					ausnahmeListe.Werte = mandanten;

					// Every exception list row adds one entry, appended after any entries already
					// present.
					dataTransferOptions.Ausnahmelisten.Add(ausnahmeListe);
				}
			}
		}
	}
}
