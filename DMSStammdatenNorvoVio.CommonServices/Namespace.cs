/*
 * Supplies the namespace name as the trace category for tracing calls.
 */
namespace DMSStammdatenNorvoVio.CommonServices
{
	using Torderel.Framework.Diagnostics;
	using Torderel.Framework.PlugInModel;

	sealed class Namespace
	{
		public static string TraceCategory = typeof(Namespace).Namespace;
	}
}
