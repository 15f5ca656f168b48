// Stand-in for the DMS datastore service (Torderel.PeldeRel.Shared.Saperion.Interfaces.Data): hands out the next free
// document numbers of a DMS table, read from the DMS database named in the settings ([TORDEREL Database] Database).
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Torderel.PeldeRel.Shared.Interfaces;
using Torderel.PeldeRel.Shared.Interfaces.Services;

namespace Torderel.PeldeRel.Shared.Saperion.Interfaces.Data
{
    public interface IDmsDatastoreManagementService
    {
        /// <summary>The next count free document numbers of the table; false for a table without document numbers.</summary>
        bool GetArchiveNumbers(string table, int count, out IReadOnlyCollection<string> numbers);
    }

    [DmsService(typeof(IDmsDatastoreManagementService))]
    internal sealed class DmsDatastoreManagementService : IDmsDatastoreManagementService
    {
        private readonly Dictionary<string, int> _lastNumbers = new Dictionary<string, int>();

        public bool GetArchiveNumbers(string table, int count, out IReadOnlyCollection<string> numbers)
        {
            numbers = null;
            string query;
            switch (table)
            {
                case "I_ARCHIV":
                    query = "SELECT MAX(DOKU_NR) FROM I_ARCHIV";
                    break;
                case "I_KAMMER":
                    query = "SELECT MAX(DOKU_NR) FROM I_KAMMER";
                    break;
                case "I_BELEG":
                    query = "SELECT MAX(BELEG_NR) FROM I_BELEG";
                    break;
                default:
                    return false;
            }
            int last;
            using (SqlConnection connection = DmsDatabase.Open())
            using (SqlCommand command = new SqlCommand(query, connection))
            {
                object maximum = command.ExecuteScalar();
                last = maximum is DBNull ? 0 : Convert.ToInt32(maximum);
            }
            // Numbers handed out before are taken even though no document holds them yet.
            if (_lastNumbers.TryGetValue(table, out int handedOut) && handedOut > last)
            {
                last = handedOut;
            }
            List<string> result = new List<string>();
            for (int i = 0; i < count; i++)
            {
                result.Add((++last).ToString());
            }
            _lastNumbers[table] = last;
            numbers = result;
            return true;
        }
    }
}
