/*
 * Supplies the namespace name as the trace category for the Tracer calls in this namespace.
 */
namespace Torderel.PeldeRel.DocTrayPlugIn.Workflow
{
  internal sealed class Namespace
  {
    public static string TraceCategory = typeof(Namespace).Namespace;
  }
}
