// Stand-in for the DQ Tool host program: loads a data-quality plug-in by name, runs its check package by package
// against the DMS database, prints the issue documents, and asks the plug-in for choice lists, pre-fill values and
// proposals as the host's grid does.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Torderel.Framework.WorkItemModel;
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Module;
using Torderel.PeldeRel.Shared.Interfaces;
using Torderel.PeldeRel.Shared.Interfaces.Services.Data;
using Torderel.PeldeRel.Shared.Interfaces.Services;

namespace Torderel.PeldeRel.DQTool
{
    public sealed class DQToolHost : IDisposable
    {
        private readonly DmsDataModelConnectionManager _connectionManager;

        public DQToolHost(string connectionString)
        {
            DmsServiceProvider.Register(typeof(DmsServiceProvider).Assembly);
            _connectionManager = new DmsDataModelConnectionManager(connectionString);
            WorkItem = new WorkItem();
            WorkItem.Services.Add<IDmsDataModelConnectionManager>(_connectionManager);
            WorkItem.Services.Add<IDQToolSystemManager>(new DQToolSystemManager(_connectionManager));
            WorkItem.Services.Add<IDmsDataModelAccessService>(new DmsDataModelAccessService(_connectionManager));
            IssueDocuments = new DQToolIssueDocumentHolderService();
            WorkItem.Services.Add<IDQToolIssueDocumentHolderService>(IssueDocuments);
        }

        public WorkItem WorkItem { get; }

        public IDQToolIssueDocumentHolderService IssueDocuments { get; }

        /// <summary>Loads the plug-in, initialises it and runs Execute per package while a table is unfinished.</summary>
        public IDQToolPlugIn Run(string plugInAssemblyName)
        {
            IDQToolPlugIn plugIn = DQToolPlugInLoader.Load(plugInAssemblyName);
            plugIn.Initialize(WorkItem);
            DQToolPlugInStatus status = plugIn.GetPlugInStatus();
            plugIn.Execute();
            while (status.ExecuteByPackage && status.ArchiveSetup.Any(setup => !setup.IsFinished))
            {
                status.CurrentDocumentPosition += status.PackageSize;
                foreach (DQToolArchivSetup setup in status.ArchiveSetup)
                {
                    setup.IsFinished = setup.IsFinished || GetLastDocumentNumber(setup.Archive) <= status.CurrentDocumentPosition;
                }
                if (status.ArchiveSetup.Any(setup => !setup.IsFinished))
                {
                    plugIn.Execute();
                }
            }
            return plugIn;
        }

        public void PrintIssueDocuments(IDQToolPlugIn plugIn, TextWriter output)
        {
            IList<DQToolDocumentResult> documents = IssueDocuments.GetIssueDocuments(plugIn.PlugInId);
            output.WriteLine("{0}: {1} Dokument(e) mit Befund", plugIn.DisplayName, documents.Count);
            foreach (DQToolDocumentResult document in documents)
            {
                output.WriteLine("{0}/{1} Nr. {2} [{3}] {4}", document.DDCName, document.XXSysId, document.DocumentNumber,
                    string.Join(", ", document.IssueKeys), document.Validation.ValidationType);
                output.WriteLine("  falsch:    " + string.Join(", ", document.Validation.IncorrectData.Select(item => item.Key + "=" + item.Value.Value)));
                output.WriteLine("  Vorschlag: " + string.Join(", ", document.Validation.ProposedData.Select(item => item.Key + "=" + item.Value)));
                if (!string.IsNullOrEmpty(document.Validation.ErrorText))
                {
                    output.WriteLine("  Fehler:    " + document.Validation.ErrorText);
                }
            }
        }

        /// <summary>The choice list for a property as the grid asks for it: under the property's value column, if it has one.</summary>
        public DataSet ProvideDmsData(IDQToolPlugIn plugIn, DQToolDocumentResult document, string property, string changedProperty, IDictionary<string, string> filledControls)
        {
            return plugIn.DmsDataProvider?.Invoke(GetValueColumn(document, property), changedProperty, filledControls);
        }

        public string GetPreallocationData(IDQToolPlugIn plugIn, DQToolDocumentResult document, string property, string changedProperty, IDictionary<string, string> filledControls)
        {
            return plugIn.GetPreallocationData(GetValueColumn(document, property), changedProperty, filledControls);
        }

        /// <summary>Hands the user's choices to the plug-in, which makes them the document's proposal.</summary>
        public void ProvideProposedData(IDQToolPlugIn plugIn, DQToolDocumentResult document, IDictionary<string, string> filledControls)
        {
            plugIn.ProposedDataProvider?.Invoke(document, filledControls);
        }

        public void Dispose()
        {
            _connectionManager.Dispose();
        }

        private static string GetValueColumn(DQToolDocumentResult document, string property)
        {
            return document.Validation.IncorrectData.TryGetValue(property, out DQToolPropertyItem item) && !string.IsNullOrEmpty(item.ValueColumn) ? item.ValueColumn : property;
        }

        private int GetLastDocumentNumber(string table)
        {
            string column = table == "I_BELEG" ? "BELEG_NR" : "DOKU_NR";
            using (SqlCommand command = _connectionManager.CreateCommand("SELECT MAX(" + column + ") FROM " + table + " WHERE SYSINDEXSTATE < @state", "@state", Constants.SYSINDEXSTATEVALUE))
            {
                object last = command.ExecuteScalar();
                return last is DBNull ? 0 : Convert.ToInt32(last);
            }
        }

        /// <summary>
        /// Torderel.PeldeRel.DQTool.exe plug-in-assembly [table/XXSYSID property [KEY=VALUE ...]]:
        /// runs the plug-in and prints its issues; for one document and property also the choice list, the pre-fill
        /// value of the last KEY given, and the proposal made from the KEY=VALUE choices.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Aufruf: Torderel.PeldeRel.DQTool.exe PlugIn-Assembly [Tabelle/XXSYSID Eigenschaft [FELD=Wert ...]]");
                return 2;
            }
            using (DQToolHost host = new DQToolHost(DmsDatabase.ConnectionString))
            {
                IDQToolPlugIn plugIn = host.Run(args[0]);
                host.PrintIssueDocuments(plugIn, Console.Out);
                if (args.Length < 3)
                {
                    return 0;
                }
                DQToolDocumentResult document = host.IssueDocuments.GetDocumentResult(plugIn.PlugInId, args[1]);
                if (document == null)
                {
                    Console.Error.WriteLine("Kein Dokument mit Befund: " + args[1]);
                    return 1;
                }
                Dictionary<string, string> filledControls = args.Skip(3).Select(arg => arg.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair[1]);
                string changedProperty = args.Skip(3).Select(arg => arg.Split('=')[0]).LastOrDefault();
                DataSet choices = host.ProvideDmsData(plugIn, document, args[2], changedProperty, new Dictionary<string, string>(filledControls));
                Console.WriteLine("Auswahl {0}:", args[2]);
                foreach (DataRow row in choices?.Tables[0].Rows.Cast<DataRow>() ?? Enumerable.Empty<DataRow>())
                {
                    Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
                }
                Console.WriteLine("Vorbelegung: " + host.GetPreallocationData(plugIn, document, args[2], changedProperty, filledControls));
                try
                {
                    host.ProvideProposedData(plugIn, document, filledControls);
                    Console.WriteLine("Vorschlag:   " + string.Join(", ", document.Validation.ProposedData.Select(item => item.Key + "=" + item.Value)));
                }
                catch (KeyNotFoundException exception)
                {
                    Console.WriteLine("Kein Vorschlag, eine Auswahl fehlt: " + exception.Message);
                }
            }
            return 0;
        }
    }
}
