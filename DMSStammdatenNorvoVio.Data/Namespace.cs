/*
 * Supplies the trace category, the namespace name, for all tracing calls here.
 */
namespace DMSStammdatenNorvoVio.Data
{
    internal sealed class Namespace
    {
        public Namespace()
        {
        }

        public static string TraceCategory = typeof (Namespace).Namespace;
    }
}
