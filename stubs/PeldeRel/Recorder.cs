// Stand-in for the PeldeRel recorder (Torderel.PeldeRel.Shared.Interfaces.Recorder.*): scopes and errors,
// each labelled by an operation code, written to the trace listeners.
using System;
using System.Diagnostics;

namespace Torderel.PeldeRel.Shared.Interfaces.Recorder
{
    /// <summary>Category names of the recorder's trace output.</summary>
    public static class RecorderCategories
    {
        public const string Recorder = "Recorder";
    }
}

namespace Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation
{
    /// <summary>Why a scope is recorded.</summary>
    public enum Reasons
    {
        Action,
        Business,
        CallContext,
        Checks,
        Clear,
        DataAccess,
        DebuggingInformation,
        Information,
        Krypta,
        METHOD,
        ReadOnly,
        TechnicalError
    }

    public enum OPDomain
    {
        Business,
        Technical
    }

    [Flags]
    public enum OPCodeTags
    {
        None = 0
    }

    /// <summary>Labels one operation: domain, product, component, module and code.</summary>
    public class OPCode
    {
        public OPCode(OPDomain domain, int product, int component, int module, int code, OPCodeTags tags = OPCodeTags.None)
        {
            Domain = domain;
            Product = product;
            Component = component;
            Module = module;
            Code = code;
            Tags = tags;
        }

        public OPDomain Domain { get; }
        public int Product { get; }
        public int Component { get; }
        public int Module { get; }
        public int Code { get; }
        public OPCodeTags Tags { get; }

        public override string ToString()
        {
            return string.Format("{0}-{1}-{2}-{3}-{4}", Domain, Product, Component, Module, Code);
        }
    }

    /// <summary>One recorded scope; ends when disposed.</summary>
    public interface IRecorderScope : IDisposable
    {
        void SetScopeReturnValue(object value);
        void RecordInformation(string format, params object[] args);
    }

    /// <summary>Records scopes and errors of the PeldeRel components.</summary>
    public static class DmsRecorder
    {
        public static IRecorderScope RecordScope(OPCode opCode)
        {
            return new RecorderScope(opCode, null);
        }

        public static IRecorderScope RecordScope(Reasons reason, OPCode opCode)
        {
            return new RecorderScope(opCode, reason.ToString());
        }

        public static IRecorderScope RecordScope(Reasons reason, OPCode opCode, string format, params object[] args)
        {
            return new RecorderScope(opCode, reason + " " + Format(format, args));
        }

        public static IRecorderScope RecordScope(Reasons reason, OPCode opCode, string details, string category, object caller, params object[] args)
        {
            return new RecorderScope(opCode, string.Format("{0} {1} {2} {3}", reason, category, caller?.GetType().Name, Format(details, args)));
        }

        public static void RecordError(OPCode opCode, Exception exception)
        {
            Trace.WriteLine(string.Format("[{0}] error: {1}", opCode, exception), RecorderCategories.Recorder);
        }

        public static void RecordError(OPCode opCode, string message)
        {
            Trace.WriteLine(string.Format("[{0}] error: {1}", opCode, message), RecorderCategories.Recorder);
        }

        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }

        private sealed class RecorderScope : IRecorderScope
        {
            private readonly OPCode _opCode;

            public RecorderScope(OPCode opCode, string details)
            {
                _opCode = opCode;
                Trace.WriteLine(string.Format("[{0}] enter {1}", opCode, details), RecorderCategories.Recorder);
            }

            public void SetScopeReturnValue(object value)
            {
                Trace.WriteLine(string.Format("[{0}] returns {1}", _opCode, value), RecorderCategories.Recorder);
            }

            public void RecordInformation(string format, params object[] args)
            {
                Trace.WriteLine(string.Format("[{0}] {1}", _opCode, Format(format, args)), RecorderCategories.Recorder);
            }

            public void Dispose()
            {
                Trace.WriteLine(string.Format("[{0}] leave", _opCode), RecorderCategories.Recorder);
            }
        }
    }
}
