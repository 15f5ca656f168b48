/*
 * Defines the operation codes of the DokuBelegNummer plug-in's modules, which label recorder scopes
 * and recorded errors, in the same form as the Status plug-in's.
 */
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

namespace Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer.OpCodes
{
    public class PlugInDokuBelegNummerComponent
    {
        public enum Module
        {
            Principles = 1,
            DataAccess
        }

        /// <summary>
        /// Tags default to None, and no code of this plug-in passes any.
        /// </summary>
        protected static OPCode Create(Module module, int code, OPCodeTags tags = OPCodeTags.None)
        {
            return new OPCode(OPDomain.Business,
                9,
                64,
                (int)module,
                code,
                tags);
        }
    }

    public sealed class PrinciplesModule : PlugInDokuBelegNummerComponent
    {
        private const Module MODULE = Module.Principles;

        public static readonly OPCode CreateValidationItems = Create(MODULE, 1);
    }

    public sealed class DataAccessModule : PlugInDokuBelegNummerComponent
    {
        private const Module MODULE = Module.DataAccess;

        public static readonly OPCode ExecuteDokuBelegNumberIsZero = Create(MODULE, 1);
        public static readonly OPCode ExecuteDuplicateDokuBelegNumber = Create(MODULE, 2);
        public static readonly OPCode ExecuteNextFreeDocumentNumber = Create(MODULE, 3);
        public static readonly OPCode GetNextFreeDocumentNumber = Create(MODULE, 4);
        public static readonly OPCode GetDokuBelegNummerIsZero = Create(MODULE, 5);
        public static readonly OPCode GetDuplicateDokuBelegNummer = Create(MODULE, 6);
        public static readonly OPCode MapToDocResult = Create(MODULE, 7);
        public static readonly OPCode GetIntValuesFromField = Create(MODULE, 8);
    }
}
