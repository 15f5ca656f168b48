/*
 * Supplies the namespace name as the trace category for the Tracer calls in this namespace.
 */
namespace DMSStammdatenNorvoVio.Workflow
{
    internal sealed class Namespace
    {
        #region Constants, Fields, Delegates

        public static string TraceCategory = typeof(Namespace).Namespace;

        #endregion // Constants, Fields, Delegates
    }
}
