// Test helper: a DQ Tool host stand-in on a fresh SQL Server stand-in that holds one example file's rows; it loads a
// plug-in by name and runs it as the host does.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Tests.Shared;
using Torderel.PeldeRel.DQTool;
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;

namespace DQTool.Tests
{
    public sealed class PlugInRun : IDisposable
    {
        private readonly SqlServerStandIn _server = new SqlServerStandIn();
        private readonly string _iniFile = Path.Combine(Path.GetTempPath(), "dq-" + Guid.NewGuid().ToString("N") + ".ini");

        public PlugInRun(string plugIn, string exampleFile)
        {
            using (SqlConnection connection = new SqlConnection(_server.ConnectionString))
            using (SqlCommand command = new SqlCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exampleFile)), connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            // The DMS services find this run's database through the settings file.
            File.WriteAllText(_iniFile, "[TORDEREL Database]\nDatabase=DATABASE=127.0.0.1," + _server.Port + "\\DMS\n");
            Environment.SetEnvironmentVariable("DMS_INI", _iniFile);
            Host = new DQToolHost(_server.ConnectionString);
            PlugIn = Host.Run("Torderel.PeldeRel.DQTool.PlugIn." + plugIn);
        }

        public DQToolHost Host { get; }

        public IDQToolPlugIn PlugIn { get; }

        public IList<DQToolDocumentResult> Documents => Host.IssueDocuments.GetIssueDocuments(PlugIn.PlugInId);

        public DQToolDocumentResult Document(string table, int xxSysId) => Documents.Single(document => document.DDCName == table && document.XXSysId == xxSysId);

        public void Dispose()
        {
            Host.Dispose();
            _server.Dispose();
            File.Delete(_iniFile);
        }
    }
}
