/*
 * Lists the issue categories the plugin tells apart, with None first.
 */
namespace Torderel.PeldeRel.DQTool.PlugIn.UniqueDocId.Business
{   
    /// <summary>
    /// Enum for IssueType
    /// </summary>
    internal enum IssueType {
        None,
        MultipleUID,
        EmptyUID,
        NotCorrectUID
    }
}
