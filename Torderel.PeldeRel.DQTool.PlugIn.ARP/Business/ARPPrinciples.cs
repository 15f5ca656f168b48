/*
 * Checks each row of the query result for a broken filing location and records every finding
 * against its document. Each Find method filters QueryResult through lookups on
 * ARPSharedLayerAccess, then passes each flagged row through CreateIncorrectData, which builds the
 * same six property items for area, folder and register, and on to HandleIssueDocument.
 * HandleIssueDocument keeps one result per document key in the holder service, so a document
 * flagged by several checks collects their issue keys and the highest validation type.
 * CreateIssueGroups only hands the plug-in id to the holder service, so any grouping can only
 * cover findings the Find methods have already added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torderel.Framework.WorkItemModel;
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.Data;


namespace Torderel.PeldeRel.DQTool.PlugIn.ARP.Business
{
    /// <summary>
    /// One instance is tied to a single query result list, shared lookup object and proposed data
    /// provider; every finding it records carries the plug-in id parsed from Resources.PlugInId.
    /// </summary>
    public class ARPPrinciples
    {
        /// <summary>
        /// Stays null until the DQToolIssueDocumentHolderService property is first read.
        /// </summary>
        IDQToolIssueDocumentHolderService _dqToolIssueDocumentHolderService;

        #region #-PROPERTIES---------------------------
        /// <summary>
        /// WorkItem of the PlugIn
        /// </summary>
        WorkItem WorkItem { get; set; }

        /// <summary>
        /// This property holds the query result from the ARP query 
        /// </summary>
        IList<ARPQueryResult> QueryResult { get; set; }

        /// <summary>
        /// Property holds the Torderel.PeldeRel.DQTool.PlugIn shared layer access item
        /// </summary>
        ARPSharedLayerAccess SharedLayerAccess { get; set; }

        /// <summary>
        /// Property holds the ARP proposed data provider
        /// </summary>
        ARPProposedDataProvider ProposedDataProvider { get; set; }

        #endregion

        #region #-SERVICES-----------------------------
        /// <summary>
        /// This service is responsibel for save findings to the discovery db
        /// </summary>
        IDQToolIssueDocumentHolderService DQToolIssueDocumentHolderService
        {
            get
            {
                // The service is resolved from WorkItem.Services on first use and then reused, so
                // WorkItem must be set before any finding is recorded.
                if (_dqToolIssueDocumentHolderService == null)
                {
                    _dqToolIssueDocumentHolderService = WorkItem.Services.Get<IDQToolIssueDocumentHolderService>();
                }
                return _dqToolIssueDocumentHolderService;
            }
        }
        #endregion

        #region #-CTORS--------------------------------
        /// <summary>
        /// Initializes a new instance of the Torderel.PeldeRel.DQTool.PlugIn.ARP.Business.ARPPrinciples
        /// </summary>
        public ARPPrinciples(ARPSharedLayerAccess sharedLayerAccessItem, IList<ARPQueryResult> queryResult, ARPProposedDataProvider proposedDataProvider, WorkItem workItem)
        {
            // The arguments are stored as given, with no null checks; a null query result fails
            // only when a Find method first runs its LINQ query.
            this.SharedLayerAccess = sharedLayerAccessItem;
            this.QueryResult = queryResult;
            this.WorkItem = workItem;
            this.ProposedDataProvider = proposedDataProvider;
        }
        #endregion



        /// <summary>
        /// This ARP Discovery search for incorrect Description of the 'BereichId'.
        /// </summary>
        public void FindIncorrectAreaIdDescriptionConnection()
        {
            // Each check runs inside a recorder scope that is closed when the using block ends,
            // even if a lookup throws.
            using (var recorderScope = PeldeRel.Shared.Interfaces.Recorder.Implementation.DmsRecorder.RecordScope(PeldeRel.Shared.Interfaces.Recorder.Implementation.Reasons.Clear,
              OpCodes.ARPPrinciplesModule.FindIncorrectAreaIdDescriptionConnection, string.Empty, "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                // A row is flagged if its BereichId is unknown or if its stored BereichBez differs
                // from the description looked up for that id. The comparison is an ordinal string
                // comparison, so a stored "a" against a looked-up "A" is reported. ToList runs the
                // whole filter before the first finding is recorded.
                foreach (ARPQueryResult doc in (from doc in QueryResult where !(SharedLayerAccess.ExistBereichId(doc.BereichId)) || (doc.BereichBez != SharedLayerAccess.GetBereichBezById(doc.BereichId.ToString())) select doc).ToList())
                {
                    // Nothing is passed so that no item is preallocated.
                    IDictionary<string, DQToolPropertyItem> incorrectData = CreateIncorrectData(doc, DQToolPreallocationMode.Nothing);
                    HandleIssueDocument(doc, incorrectData, Resources.IssueKeyFindIncorrectAreaIdDescriptionConnection, DQToolValidationType.Error);
                }
            }
        }

        /// <summary>
        /// This ARP Discovery search for incorrect Description of the 'FolderId'.
        /// </summary>
        public void FindIncorrectFolderIdDescriptionConnection()
        {
            using (var recorderScope = PeldeRel.Shared.Interfaces.Recorder.Implementation.DmsRecorder.RecordScope(PeldeRel.Shared.Interfaces.Recorder.Implementation.Reasons.Clear,
              OpCodes.ARPPrinciplesModule.FindIncorrectFolderIdDescriptionConnection, string.Empty, "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                // Same test as the area check, applied to OrdnerId and OrdnerBez.
                foreach (ARPQueryResult doc in (from doc in QueryResult where !(SharedLayerAccess.ExistOrdnerId(doc.OrdnerId)) || (doc.OrdnerBez != SharedLayerAccess.GetOrdnerBezById(doc.OrdnerId.ToString())) select doc).ToList())
                {
                    IDictionary<string, DQToolPropertyItem> incorrectData = CreateIncorrectData(doc, DQToolPreallocationMode.Nothing);
                    HandleIssueDocument(doc, incorrectData, Resources.IssueKeyFindIncorrectFolderIdDescriptionConnection, DQToolValidationType.Error);
                }
            }
        }

        /// <summary>
        /// This ARP Discovery search for incorrect Description of the 'RegisterId'.
        /// </summary>
        public void FindIncorrectRegisterIdDescriptionConnection()
        {
            using (var recorderScope = PeldeRel.Shared.Interfaces.Recorder.Implementation.DmsRecorder.RecordScope(PeldeRel.Shared.Interfaces.Recorder.Implementation.Reasons.Clear,
              OpCodes.ARPPrinciplesModule.FindIncorrectRegisterIdDescriptionConnection, string.Empty, "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                // Same test as the area check, applied to RegisterId and RegisterBez.
                foreach (ARPQueryResult doc in (from doc in QueryResult where !(SharedLayerAccess.ExistRegisterId(doc.RegisterId)) || (doc.RegisterBez != SharedLayerAccess.GetRegisterBezById(doc.RegisterId.ToString())) select doc).ToList())
                {
                    // A row with RegisterId 0 and a blank RegisterBez counts as having no register
                    // and is not reported. A row with id 0 but a description, or with an unknown
                    // non-zero id, is still reported.
                    if (!(String.IsNullOrWhiteSpace(doc.RegisterBez) && (doc.RegisterId == 0)))
                    {
                        var incorrectData = CreateIncorrectData(doc, DQToolPreallocationMode.Nothing);
                        HandleIssueDocument(doc, incorrectData, Resources.IssueKeyFindIncorrectRegisterIdDescriptionConnection, DQToolValidationType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Flags rows whose RegisterId leads to no folder, as answered by ExistsOrdnerByRegisterId.
        /// </summary>
        public void FindDeadRegister()
        {
            using (var recorderScope = PeldeRel.Shared.Interfaces.Recorder.Implementation.DmsRecorder.RecordScope(PeldeRel.Shared.Interfaces.Recorder.Implementation.Reasons.Clear,
              OpCodes.ARPPrinciplesModule.FindDeadRegister, String.Empty, "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                foreach (ARPQueryResult doc in (from doc in QueryResult where !(SharedLayerAccess.ExistsOrdnerByRegisterId(doc.RegisterId)) select doc).ToList())
                {
                    // The same exemption as in the register description check: id 0 with a blank
                    // description means no register.
                    if (!((doc.RegisterId == 0) && (String.IsNullOrWhiteSpace(doc.RegisterBez))))
                    {
                        // Ordner preallocation reaches only the area description item;
                        // CreateIncorrectData gives the other five items Nothing.
                        var incorrectData = CreateIncorrectData(doc, DQToolPreallocationMode.Ordner);
                        HandleIssueDocument(doc, incorrectData, Resources.IssueKeyFindDeadRegister, DQToolValidationType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// This ARP Discovery search for folders whose 'FolderId' belongs to no area.
        /// </summary>
        public void FindDeadOrdner()
        {
            using (var recorderScope = PeldeRel.Shared.Interfaces.Recorder.Implementation.DmsRecorder.RecordScope(PeldeRel.Shared.Interfaces.Recorder.Implementation.Reasons.Clear,
              OpCodes.ARPPrinciplesModule.FindDeadFolder, String.Empty, "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                // Unlike the register checks, nothing is exempted here, so an OrdnerId of 0 is
                // tested like any other id.
                foreach (ARPQueryResult doc in (from doc in QueryResult where !(SharedLayerAccess.ExistsBereichByOrdnerId(doc.OrdnerId)) select doc).ToList())
                {
                    var incorrectData = CreateIncorrectData(doc, DQToolPreallocationMode.Ordner);
                    // Ordner preallocation is passed here as well, the same as in the dead
                    // register check.
                    HandleIssueDocument(doc, incorrectData, Resources.IssueKeyFindDeadFolder, DQToolValidationType.Error);
                }
            }
        }

        /// <summary>
        /// This ARP Discovery creates the IssueGroups for the DQToolIssueDocumentHolderService which holds the discovery results in the discovery db.
        /// </summary>
        public void CreateIssueGroups()
        {
            using (var recorderScope = PeldeRel.Shared.Interfaces.Recorder.Implementation.DmsRecorder.RecordScope(PeldeRel.Shared.Interfaces.Recorder.Implementation.Reasons.Clear,
              OpCodes.ARPPrinciplesModule.CreateIssueGroups, string.Empty, "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                // int.Parse throws FormatException if Resources.PlugInId is not an integer; the
                // same parsed id keys every call to the holder service in this class.
                DQToolIssueDocumentHolderService.CreateIssueGroups(int.Parse(Resources.PlugInId));  
            }
        }

        /// <summary>
        /// This ARP Discovery exists an document result by a given issueDocument
        /// </summary>
        private bool ExistsDocumentResult(ARPQueryResult issueDocument)
        {
            using (var recorderScope = PeldeRel.Shared.Interfaces.Recorder.Implementation.DmsRecorder.RecordScope(PeldeRel.Shared.Interfaces.Recorder.Implementation.Reasons.Clear,
              OpCodes.ARPPrinciplesModule.ExistsDocumentResult, string.Empty, "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                // The document key is built from XXSysId and DdcName, so rows sharing both values
                // map to one document result.
                bool exists = DQToolIssueDocumentHolderService.ExistsDocument(int.Parse(Resources.PlugInId), DQToolIssueDocumentHolderService.CreateDocumentKey(issueDocument.XXSysId.ToString(), issueDocument.DdcName));
                recorderScope.SetScopeReturnValue(exists);
                return exists;
            }
        }

        /// <summary>
        /// This ARP Discovery get the DQToolDocumentResult by a given ARPQueryResult
        /// </summary>
        private DQToolDocumentResult GetDocumentResult(ARPQueryResult issueDocument)
        {
            using (var recorderScope = PeldeRel.Shared.Interfaces.Recorder.Implementation.DmsRecorder.RecordScope(PeldeRel.Shared.Interfaces.Recorder.Implementation.Reasons.Clear,
              OpCodes.ARPPrinciplesModule.GetDocumentResult, string.Empty, "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                // Called only after ExistsDocumentResult has returned true for the same row, so a
                // result is expected to exist for this key.
                DQToolDocumentResult documentResult = DQToolIssueDocumentHolderService.GetDocumentResult(int.Parse(Resources.PlugInId), DQToolIssueDocumentHolderService.CreateDocumentKey(issueDocument.XXSysId.ToString(), issueDocument.DdcName));
                recorderScope.SetScopeReturnValue(documentResult);
                return documentResult;
            }
        }

        /// <summary>
        /// This ARP Discovery creates the 'DocumentResult' with all 'IncorrectData' and sends it to the DQToolIssueDocumentHolderService.
        /// </summary>
        private void HandleIssueDocument(ARPQueryResult issueDocument, IDictionary<string, DQToolPropertyItem> incorrectData, string issueKey, DQToolValidationType type)
        {
            // The recorder input is built by String.Format, so it holds each argument's ToString
            // output rather than the dictionary contents.
            using (var recorderScope = PeldeRel.Shared.Interfaces.Recorder.Implementation.DmsRecorder.RecordScope(PeldeRel.Shared.Interfaces.Recorder.Implementation.Reasons.Clear,
              OpCodes.ARPPrinciplesModule.HandleIssueDocument, String.Format("{0}-{1}-{2}", issueDocument, incorrectData, issueKey), "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                // Both branches assign this variable. After either branch, its
                // ProposedDataProvider delegate is set to this instance's
                // ProposedDataProvider.ProvideProposedData, which replaces any delegate a merged
                // result held before.
                DQToolDocumentResult documentResult;

                #region #-DOCUMENT RESULT EXISTS----------------------
                // Merge branch. Every check produces the same six keys, so on a second finding no
                // items are added, and the first finding's values and preallocation mode stay.
                // Example: after the area check, a later dead register finding keeps the area
                // item's Nothing mode. Only the issue key list and the validation type change.
                if (ExistsDocumentResult(issueDocument))
                {
                    // get the document result
                    documentResult = GetDocumentResult(issueDocument);

                    // add new incorrect data to the document result
                    foreach (KeyValuePair<string, DQToolPropertyItem> data in incorrectData)
                    {
                        // add to incorrect data if not alreay existing
                        if (!documentResult.Validation.IncorrectData.ContainsKey(data.Key))
                        {
                            // adds the incorrect data to the document result
                            documentResult.Validation.IncorrectData.Add(data.Key, data.Value);
                        }
                    }

                    // add the issue key
                    documentResult.IssueKeys.Add(issueKey);

                    // alter the validation type
                    if (documentResult.Validation.ValidationType < type)
                    {
                        // The type is only ever raised, never lowered, using the enum's numeric
                        // order.
                        documentResult.Validation.ValidationType = type;
                    }

                }
                #endregion
                #region #-NEW DOCUMENT RESULT------------------------
                else
                {
                    // creates the Validation object for the document result
                    DQToolValidationItem validation = DQToolValidationItem.CreateNewDQToolValidationItem(String.Empty, type);

                    // add new incorrect data to the document result
                    foreach (KeyValuePair<string, DQToolPropertyItem> data in incorrectData)
                    {
                        // adds the incorrect data to the document result
                        validation.IncorrectData.Add(data.Key, data.Value);
                    }

                    // create the validation object
                    documentResult = DQToolDocumentResult.CreateNewDocumentResult(
                        issueDocument.XXSysId,
                        issueDocument.XHDoc,
                        issueDocument.DdcName,
                        issueDocument.UniqueDocId,
                        false,
                        validation,
                        int.Parse(Resources.PlugInId),
                        issueKey
                        );

                    // set document number
                    documentResult.DocumentNumber = issueDocument.DokuNr;

                    // add the document result to the holder service
                    DQToolIssueDocumentHolderService.AddIssueDocument(int.Parse(Resources.PlugInId), documentResult);
                }
                #endregion

                // creates the delegate
                documentResult.Validation.ProposedDataProvider = ProposedDataProvider.ProvideProposedData;
            }
        }
        /// <summary>
        /// This ARP Discovery create the incorrect data with the preallocate bereich mode to 'Folder'.
        /// </summary>
        private IDictionary<string, DQToolPropertyItem> CreateIncorrectData(ARPQueryResult issueDocument, DQToolPreallocationMode bereichPreallocationMode)
        {
            // The new branch of HandleIssueDocument copies these items into a fresh validation
            // item and creates the result with the document ids, DokuNr and the first issue key,
            // then registers it with the holder service.
            using (var recorderScope = PeldeRel.Shared.Interfaces.Recorder.Implementation.DmsRecorder.RecordScope(PeldeRel.Shared.Interfaces.Recorder.Implementation.Reasons.Clear,
              OpCodes.ARPPrinciplesModule.CreateIncorrectData, string.Empty, "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                // A new dictionary on every call, so findings never share item instances.
                IDictionary<string, DQToolPropertyItem> incorrectData = new Dictionary<string, DQToolPropertyItem>();

                // The three id items all use sequence 0 and Nothing preallocation and hold the raw
                // ids as strings, so an id of 0 is stored as "0".
                DQToolPropertyItem bereichIdPropertyItem = DQToolPropertyItem.CreatePropertyItem("ARP_BEREICH_ID", issueDocument.BereichId.ToString(), false, DQToolPreallocationMode.Nothing, false, 0, false, true, false);
                // Only this item takes the caller's mode; its sequence number 1 is followed by 2
                // for the folder and 3 for the register.
                DQToolPropertyItem bereichBezPropertyItem = DQToolPropertyItem.CreatePropertyItem("Bereich:", issueDocument.BereichBez, true, bereichPreallocationMode, true, 1, true, true, false);
                
                DQToolPropertyItem ordnerIdPropertyItem = DQToolPropertyItem.CreatePropertyItem("ARP_ORDNER_ID", issueDocument.OrdnerId.ToString(), false, DQToolPreallocationMode.Nothing, false, 0, false, true, false);
                // Same argument pattern as the area description item, except that preallocation is
                // fixed to Nothing.
                DQToolPropertyItem ordnerBezPropertyItem = DQToolPropertyItem.CreatePropertyItem("Ordner:", issueDocument.OrdnerBez, true, DQToolPreallocationMode.Nothing, true, 2, true, true, false);

                DQToolPropertyItem registerIdPropertyItem = DQToolPropertyItem.CreatePropertyItem("ARP_REGISTER_ID", issueDocument.RegisterId.ToString(), false, DQToolPreallocationMode.Nothing, false, 0, false, true, false);
                // Besides the sequence number, this differs from the area and folder description
                // items only in passing false as its fifth argument.
                DQToolPropertyItem registerBezPropertyItem = DQToolPropertyItem.CreatePropertyItem("Register:", issueDocument.RegisterBez, true, DQToolPreallocationMode.Nothing, false, 3, true, true, false);

                // The id items are marked as not used for the group key; the description items
                // keep whatever CreatePropertyItem set.
                bereichIdPropertyItem.IsUsedForGroupKey = false;

                // The manual cleansing drop-down shows the description column, while ValueColumn
                // makes the chosen entry supply its id. ProvideProposedData later reads that id
                // from filledControls under the same key.
                bereichBezPropertyItem.VisibleColumnsInManualCleansingDropDown.Add("ARP_BEREICH_BEZ");
                bereichBezPropertyItem.ValueColumn = "ARP_BEREICH_ID";

                ordnerIdPropertyItem.IsUsedForGroupKey = false;

                // Same pairing for the folder: the description is shown and the id is taken as the
                // value.
                ordnerBezPropertyItem.VisibleColumnsInManualCleansingDropDown.Add("ARP_ORDNER_BEZ");
                ordnerBezPropertyItem.ValueColumn = "ARP_ORDNER_ID";

                registerIdPropertyItem.IsUsedForGroupKey = false;

                // Same pairing for the register. This key may be missing from filledControls,
                // which ProvideProposedData handles.
                registerBezPropertyItem.VisibleColumnsInManualCleansingDropDown.Add("ARP_REGISTER_BEZ");
                registerBezPropertyItem.ValueColumn = "ARP_REGISTER_ID";


                // These keys match the names ProvideProposedData writes into ProposedData.
                // Dictionary.Add throws on a duplicate key, so each key appears exactly once.
                incorrectData.Add("ARP_BEREICH_ID", bereichIdPropertyItem);
                incorrectData.Add("ARP_BEREICH_BEZ", bereichBezPropertyItem);

                incorrectData.Add("ARP_ORDNER_ID", ordnerIdPropertyItem);
                incorrectData.Add("ARP_ORDNER_BEZ", ordnerBezPropertyItem);

                incorrectData.Add("ARP_REGISTER_ID", registerIdPropertyItem);
                incorrectData.Add("ARP_REGISTER_BEZ", registerBezPropertyItem);

                // The dictionary is recorded as the scope's return value before it is handed back.
                recorderScope.SetScopeReturnValue(incorrectData);
                return incorrectData;
            }
        }
    }
}
