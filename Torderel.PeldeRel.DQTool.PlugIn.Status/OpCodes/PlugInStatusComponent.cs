/*
 * The Status plug-in's component of the operation codes: the module numbers its module classes
 * put into their codes.
 */
namespace Torderel.PeldeRel.DQTool.PlugIn.Status.OpCodes
{
    public class PlugInStatusComponent
    {
        public enum Module
        {
            DataAccess = 1,
            StatusDataProvider,
            ValidationStrategy,
            StatusPrinciples,
            StatusProposedDataProvider
        }
    }
}
