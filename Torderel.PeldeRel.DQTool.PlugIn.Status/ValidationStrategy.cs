/*
 * Runs the status data-quality check. Initialize records which of the archive, chamber and receipt
 * tables exist and sets paging options on one lazily created plug-in status. Execute then runs the
 * inactive-state and non-existent-state queries through DataAccess and passes both result lists to
 * StatusPrinciples to build document results. It finally asks StatusPrinciples to build the
 * failure group. Every helper is created on first use from the WorkItem given to the constructor
 * and is reused afterwards. A failed query is recorded and becomes an empty list, while any other
 * failure marks the status as failed and is rethrown from Execute.
 */
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.Status.Business;
using Torderel.PeldeRel.DQTool.PlugIn.Status.Data;
using System;
using System.Collections.Generic;
using System.Data;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using Torderel.PeldeRel.Shared.Interfaces.Services;
using Torderel.Framework.WorkItemModel;

namespace Torderel.PeldeRel.DQTool.PlugIn.Status
{
    /// <summary>
    /// Class for validation strategy.
    /// </summary>
    public class ValidationStrategy
    {

        #region Members

        /// <summary>
        /// The DQ tool plug in status.
        /// </summary>
        private DQToolPlugInStatus _plugInStatus;

        /// <summary>
        /// The data access object.
        /// </summary>
        private DataAccess _dataAccess;

        /// <summary>
        /// The Status principles
        /// </summary>
        private StatusPrinciples _statusPrinciples;

        /// <summary>
        /// The archive status data provider
        /// </summary>
        private StatusDataProvider _statusDataProvider;

        /// <summary>
        /// The archive status proposed data provider
        /// </summary>
        private StatusProposedDataProvider _statusProposedDataProvider;

        /// <summary>
        /// The custom fields of the Status plugin
        /// </summary>
        private IList<DQToolCustomField> _customFields;

        /// <summary>
        /// The system manager.
        /// </summary>
        private IDQToolSystemManager _systemManager;

        #endregion Members

        #region Properties

        /// <summary>
        /// The WorkItem.
        /// </summary>
        private WorkItem WorkItem { get; set; }

        /// <summary>
        ///     Gets the DQ tool plug in status.
        /// </summary>
        private DQToolPlugInStatus PlugInStatus
        {
            // Created once and shared. InitPlugInStatus fills this instance, both DataAccess
            // queries receive it, and Execute and GetStatus return it, so all of them see the same
            // state.
            get { return _plugInStatus ?? (_plugInStatus = new DQToolPlugInStatus()); }
        }

        /// <summary>
        /// Gets the archive status data provider.
        /// </summary>
        /// <value>The archive status data provider.</value>
        private StatusDataProvider StatusDataProvider
        {
            get
            {
                // WorkItem is set only in the constructor, so a null WorkItem leaves this provider
                // null for the object's whole lifetime.
                if (this._statusDataProvider == null && this.WorkItem != null)
                {
                    // Reading DataAccess here creates that shared instance if it does not exist
                    // yet, so this provider and both issue queries use the same DataAccess object.
                    this._statusDataProvider = new StatusDataProvider(this.WorkItem, this.DataAccess);
                }
                return this._statusDataProvider;
            }
        }

        /// <summary>
        /// Gets the archive status proposed data provider.
        /// </summary>
        /// <value>The archive status proposed data provider.</value>
        private StatusProposedDataProvider StatusProposedDataProvider
        {
            get
            {
                if (this._statusProposedDataProvider == null && this.WorkItem != null)
                {
                    // Unlike the status data provider, this one takes no arguments. The WorkItem
                    // check only decides whether it exists, and ProposedDataProvider turns a null
                    // provider into a null delegate.
                    this._statusProposedDataProvider = new StatusProposedDataProvider();
                }
                return this._statusProposedDataProvider;
            }
        }

        /// <summary>
        ///     Gets the system manager.
        /// </summary>
        private IDQToolSystemManager SystemManager
        {
            get
            {
                if (this._systemManager == null)
                {
                    // Resolved from the WorkItem's services on first use and cached. It needs a
                    // non-null WorkItem, otherwise reading this property throws a
                    // NullReferenceException.
                    this._systemManager = WorkItem.Services.Get<IDQToolSystemManager>(true);
                }
                return this._systemManager;
            }
        }

        /// <summary>
        ///     Gets the data access.
        /// </summary>
        private DataAccess DataAccess
        {
            // One DataAccess serves the status data provider and both issue queries.
            get { return _dataAccess ?? (_dataAccess = new DataAccess(WorkItem)); }
        }

        /// <summary>
        /// Gets the validation principles.
        /// </summary>
        private StatusPrinciples StatusPrinciples
        {
            // ProposedDataProvider is read only once, when this instance is created, so
            // StatusPrinciples keeps that delegate (null when there is no WorkItem) for its
            // lifetime. The same instance receives the document results of both issue types before
            // CreateFailureGroup runs on it.
            get { return _statusPrinciples ?? (_statusPrinciples = new StatusPrinciples(WorkItem, ProposedDataProvider)); }
        }

        /// <summary>
        /// Gets the custom grid fields.
        /// </summary>
        /// <returns> Returns the custom grid fields. </returns>
        public IList<DQToolCustomField> CustomGridFields
        {
            get
            {
                if (this._customFields == null)
                {
                    // Built on the first read only. Every later read returns the same list
                    // instance, so changes a caller makes to it show up in all later reads.
                    this._customFields = this.CreateCustomFields();
                }
                return this._customFields;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor of the Archive status plugin
        /// </summary>
        /// <param name="workItem">The work item.</param>
        public ValidationStrategy(WorkItem workItem)
        {
            // This is the only assignment of WorkItem, and every lazily created helper depends on
            // it.
            this.WorkItem = workItem;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize the Status plugin systemData
        /// </summary>
        public void Initialize()
        {
            using (DmsRecorder.RecordScope(OpCodes.ValidationStrategyModule.Initialize))
            {
                // Execute never calls this, so Initialize must run first for ArchiveSetup to be
                // filled. Calling Initialize a second time appends the setup entries again,
                // because InitPlugInStatus only adds to ArchiveSetup.
                this.InitPlugInStatus();
            }
        }

        /// <summary>
        /// Executes the validations.
        /// </summary>
        /// <returns>Return the DQ tool plug-in status. </returns>
        /// <exception cref="DQPlugInException">Throws when the validation fails.</exception>
        public DQToolPlugInStatus Execute()
        {
            using (IRecorderScope recorderScope = DmsRecorder.RecordScope(OpCodes.ValidationStrategyModule.Execute))
            {
                try
                {
                    // Each query catches its own DQPlugInException and returns an empty list. One
                    // failed query therefore still lets the other run, and Execute carries on with
                    // fewer issues.
                    IList<StatusQueryResult> issueInactiveStateDocuments = this.GetIssueDocumentsByInactiveState();
                    IList<StatusQueryResult> issueNotExistingStateDocuments = this.GetIssueDocumentsByNotExistingState();

                    // Document results must be created before the failure group, because
                    // CreateFailureGroup works on the same StatusPrinciples instance that received
                    // them.
                    this.HandleIssues(issueInactiveStateDocuments, issueNotExistingStateDocuments);
                    this.CreateFailureGroup();
                }
                catch (DQPlugInException exception)
                {
                    // The failure is recorded on the shared status before rethrowing, so a later
                    // GetStatus reports HasErrors and the exception even though Execute threw. The
                    // bare throw keeps the original stack trace.
                    this.PlugInStatus.PlugInExceptions.Add(exception);
                    this.PlugInStatus.HasErrors = true;

                    throw;
                }
                catch (Exception exception)
                {
                    // Any other exception is also recorded and logged. It is then wrapped in a
                    // DQPlugInException with Resource.Exc00001 and the original as inner
                    // exception, so callers only ever catch DQPlugInException.
                    this.PlugInStatus.PlugInExceptions.Add(exception);
                    this.PlugInStatus.HasErrors = true;

                    DmsRecorder.RecordError(OpCodes.ValidationStrategyModule.Execute, exception);

                    throw new DQPlugInException(Resource.Exc00001, exception);
                }

                // Reached only when no exception escaped, so the scope records a return value only
                // for successful runs.
                recorderScope.SetScopeReturnValue(PlugInStatus);
                return this.PlugInStatus;
            }
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <returns> Returns the DQ tool plug-in status. </returns>
        public DQToolPlugInStatus GetStatus()
        {
            using (IRecorderScope recorderScope = DmsRecorder.RecordScope(OpCodes.ValidationStrategyModule.GetStatus))
            {
                // Runs no checks and only returns the current state. Before Execute, that is
                // whatever InitPlugInStatus set, or a newly created status if neither method has
                // run.
                recorderScope.SetScopeReturnValue(this.PlugInStatus);
                return this.PlugInStatus;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Getter for the DMS data provider <see cref="IDMSDataProvider"/>.
        /// The provider reads DMS information from the DMS for internal use and best practices.
        /// </summary>
        /// <value>
        /// The DMS data provider <see cref="IDMSDataProvider"/>
        /// </value>
        internal Func<string, string, IDictionary<string, string>, DataSet> DmsDataProvider
        {
            get
            {
                // The method group becomes a delegate bound to the StatusDataProvider instance,
                // which is created at this point if needed. Without a WorkItem that property is
                // null, and reading this delegate throws a NullReferenceException.
                return this.StatusDataProvider.ProvideDmsData;
            }
        }

        /// <summary>
        /// Getter for the proposed data provider <see cref="IDMSDataProvider"/>.
        /// The provider contends data for the changes of the issue resolver.
        /// </summary>
        /// <value>
        /// The proposed data provider <see cref="IDMSDataProvider"/>
        /// </value>
        internal Action<DQToolDocumentResult, IDictionary<string, string>> ProposedDataProvider
        {
            get
            {
                // This branch is taken only when there is no WorkItem, so anything using this
                // delegate must allow for null.
                if (this.StatusProposedDataProvider == null)
                {
                    return null;
                }
                return this.StatusProposedDataProvider.ProvideProposedData;
            }
        }

        /// <summary>
        /// Create a collection of custom spalten which hold informations for the customs summery grid.
        /// </summary>
        /// <returns> Returns a collection of custom fields, otherwise an empty collection. </returns>
        private IList<DQToolCustomField> CreateCustomFields()
        {
            using (DmsRecorder.RecordScope(OpCodes.ValidationStrategyModule.CreateCustomFields))
            {
                List<DQToolCustomField> customGridFields = new List<DQToolCustomField>();
                // Each caption is paired with a source column for each archive type. For example,
                // "Dokumentnummer" reads DOKU_NR for DMS and EGS but BELEG_NR for Boerse. Likewise
                // "Status" reads BELEG_STATUS and "VJ" reads JAHR for Boerse. The mandant and
                // modify-date fields are created without an archive type.
                DQToolCustomField docNumDms = DQToolCustomField.CreateNewDQToolCustomField("Dokumentnummer", "DOKU_NR", DQToolArchiveType.DMS, typeof(int));
                DQToolCustomField docNumEgs = DQToolCustomField.CreateNewDQToolCustomField("Dokumentnummer", "DOKU_NR", DQToolArchiveType.EGS, typeof(int));
                DQToolCustomField boNumBoerse = DQToolCustomField.CreateNewDQToolCustomField("Dokumentnummer", "BELEG_NR", DQToolArchiveType.Boerse, typeof(int));
                DQToolCustomField mandantNum = DQToolCustomField.CreateNewDQToolCustomField("Mandantennummer", "MANDANT_NR", typeof(int));
                DQToolCustomField mandantName = DQToolCustomField.CreateNewDQToolCustomField("Mandantenbezeichnung", "MANDANT_BEZ");
                DQToolCustomField docStateDms = DQToolCustomField.CreateNewDQToolCustomField("Status", "DOKU_STATUS", DQToolArchiveType.DMS);
                DQToolCustomField docStateEgs = DQToolCustomField.CreateNewDQToolCustomField("Status", "DOKU_STATUS", DQToolArchiveType.EGS);
                DQToolCustomField boStateBoerse = DQToolCustomField.CreateNewDQToolCustomField("Status", "BELEG_STATUS", DQToolArchiveType.Boerse);
                DQToolCustomField archive = DQToolCustomField.CreateNewDQToolCustomField("Archiv", "TYPE", DQToolArchiveType.None, false, true);
                DQToolCustomField subjectNdmsDoku = DQToolCustomField.CreateNewDQToolCustomField("Betreff", "BETREFF", DQToolArchiveType.DMS);
                DQToolCustomField subjectNdmsDokuEgs = DQToolCustomField.CreateNewDQToolCustomField("Betreff", "BETREFF", DQToolArchiveType.EGS);
                DQToolCustomField subjectNdmsBeleg = DQToolCustomField.CreateNewDQToolCustomField("Betreff", "BEMERKUNG", DQToolArchiveType.Boerse);
                DQToolCustomField settlementDms = DQToolCustomField.CreateNewDQToolCustomField("Erlediger", "ERLEDIGUNG_BEZ", DQToolArchiveType.DMS);
                DQToolCustomField settlementEgs = DQToolCustomField.CreateNewDQToolCustomField("Erlediger", "ERLEDIGUNG_BEZ", DQToolArchiveType.EGS);
                DQToolCustomField creationDateDms = DQToolCustomField.CreateNewDQToolCustomField("Erstelldatum", "ERSTELL_DATUM", DQToolArchiveType.DMS, typeof(DateTime));
                DQToolCustomField creationDateEgs = DQToolCustomField.CreateNewDQToolCustomField("Erstelldatum", "ERSTELL_DATUM", DQToolArchiveType.EGS, typeof(DateTime));
                DQToolCustomField modifyDate = DQToolCustomField.CreateNewDQToolCustomField("Änderungsdatum", "USER_MODIFYDATE", typeof(DateTime));
                DQToolCustomField yearDms = DQToolCustomField.CreateNewDQToolCustomField("VJ", "VJ", DQToolArchiveType.DMS);
                DQToolCustomField yearEgs = DQToolCustomField.CreateNewDQToolCustomField("VJ", "VJ", DQToolArchiveType.EGS);
                DQToolCustomField yearBo = DQToolCustomField.CreateNewDQToolCustomField("VJ", "JAHR", DQToolArchiveType.Boerse);

                // The order of adding differs from the order of declaring: the archive field goes
                // after the two mandant fields and before the status fields. The returned list
                // holds 20 fields in exactly this order.
                customGridFields.Add(docNumDms);
                customGridFields.Add(docNumEgs);
                customGridFields.Add(boNumBoerse);
                customGridFields.Add(mandantNum);
                customGridFields.Add(mandantName);
                customGridFields.Add(archive);
                customGridFields.Add(docStateDms);
                customGridFields.Add(docStateEgs);
                customGridFields.Add(boStateBoerse);
                customGridFields.Add(subjectNdmsDoku);
                customGridFields.Add(subjectNdmsDokuEgs);
                customGridFields.Add(subjectNdmsBeleg);
                customGridFields.Add(settlementDms);
                customGridFields.Add(settlementEgs);
                customGridFields.Add(creationDateDms);
                customGridFields.Add(creationDateEgs);
                customGridFields.Add(modifyDate);
                customGridFields.Add(yearDms);
                customGridFields.Add(yearEgs);
                customGridFields.Add(yearBo);

                return customGridFields;
            }
        }

        /// <summary>
        /// Initializes the plug-in status.
        /// </summary>
        private void InitPlugInStatus()
        {
            using (DmsRecorder.RecordScope(OpCodes.ValidationStrategyModule.InitPlugInStatus))
            {

                // Set archive setup names for the existing tables.
                if (this.SystemManager.ExistsTable("I_ARCHIV"))
                {
                    // Only tables the system manager reports as existing get a setup entry. For
                    // example, a database without I_BELEG ends up with entries for I_ARCHIV and
                    // I_KAMMER only.
                    this.PlugInStatus.ArchiveSetup.Add(new DQToolArchivSetup("I_ARCHIV"));
                }
                if (this.SystemManager.ExistsTable("I_KAMMER"))
                {
                    this.PlugInStatus.ArchiveSetup.Add(new DQToolArchivSetup("I_KAMMER"));
                }
                if (this.SystemManager.ExistsTable("I_BELEG"))
                {
                    this.PlugInStatus.ArchiveSetup.Add(new DQToolArchivSetup("I_BELEG"));
                }

                // Set package size and execute in packages.
                this.PlugInStatus.PackageSize = 1000000;
                // These options, including the package size assigned just above, live on the
                // shared status, which is later passed to both DataAccess queries.
                this.PlugInStatus.ExecuteByPackage = true;
                this.PlugInStatus.PlugInId = 5;
            }
        }

        /// <summary>
        /// Gets all existing tables from the database schema.
        /// </summary>
        /// <returns> Returns a collection of existing table names. </returns>
        private IList<string> GetExistingTables()
        {
            using (IRecorderScope recorderScope = DmsRecorder.RecordScope(OpCodes.ValidationStrategyModule.GetExistingTables))
            {
                // Built afresh on every call. Execute calls this once for each query, so every run
                // checks table existence six times. The list order is archive, receipt, chamber,
                // which differs from the order of the ArchiveSetup entries.
                IList<string> existingTables = new List<string>();
                if (this.SystemManager.ExistsTable("I_ARCHIV"))
                {
                    existingTables.Add("I_ARCHIV");
                }
                if (this.SystemManager.ExistsTable("I_BELEG"))
                {
                    existingTables.Add("I_BELEG");
                }
                if (this.SystemManager.ExistsTable("I_KAMMER"))
                {
                    existingTables.Add("I_KAMMER");
                }

                recorderScope.SetScopeReturnValue(existingTables);
                return existingTables;
            }
        }

        /// <summary>
        /// Gets all entries by the inactive document state.
        /// </summary>
        /// <returns> Returns a collection of status query results. </returns>
        private IList<StatusQueryResult> GetIssueDocumentsByInactiveState()
        {
            using (IRecorderScope recorderScope = DmsRecorder.RecordScope(OpCodes.ValidationStrategyModule.GetIssueDocumentsByInactiveState))
            {
                // Starts as an empty list so that a DQPlugInException yields an empty result
                // instead of null. Exceptions of other types still propagate to Execute.
                IList<StatusQueryResult> issueInactiveStateDocuments = new List<StatusQueryResult>();
                try
                {
                    issueInactiveStateDocuments = this.DataAccess.ExecuteInactiveStateSqlQuery(this.GetExistingTables(), this.PlugInStatus);
                }
                catch (DQPlugInException exception)
                {
                    // Only the message is recorded. The failure is not added to the plug-in
                    // status, and Execute goes on to the second query.
                    DmsRecorder.RecordError(OpCodes.ValidationStrategyModule.GetIssueDocumentsByInactiveState, exception.Message);
                }

                recorderScope.SetScopeReturnValue(issueInactiveStateDocuments);
                return issueInactiveStateDocuments;
            }
        }

        /// <summary>
        /// Gets all entries by the not existing document state.
        /// </summary>
        /// <returns> Returns a collection of status query results. </returns>
        private IList<StatusQueryResult> GetIssueDocumentsByNotExistingState()
        {
            using (IRecorderScope recorderScope = DmsRecorder.RecordScope(OpCodes.ValidationStrategyModule.GetIssueDocumentsByNotExistingState))
            {
                // Same pattern as the inactive-state query: an empty list when a DQPlugInException
                // occurs, and other exceptions propagate.
                IList<StatusQueryResult> issueNotExistingStateDocuments = new List<StatusQueryResult>();

                try
                {
                    issueNotExistingStateDocuments = this.DataAccess.ExecuteNotExistingStateSqlQuery(this.GetExistingTables(), this.PlugInStatus);
                }
                catch (DQPlugInException exception)
                {
                    DmsRecorder.RecordError(OpCodes.ValidationStrategyModule.GetIssueDocumentsByNotExistingState, exception.Message);
                }

                recorderScope.SetScopeReturnValue(issueNotExistingStateDocuments);
                return issueNotExistingStateDocuments;
            }
        }

        /// <summary>
        /// Creates the document results.
        /// </summary>
        /// <param name="issueDocuments">The issue documents.</param>
        /// <param name="type">Insufficient use of statuses or a not existing current state.</param>
        private void CreateDocumentResults(IList<StatusQueryResult> issueDocuments, IssueType type)
        {
            using (DmsRecorder.RecordScope(OpCodes.ValidationStrategyModule.CreateDocumentResults))
            {
                // The issue type tells StatusPrinciples which classification to attach to these
                // query results.
                this.StatusPrinciples.CreateDocumentResults(issueDocuments, type);
            }
        }

        /// <summary>
        /// Creates the failure group.
        /// </summary>
        private void CreateFailureGroup()
        {
            using (DmsRecorder.RecordScope(OpCodes.ValidationStrategyModule.CreateFailureGroup))
            {
                // Groups whatever document results StatusPrinciples has gathered from the
                // HandleIssues calls before it.
                this.StatusPrinciples.CreateFailureGroup();
            }
        }

        /// <summary>
        /// Handles the issue documents according to their classification into inactive and currently non-existent documents.
        /// </summary>
        /// <param name="inactiveStateDocuments">The inactive state documents.</param>
        /// <param name="notExistingStateDocuments">The currently non-existent documents.</param>
        private void HandleIssues(IList<StatusQueryResult> inactiveStateDocuments, IList<StatusQueryResult> notExistingStateDocuments)
        {
            using (DmsRecorder.RecordScope(OpCodes.ValidationStrategyModule.HandleIssues))
            {
                try
                {
                    // Both calls share one try block, so a DQPlugInException while creating the
                    // inactive-state results skips the not-existing-state results. Execute still
                    // goes on to CreateFailureGroup, with the status flagged as failed.
                    this.CreateDocumentResults(inactiveStateDocuments, IssueType.InactiveState);
                    this.CreateDocumentResults(notExistingStateDocuments, IssueType.NotExistingState);
                }
                catch (DQPlugInException exception)
                {
                    // The failure is recorded on the shared status, so the incomplete results are
                    // not taken for a successful run; Execute returns normally.
                    this.PlugInStatus.PlugInExceptions.Add(exception);
                    this.PlugInStatus.HasErrors = true;
                    DmsRecorder.RecordError(OpCodes.ValidationStrategyModule.HandleIssues, exception.Message);
                }
            }
        }
        #endregion
    }
}
