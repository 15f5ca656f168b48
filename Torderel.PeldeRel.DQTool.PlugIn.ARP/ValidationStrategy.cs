/*
 * Runs the ARP check and owns the helpers that feed its results back to the host. Execute first
 * asks the system manager whether the filing plan is usable, then fetches candidate documents from
 * the archive tables that exist, runs the rule checks on them and finally gathers values for
 * automatic cleanup. Every helper is created lazily from the same WorkItem. The data provider and
 * the proposal provider share one ARPSharedLayerAccess, so rule findings and later grid or
 * proposal requests work through one shared layer. One DQToolPlugInStatus instance is filled by
 * Initialize and Execute and handed out by GetStatus.
 */
using Torderel.PeldeRel.DQTool.PlugIn.ARP.Business;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.Data;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using Torderel.Framework.WorkItemModel;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.OpCodes;
using System;
using System.Collections.Generic;
using System.Data;

namespace Torderel.PeldeRel.DQTool.PlugIn.ARP
{
    /// <summary>
    /// The strategy for the ARP-Validation
    /// </summary>
    public class ValidationStrategy
    {
        
        #region Fields

        /// <summary>
        /// Passed to every recorder scope in this class so all entries are logged under one
        /// namespace.
        /// </summary>
        private const string RecorderNamespace = "Torderel.PeldeRel.DQTool.PlugIn";

        private DQToolPlugInStatus _plugInstatus;
        private ARPSharedLayerAccess  _sharedLayerAccess;
        private ARPDataAccess _dataAccess;
        private IDQToolSystemManager _systemManager;
        private ARPDataProvider _dataProvider;
        private ARPProposedDataProvider _proposedDataProvider;
        private IList<DQToolCustomField> _customFields;

        #endregion Fields

        #region Properties

        //-------------------------------------------------------------
        private WorkItem WorkItem { get; set; }

        //-------------------------------------------------------------
        private DQToolPlugInStatus PlugInStatus
        {
            // Created on first use and never replaced, so Initialize, Execute and GetStatus all
            // work on, and return, the same status object.
            get { return _plugInstatus ?? (_plugInstatus = new DQToolPlugInStatus()); }
        }

        //-------------------------------------------------------------
        private ARPSharedLayerAccess SharedLayerAccess
        {
            get
            {
                if (_sharedLayerAccess == null)
                {
                    // One instance serves both DataProvider and ARPProposedDataProvider and is
                    // also handed to the rule and cleanup helpers during Execute.
                    _sharedLayerAccess = new ARPSharedLayerAccess(WorkItem);
                }
                return _sharedLayerAccess;
            }
        }

        //-------------------------------------------------------------
        private ARPDataAccess DataAccess
        {
            get
            {
                if (_dataAccess == null)
                {
                    // Built straight from the work item, separate from the shared layer; in this
                    // class it only runs the validation query.
                    _dataAccess = new ARPDataAccess(WorkItem);
                }
                return _dataAccess;
            }
        }

        //-------------------------------------------------------------
        private ARPDataProvider DataProvider
        {
            get
            {
                if (_dataProvider == null)
                {
                    _dataProvider = new ARPDataProvider(SharedLayerAccess);
                }
                return _dataProvider;
            }
        }

        //-------------------------------------------------------------
        private ARPProposedDataProvider ARPProposedDataProvider
        {
            get
            {
                // Stays null while there is no work item; in that case ProposedDataProvider also
                // yields null and ARPPrinciples receives null.
                if ((_proposedDataProvider == null) && (WorkItem != null))
                {
                    _proposedDataProvider = new ARPProposedDataProvider(SharedLayerAccess);
                }
                return _proposedDataProvider;
            }
        }

        //-------------------------------------------------------------
        private IDQToolSystemManager SystemManager
        {
            get
            {
                if (_systemManager == null)
                {
                    // Resolved once from the work item's service collection, so a work item must
                    // be set before the first table or plan check.
                    _systemManager = WorkItem.Services.Get<IDQToolSystemManager>();
                }

                return _systemManager;
            }
        }

        //-------------------------------------------------------------
        internal Func<string, string, IDictionary<string, string>, DataSet> DmsDataProvider
        {
            // Hands out method groups of the single DataProvider, so DMS data, browsing, size
            // checks and preallocation all run against the same ARPSharedLayerAccess.
            get { return DataProvider.ProvideDmsData; }
        }

        //-------------------------------------------------------------
        internal Func<string, IDictionary<string, string>, DataSet> OnBrowsingRequested
        {
            get { return DataProvider.OnBrowsingRequested; }
        }

        //-------------------------------------------------------------
        internal Func<string, string, IDictionary<string, string>, bool> IsDmsProviderDataToLarge
        {
            get { return DataProvider.IsDmsProviderDataToLarge; }
        }

        //-------------------------------------------------------------
        internal IList<DQToolCustomField> CustomGridFields
        {
            get
            {
                if (_customFields == null)
                {
                    // Built once and cached, so every later read returns the same list instance
                    // and changes made to it persist.
                    _customFields = CreateCustomGridFields();
                }

                return _customFields;
            }
        }

        //-------------------------------------------------------------
        internal Action<DQToolDocumentResult, IDictionary<string, string>> ProposedDataProvider
        {
            // Returns null instead of a delegate when no proposal provider could be built because
            // the work item is missing.
            get { return ARPProposedDataProvider == null ? null : new Action<DQToolDocumentResult, IDictionary<string, string>>(ARPProposedDataProvider.ProvideProposedData); }
        }

        #endregion Properties

        //-------------------------------------------------------------
        public ValidationStrategy(WorkItem workItem)
        {
            WorkItem = workItem;
        }

        //-------------------------------------------------------------
        public void Initialize()
        {
            using (DmsRecorder.RecordScope(Reasons.METHOD, ValidationStrategyModule.Initialize, String.Empty, RecorderNamespace, this))
            {
                InitPlugInStatus();
            }
        }

        //-------------------------------------------------------------
        public DQToolPlugInStatus Execute()
        {
            using (DmsRecorder.RecordScope(Reasons.METHOD, ValidationStrategyModule.Execute, String.Empty, RecorderNamespace, this))
            {
                try
                {
                    // When the system manager reports the filing plan as not usable, nothing is
                    // checked and the status is returned unchanged.
                    if (IsARPCorrect())
                    {
                        IList<ARPQueryResult> sqlQueryResult = FindIssueDocumentsBySql();
                        // The cleanup step below is not given this list; it is built only from the
                        // shared layer and the work item.
                        FindPrinciples(sqlQueryResult);
                        // Empties the same list instance that was passed to ARPPrinciples, once
                        // the rules have run.
                        sqlQueryResult.Clear();
                        FindValuesForAutomaticCleanUp();
                    }
                }
                catch (DQPlugInException e)
                {
                    // Steps after the plan check record and swallow their own DQPlugInException,
                    // so one arriving here normally stems from IsARPCorrect. It is added to the
                    // status, the status is flagged, and the exception is rethrown unchanged.
                    PlugInStatus.PlugInExceptions.Add(e);
                    PlugInStatus.HasErrors = true;
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other exception is stored and flagged the same way, logged, then
                    // rethrown wrapped in a DQPlugInException carrying the Exc00006 text, so
                    // Execute only ever throws that type.
                    PlugInStatus.PlugInExceptions.Add(ex);
                    PlugInStatus.HasErrors = true;
                    DmsRecorder.RecordError(ValidationStrategyModule.Execute, ex);
                    throw new DQPlugInException(Resources.Exc00006, ex);
                }
            }
            // Reached only without an exception. On failure the caller gets no status from Execute
            // and must ask GetStatus, which holds the recorded exceptions and HasErrors.
            return PlugInStatus;
        }

        //-------------------------------------------------------------
        public DQToolPlugInStatus GetStatus()
        {
            using (IRecorderScope recorderScope = DmsRecorder.RecordScope(Reasons.METHOD, ValidationStrategyModule.GetStatus, String.Empty, RecorderNamespace, this))
            {
                recorderScope.SetScopeReturnValue(PlugInStatus);
                return PlugInStatus;
            }
        }

        //-------------------------------------------------------------
        public DataSet GetCustomGridData(IList<DQToolDocumentResult> documents)
        {
            using (DmsRecorder.RecordScope(Reasons.METHOD, ValidationStrategyModule.GetCustomGridData, String.Empty, RecorderNamespace, this))
            {
                // Always returns null; no custom grid data is produced here.
                return null;
            }
        }

        #region InternalImplementation

        //-------------------------------------------------------------
        private void InitPlugInStatus()
        {
            using (DmsRecorder.RecordScope(Reasons.METHOD, ValidationStrategyModule.InitPlugInStatus, String.Empty, RecorderNamespace, this))
            {
                // Each archive table that exists gets one archive setup entry, and with neither
                // present the list stays empty. The list is only appended to, so calling
                // Initialize twice adds the entries again.
                if (SystemManager.ExistsTable("I_ARCHIV"))
                {
                    PlugInStatus.ArchiveSetup.Add(new DQToolArchivSetup("I_ARCHIV"));
                }
                if (SystemManager.ExistsTable("I_KAMMER"))
                {
                    PlugInStatus.ArchiveSetup.Add(new DQToolArchivSetup("I_KAMMER"));
                }
                // Tells the host to run the check in packages of 500000 and tags the status with
                // the same id the entry point reports.
                PlugInStatus.PackageSize = 500000;
                PlugInStatus.ExecuteByPackage = true;
                PlugInStatus.PlugInId = 1;
            }
        }

        //-------------------------------------------------------------
        private IList<DQToolCustomField> CreateCustomGridFields()
        {
            using (DmsRecorder.RecordScope(Reasons.METHOD, ValidationStrategyModule.CreateCustomGridFields, String.Empty, RecorderNamespace, this))
            {
                List<DQToolCustomField> returnList = new List<DQToolCustomField>();

                // Each field pairs a German display name with a database column name. DOKU_NR and
                // MANDANT_NR are typed Int32 and the two date fields DateTime, while the rest use
                // the factory's defaults.
                DQToolCustomField dokuNr = DQToolCustomField.CreateNewDQToolCustomField("Dokumentnummer", "DOKU_NR", typeof (Int32));
                DQToolCustomField mandantenNumber = DQToolCustomField.CreateNewDQToolCustomField("Mandantennummer", "MANDANT_NR", typeof (Int32));
                DQToolCustomField mandantenBez = DQToolCustomField.CreateNewDQToolCustomField("Mandantenbezeichnung", "MANDANT_BEZ");
                DQToolCustomField bereichBezHist = DQToolCustomField.CreateNewDQToolCustomField("Bereich", "ARP_BEREICH_BEZ");
                DQToolCustomField ordnerBezHist = DQToolCustomField.CreateNewDQToolCustomField("Ordner", "ARP_ORDNER_BEZ");
                DQToolCustomField registerBezHist = DQToolCustomField.CreateNewDQToolCustomField("Register", "ARP_REGISTER_BEZ");
                DQToolCustomField betreff = DQToolCustomField.CreateNewDQToolCustomField("Betreff", "BETREFF");
                DQToolCustomField erledigungBez = DQToolCustomField.CreateNewDQToolCustomField("Erlediger", "ERLEDIGUNG_BEZ");
                DQToolCustomField status = DQToolCustomField.CreateNewDQToolCustomField("Status", "DOKU_STATUS");
                DQToolCustomField vj = DQToolCustomField.CreateNewDQToolCustomField("VJ", "VJ", false);
                DQToolCustomField auftragBez = DQToolCustomField.CreateNewDQToolCustomField("Auftragsbezeichnung", "AUFTRAG_BEZ");
                DQToolCustomField auftragsNummer = DQToolCustomField.CreateNewDQToolCustomField("Auftragsnummer", "AUFTRAG_AJ_NR");
                DQToolCustomField aktenBez = DQToolCustomField.CreateNewDQToolCustomField("Aktenbezeichnung", "RA_RUBRUM");
                DQToolCustomField aktennummer = DQToolCustomField.CreateNewDQToolCustomField("Aktennummer", "RA_AKTEN_NR");
                // The only field given an archive type, ARCHIV, in addition to its DateTime type.
                DQToolCustomField erstellDatum = DQToolCustomField.CreateNewDQToolCustomField("Erstelldatum", "ERSTELL_DATUM", DQToolArchiveType.ARCHIV, typeof (DateTime));
                DQToolCustomField userModifyDate = DQToolCustomField.CreateNewDQToolCustomField("Änderungsdatum", "USER_MODIFYDATE", typeof(DateTime));

                returnList.Add(dokuNr);
                returnList.Add(mandantenNumber);
                returnList.Add(mandantenBez);
                returnList.Add(bereichBezHist);
                returnList.Add(ordnerBezHist);
                returnList.Add(registerBezHist);
                returnList.Add(betreff);
                returnList.Add(erledigungBez);
                returnList.Add(status);
                returnList.Add(vj);
                // Add order differs from declaration order: both date fields go in after VJ and
                // before the AUFTRAG and RA fields, and the list is returned in this add order.
                returnList.Add(erstellDatum);
                returnList.Add(userModifyDate);
                returnList.Add(auftragBez);
                returnList.Add(auftragsNummer);
                returnList.Add(aktenBez);
                returnList.Add(aktennummer);

                return returnList;
            }
        }

        //-------------------------------------------------------------
        private IList<ARPQueryResult> FindIssueDocumentsBySql()
        {
            using (IRecorderScope recorderScope = DmsRecorder.RecordScope(Reasons.METHOD, ValidationStrategyModule.FindIssueDocumentsBySql, String.Empty, RecorderNamespace, this))
            {
                // Starts as an empty list, so a swallowed DQPlugInException below still yields an
                // empty result instead of null.
                IList<ARPQueryResult> documentsToCheck = new List<ARPQueryResult>();
                try
                {
                    IList<string> existingTables = GetExistingTables();
                    // The query receives only the archive tables that exist right now, together
                    // with the shared status object.
                    documentsToCheck = DataAccess.ExecuteArpValidationQuery(existingTables, PlugInStatus) as List<ARPQueryResult>;
                }
                catch (DQPlugInException e)
                {
                    // A failure here is logged but neither added to the status nor rethrown, so
                    // Execute goes on with the empty list.
                    DmsRecorder.RecordError(ValidationStrategyModule.FindIssueDocumentsBySql, e.Message);
                }

                recorderScope.SetScopeReturnValue(documentsToCheck);
                return documentsToCheck;
            }
        }

        //-------------------------------------------------------------
        private IList<string> GetExistingTables()
        {
            using (IRecorderScope recorderScope = DmsRecorder.RecordScope(Reasons.METHOD, ValidationStrategyModule.GetExistingTables, String.Empty, RecorderNamespace, this))
            {
                IList<string> existingTables = new List<string>();
                // Repeats the existence checks from InitPlugInStatus at run time; with neither
                // table present the query gets an empty list.
                if(SystemManager.ExistsTable("I_ARCHIV"))
                {
                    existingTables.Add("I_ARCHIV");
                }
                if (SystemManager.ExistsTable("I_KAMMER"))
                {
                    existingTables.Add("I_KAMMER");
                }

                recorderScope.SetScopeReturnValue(existingTables);
                return existingTables;
            }
        }

        //-------------------------------------------------------------
        private void FindPrinciples(IList<ARPQueryResult> queryResult)
        {
            using (DmsRecorder.RecordScope(Reasons.METHOD, ValidationStrategyModule.FindPrinciples, String.Empty, RecorderNamespace, this, queryResult))
            {
                try
                {
                   // The proposal provider passed in is the same lazily built instance later
                   // exposed through ProposedDataProvider, and it is null without a work item.
                   ARPPrinciples principle = new ARPPrinciples(SharedLayerAccess, queryResult, ARPProposedDataProvider, WorkItem);
                   // The three id/description checks for area, folder and register run before the
                   // dead-register and dead-folder checks.
                   principle.FindIncorrectAreaIdDescriptionConnection();
                   principle.FindIncorrectFolderIdDescriptionConnection();
                   principle.FindIncorrectRegisterIdDescriptionConnection();
                   principle.FindDeadRegister();
                   principle.FindDeadOrdner();
                   // Grouping runs last so it sees the findings of all five checks above.
                   principle.CreateIssueGroups();
                }
                catch (DQPlugInException ex)
                {
                    // A rule failure is logged and flagged on the status, so the incomplete findings
                    // are not taken for a successful run; Execute still proceeds to the cleanup step.
                    PlugInStatus.PlugInExceptions.Add(ex);
                    PlugInStatus.HasErrors = true;
                    DmsRecorder.RecordError(ValidationStrategyModule.FindPrinciples, ex.Message);
                }
            }
        }

        //-------------------------------------------------------------
        private void FindValuesForAutomaticCleanUp()
        {
            using (DmsRecorder.RecordScope(Reasons.METHOD, ValidationStrategyModule.FindValuesForAutomaticCleanUp, String.Empty, RecorderNamespace, this))
            {
                try
                {
                    ARPAutomaticCleanUp arpCleanUp = new ARPAutomaticCleanUp(SharedLayerAccess, WorkItem);
                    // Cleanup values are sought in the reverse hierarchy order from the checks,
                    // register then folder then area. Dead register and dead folder follow, and
                    // FindLastIncorrectEntry comes last.
                    arpCleanUp.FindValuesForIncorrectRegisterIdDescriptionConnection();
                    arpCleanUp.FindValuesForIncorrectOrdnerIdDescriptionConnection();
                    arpCleanUp.FindValuesForIncorrectBereichIdDescriptionConnection();
                    arpCleanUp.FindValuesForDeadRegister();
                    arpCleanUp.FindValuesForDeadOrdner();
                    arpCleanUp.FindLastIncorrectEntry();
                }
                catch (DQPlugInException ex)
                {
                    // Only logged, like the other helper steps, so a cleanup failure leaves
                    // HasErrors untouched.
                    DmsRecorder.RecordError(ValidationStrategyModule.FindValuesForAutomaticCleanUp, ex.Message);
                }
            }
        }

        //-------------------------------------------------------------
        private bool IsARPCorrect()
        {
            using (DmsRecorder.RecordScope(Reasons.METHOD, ValidationStrategyModule.IsARPCorrect, String.Empty, RecorderNamespace, this))
            {
                try
                {
                    int validationReasonId = 0;
                    string validationMessageText = string.Empty;
                    // The reason id and message text returned through the out parameters are
                    // dropped; only the yes/no answer decides whether Execute runs the checks.
                    return SystemManager.IsAblagerahmenplanOk(out validationReasonId, out validationMessageText);
                }
                catch (DQPlugInException ex)
                {
                    DmsRecorder.RecordError(ValidationStrategyModule.IsARPCorrect, ex.Message);
                    // Unlike the other helpers this rethrows, so Execute records the exception in
                    // the status and aborts.
                    throw;
                }
            }
        }

        #endregion InternalImplementation

        public string GetPreallocationData(string property, string changedProperty, IDictionary<string, string> filledControls)
        {
            // Served by the same DataProvider that backs the DMS data and browsing delegates.
            return DataProvider.GetPreallocationData(property, changedProperty, filledControls);
        }
    }
}
