/*
 * Controller for the start page that passes the workspace it receives to its work item, which must
 * implement IContentManager, and asks it to start the wizard there.
 */
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.PresentationModel.Workspaces;
using DMSStammdatenNorvoVio.Interface;
using System.Diagnostics.CodeAnalysis;

namespace DMSStammdatenNorvoVio.Presentation
{
    public class StartPageController : Controller
    {
        #region - Eigenschaften - 

        public IContentManager ContentManager
        {
            get
            {
                // Because of as, a work item that is not an IContentManager gives null, and
                // StartUi then throws NullReferenceException.
                return this.WorkItem as IContentManager;
            }
        }
        
        #endregion - Eigenschaften - 

        #region - Methoden - 

        internal void StartUi(IWorkspace workspace)
        {
            this.ContentManager.StartWizard(workspace);
        }
        #endregion - Methoden - 
    }
}
