// Stand-in for the maker's application framework: work items (Torderel.Framework.WorkItemModel).
using System.Collections.Generic;

namespace Torderel.Framework.WorkItemModel
{
    /// <summary>A unit of work with its services and state.</summary>
    public class WorkItem
    {
    }
}
