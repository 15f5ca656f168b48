/*
 * Proposes corrections for documents whose area, folder and register entries (BEREICH, ORDNER and
 * REGISTER ids and descriptions) disagree with the structure tables. It runs one pass per issue
 * key over the failure groups that the issue document holder service returns. Each pass takes the
 * group's first document and tests its values through ARPSharedLayerAccess. It then either writes
 * ProposedData with ValidationType AutomaticCorrection or sets UserInteraction with an ErrorText,
 * and copies the outcome to the rest of the group. Proposal setters never overwrite existing keys,
 * and GetTemporryField prefers proposals, so earlier passes feed later ones, above all
 * FindLastIncorrectEntry.
 */
using Torderel.Framework.WorkItemModel;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.Data;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.OpCodes;
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torderel.PeldeRel.DQTool.PlugIn.ARP.Business
{
    /// <summary>
    /// Provides the logic to resolve false ARP entries in the index system.
    /// </summary>
    public class ARPAutomaticCleanUp
    {
        #region Fields

        /// <summary>
        /// Cached service reference. It stays null until the DQToolIssueDocumentHolderService
        /// property first resolves it from the WorkItem, and it is never reset afterwards.
        /// </summary>
        private IDQToolIssueDocumentHolderService _dQToolIssueDocumentHolderService;

        #endregion

        #region Properties

        /// <summary>
        /// The WorkItem of the current session.
        /// </summary>
        private WorkItem WorkItem { get; set; }

        /// <summary>
        /// List of groups by issues keys.
        /// </summary>
        private IList<DQToolFailureGroup> Groups
        {
            // Not cached: every read asks the holder service again, using the plug-in id parsed
            // from Resources. Each call to GetGroupsByIssueKey or GetGroupsByUserInteraction
            // therefore sees the current groups, with the validation state that earlier passes
            // have already written. int.Parse throws if the resource text is not an integer.
            get
            {
                // Get the groups from the DQToolIssueDocumentHolderService,
                // grouped by the current PlugIn-Id.
                return DQToolIssueDocumentHolderService.GetIssueGroups(int.Parse(Resources.PlugInId));
            }
        }

        /// <summary>
        /// Holds the issue documents of the DQ tool.
        /// </summary>
        private IDQToolIssueDocumentHolderService DQToolIssueDocumentHolderService
        {
            // Resolved lazily on first use, so WorkItem must already be set. The constructor
            // assigns it, so every public pass can reach the service.
            get
            {
                // Only a read that finds the field still null goes to WorkItem.Services. Once a
                // value is stored, later reads return that same instance without another lookup.
                if (_dQToolIssueDocumentHolderService == null)
                {
                    // Get the IDQToolIssueDocumentHolderService.
                    _dQToolIssueDocumentHolderService = WorkItem.Services.Get<IDQToolIssueDocumentHolderService>();
                }

                return _dQToolIssueDocumentHolderService;
            }
        }

        /// <summary>
        /// Provides service methods for table accesses.
        /// </summary>
        private ARPSharedLayerAccess SharedLayerAccess { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initalizes a new instance of <see cref="ARPAutomaticCleanUp"/>.
        /// </summary>
        /// <param name="sharedLayerAccess">Provides access to <see cref="ARPSharedLayerAccess"/>.</param>
        /// <param name="workItem">The WorkItem.</param>
        public ARPAutomaticCleanUp(ARPSharedLayerAccess sharedLayerAccess, WorkItem workItem)
        {
            // Both dependencies are stored as given, without null checks. A null sharedLayerAccess
            // surfaces only when a pass first queries the tables. A null workItem surfaces only
            // when the holder service is first needed, through Groups.
            SharedLayerAccess = sharedLayerAccess;
            WorkItem = workItem;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Find correct register-id/name-combinations for IncorrectRegisterIdDescriptionConnection issues.
        /// </summary>
        public void FindValuesForIncorrectRegisterIdDescriptionConnection()
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.FindValuesForIncorrectRegisterIdDescriptionConnection))
            {
                // Foreach failure group with issue type IncorrectRegisterIdDescriptionConnection.
                foreach (DQToolFailureGroup group in GetGroupsByIssueKey(Resources.IssueKeyFindIncorrectRegisterIdDescriptionConnection))
                {
                    // There is always only one document in the group.
                    DQToolDocumentResult document = group.Documents[0];

                    // Check if the corrupt ARP_REGISTER_ID exists in the table ARP_REGISTER.
                    bool existsRegisterId = SharedLayerAccess.ExistsOrdnerByRegisterId(Int32.Parse(document.Validation.IncorrectData["ARP_REGISTER_ID"].Value));

                    // Check if the corrupt ARP_REGISTER_BEZ exists in the table ARP_REGISTER.
                    bool existsRegisterDesc = SharedLayerAccess.ExistsOrdnerByRegisterBez(document.Validation.IncorrectData["ARP_REGISTER_BEZ"].Value);

                    // Check if the ARP_REGISTER_ID and ARP_REGISTER_BEZ is correct, related to the related ARP_ORDNER_ID and ARP_ORDNER_BEZ.
                    bool isFolderRegisterDataRelated = SharedLayerAccess.IsOrdnerRegisterValid(Int32.Parse(document.Validation.IncorrectData["ARP_ORDNER_ID"].Value),
                                                                                               document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value,
                                                                                               Int32.Parse(document.Validation.IncorrectData["ARP_REGISTER_ID"].Value),
                                                                                               document.Validation.IncorrectData["ARP_REGISTER_BEZ"].Value);

                    // If the corrupt register name exists, and the connection is realted, then try to
                    // find the proposed ARP_REGISTER_ID/ARP_ORDNER_BEZ combination by description.
                    if (existsRegisterDesc && isFolderRegisterDataRelated)
                    {
                        // The description branch is tested before the id branch, so when both the
                        // register description and the register id exist, the proposal comes from
                        // the description. Both branches also need isFolderRegisterDataRelated.
                        // Example: description found and relation valid, so the register id is
                        // derived from that description within the folder link and the description
                        // is kept. The Int32.Parse calls above throw on a blank or non-numeric id
                        // before any branch is reached.
                        SetRegisterProposedDataByFolderDescription(document);
                    }
                    // If the corrupt register id exists, and the connection is realted, then try to
                    // find the proposed ARP_REGISTER_BEZ/ARP_ORDNER_ID combination by id.
                    else if (existsRegisterId && isFolderRegisterDataRelated)
                    {
                        // Reached only when the register description is unknown but the id exists
                        // and the relation holds. The incorrect id is kept, and the description
                        // stored for that id is proposed.
                        SetRegisterProposedDataByFolderId(document);
                    }
                    // Set the error text, if there is no valid combination.
                    else
                    {
                        // Neither value is usable, or the folder relation fails, so the document
                        // is left for manual handling. Existing proposals are not touched. The
                        // synchronization below then copies only the type and error text to the
                        // other group documents, leaving their proposals as they were.
                        document.Validation.ValidationType = DQToolValidationType.UserInteraction;
                        // The template receives the register description first and the folder
                        // description second. Both come from IncorrectData, not from proposals.
                        document.Validation.ErrorText = string.Format(Resources.DocumentErrorTextRegister, document.Validation.IncorrectData["ARP_REGISTER_BEZ"].Value, document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value);
                    }

                    // Apply the validation-result to the other documents of the group.
                    SynchronizeGroupDocuments(document, group);
                }
            }
        }

        /// <summary>
        /// Find correct ordner-link/name-combinations for IncorrectOrdnerIdDescriptionConnection issues.
        /// </summary>
        public void FindValuesForIncorrectOrdnerIdDescriptionConnection()
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.FindValuesForIncorrectOrdnerIdDescriptionConnection))
            {
                // Foreach failure group with issue type IncorrectFolderIdDescriptionConnection.
                foreach (DQToolFailureGroup group in GetGroupsByIssueKey(Resources.IssueKeyFindIncorrectFolderIdDescriptionConnection))
                {
                    // There is always only one document in the group.
                    DQToolDocumentResult document = group.Documents[0];

                    // Check if the corrupt ARP_ORDNER_ID exists in the table ARP_ORDNER.
                    bool existsFolderId = SharedLayerAccess.ExistsBereichByOrdnerId(Int32.Parse(document.Validation.IncorrectData["ARP_ORDNER_ID"].Value));

                    // Check if the corrupt ARP_ORDNER_BEZ exists in the table ARP_ORDNER.
                    bool existsFolderDesc = SharedLayerAccess.ExistsBereichByOrdnerBez(document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value);

                    // Check if the ARP_ORDNER_ID and ARP_ORDNER_BEZ is correct, related to the related ARP_BEREICH_ID and ARP_BEREICH_BEZ.
                    bool isAreaFolderDataRelated = SharedLayerAccess.IsBereichOrdnerValid(Int32.Parse(document.Validation.IncorrectData["ARP_BEREICH_ID"].Value),
                                                                                          document.Validation.IncorrectData["ARP_BEREICH_BEZ"].Value,
                                                                                          Int32.Parse(document.Validation.IncorrectData["ARP_ORDNER_ID"].Value),
                                                                                          document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value);

                    // The area and register descriptions come only from IncorrectData. They are
                    // used solely by the third fallback branch below, which runs without the
                    // area/folder relation check.
                    string tmpAreaDesc = document.Validation.IncorrectData["ARP_BEREICH_BEZ"].Value;
                    string tmpRegisterDesc = document.Validation.IncorrectData["ARP_REGISTER_BEZ"].Value;

                    // If the corrupt folder-name exists, and the connection is realted, then try to
                    // find the proposed ARP_ORDNER_ID/ARP_BEREICH_BEZ combination by description.
                    if (existsFolderDesc && isAreaFolderDataRelated)
                    {
                        // As in the register pass, the description branch wins over the id branch
                        // when both the folder id and description exist. Both branches require the
                        // area/folder relation to hold.
                        SetFolderProposedDataByAreaDescription(document);
                    }
                    // If the corrupt folder-link exists, and the connection is realted, then try to
                    // find the proposed ARP_ORDNER_BEZ/ARP_BEREICH_ID combination by id.
                    else if (existsFolderId && isAreaFolderDataRelated)
                    {
                        // Keeps the incorrect folder id and proposes the description stored for
                        // that id in the folder table.
                        SetFolderProposedDataByAreaId(document);
                    }
                    // If there a folder, which is related to area and register name, then try to
                    // find the proposed ARP_ORDNER_BEZ/ARP_BEREICH_BEZ/ARP_BEREICH_ID combination by description.
                    else if (SharedLayerAccess.GetRegisterDescriptionsRelatedByBereich(tmpAreaDesc).Contains(tmpRegisterDesc))
                    {
                        // Third fallback, independent of isAreaFolderDataRelated. If the register
                        // description appears among the register descriptions related to the area
                        // description, the folder holding that area/register pair is looked up.
                        // Example: area 'A' relates to registers {'R1','R2'} and the document
                        // carries 'R2', so the folder id for ('A','R2') is fetched.
                        int folderId = SharedLayerAccess.GetOrdnerIdByBereichBezAndRegisterBez(tmpAreaDesc, tmpRegisterDesc);

                        // A returned 0 is skipped. This pass then writes no proposal and changes
                        // neither ValidationType nor ErrorText before the group is synchronized.
                        if (folderId != 0)
                        {
                            SetFolderProposedDataByAreaDescriptionAndRegisterDescription(document, folderId);
                        }
                    }
                    // Set the error text, if there is no valid combination.
                    else
                    {
                        // Reached only when all three branches fail, including when the register
                        // description is not related to the area. The error text is built from the
                        // folder, area and register descriptions, in that order.
                        document.Validation.ValidationType = DQToolValidationType.UserInteraction;
                        document.Validation.ErrorText = string.Format(Resources.DocumentErrorTextOrdner, document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value, document.Validation.IncorrectData["ARP_BEREICH_BEZ"].Value, document.Validation.IncorrectData["ARP_REGISTER_BEZ"].Value);
                    }

                    // Apply the validation-result to the other documents of the group.
                    SynchronizeGroupDocuments(document, group);
                }
            }
        }

        /// <summary>
        /// Find correct area-id/name-combinations for IncorrectBereichIdDescriptionConnection issues.
        /// </summary>
        public void FindValuesForIncorrectBereichIdDescriptionConnection()
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.FindValuesForIncorrectBereichIdDescriptionConnection))
            {
                // Foreach failure group with issue type IncorrectAreaIdDescriptionConnection.
                foreach (DQToolFailureGroup group in GetGroupsByIssueKey(Resources.IssueKeyFindIncorrectAreaIdDescriptionConnection))
                {
                    // There is always only one document in the group.
                    DQToolDocumentResult document = group.Documents[0];

                    // Check if the corrupt ARP_BEREICH_ID exists in the table ARP_BEREICH.
                    bool existsBereichId = SharedLayerAccess.ExistBereichId(Int32.Parse(document.Validation.IncorrectData["ARP_BEREICH_ID"].Value));

                    // Check if the corrupt ARP_BEREICH_BEZ exists in the table ARP_BEREICH.
                    bool existsBereichBez = SharedLayerAccess.ExistsBereichBez(document.Validation.IncorrectData["ARP_BEREICH_BEZ"].Value);

                    // The folder and register descriptions come from IncorrectData and serve only
                    // the third fallback, which searches for an area holding both.
                    string tmpFolderDesc = document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value;
                    string tmpRegisterDesc = document.Validation.IncorrectData["ARP_REGISTER_BEZ"].Value;

                    // If the corrupt area-name exists, then try to find the proposed ARP_BEREICH_BEZ/ARP_BEREICH_BEZ by description.
                    if (existsBereichBez)
                    {
                        // Unlike the register and folder passes, no relation check guards these
                        // branches. An existing area description alone is enough, and it is
                        // preferred over an existing area id.
                        SetAreaProposedDataByAreaDescription(document);
                    }
                    // If the corrupt area-id exists, then try to find the proposed ARP_BEREICH_BEZ/ARP_BEREICH_ID by id.
                    else if (existsBereichId)
                    {
                        // The area description is unknown but the id exists. The id is kept, and
                        // the description stored for it is proposed.
                        SetAreaProposedDataByAreaId(document);
                    }
                    // If there a folder, which is related to folder and register name, then
                    // try to find the proposed ARP_BEREICH_CEZ/ARP_BEREICH_ID combination by description.
                    else if (SharedLayerAccess.ExistBereichByOrdnerBezAndRegisterBez(tmpFolderDesc, tmpRegisterDesc))
                    {
                        // This branch sets the correction type itself, because
                        // SetAreaProposedDataByFolderDescriptionAndRegisterDescription writes only
                        // the proposal keys and leaves ValidationType alone.
                        document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;
                        // Looks up the area that holds the given folder and register descriptions.
                        // A result of 0 is treated as no match by the check below: no proposal is
                        // written, and the document is left to the user as when nothing matched.
                        int areaId = SharedLayerAccess.GetBereichIdByOrdnerBezAndRegisterBez(tmpFolderDesc, tmpRegisterDesc);
                        if (areaId != 0)
                        {
                            SetAreaProposedDataByFolderDescriptionAndRegisterDescription(document, areaId);
                        }
                        else
                        {
                            document.Validation.ValidationType = DQToolValidationType.UserInteraction;
                            document.Validation.ErrorText = string.Format(Resources.DocumentErrorTextBereich, document.Validation.IncorrectData["ARP_BEREICH_BEZ"].Value);
                        }
                    }
                    // Set the error text, if there is no valid combination.
                    else
                    {
                        // Nothing matched, so only the incorrect area description is placed into
                        // the error template.
                        document.Validation.ValidationType = DQToolValidationType.UserInteraction;
                        document.Validation.ErrorText = string.Format(Resources.DocumentErrorTextBereich, document.Validation.IncorrectData["ARP_BEREICH_BEZ"].Value);
                    }

                    // Apply the validation-result to the other documents of the group.
                    SynchronizeGroupDocuments(document, group);
                }
            }
        }

        /// <summary>
        /// Find correct register-link for DeadRegister issues.
        /// </summary>
        public void FindValuesForDeadRegister()
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.FindValuesForDeadRegister))
            {
                // Foreach failure group with issue type DeadRegister.
                foreach (DQToolFailureGroup group in GetGroupsByIssueKey(Resources.IssueKeyFindDeadRegister))
                {
                    // There is always only one document in the group.
                    DQToolDocumentResult document = group.Documents[0];

                    // This pass reads its ids through GetTemporryField, so an id already proposed
                    // by an earlier pass is checked instead of the incorrect one. Int32.Parse
                    // throws on a blank or non-numeric value.
                    int folderId = Int32.Parse(GetTemporryField("ARP_ORDNER_ID", document));
                    int registerId = Int32.Parse(GetTemporryField("ARP_REGISTER_ID", document));

                    // If one of the corrupt links is not a reference, then report gap/delete register/files as suggestion.
                    if (!SharedLayerAccess.ExistOrdnerId(folderId) || !SharedLayerAccess.ExistRegisterId(registerId) || !SharedLayerAccess.ExistsOrdnerByRegisterId(registerId))
                    {
                        // One failing check is enough: ExistOrdnerId false for the folder id,
                        // ExistRegisterId false, or ExistsOrdnerByRegisterId false for the
                        // register id. When all three pass, this pass leaves the document as it is
                        // and only synchronizes the group.
                        document.Validation.ValidationType = DQToolValidationType.UserInteraction;
                        // Uses the folder error template with the folder, area and register
                        // descriptions from IncorrectData, in the same order as the folder pass.
                        document.Validation.ErrorText = string.Format(Resources.DocumentErrorTextOrdner, document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value, document.Validation.IncorrectData["ARP_BEREICH_BEZ"].Value, document.Validation.IncorrectData["ARP_REGISTER_BEZ"].Value);
                    }

                    // Apply the validation-result to the other documents of the group.
                    SynchronizeGroupDocuments(document, group);
                }
            }
        }

        /// <summary>
        /// Find correct folder-link for DeadFolder issues.
        /// </summary>
        public void FindValuesForDeadOrdner()
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.FindValuesForDeadOrdner))
            {
                // Foreach failure group with issue type DeadFolder.
                foreach (DQToolFailureGroup group in GetGroupsByIssueKey(Resources.IssueKeyFindDeadFolder))
                {
                    // There is always only one document in the group.
                    DQToolDocumentResult document = group.Documents[0];

                    // Same pattern as the dead-register pass, but it checks the area id instead of
                    // the folder id, alongside the same two register checks. The ids again come
                    // from proposals where they exist.
                    int areaId = Int32.Parse(GetTemporryField("ARP_BEREICH_ID", document));
                    int registerId = Int32.Parse(GetTemporryField("ARP_REGISTER_ID", document));

                    // If one of the corrupt links is not a reference, then report gap/delete register/files as suggestion.
                    if (!SharedLayerAccess.ExistBereichId(areaId) || !SharedLayerAccess.ExistRegisterId(registerId) || !SharedLayerAccess.ExistsOrdnerByRegisterId(registerId))
                    {
                        // The type and error text change only when a check fails. Otherwise the
                        // type and proposals set by earlier passes survive and are spread to the
                        // group.
                        document.Validation.ValidationType = DQToolValidationType.UserInteraction;
                        document.Validation.ErrorText = string.Format(Resources.DocumentErrorTextOrdner, document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value, document.Validation.IncorrectData["ARP_BEREICH_BEZ"].Value, document.Validation.IncorrectData["ARP_REGISTER_BEZ"].Value);
                    }

                    // Apply the validation-result to the other documents of the group.
                    SynchronizeGroupDocuments(document, group);
                }
            }
        }

        /// <summary>
        /// Try to find a correct reference set.
        /// </summary>
        public void FindLastIncorrectEntry()
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.FindLastIncorrectEntry))
            {
                // Foreach failure group that still requires user interaction.
                foreach (DQToolFailureGroup group in GetGroupsByUserInteraction())
                {
                    // There is always only one document in the group.
                    DQToolDocumentResult document = group.Documents[0];

                    // Every value comes through GetTemporryField, so proposals written by the
                    // earlier passes stand in for the incorrect values here. All three ids are
                    // parsed before any check, so one blank or non-numeric id throws and ends the
                    // pass.
                    int tmpRegisterId = Int32.Parse(GetTemporryField("ARP_REGISTER_ID", document));
                    string tmpRegisterDesc = GetTemporryField("ARP_REGISTER_BEZ", document);

                    int tmpOrdnerId = Int32.Parse(GetTemporryField("ARP_ORDNER_ID", document));
                    string tmpOrdnerBez = GetTemporryField("ARP_ORDNER_BEZ", document);

                    int tmpBereichId = Int32.Parse(GetTemporryField("ARP_BEREICH_ID", document));
                    string tmpBereichBez = GetTemporryField("ARP_BEREICH_BEZ", document);

                    // Check if the corruot data is a valid reference to a bereich.
                    if (SharedLayerAccess.ExistBereichId(tmpBereichId) && SharedLayerAccess.ExistsBereichBez(tmpBereichBez))
                    {
                        // The area id and area description are each checked for existence, not as
                        // a pair. They are proposed only where no proposal holds those keys.
                        // Groups failing this check get no change and are not synchronized,
                        // because the synchronization call sits inside this block.
                        if (!document.Validation.ProposedData.ContainsKey("ARP_BEREICH_ID"))
                        {
                            document.Validation.ProposedData["ARP_BEREICH_ID"] = tmpBereichId.ToString();
                        }

                        if (!document.Validation.ProposedData.ContainsKey("ARP_BEREICH_BEZ"))
                        {
                            document.Validation.ProposedData["ARP_BEREICH_BEZ"] = tmpBereichBez;
                        }

                        // If there is no ARP_REGISTER_BEZ and a valid ARP_ORDNER_ID/ARP_ORDNER_BEZ combination
                        if (string.IsNullOrWhiteSpace(tmpRegisterDesc) && tmpRegisterId == 0 && !string.IsNullOrWhiteSpace(tmpOrdnerBez) && tmpOrdnerId == 0)
                        {
                            // Check if there is only one related folder with the given ARP_ORDNER_BEZ description.
                            if (SharedLayerAccess.GetOrdnerDescriptionsRelatedByBereich(tmpBereichBez).Where(c => c == tmpOrdnerBez).Count() == 1)
                            {
                                // Reached when the register id is 0 and its description blank, the
                                // folder id is 0 and its description filled, and that description
                                // occurs exactly once among the area's folder descriptions.
                                // Example: area folders {'F1','F2','F1'} give a count of 2 for
                                // 'F1', so nothing is proposed. The folder id is then looked up by
                                // description within the area id.
                                int ordnerId = SharedLayerAccess.GetOrdnerIdByBez(tmpOrdnerBez, tmpBereichId);
                                // The type is set unconditionally in this branch, while each
                                // proposal key below is written only if still absent, so earlier
                                // proposals keep precedence.
                                document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                                // Proposes the looked-up folder id unless a folder id proposal is
                                // already present.
                                if (!document.Validation.ProposedData.ContainsKey("ARP_ORDNER_ID"))
                                {
                                    document.Validation.ProposedData["ARP_ORDNER_ID"] = ordnerId.ToString();
                                }

                                if (!document.Validation.ProposedData.ContainsKey("ARP_ORDNER_BEZ"))
                                {
                                    document.Validation.ProposedData["ARP_ORDNER_BEZ"] = tmpOrdnerBez;
                                }

                                // An empty register is expressed as id "0" with an empty
                                // description. This is the same pair used by every clearing branch
                                // in this method.
                                if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_ID"))
                                {
                                    document.Validation.ProposedData["ARP_REGISTER_ID"] = "0";
                                }

                                if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_BEZ"))
                                {
                                    document.Validation.ProposedData["ARP_REGISTER_BEZ"] = "";
                                }
                            }
                        }
                        // Check if there is a valid reference with a valid order and no register.
                        else if (tmpRegisterId == 0 && SharedLayerAccess.IsOrdnerValid(tmpOrdnerId, tmpOrdnerBez))
                        {
                            // Branch for a register id of 0 with a folder id/description pair that
                            // IsOrdnerValid accepts. The register description decides between
                            // clearing and resolving, and a whitespace-only description counts as
                            // blank.
                            if (string.IsNullOrWhiteSpace(tmpRegisterDesc))
                            {
                                document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                                if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_BEZ"))
                                {
                                    document.Validation.ProposedData["ARP_REGISTER_BEZ"] = "";
                                }

                                if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_ID"))
                                {
                                    document.Validation.ProposedData["ARP_REGISTER_ID"] = "0";
                                }
                            }
                            else
                            {
                                // Check if there a connection related to both descriptions.
                                int count = SharedLayerAccess.GetRegisterDescriptionsRelatedByBereichAndOrdner(tmpBereichBez, tmpOrdnerBez).Where(r => r == tmpRegisterDesc).Count();

                                // Counts matches of the register description among the registers
                                // related to the area and folder descriptions. Exactly 1 resolves
                                // the id, 0 clears the register, and 2 or more leaves the type and
                                // proposals unchanged. Example: related {'R1','R3'} with
                                // description 'R3' gives count 1.
                                if (count == 1)
                                {
                                    // The register id is resolved by description within the folder
                                    // id taken from the document. The folder id and description
                                    // are proposed unchanged alongside it.
                                    int registerId = SharedLayerAccess.GetRegisterIdByBezAndFolderLink(tmpRegisterDesc, tmpOrdnerId);
                                    document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                                    if (!document.Validation.ProposedData.ContainsKey("ARP_ORDNER_ID"))
                                    {
                                        document.Validation.ProposedData["ARP_ORDNER_ID"] = tmpOrdnerId.ToString();
                                    }

                                    if (!document.Validation.ProposedData.ContainsKey("ARP_ORDNER_BEZ"))
                                    {
                                        document.Validation.ProposedData["ARP_ORDNER_BEZ"] = tmpOrdnerBez;
                                    }

                                    if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_ID"))
                                    {
                                        document.Validation.ProposedData["ARP_REGISTER_ID"] = registerId.ToString();
                                    }

                                    if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_BEZ"))
                                    {
                                        document.Validation.ProposedData["ARP_REGISTER_BEZ"] = tmpRegisterDesc;
                                    }
                                }
                                else if (count == 0)
                                {
                                    // No related register carries this description, so the
                                    // register is proposed as cleared while the folder values are
                                    // kept.
                                    document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                                    if (!document.Validation.ProposedData.ContainsKey("ARP_ORDNER_ID"))
                                    {
                                        document.Validation.ProposedData["ARP_ORDNER_ID"] = tmpOrdnerId.ToString();
                                    }

                                    if (!document.Validation.ProposedData.ContainsKey("ARP_ORDNER_BEZ"))
                                    {
                                        document.Validation.ProposedData["ARP_ORDNER_BEZ"] = tmpOrdnerBez;
                                    }

                                    if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_ID"))
                                    {
                                        document.Validation.ProposedData["ARP_REGISTER_ID"] = "0";
                                    }

                                    if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_BEZ"))
                                    {
                                        document.Validation.ProposedData["ARP_REGISTER_BEZ"] = string.Empty;
                                    }
                                }
                                // If there are more than one related descriptions
                                // -- Do noting --
                            }
                        }
                        // Perform this, if there is a valid reference set in ordner and register data, but the register description is empty.
                        else if (tmpRegisterId != 0 && SharedLayerAccess.IsOrdnerValid(tmpOrdnerId, tmpOrdnerBez) && string.IsNullOrWhiteSpace(tmpRegisterDesc))
                        {
                            // Check if the corrupt id-data is associated with an existing entry.
                            bool existsRegisterId = SharedLayerAccess.ExistRegisterId(tmpRegisterId);
                            // Check if the corrupt id-data represent a usable reference set.
                            bool isRegisterRef = SharedLayerAccess.ExistsOrdnerByRegisterId(tmpRegisterId);

                            // Branch for a non-zero register id with a blank description and a
                            // folder pair that IsOrdnerValid accepts. The description stored for
                            // the folder id is fetched and must equal the document's folder
                            // description. When none of the three branches applies, only the area
                            // proposals above are added.
                            string foundFolderDesc = SharedLayerAccess.GetOrdnerBezById(tmpOrdnerId.ToString());

                            // Every outcome of this branch is an automatic correction, so the type
                            // is set before deciding whether to fill in or clear the register.
                            document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                            // Update the ARP_REGISTER_BEZ, if there is a valid reference.
                            if (existsRegisterId && isRegisterRef && foundFolderDesc == tmpOrdnerBez)
                            {
                                // All three checks passed, so the register id is kept and the
                                // description stored for it fills the blank one.
                                string foundRegisterDesc = SharedLayerAccess.GetRegisterBezById(tmpRegisterId.ToString());

                                document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                                // Supply output data.
                                if (!document.Validation.ProposedData.ContainsKey("ARP_ORDNER_ID"))
                                {
                                    document.Validation.ProposedData["ARP_ORDNER_ID"] = tmpOrdnerId.ToString();
                                }

                                if (!document.Validation.ProposedData.ContainsKey("ARP_ORDNER_BEZ"))
                                {
                                    document.Validation.ProposedData["ARP_ORDNER_BEZ"] = tmpOrdnerBez;
                                }

                                if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_ID"))
                                {
                                    document.Validation.ProposedData["ARP_REGISTER_ID"] = tmpRegisterId.ToString();
                                }

                                if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_BEZ"))
                                {
                                    document.Validation.ProposedData["ARP_REGISTER_BEZ"] = foundRegisterDesc;
                                }
                            }
                            // Update the ARP_REGISTER_ID, ARP_REGISTER_BEZ, ARP_ORDNER_ID and ARP_ORDNER_BEZ, if there is no valid reference.
                            else
                            {
                                // Supply output data.
                                document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                                // At least one check failed, for example the folder description
                                // differs from the stored one. The register is proposed as
                                // cleared, with id "0" and an empty description, while the folder
                                // values are kept.
                                if (!document.Validation.ProposedData.ContainsKey("ARP_ORDNER_ID"))
                                {
                                    document.Validation.ProposedData["ARP_ORDNER_ID"] = tmpOrdnerId.ToString();
                                }

                                if (!document.Validation.ProposedData.ContainsKey("ARP_ORDNER_BEZ"))
                                {
                                    document.Validation.ProposedData["ARP_ORDNER_BEZ"] = tmpOrdnerBez;
                                }

                                if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_ID"))
                                {
                                    document.Validation.ProposedData["ARP_REGISTER_ID"] = "0";
                                }

                                if (!document.Validation.ProposedData.ContainsKey("ARP_REGISTER_BEZ"))
                                {
                                    document.Validation.ProposedData["ARP_REGISTER_BEZ"] = "";
                                }
                            }
                        }

                        // Apply the validation-result to the other documents of the group.
                        SynchronizeGroupDocuments(document, group);
                    }
                }
            }
        }

        #region Proposal-Data-Provider

        /// <summary>
        /// Sets all proposed data for a suggestion of an ARP_REGISTER_ID = x description related to an ARP_ORDNER_BEZ.
        /// </summary>
        /// <param name="document">The document containing the incorrect references.</param>
        private void SetRegisterProposedDataByFolderDescription(DQToolDocumentResult document)
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.SetRegisterProposedDataByFolderDescription))
            {
                // Fetch the ordner link related to the ARP_REGISTER_ID, ARP_REGISTER_BEZ and ARP_ORDNER_BEZ combination.
                int validFolderlink = SharedLayerAccess.GetOrdnerLinkByRegisterIdRegisterDescriptionAndFolderDescription(Int32.Parse(document.Validation.IncorrectData["ARP_REGISTER_ID"].Value), document.Validation.IncorrectData["ARP_REGISTER_BEZ"].Value, document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value);

                // Stop when there is already proposed data to avoid data overwriting.
                if (document.Validation.ProposedData.ContainsKey("ARP_REGISTER_ID") || document.Validation.ProposedData.ContainsKey("ARP_REGISTER_BEZ"))
                {
                    // Returning when either register key exists keeps an earlier register proposal
                    // intact. It also keeps the two Add calls below from meeting an existing key,
                    // and leaves the validation type unchanged.
                    return;
                }

                // Set the validation type.
                document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                // Set the proposed data by id and description.
                document.Validation.ProposedData.Add("ARP_REGISTER_ID", SharedLayerAccess.GetRegisterIdByBezAndFolderLink(document.Validation.IncorrectData["ARP_REGISTER_BEZ"].Value, validFolderlink).ToString());
                // The description is proposed as it stands. Only the id is derived, from the
                // register description within the folder link looked up from register id, register
                // description and folder description.
                document.Validation.ProposedData.Add("ARP_REGISTER_BEZ", document.Validation.IncorrectData["ARP_REGISTER_BEZ"].Value);
            }
        }

        /// <summary>
        /// Sets all proposed data for a suggestion of an ARP_REGISTER_BEZ = x description related to an ARP_ORDNER_ID.
        /// </summary>
        /// <param name="document">The document containing the incorrect references.</param>
        private void SetRegisterProposedDataByFolderId(DQToolDocumentResult document)
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.SetRegisterProposedDataByFolderId))
            {
                // Stop when there is already proposed data to avoid data overwriting.
                if (document.Validation.ProposedData.ContainsKey("ARP_REGISTER_ID") || document.Validation.ProposedData.ContainsKey("ARP_REGISTER_BEZ"))
                {
                    // Either register key already proposed means this method adds nothing, leaving
                    // type and proposals as they were.
                    return;
                }

                // Set the validation type.
                document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                // Set the proposed data by value.
                document.Validation.ProposedData.Add("ARP_REGISTER_ID", document.Validation.IncorrectData["ARP_REGISTER_ID"].Value);
                // The incorrect register id is proposed unchanged as a string. GetRegisterBezById
                // receives that same string, not the parsed integer.
                document.Validation.ProposedData.Add("ARP_REGISTER_BEZ", SharedLayerAccess.GetRegisterBezById(document.Validation.IncorrectData["ARP_REGISTER_ID"].Value));
            }
        }

        /// <summary>
        /// Sets all proposed data for a suggestion of an ARP_ORDNER_ID = x description related to an ARP_BEREICH_BEZ.
        /// </summary>
        /// <param name="document">The document containing the incorrect references.</param>
        private void SetFolderProposedDataByAreaDescription(DQToolDocumentResult document)
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.SetFolderProposedDataByAreaDescription))
            {
                // Fetch the area-link related to the ARP_ORDNER_ID, ARP_ORDNER_BEZ and ARP_BEREICH_BEZ combination.
                int tmpAreaLink = SharedLayerAccess.GetBereichLinkByOrdnerIdAndDescription(Int32.Parse(document.Validation.IncorrectData["ARP_ORDNER_ID"].Value), document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value);

                // Stop when there is already proposed data to avoid data overwriting.
                if (document.Validation.ProposedData.ContainsKey("ARP_ORDNER_ID") || document.Validation.ProposedData.ContainsKey("ARP_ORDNER_BEZ"))
                {
                    // Same guard as the register setters, applied to the folder keys. The area
                    // link computed above from folder id and description is used only when the
                    // guard passes.
                    return;
                }

                document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                // The folder id is looked up by the folder description within the area link, and
                // the description itself is proposed unchanged.
                document.Validation.ProposedData.Add("ARP_ORDNER_ID", SharedLayerAccess.GetOrdnerIdByBez(document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value, tmpAreaLink).ToString());
                document.Validation.ProposedData.Add("ARP_ORDNER_BEZ", document.Validation.IncorrectData["ARP_ORDNER_BEZ"].Value);
            }
        }

        /// <summary>
        /// Sets all proposed data for a suggestion of an ARP_ORDNER_BEZ = x description related to an ARP_BEREICH_ID.
        /// </summary>
        /// <param name="document">The document containing the incorrect references.</param>
        private void SetFolderProposedDataByAreaId(DQToolDocumentResult document)
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.SetFolderProposedDataByAreaId))
            {
                // Stop when there is already proposed data to avoid data overwriting.
                if (document.Validation.ProposedData.ContainsKey("ARP_ORDNER_ID") || document.Validation.ProposedData.ContainsKey("ARP_ORDNER_BEZ"))
                {
                    // Folder proposals from any earlier step take precedence. In that case the
                    // method returns without touching the validation type.
                    return;
                }

                document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                document.Validation.ProposedData.Add("ARP_ORDNER_ID", document.Validation.IncorrectData["ARP_ORDNER_ID"].Value);
                // The incorrect folder id string is kept, and the description stored for it is
                // proposed.
                document.Validation.ProposedData.Add("ARP_ORDNER_BEZ", SharedLayerAccess.GetOrdnerBezById(document.Validation.IncorrectData["ARP_ORDNER_ID"].Value));
            }
        }

        /// <summary>
        /// Sets all proposed data for a suggestion of an ARP_ORDNER_ID = x description related to an ARP_BEREICH_BEZ/ARP_REGISTER_BEZ combination.
        /// </summary>
        /// <param name="document">The document containing the incorrect references.</param>
        /// <param name="ordnerId">The ARP_ORDNER_ID to propose.</param>
        private void SetFolderProposedDataByAreaDescriptionAndRegisterDescription(DQToolDocumentResult document, int ordnerId)
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.SetFolderProposedDataByAreaDescriptionAndRegisterDescription))
            {
                // Stop when there is already proposed data to avoid data overwriting.
                if (document.Validation.ProposedData.ContainsKey("ARP_ORDNER_ID") || document.Validation.ProposedData.ContainsKey("ARP_ORDNER_BEZ"))
                {
                    // The only caller passes a non-zero id. The guard still prevents replacing
                    // folder proposals made earlier.
                    return;
                }

                // Get the ARP_ORDNER_BEZ related to the ARP_ORDNER_ID.
                string tmpFolderDesc = SharedLayerAccess.GetOrdnerBezById(ordnerId.ToString());

                document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                document.Validation.ProposedData.Add("ARP_ORDNER_ID", ordnerId.ToString());
                // The description is read from the table for the given id, not taken from the
                // document, so id and description are proposed as a stored pair.
                document.Validation.ProposedData.Add("ARP_ORDNER_BEZ", tmpFolderDesc);
            }
        }

        /// <summary>
        /// Sets all proposed data for a suggestion of an ARP_BEREICH_BEZ = x description related to an ARP_ORDNER_BEZ.
        /// </summary>
        /// <param name="document">The document containing the incorrect references.</param>
        private void SetAreaProposedDataByAreaDescription(DQToolDocumentResult document)
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.SetAreaProposedDataByAreaDescription))
            {
                // Stop when there is already proposed data to avoid data overwriting.
                if (document.Validation.ProposedData.ContainsKey("ARP_BEREICH_ID") || document.Validation.ProposedData.ContainsKey("ARP_BEREICH_BEZ"))
                {
                    // Area proposals already present, from any source, stop this method before the
                    // type or any key is changed.
                    return;
                }

                document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                // The area id is looked up by the area description, and the description itself is
                // proposed unchanged.
                document.Validation.ProposedData.Add("ARP_BEREICH_ID", SharedLayerAccess.GetBereichIdByBez(document.Validation.IncorrectData["ARP_BEREICH_BEZ"].Value).ToString());
                document.Validation.ProposedData.Add("ARP_BEREICH_BEZ", document.Validation.IncorrectData["ARP_BEREICH_BEZ"].Value);
            }
        }

        /// <summary>
        /// Sets all proposed data for a suggestion of an ARP_BEREICH_BEZ = x description related to an ARP_BEREICH_ID.
        /// </summary>
        /// <param name="document">The document containing the incorrect references.</param>
        private void SetAreaProposedDataByAreaId(DQToolDocumentResult document)
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.SetAreaProposedDataByAreaId))
            {
                // Stop when there is already proposed data to avoid data overwriting.
                if (document.Validation.ProposedData.ContainsKey("ARP_BEREICH_ID") || document.Validation.ProposedData.ContainsKey("ARP_BEREICH_BEZ"))
                {
                    return;
                }

                document.Validation.ValidationType = DQToolValidationType.AutomaticCorrection;

                document.Validation.ProposedData.Add("ARP_BEREICH_ID", document.Validation.IncorrectData["ARP_BEREICH_ID"].Value);
                // Keeps the incorrect area id string and proposes the description stored for that
                // id.
                document.Validation.ProposedData.Add("ARP_BEREICH_BEZ", SharedLayerAccess.GetBereichBezById(document.Validation.IncorrectData["ARP_BEREICH_ID"].Value));
            }
        }

        /// <summary>
        /// Sets all proposed data for a suggestion of an ARP_BEREICH_ID = x description relatedto an ARP_ORDNER_BEZ and ARP_REGISTER_BEZ combination.
        /// </summary>
        /// <param name="document">The document containing the incorrect references.</param>
        /// <param name="bereichId">The ARP_BEREICH_ID to propose.</param>
        private void SetAreaProposedDataByFolderDescriptionAndRegisterDescription(DQToolDocumentResult document, int bereichId)
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.SetAreaProposedDataByFolderDescriptionAndRegisterDescription))
            {
                // Stop when there is already proposed data to avoid data overwriting.
                if (document.Validation.ProposedData.ContainsKey("ARP_BEREICH_ID") || document.Validation.ProposedData.ContainsKey("ARP_BEREICH_BEZ"))
                {
                    // The validation type is left to the caller, which sets AutomaticCorrection
                    // before calling. Here only the proposal keys are written.
                    return;
                }

                document.Validation.ProposedData.Add("ARP_BEREICH_ID", bereichId.ToString());
                // Both the given id and the description read for that id are proposed, so they
                // always form a pair taken from the table.
                document.Validation.ProposedData.Add("ARP_BEREICH_BEZ", SharedLayerAccess.GetBereichBezById(bereichId.ToString()));
            }
        }

        #endregion

        /// <summary>
        /// Returns a group list filtered on a given issue key.
        /// </summary>
        /// <param name="issueKey">The issue key to filter.</param>
        /// <returns>A list of <see cref="DQToolFailureGroup"/>.</returns>
        private IList<DQToolFailureGroup> GetGroupsByIssueKey(string issueKey)
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.GetGroupsByIssueKey, string.Format("{0}", issueKey)))
            {
                // A group carrying several issue keys is returned for each matching key, so more
                // than one pass may work on it. The existing-key guards then let the first
                // proposal stand. ToList fixes the selection before the caller changes any
                // document.
                return Groups.Where(g => g.IssueKeys.Contains(issueKey)).ToList();
            }
        }

        /// <summary>
        /// Returns a group list filtered by <see cref="DQToolValidationType.UserInteraction"/>.
        /// </summary>
        /// <returns>A list of <see cref="DQToolFailureGroup"/>.</returns>
        private IList<DQToolFailureGroup> GetGroupsByUserInteraction()
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.GetGroupsByUserInteraction))
            {
                // Selection looks only at the first document's type, matching the passes, which
                // always evaluate Documents[0]. Groups already set to AutomaticCorrection by
                // earlier passes drop out of FindLastIncorrectEntry.
                return Groups.Where(g => g.Documents[0].Validation.ValidationType == DQToolValidationType.UserInteraction).ToList();
            }
        }

        /// <summary>
        /// Apply the validation-result of a <see cref="DQToolDocumentResult"/> to the documents of a <see cref="DQToolFailureGroup"/>.
        /// </summary>
        /// <param name="document">The <see cref="DQToolDocumentResult"/> containing the validation-result.</param>
        /// <param name="group">The <see cref="DQToolFailureGroup"/> containing the documents for update.</param>
        private void SynchronizeGroupDocuments(DQToolDocumentResult document, DQToolFailureGroup group)
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.SynchronizeGroupDocuments, string.Format("{0} - {1}", document, group)))
            {
                //  Foreach document in the group.
                foreach (DQToolDocumentResult entry in group.Documents)
                {
                    // If the current document is not the document to copy from.
                    if (entry.Guid != document.Guid)
                    {
                        // Get the validation-type of the current document.
                        entry.Validation.ValidationType = document.Validation.ValidationType;

                        // By UpdateArp to prevent copying the data when there is UserInteraction.
                        if (document.Validation.ValidationType != DQToolValidationType.UserInteraction)
                        {
                            // Clear the proposal data list.
                            entry.Validation.ProposedData.Clear();

                            // Foreach key-value pair in the document's proposed data.
                            foreach (KeyValuePair<string, string> entryValue in document.Validation.ProposedData)
                            {
                                // Add the proposed value to the list.
                                entry.Validation.ProposedData.Add(entryValue.Key, entryValue.Value);
                            }
                        }

                        // Get the error text of the current document.
                        entry.Validation.ErrorText = document.Validation.ErrorText;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of a corrupt field or the proposal if existend.
        /// </summary>
        /// <param name="fieldName">The field name to get the value from.</param>
        /// <param name="document">The document containing the field and possible proposal.</param>
        /// <returns></returns>
        private string GetTemporryField(string fieldName, DQToolDocumentResult document)
        {
            // Required format to log into the Real-Time-Tracing-Server.
            using (IRecorderScope recorderScope = DmsRecorder.RecordScope(Reasons.TechnicalError, AutomaticCleanUpModule.GetTemporryField, string.Format("{0} - {1}", fieldName, document)))
            {
                // Prefers the proposed value over the incorrect one for the same field. Example:
                // incorrect ARP_ORDNER_ID "17" and proposed "12" returns "12". Without a proposal
                // it returns "17". The chosen value is also recorded as the scope's return value.
                string returnValue;

                if (document.Validation.ProposedData.ContainsKey(fieldName))
                {
                    returnValue = document.Validation.ProposedData[fieldName];
                }
                else
                {
                    // No proposal exists for the field, so the method falls back to the value
                    // recorded as incorrect.
                    returnValue = document.Validation.IncorrectData[fieldName].Value;
                }

                // --- RecorderScope ReturnValue ---
                recorderScope.SetScopeReturnValue(returnValue);
                // ---

                return returnValue;
            }
        }

        #endregion
    }
}
