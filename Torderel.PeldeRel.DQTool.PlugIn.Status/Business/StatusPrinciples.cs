/*
 * Turns status query hits into issue documents for the DQ tool. For each StatusQueryResult,
 * CreateDocumentResults builds a DQToolDocumentResult that carries the document's identifiers and
 * a manual validation item. That item holds the current state as incorrect data, along with an
 * issue key and error text for the given IssueType and the proposed-data delegate passed to the
 * constructor. Each result is stored in the document holder service under the plug-in id from
 * Resource. CreateFailureGroup then asks that holder to build issue groups for the same id; the
 * holder is resolved lazily from the WorkItem's services.
 */
using System;
using System.Collections.Generic;
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.Status.Data;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using Torderel.Framework.WorkItemModel;

namespace Torderel.PeldeRel.DQTool.PlugIn.Status.Business
{
    /// <summary>
    /// StatusPrinciples Class
    /// </summary>
    public class StatusPrinciples
    {
        /// <summary>
        /// Cache for the holder service; it is filled on the first DocumentHolder read and shared
        /// by both public methods.
        /// </summary>
        private IDQToolIssueDocumentHolderService _dQToolIssueDocumentHolderService;

        /// <summary>
        /// Gets or sets the Workitem
        /// </summary>
        private WorkItem WorkItem { get; set; }

        /// <summary>
        /// Gets the DQToolIssueDocumentHolderService
        /// </summary>
        private IDQToolIssueDocumentHolderService DocumentHolder
        {
            get
            {
                if (_dQToolIssueDocumentHolderService == null)
                {
                    _dQToolIssueDocumentHolderService = WorkItem.Services.Get<IDQToolIssueDocumentHolderService>();
                }

                return _dQToolIssueDocumentHolderService;
            }
        }

        /// <summary>
        /// Gets or sets the proposedData
        /// </summary>
        private Action<DQToolDocumentResult, IDictionary<string, string>> ProposedDataProvider { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workItem">workItem</param>
        /// <param name="proposedDataProvider">the proposeddataprovider</param>
        public StatusPrinciples(WorkItem workItem, Action<DQToolDocumentResult, IDictionary<string, string>> proposedDataProvider)
        {
            WorkItem = workItem;
            // The delegate is not called here; it is attached to every validation built later.
            // StatusProposedDataProvider.ProvideProposedData has the matching signature.
            ProposedDataProvider = proposedDataProvider;
        }

        /// <summary>
        /// CreateDocumentResults Method
        /// </summary>
        /// <param name="issueDocuments">the issuedocuments</param>
        /// <param name="type">the type</param>
        public void CreateDocumentResults(IList<StatusQueryResult> issueDocuments, IssueType type)
        {
            using (var recorder = DmsRecorder.RecordScope(
                    Reasons.Krypta,
                    OpCodes.StatusPrinciplesModule.CreateDocumentResults,
                    string.Empty,
                    "Torderel.PeldeRel.DQTool.PlugIn",
                    this))
            {
                foreach (var queryResult in issueDocuments)
                {
                    // Identity fields are copied one to one from the query row.
                    var result = new DQToolDocumentResult();
                    result.DocumentNumber = queryResult.DocumentNumber;
                    result.XXSysId = queryResult.XXSysId;
                    result.XHDoc = queryResult.XHDoc;
                    result.UniqueDocId = queryResult.UniqueDocId;
                    result.DDCName = queryResult.DDCName;
                    result.PlugInId = queryResult.PlugInId;

                    // Each document gets its own validation of type Manual. The incorrectData item
                    // below is used both as the IncorrectData entry and as the source of the error
                    // text's value.
                    var validation = DQToolValidationItem.CreateNewDQToolValidationItem(string.Empty, DQToolValidationType.Manual);
                    result.Validation = validation;
                    // The document's current state is recorded as the incorrect "Status" property;
                    // the remaining arguments are the same for every document.
                    var incorrectData = DQToolPropertyItem.CreatePropertyItem(
                    "Status",
                    queryResult.State,
                    true,
                    DQToolPreallocationMode.No,
                    true,
                    0,
                    true,
                    true,
                    false);

                    // The key decides which list ProvideDmsData fills the drop-down with. Only
                    // DDCName I_BELEG maps to BELEG_STATUS; every other name, null included, falls
                    // to DOKU_STATUS.
                    switch (queryResult.DDCName)
                    {
                        case "I_BELEG":
                            validation.IncorrectData.Add("BELEG_STATUS", incorrectData);
                            incorrectData.VisibleColumnsInManualCleansingDropDown.Add("BELEG_STATUS");
                            break;
                        default:
                            validation.IncorrectData.Add("DOKU_STATUS", incorrectData);
                            incorrectData.VisibleColumnsInManualCleansingDropDown.Add("DOKU_STATUS");
                            break;
                    }

                    // IssueType.None or any other value adds no issue key and leaves ErrorText as
                    // the validation was created. Example: state "X" with NotExistingState adds
                    // IssueKeyNotExistingState and formats StatusNotExistErrorText with "X".
                    switch (type)
                    {
                        case IssueType.NotExistingState:
                            result.IssueKeys.Add(Resource.IssueKeyNotExistingState);
                            result.Validation.ErrorText = string.Format(Resource.StatusNotExistErrorText, incorrectData.Value);
                            break;
                        case IssueType.InactiveState:
                            result.IssueKeys.Add(Resource.IssueKeyInactiveState);
                            result.Validation.ErrorText = string.Format(Resource.StatusInActiveErrorText, incorrectData.Value);
                            break;
                    }

                    validation.ProposedDataProvider = ProposedDataProvider;

                    // The holder key combines XXSysId and DDCName, so a document that is already
                    // present keeps its first result. If a document appears in both the
                    // NotExistingState and InactiveState lists, only the earlier call adds it.
                    // int.Parse throws a FormatException if Resource.PlugInId is not an integer.
                    if (!DocumentHolder.ExistsDocument(int.Parse(Resource.PlugInId), DocumentHolder.CreateDocumentKey(result.XXSysId.ToString(), result.DDCName)))
                    {
                        DocumentHolder.AddIssueDocument(int.Parse(Resource.PlugInId), result);
                    }
                }
            }
        }

        /// <summary>
        /// CreateFailureGroup Method
        /// </summary>
        public void CreateFailureGroup()
        {
            using (var recorder = DmsRecorder.RecordScope(
                   Reasons.Krypta,
                   OpCodes.StatusPrinciplesModule.CreateFailureGroup,
                   string.Empty,
                   "Torderel.PeldeRel.DQTool.PlugIn",
                   this))
            {
                // Grouping uses the same parsed plug-in id under which CreateDocumentResults
                // stores its results.
                DocumentHolder.CreateIssueGroups(int.Parse(Resource.PlugInId));
            }
        }
    }
}
