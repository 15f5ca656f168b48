// Stand-in for the services the DQ Tool host hands its plug-ins through their work item: the connection to the DMS
// database, the system manager, the filing plan's data model and the issue-document holder.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.Shared.Interfaces.DomainModel;
using Torderel.PeldeRel.Shared.Interfaces.Services.Data;

namespace Torderel.PeldeRel.DQTool
{
    /// <summary>One connection and transaction, opened on first use; the host writes nothing, so Dispose rolls back.</summary>
    public sealed class DmsDataModelConnectionManager : IDmsDataModelConnectionManager, IDisposable
    {
        private readonly string _connectionString;
        private DmsDataModelConnectionHandler _handler;

        public DmsDataModelConnectionManager(string connectionString)
        {
            _connectionString = connectionString;
        }

        public DmsDataModelConnectionHandler GetConnectionHandler()
        {
            if (_handler == null)
            {
                SqlConnection connection = new SqlConnection(_connectionString);
                connection.Open();
                _handler = new DmsDataModelConnectionHandler(connection, connection.BeginTransaction());
            }
            return _handler;
        }

        /// <summary>Runs a query with the given parameters in the open transaction.</summary>
        public SqlCommand CreateCommand(string text, params object[] namesAndValues)
        {
            DmsDataModelConnectionHandler handler = GetConnectionHandler();
            SqlCommand command = new SqlCommand(text, handler.SqlConnection, handler.SqlTransaction);
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                command.Parameters.AddWithValue((string)namesAndValues[i], namesAndValues[i + 1]);
            }
            return command;
        }

        public void Dispose()
        {
            if (_handler != null)
            {
                _handler.SqlTransaction.Rollback();
                _handler.SqlConnection.Dispose();
                _handler = null;
            }
        }
    }

    public class DQToolSystemManager : IDQToolSystemManager
    {
        private static readonly string[] FilingPlanTables = { "N_ARP_BEREICH", "N_ARP_ORDNER", "N_ARP_REGISTER" };
        private readonly DmsDataModelConnectionManager _connectionManager;

        public DQToolSystemManager(DmsDataModelConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }

        public bool ExistsTable(string tableName)
        {
            using (SqlCommand command = _connectionManager.CreateCommand("SELECT COUNT(*) FROM sys.tables WHERE name = @name", "@name", tableName))
            {
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>The filing plan is usable when its three tables exist and it holds at least one area.</summary>
        public bool IsAblagerahmenplanOk(out int reasonId, out string message)
        {
            string missing = FilingPlanTables.FirstOrDefault(table => !ExistsTable(table));
            if (missing != null)
            {
                reasonId = 1;
                message = "Die Tabelle " + missing + " des Ablagerahmenplans fehlt.";
                return false;
            }
            using (SqlCommand command = _connectionManager.CreateCommand("SELECT COUNT(*) FROM N_ARP_BEREICH WHERE SYSINDEXSTATE < @state", "@state", Constants.SYSINDEXSTATEVALUE))
            {
                if (Convert.ToInt32(command.ExecuteScalar()) == 0)
                {
                    reasonId = 2;
                    message = "Der Ablagerahmenplan enthält keinen Bereich.";
                    return false;
                }
            }
            reasonId = 0;
            message = string.Empty;
            return true;
        }
    }

    /// <summary>Reads the filing plan's areas, folders and registers; a link to a missing row keeps its id only.</summary>
    public class DmsDataModelAccessService : IDmsDataModelAccessService
    {
        private readonly DmsDataModelConnectionManager _connectionManager;

        public DmsDataModelAccessService(DmsDataModelConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }

        public IDmsDataModelAccess<T> AsDataModelAccess<T>(DmsDataModelConnectionHandler connectionHandler) where T : class
        {
            return new DataModelAccess<T>(this);
        }

        private IEnumerable<object> Read(Type type)
        {
            if (type == typeof(IArea))
            {
                return ReadRows("SELECT ARP_BEREICH_ID, ARP_BEREICH_BEZ_DMS, 0 FROM N_ARP_BEREICH WHERE SYSINDEXSTATE < @state", null);
            }
            if (type == typeof(IFolder))
            {
                return ReadRows("SELECT ARP_ORDNER_ID, ARP_ORDNER_BEZ, ARP_BEREICH_LINK FROM N_ARP_ORDNER WHERE SYSINDEXSTATE < @state", Read(typeof(IArea)));
            }
            return ReadRows("SELECT ARP_REGISTER_ID, ARP_REGISTER_BEZ, ARP_ORDNER_LINK FROM N_ARP_REGISTER WHERE SYSINDEXSTATE < @state", Read(typeof(IFolder)));
        }

        private IList<object> ReadRows(string query, IEnumerable<object> parents)
        {
            List<PlanEntry> rows = new List<PlanEntry>();
            using (SqlCommand command = _connectionManager.CreateCommand(query, "@state", Constants.SYSINDEXSTATEVALUE))
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    rows.Add(new PlanEntry { Identifier = Convert.ToInt32(reader[0]), Name = reader[1].ToString(), Link = reader.IsDBNull(2) ? 0 : Convert.ToInt32(reader[2]) });
                }
            }
            if (parents != null)
            {
                List<PlanEntry> parentEntries = parents.Cast<PlanEntry>().ToList();
                rows.ForEach(row => row.Parent = parentEntries.FirstOrDefault(parent => parent.Identifier == row.Link) ?? new PlanEntry { Identifier = row.Link });
            }
            return rows.Cast<object>().ToList();
        }

        /// <summary>An area, folder or register of the plan; Parent is the folder's area or the register's folder.</summary>
        private sealed class PlanEntry : IArea, IFolder, IRegister
        {
            public int Identifier { get; set; }
            public string Name { get; set; }
            public int Link { get; set; }
            public PlanEntry Parent { get; set; }
            public string Description => Name;
            public IArea Area => Parent;
            public IFolder Folder => Parent;
        }

        private sealed class DataModelAccess<T> : IDmsDataModelAccess<T>
        {
            private readonly DmsDataModelAccessService _service;

            public DataModelAccess(DmsDataModelAccessService service)
            {
                _service = service;
            }

            public IEnumerable<T> Read()
            {
                return _service.Read(typeof(T)).Cast<T>().ToList();
            }
        }
    }

    /// <summary>The issue documents per plug-in id in the order found, and their failure groups.</summary>
    public class DQToolIssueDocumentHolderService : IDQToolIssueDocumentHolderService
    {
        private readonly Dictionary<int, List<KeyValuePair<string, DQToolDocumentResult>>> _documents = new Dictionary<int, List<KeyValuePair<string, DQToolDocumentResult>>>();
        private readonly Dictionary<int, IList<DQToolFailureGroup>> _groups = new Dictionary<int, IList<DQToolFailureGroup>>();

        public string CreateDocumentKey(string xxSysId, string ddcName)
        {
            return ddcName + "/" + xxSysId;
        }

        public bool ExistsDocument(int plugInId, string documentKey)
        {
            return GetDocumentResult(plugInId, documentKey) != null;
        }

        public void AddIssueDocument(int plugInId, DQToolDocumentResult document)
        {
            Documents(plugInId).Add(new KeyValuePair<string, DQToolDocumentResult>(CreateDocumentKey(document.XXSysId.ToString(), document.DDCName), document));
        }

        public DQToolDocumentResult GetDocumentResult(int plugInId, string documentKey)
        {
            return Documents(plugInId).FirstOrDefault(entry => entry.Key == documentKey).Value;
        }

        public IList<DQToolDocumentResult> GetIssueDocuments(int plugInId)
        {
            return Documents(plugInId).Select(entry => entry.Value).ToList();
        }

        /// <summary>Documents with the same issues and the same values of their group-key properties form one group.</summary>
        public void CreateIssueGroups(int plugInId)
        {
            _groups[plugInId] = GetIssueDocuments(plugInId)
                .GroupBy(document => string.Join("|", document.IssueKeys.OrderBy(key => key))
                    + "|" + string.Join("|", document.Validation.IncorrectData.Where(item => item.Value.IsUsedForGroupKey).OrderBy(item => item.Key).Select(item => item.Key + "=" + item.Value.Value)))
                .Select(documents =>
                {
                    DQToolFailureGroup group = new DQToolFailureGroup();
                    foreach (DQToolDocumentResult document in documents)
                    {
                        group.Documents.Add(document);
                    }
                    foreach (string issueKey in documents.First().IssueKeys)
                    {
                        group.IssueKeys.Add(issueKey);
                    }
                    return group;
                }).ToList();
        }

        public IList<DQToolFailureGroup> GetIssueGroups(int plugInId)
        {
            return _groups.TryGetValue(plugInId, out IList<DQToolFailureGroup> groups) ? groups : new List<DQToolFailureGroup>();
        }

        private List<KeyValuePair<string, DQToolDocumentResult>> Documents(int plugInId)
        {
            if (!_documents.TryGetValue(plugInId, out List<KeyValuePair<string, DQToolDocumentResult>> documents))
            {
                _documents[plugInId] = documents = new List<KeyValuePair<string, DQToolDocumentResult>>();
            }
            return documents;
        }
    }
}
