/*
 * Operation codes of the Saperion presentation services, which label their recorder scopes and
 * recorded errors. Each module class gives its operations numbers from 1 upward under its own
 * module value.
 */
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

namespace Torderel.PeldeRel.Shared.Saperion.Presentation.OpCodes
{
    public static class ContextContainerServiceModule
    {
        private const int MODULE = 1;

        public static readonly OPCode GetContextContainerBasedOnMask = Create(1);
        public static readonly OPCode GetContextContainer = Create(2);
        public static readonly OPCode DeleteContextContainerBasedOnMask = Create(3);
        public static readonly OPCode DeleteContextContainer = Create(4);

        private static OPCode Create(int code)
        {
            return new OPCode(OPDomain.Technical, 9, 4, MODULE, code);
        }
    }

    public static class SaperionMaskSerialization
    {
        private const int MODULE = 2;

        public static readonly OPCode GetFixedPresetFromField = Create(1);
        public static readonly OPCode ConvertFields = Create(2);
        public static readonly OPCode ReadDefaultPresetFromField = Create(3);
        public static readonly OPCode CheckForDmsStandardPreset = Create(4);
        public static readonly OPCode ReadNameFromField = Create(5);

        private static OPCode Create(int code)
        {
            return new OPCode(OPDomain.Technical, 9, 4, MODULE, code);
        }
    }
}
