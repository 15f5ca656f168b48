/*
 * Defines the operation codes of the ARP plug-in's modules, which label recorder scopes and recorded
 * errors, in the same form as the Status plug-in's: business domain, the two fixed numbers of the
 * DQ Tool plug-ins, the module and a per-operation number. The data provider's codes are constants,
 * because its [Record] attributes take them.
 */
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

namespace Torderel.PeldeRel.DQTool.PlugIn.ARP.OpCodes
{
    /// <summary>
    /// Base of every module class here, which derives from it only to reach the protected Create
    /// factory and the Module enum without qualifying them.
    /// </summary>
    public class PlugInARPComponent
    {
        /// <summary>
        /// ValidationStrategy is pinned to 1, and each later member takes the next number, so
        /// ARPDataProvider is 2 and ARPSharedLayerAccess is 7. Inserting a member in the middle
        /// would renumber every module after it and change all of their codes, so new modules
        /// belong at the end.
        /// </summary>
        public enum Module
        {
            /// <summary>
            /// Explicitly 1 rather than the enum default 0, so no module number is 0.
            /// </summary>
            ValidationStrategy = 1,
            ARPDataProvider,
            ARPProposedDataProvider,
            ARPPrinciples,
            AutomaticCleanUp,
            DataBaseAccess,
            ARPSharedLayerAccess
        }

        /// <summary>
        /// Tags default to None, and no code of this plug-in passes any.
        /// </summary>
        protected static OPCode Create(Module module, int code, OPCodeTags tags = OPCodeTags.None)
        {
            // The module enters as its integer value. For example, Create(Module.DataBaseAccess,
            // 3) yields Business, 9, 61, 6, 3 with no tags, which is the GetStatementByTable code
            // below.
            return new OPCode(OPDomain.Business,
                9,
                61,
                (int)module,
                code,
                tags);
        }
    }

    /// <summary>
    /// Unlike its siblings, this class has neither a MODULE constant nor any Create call. It holds
    /// only per-operation numbers as plain ints, and the module number 2 from the enum is not
    /// applied in this class.
    /// </summary>
    public sealed class ARPDataProviderModule : PlugInARPComponent
    {
        /// <summary>
        /// A const value is copied into each place that uses it at compile time, so changing one of
        /// these numbers reaches other assemblies only when they are rebuilt.
        /// </summary>
        public const int ProvideDmsData = 1;
        public const int IsDmsProviderDataToLarge = 2;
        public const int OnBrowsingRequested = 3;
        public const int GetPreallocationData = 4;
        /// <summary>
        /// Shares its name with ARPSharedLayerAccessModule.GetOrdnerDescriptions, but the two are
        /// unrelated values: this one is the int 5, the other an OPCode with module 7 and number
        /// 17.
        /// </summary>
        public const int GetOrdnerDescriptions = 5;
        public const int GetRegisterDescriptions = 6;
    }

    /// <summary>
    /// Module 1. Its eleven codes are numbered 1 to 11 in declaration order, and each per-operation
    /// number occurs once within the class.
    /// </summary>
    public sealed class ValidationStrategyModule : PlugInARPComponent
    {
        /// <summary>
        /// Each module class fixes its module once in this constant, so every Create call in the
        /// class stamps the same module number.
        /// </summary>
        private const Module MODULE = Module.ValidationStrategy;

        /// <summary>
        /// Static readonly fields are built by the class's static initialisation before their first
        /// use. Each code is created once and then shared, giving Business, 9, 61, 1, 1 here.
        /// </summary>
        public static readonly OPCode Initialize = Create(MODULE, 1);
        public static readonly OPCode Execute = Create(MODULE, 2);
        public static readonly OPCode GetStatus = Create(MODULE, 3);
        public static readonly OPCode GetCustomGridData = Create(MODULE, 4);
        public static readonly OPCode InitPlugInStatus = Create(MODULE, 5);
        public static readonly OPCode CreateCustomGridFields = Create(MODULE, 6);
        public static readonly OPCode FindIssueDocumentsBySql = Create(MODULE, 7);
        public static readonly OPCode GetExistingTables = Create(MODULE, 8);
        public static readonly OPCode FindPrinciples = Create(MODULE, 9);
        public static readonly OPCode FindValuesForAutomaticCleanUp = Create(MODULE, 10);
        public static readonly OPCode IsARPCorrect = Create(MODULE, 11);
    }

    /// <summary>
    /// Module 3. It holds a single code, so ProvideProposedData is Business, 9, 61, 3, 1.
    /// </summary>
    public sealed class ARPPropesedDataProviderModule : PlugInARPComponent
    {
        private const Module MODULE = Module.ARPProposedDataProvider;

        public static readonly OPCode ProvideProposedData = Create(MODULE, 1);
    }

    /// <summary>
    /// Module 4 with ten codes. The five finder codes come first, then grouping and the
    /// document-result codes, ending with CreateIncorrectData at 4, 10.
    /// </summary>
    public sealed class ARPPrinciplesModule : PlugInARPComponent
    {
        private const Module MODULE = Module.ARPPrinciples;

        public static readonly OPCode FindIncorrectAreaIdDescriptionConnection = Create(MODULE, 1);
        public static readonly OPCode FindIncorrectFolderIdDescriptionConnection = Create(MODULE, 2);
        public static readonly OPCode FindIncorrectRegisterIdDescriptionConnection = Create(MODULE, 3);
        public static readonly OPCode FindDeadRegister = Create(MODULE, 4);
        public static readonly OPCode FindDeadFolder = Create(MODULE, 5);
        public static readonly OPCode CreateIssueGroups = Create(MODULE, 6);
        public static readonly OPCode ExistsDocumentResult = Create(MODULE, 7);
        public static readonly OPCode GetDocumentResult = Create(MODULE, 8);
        public static readonly OPCode HandleIssueDocument = Create(MODULE, 9);
        public static readonly OPCode CreateIncorrectData = Create(MODULE, 10);
    }

    /// <summary>
    /// Module 5 with eighteen consecutive codes, from
    /// FindValuesForIncorrectRegisterIdDescriptionConnection at 5, 1 to GetTemporryField at 5, 18.
    /// </summary>
    public sealed class AutomaticCleanUpModule : PlugInARPComponent
    {
        private const Module MODULE = Module.AutomaticCleanUp;

        /// <summary>
        /// The three FindValuesFor…IdDescriptionConnection codes are numbered register, folder,
        /// area. This matches the order in which ValidationStrategy calls them.
        /// </summary>
        public static readonly OPCode FindValuesForIncorrectRegisterIdDescriptionConnection = Create(MODULE, 1);
        public static readonly OPCode FindValuesForIncorrectOrdnerIdDescriptionConnection = Create(MODULE, 2);
        public static readonly OPCode FindValuesForIncorrectBereichIdDescriptionConnection = Create(MODULE, 3);
        public static readonly OPCode FindValuesForDeadRegister = Create(MODULE, 4);
        public static readonly OPCode FindValuesForDeadOrdner = Create(MODULE, 5);
        public static readonly OPCode FindLastIncorrectEntry = Create(MODULE, 6);
        public static readonly OPCode SetRegisterProposedDataByFolderDescription = Create(MODULE, 7);
        public static readonly OPCode SetRegisterProposedDataByFolderId = Create(MODULE, 8);
        public static readonly OPCode SetFolderProposedDataByAreaDescription = Create(MODULE, 9);
        public static readonly OPCode SetFolderProposedDataByAreaId = Create(MODULE, 10);
        public static readonly OPCode SetFolderProposedDataByAreaDescriptionAndRegisterDescription = Create(MODULE, 11);
        public static readonly OPCode SetAreaProposedDataByAreaDescription = Create(MODULE, 12);
        public static readonly OPCode SetAreaProposedDataByAreaId = Create(MODULE, 13);
        public static readonly OPCode SetAreaProposedDataByFolderDescriptionAndRegisterDescription = Create(MODULE, 14);
        public static readonly OPCode GetGroupsByIssueKey = Create(MODULE, 15);
        public static readonly OPCode GetGroupsByUserInteraction = Create(MODULE, 16);
        public static readonly OPCode SynchronizeGroupDocuments = Create(MODULE, 17);
        public static readonly OPCode GetTemporryField = Create(MODULE, 18);
    }

    /// <summary>
    /// Module 6. Its three codes cover the validation query, reading an int field and building a
    /// statement per table.
    /// </summary>
    public sealed class DataBaseAccessModule : PlugInARPComponent
    {
        private const Module MODULE = Module.DataBaseAccess;

        public static readonly OPCode ExcuteArpValidationQuery = Create(MODULE, 1);
        public static readonly OPCode GetIntValueFromField = Create(MODULE, 2);
        public static readonly OPCode GetStatementByTable = Create(MODULE, 3);
    }

    /// <summary>
    /// Module 7 with thirty-eight codes numbered 1 to 38 without gaps. Because the per-operation
    /// numbers count from 1 again in every module, only the module and number together tell two
    /// codes apart.
    /// </summary>
    public sealed class ARPSharedLayerAccessModule : PlugInARPComponent
    {
        private const Module MODULE = Module.ARPSharedLayerAccess;

        /// <summary>
        /// The Exist… and Exists… codes are spread across several numbers instead of forming one
        /// block. A code's number reflects only its position in this list, not what kind of lookup
        /// it labels.
        /// </summary>
        public static readonly OPCode ExistBereichId = Create(MODULE, 1);
        public static readonly OPCode ExistOrdnerId = Create(MODULE, 2);
        public static readonly OPCode ExistRegisterId = Create(MODULE, 3);
        public static readonly OPCode ExistsOrdnerByRegisterId = Create(MODULE, 4);
        public static readonly OPCode ExistsBereichByOrdnerId = Create(MODULE, 5);
        public static readonly OPCode ExistsBereichByOrdnerBez = Create(MODULE, 6);
        public static readonly OPCode ExistsBereichBez = Create(MODULE, 7);
        public static readonly OPCode GetBereichBezById = Create(MODULE, 8);
        public static readonly OPCode GetOrdnerBezById = Create(MODULE, 9);
        public static readonly OPCode GetRegisterBezById = Create(MODULE, 10);
        public static readonly OPCode GetBereichIdByBez = Create(MODULE, 11);
        public static readonly OPCode GetOrdnerIdByBez = Create(MODULE, 12);
        public static readonly OPCode GetRegisterIdByBez = Create(MODULE, 13);
        public static readonly OPCode GetOrdnerLinkByRegisterIdAndDescription = Create(MODULE, 14);
        public static readonly OPCode GetBereichLinkByOrdnerIdAndDescription = Create(MODULE, 15);
        public static readonly OPCode GetBereichDescriptions = Create(MODULE, 16);
        public static readonly OPCode GetOrdnerDescriptions = Create(MODULE, 17);
        public static readonly OPCode GetRegisterDescriptions = Create(MODULE, 18);
        public static readonly OPCode GetOrdnerDescriptionsRelatedByBereichId = Create(MODULE, 19);
        public static readonly OPCode GetRegisterDescriptionsRelatedByOrdnerId = Create(MODULE, 20);
        public static readonly OPCode GetRegisterDescriptionsRelatedByBereichId = Create(MODULE, 21);
        public static readonly OPCode GetOrdnerIdByBereichBezAndRegisterBez = Create(MODULE, 22);
        public static readonly OPCode ExistBereichByOrdnerBezAndRegisterBez = Create(MODULE, 23);
        public static readonly OPCode GetBereichIdByOrdnerBezAndRegisterBez = Create(MODULE, 24);
        public static readonly OPCode GetBereichIdByOrdnerId = Create(MODULE, 25);
        public static readonly OPCode IsOrdnerValid = Create(MODULE, 26);
        public static readonly OPCode IsOrdnerRegisterValid = Create(MODULE, 27);
        public static readonly OPCode IsBereichOrdnerValid = Create(MODULE, 28);
        public static readonly OPCode GetBereichBezByOrdnerId = Create(MODULE, 29);
        public static readonly OPCode GetOrdnerBezByRegisterBez = Create(MODULE, 30);
        public static readonly OPCode GetOrdnerIdByRegisterId = Create(MODULE, 31);
        public static readonly OPCode GetRegisterDescriptionsRelatedByBereich = Create(MODULE, 32);
        public static readonly OPCode GetOrdnerDescriptionsRelatedByBereich = Create(MODULE, 33);
        public static readonly OPCode GetRegisterDescriptionsRelatedByBereichAndOrdner = Create(MODULE, 34);
        public static readonly OPCode GetArpBereicheFromSharedLayer = Create(MODULE, 35);
        public static readonly OPCode GetArpOrdnerFromSharedLayer = Create(MODULE, 36);
        public static readonly OPCode GetArpRegisterFromSharedLayer = Create(MODULE, 37);
        /// <summary>
        /// The highest number in this module is 38. A code added with 39 leaves every existing
        /// code, and anything already recorded under it, unchanged.
        /// </summary>
        public static readonly OPCode ExistsOrdnerByRegisterBez = Create(MODULE, 38);
    }
}
