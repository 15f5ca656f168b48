/*
 * A service that hands out new SddObjectCollection instances tied to this manager, resolved
 * through the work item.
 */
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;

namespace DMSStammdatenNorvoVio.Data
{
    [Service(typeof(ISddBusinessObjectManager))]
    public class SddBusinessObjectManager :ISddBusinessObjectManager
    {
        private WorkItem workItem;

        /// <summary>
        /// Resolved from the work item on every access; true makes a missing ISddManager throw.
        /// </summary>
        private ISddManager SddManager { get { return workItem.Services.Get<ISddManager>(true); } }

  
        [InjectionConstructor]
        public SddBusinessObjectManager([ServiceDependency] WorkItem workItem)
        {
            this.workItem = workItem;
        }

        public ISddObjectCollection NewSddObjectCollection()
        {
            return new SddObjectCollection(this);
        }
    }

}
