/*
 * Distinguishes no issue from zero-number and duplicate-number issues.
 */
namespace Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer.Business
{
    internal enum IssueType
    {
        None = 0,
        ZeroDokuBelegNummer = 1,
        DuplicateDokuBelegNummer = 2,
    }
}
