// Stand-in for the PeldeRel recorder's attribute (Torderel.PeldeRel.Shared.Interfaces.Recorder.Attributes): it marks a
// method for recording by a weaver; without one it does nothing.
using System;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

namespace Torderel.PeldeRel.Shared.Interfaces.Recorder.Attributes
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public sealed class RecordAttribute : Attribute
    {
        public RecordAttribute(Reasons reason)
        {
            Reason = reason;
        }

        public Reasons Reason { get; }
        public int OpCode { get; set; }
        public string Details { get; set; }
        public string TargetMethodNames { get; set; }
        public string DebugCategory { get; set; }
    }

    public static class SharedRecorderConstants
    {
        public static class TargetMethodNames
        {
            public const string Debug = "Debug";
        }

        public static class DebugCategory
        {
            public const string PlugIn = "PlugIn";
        }
    }
}

namespace Torderel.PeldeRel.Shared.Interfaces.Checker.CheckTypes.ArchivCheck
{
    /// <summary>The document tables a check over all documents covers.</summary>
    public static class CheckAllDocuments
    {
        public const string I_ARCHIV = "I_ARCHIV";
        public const string I_BELEG = "I_BELEG";
        public const string I_KAMMER = "I_KAMMER";
    }
}
