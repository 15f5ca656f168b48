/*
 * Defines the operation codes of the UniqueDocId plug-in's modules, which label recorder scopes and
 * recorded errors, in the same form as the Status plug-in's.
 */
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

namespace Torderel.PeldeRel.DQTool.PlugIn.UniqueDocId.OpCodes
{
    public class PlugInUniqueDocIdComponent
    {
        public enum Module
        {
            Principles = 1,
            DataBaseAccess
        }

        /// <summary>
        /// Tags default to None, and no code of this plug-in passes any.
        /// </summary>
        protected static OPCode Create(Module module, int code, OPCodeTags tags = OPCodeTags.None)
        {
            return new OPCode(OPDomain.Business,
                9,
                63,
                (int)module,
                code,
                tags);
        }
    }

    public sealed class PrinciplesModule : PlugInUniqueDocIdComponent
    {
        private const Module MODULE = Module.Principles;

        public static readonly OPCode CreateValidationItems = Create(MODULE, 1);
    }

    public sealed class DataBaseAccessModule : PlugInUniqueDocIdComponent
    {
        private const Module MODULE = Module.DataBaseAccess;

        public static readonly OPCode ExecuteMultipleUidQuery = Create(MODULE, 1);
        public static readonly OPCode ExecuteNullOrEmptyUidQuery = Create(MODULE, 2);
        public static readonly OPCode ExecuteUidNotCorrectQuery = Create(MODULE, 3);
        public static readonly OPCode GetMultipleUidStatementByTable = Create(MODULE, 4);
        public static readonly OPCode GetNullOrEmptyUidStatementByTable = Create(MODULE, 5);
        public static readonly OPCode GetUidNotCorrectStatementByTable = Create(MODULE, 6);
        public static readonly OPCode MapToDocResult = Create(MODULE, 7);
        public static readonly OPCode GetIntValueFromField = Create(MODULE, 8);
    }
}
