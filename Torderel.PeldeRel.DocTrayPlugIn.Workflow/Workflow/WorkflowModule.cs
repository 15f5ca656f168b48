/*
 * Operation codes of the workflow module that label the trace scopes of the index-mask providers.
 */
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

namespace Torderel.PeldeRel.DocTrayPlugIn.Workflow
{
  internal static class WorkflowModule
  {
    private const int Product = 9;
    private const int Component = 1;
    private const int Module = 1;

    public static readonly OPCode ShowIndexMask = new OPCode(OPDomain.Business, Product, Component, Module, 1);
    public static readonly OPCode ArchiveDocument = new OPCode(OPDomain.Business, Product, Component, Module, 2);
  }
}
