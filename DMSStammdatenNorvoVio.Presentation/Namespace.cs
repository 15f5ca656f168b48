/*
 * Supplies the trace category for the wait dialog's Tracer calls; it equals this class's namespace
 * name, DMSStammdatenNorvoVio.Presentation.
 */
namespace DMSStammdatenNorvoVio.Presentation
{
    using System.Diagnostics.CodeAnalysis;

    internal sealed class Namespace
    {
        #region - Constructors - 

        public Namespace()
        { 
        }

        #endregion - Constructors - 

        #region - Fields - 

        public static string TraceCategory = typeof(Namespace).Namespace;

        #endregion - Fields - 
    }
}
