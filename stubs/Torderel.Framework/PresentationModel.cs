// Stand-in for the maker's application framework: work items with a user interface (Torderel.Framework.PresentationModel).
using Torderel.Framework.WorkItemModel;

namespace Torderel.Framework.PresentationModel
{
    /// <summary>A work item that shows smart parts in workspaces.</summary>
    public class UIWorkItem : WorkItem
    {
    }
}
