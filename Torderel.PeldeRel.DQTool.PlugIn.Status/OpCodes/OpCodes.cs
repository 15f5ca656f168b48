/*
 * Defines the operation codes for the modules of the Status plug-in, which label
 * recorder scopes and recorded errors. Each module class turns a small per-operation number into
 * an OPCode. That code also carries the business domain, two fixed numbers shared by all classes
 * and the class's own module value, so equal numbers in different classes stay distinct.
 */
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using Torderel.Framework.Diagnostics.RealTimeTracing;

namespace Torderel.PeldeRel.DQTool.PlugIn.Status.OpCodes
{
    public sealed class DataAccessModule : PlugInStatusComponent
    {
        private const PlugInStatusComponent.Module MODULE = PlugInStatusComponent.Module.DataAccess;

        /// <summary>
        /// Numbers run from 1 upward without gaps. A new code should take the next free number in
        /// this class, since a repeated number would give two operations the same code.
        /// </summary>
        public static readonly OPCode MapToStatusQueryResult = Create(1);
        public static readonly OPCode GetIntValueFromField = Create(2);
        public static readonly OPCode ExecuteInactiveStateSqlQuery = Create(3);
        public static readonly OPCode ExecuteNotExistingStateSqlQuery = Create(4);
        public static readonly OPCode GetExistingStatesStatementByTable = Create(5);
        public static readonly OPCode GetInactiveStateStatementByTable = Create(6);
        public static readonly OPCode GetInactiveStatesByTable = Create(7);
        public static readonly OPCode GetInactiveStateDocumentsStatementByTable = Create(8);
        public static readonly OPCode GetExistingStatesByTable = Create(9);
        public static readonly OPCode GetExistingStateDocumentsStatementByTable = Create(10);
        public static readonly OPCode GetAllStatesFromNDokuStatus = Create(11);
        public static readonly OPCode GetAllStatesFromNBoDokuStatus = Create(12);
        public static readonly OPCode GetAllStatesFromNBelegStatus = Create(13);

        #region Methods

        /// <summary>
        /// Tags default to None, and no code in this class passes any.
        /// </summary>
        private static OPCode Create(int code, OPCodeTags tags = OPCodeTags.None)
        {
            return new OPCode(OPDomain.Business,
                9,
                62,
                (int)MODULE,
                code,
                tags);
        }
        #endregion
    }

    /// <summary>
    /// Built the same way as DataAccessModule, only MODULE differs. That difference keeps
    /// ProvideDmsData = 1 apart from MapToStatusQueryResult = 1.
    /// </summary>
    public sealed class StatusDataProviderModule : PlugInStatusComponent
    {
        private const PlugInStatusComponent.Module MODULE = PlugInStatusComponent.Module.StatusDataProvider;

        public static readonly OPCode ProvideDmsData = Create(1);
        public static readonly OPCode ReadAllDocStates = Create(2);
        public static readonly OPCode ReadAllBelegStates = Create(3);

        #region Methods

        private static OPCode Create(int code, OPCodeTags tags = OPCodeTags.None)
        {
            return new OPCode(OPDomain.Business,
                9,
                62,
                (int)MODULE,
                code,
                tags);
        }
        #endregion
    }

    public sealed class ValidationStrategyModule : PlugInStatusComponent
    {
        private const PlugInStatusComponent.Module MODULE = PlugInStatusComponent.Module.ValidationStrategy;

        public static readonly OPCode Initialize = Create(1);
        public static readonly OPCode GetStatus = Create(2);
        public static readonly OPCode Execute = Create(3);
        public static readonly OPCode CreateCustomFields = Create(4);
        public static readonly OPCode InitPlugInStatus = Create(5);
        public static readonly OPCode GetExistingTables = Create(6);
        public static readonly OPCode GetIssueDocumentsByInactiveState = Create(7);
        public static readonly OPCode GetIssueDocumentsByNotExistingState = Create(8);
        public static readonly OPCode CreateDocumentResults = Create(9);
        public static readonly OPCode CreateFailureGroup = Create(10);
        public static readonly OPCode HandleIssues = Create(11);

        #region Methods

        private static OPCode Create(int code, OPCodeTags tags = OPCodeTags.None)
        {
            return new OPCode(OPDomain.Business,
                9,
                62,
                (int)MODULE,
                code,
                tags);
        }
        #endregion
    }

    public sealed class StatusPrinciplesModule : PlugInStatusComponent
    {
        private const PlugInStatusComponent.Module MODULE = PlugInStatusComponent.Module.StatusPrinciples;

        public static readonly OPCode CreateDocumentResults = Create(1);
        public static readonly OPCode CreateFailureGroup = Create(2);

        #region Methods

        private static OPCode Create(int code, OPCodeTags tags = OPCodeTags.None)
        {
            return new OPCode(OPDomain.Business,
                9,
                62,
                (int)MODULE,
                code,
                tags);
        }
        #endregion
    }

    public sealed class StatusProposedDataProviderModule : PlugInStatusComponent
    {
        private const PlugInStatusComponent.Module MODULE = PlugInStatusComponent.Module.StatusProposedDataProvider;

        public static readonly OPCode ProvideProposedData = Create(1);

        #region Methods

        private static OPCode Create(int code, OPCodeTags tags = OPCodeTags.None)
        {
            return new OPCode(OPDomain.Business,
                9,
                62,
                (int)MODULE,
                code,
                tags);
        }
        #endregion
    }

}
