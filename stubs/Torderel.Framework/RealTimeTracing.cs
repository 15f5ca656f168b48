// Stand-in for the maker's application framework: scopes of an operation (Torderel.Framework.Diagnostics.RealTimeTracing),
// written to the trace listeners.
using System;
using System.Diagnostics;

namespace Torderel.Framework.Diagnostics.RealTimeTracing
{
    /// <summary>Traces the start of an operation and, on dispose, whether it was done.</summary>
    public sealed class TraceScope : IDisposable
    {
        private readonly object _operation;
        private bool _done;

        public TraceScope(object operation, string description)
        {
            _operation = operation;
            Trace.WriteLine(string.Format("[{0}] {1}", operation, description), "RealTimeTracing");
        }

        public void Done()
        {
            _done = true;
        }

        public void Dispose()
        {
            Trace.WriteLine(string.Format("[{0}] {1}", _operation, _done ? "done" : "not done"), "RealTimeTracing");
        }
    }
}
