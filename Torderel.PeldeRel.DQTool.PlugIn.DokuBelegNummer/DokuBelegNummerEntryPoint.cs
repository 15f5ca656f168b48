/*
 * Exposes the DokuBelegNummer check to the data-quality tool host. Initialize notes which document
 * tables exist. Execute runs the zero-number and duplicate-number queries over them in one package
 * (the queries have no package window), keeps each document once, lets DokuBelegNummerPrinciples
 * propose the next free number for it and hands it to the host's issue holder under the plug-in id,
 * then has the holder build the issue groups. The check offers no choice lists, browsing, pre-fill
 * values or grid fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torderel.Framework.WorkItemModel;
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer.Business;
using Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer.Data;
using Torderel.PeldeRel.Shared.Interfaces.Checker.CheckTypes.ArchivCheck;

namespace Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer
{
    [DQToolPlugIn(
        "Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer")]
    public sealed class DokuBelegNummerEntryPoint : IDQToolPlugIn
    {
        /// <summary>
        /// One status object lives as long as this plug-in. Initialize fills its ArchiveSetup and
        /// PlugInId, and Execute and GetPlugInStatus both return this same instance. A second
        /// Initialize call appends the existing tables to ArchiveSetup again.
        /// </summary>
        private readonly DQToolPlugInStatus _status = new DQToolPlugInStatus();

        /// <summary>
        /// This is assigned only in Initialize, and Execute reads WorkItem.Services, so Initialize
        /// must run before Execute.
        /// </summary>
        private WorkItem WorkItem { get; set; }

        public string PlugInName
        {
            get { return "Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer"; }
        }

        public string DisplayName
        {
            get { return Resource.DisplayNameText; }
        }

        public string Description
        {
            get { return Resource.DescriptionText; }
        }

        public int PlugInId
        {
            // The resource text is parsed on every read, and Execute reads it once per issue
            // document plus once more. If the text is not a whole number, int.Parse throws a
            // FormatException.
            get { return int.Parse(Resource.PlugInId); }
        }

        public bool IsAdminPlugIn
        {
            get { return false; }
        }

        /// <summary>
        /// These delegate properties only hold what the host assigns. No member of this class reads
        /// or calls them.
        /// </summary>
        public Func<string, string, IDictionary<string, string>, DataSet> DmsDataProvider { get; set; }

        public Func<string, string, IDictionary<string, string>, bool> IsDmsProviderDataToLarge { get; set; }

        public Func<string, IDictionary<string, string>, DataSet> OnBrowsingRequested { get; set; }

        public Action<DQToolDocumentResult, IDictionary<string, string>> ProposedDataProvider { get; set; }

        public Func<string, string, IDictionary<string, string>, string> TryGetPreallocationData { get; set; }

        /// <summary>
        /// The empty list is created once, and every read returns that same instance.
        /// </summary>
        public IList<DQToolCustomField> CustomGridFields { get; } = new List<DQToolCustomField>();

        public void Initialize(WorkItem workItem)
        {
            WorkItem = workItem;
            IDQToolSystemManager systemManager = WorkItem.Services.Get<IDQToolSystemManager>();
            // Tables are checked in the order archive, receipt, chamber, and only those that exist
            // get an entry. For example, a database without I_KAMMER ends up with entries for
            // I_ARCHIV and I_BELEG.
            foreach (string table in new[] { CheckAllDocuments.I_ARCHIV, CheckAllDocuments.I_BELEG, CheckAllDocuments.I_KAMMER }.Where(systemManager.ExistsTable))
            {
                _status.ArchiveSetup.Add(new DQToolArchivSetup(table));
            }
            _status.PlugInId = PlugInId;
        }

        public DQToolPlugInStatus Execute()
        {
            IList<string> tables = _status.ArchiveSetup.Select(setup => setup.Archive).ToList();
            DokuBelegNummerDataAccess dataAccess = new DokuBelegNummerDataAccess(WorkItem);
            // The zero-number results come first, and GroupBy keeps the first entry of each key.
            // So a document found by both queries keeps only its zero-number result. The "/" keeps
            // keys apart, so "A1" with id 2 never collides with "A" with id 12.
            IList<DQToolDocumentResult> documents = dataAccess.ExecuteDokuBelegNumberIsZero(tables)
                .Concat(dataAccess.ExecuteDuplicateDokuBelegNummer(tables))
                .GroupBy(document => document.DDCName + "/" + document.XXSysId).Select(found => found.First()).ToList();
            IDQToolIssueDocumentHolderService documentHolder = WorkItem.Services.Get<IDQToolIssueDocumentHolderService>();
            // The principles object gets the same data-access instance that ran both queries.
            foreach (DQToolDocumentResult document in new DokuBelegNummerPrinciples(dataAccess).CreateValidationItems(documents))
            {
                documentHolder.AddIssueDocument(PlugInId, document);
            }
            // Issue groups are built only after every document has been added under PlugInId.
            documentHolder.CreateIssueGroups(PlugInId);
            // Execute never writes to _status and has no try block, so any failure in the queries
            // or the holder leaves this method as an exception.
            return _status;
        }

        public DQToolPlugInStatus GetPlugInStatus()
        {
            return _status;
        }

        public string GetPreallocationData(string property, string changedProperty, IDictionary<string, string> filledControls)
        {
            return null;
        }

        public bool IsPreallocationValid(string propertyName, string value)
        {
            return true;
        }
    }
}
