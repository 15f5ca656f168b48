/*
 * Acts as the shell work item. The host hands it the shell workspace through IShellWorkItem.Run,
 * which stores it and then starts the work item. At run start it creates and runs the content work
 * item, refreshes presentations and activates itself; any exception there is only traced. When the
 * shell is shown, its main window gets a minimum size and loses the minimize and maximize buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.Events.PresentationModel.ShellWorkspace;
using Torderel.Framework.Messages;
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.PresentationModel.Workspaces;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;

namespace DMSStammdatenNorvoVio.Workflow
{
    [WorkItem(typeof(IShellWorkItem))]
    public sealed class MainWorkItem : UIWorkItem, IShellWorkItem
    {
        #region Private Members
        private IShellWorkspace shellWorkspace;
        private readonly IPresentationManager presentationManager;
        #endregion

        #region Properties
        private IMessageManager MessageManager
        {
            get
            {
                return Services.Get<IMessageManager>(true);
            }
        }
        #endregion

        #region Constructor
        [InjectionConstructor]
        public MainWorkItem([ServiceDependency]IPresentationManager presentationManager)
        {
            this.presentationManager = presentationManager;
        }
        #endregion

        #region Public Methods
        [OnShown]
        public void OnShellWorkspaceShown(object sender, WorkspaceEventArgs e)
        {
            // Only a Windows Forms main window is adjusted; with no shell or another platform
            // object the handler does nothing.
            var mainForm = shellWorkspace != null && shellWorkspace.MainWindow != null ? shellWorkspace.MainWindow.PlatformObject as Form : null;
            if (mainForm != null)
            {
                // adjust the main form
                mainForm.MinimumSize = new Size(800, 600);
                mainForm.MinimizeBox = false;
                mainForm.MaximizeBox = false;
            }
        }

        [OnClosing]
        public void OnShellWorkspaceClosing(object sender, WorkspaceCancelEventArgs e)
        {
        }
        #endregion

        #region lifetime
        protected override void OnRunStarted()
        {
            try
            {
                base.OnRunStarted();

                // ContentWorkItem reads Shell in its constructor, so this must run after
                // IShellWorkItem.Run has stored the workspace.
                ContentWorkItem oContentWorkItem = this.WorkItems.AddNew<ContentWorkItem>("DMSStammdatenNorvoVio.Workflow.ContentWorkItem");
                oContentWorkItem.Run();

                presentationManager.UpdatePresentations();

                Activate();
            }
            catch (Exception ex)
            {
                // Errors are traced and not rethrown, so the shell keeps running after a failed
                // start.
                Tracer.ErrorException(Namespace.TraceCategory, ex);
            }
        }
        #endregion

        #region IShellWorkItem implementation
        void IShellWorkItem.Run(IShellWorkspace shell)
        {
            // Stored before base.Run because run start builds ContentWorkItem, whose constructor
            // reads Shell.
            shellWorkspace = shell;
            base.Run();
        }

        IShellWorkspace IShellWorkItem.Shell
        {
            get
            {
                return shellWorkspace;
            }
        }

        void IShellWorkItem.Activate()
        {
            base.Activate();
        }
        #endregion
    }
}
