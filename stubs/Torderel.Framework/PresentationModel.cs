// Stand-in for the maker's application framework: work items with a user interface (Torderel.Framework.PresentationModel).
using System;
using System.Collections.Generic;
using Torderel.Framework.PresentationModel.Workspaces;
using Torderel.Framework.WorkItemModel;

namespace Torderel.Framework.PresentationModel
{
    /// <summary>A work item that shows smart parts in workspaces.</summary>
    public class UIWorkItem : WorkItem
    {
        public UIWorkItem()
        {
            Workspaces = new WorkspaceCollection();
        }

        public WorkspaceCollection Workspaces { get; }
    }

    /// <summary>The workspaces of a work item, by name.</summary>
    public class WorkspaceCollection
    {
        private readonly Dictionary<string, IWorkspace> _workspaces = new Dictionary<string, IWorkspace>();

        public IWorkspace this[string name]
        {
            get { return _workspaces.TryGetValue(name, out IWorkspace workspace) ? workspace : null; }
        }

        public void Add(string name, IWorkspace workspace)
        {
            _workspaces[name] = workspace;
        }
    }

    /// <summary>The partner of a view; the builder hands it the work item it was built for.</summary>
    public class Controller
    {
        [ServiceModel.ServiceDependency]
        public WorkItem WorkItem { get; set; }
    }

    /// <summary>The work item that owns the shell.</summary>
    public interface IShellWorkItem
    {
        IShellWorkspace Shell { get; }
        void Run(IShellWorkspace shell);
        void Activate();
    }

    /// <summary>Keeps the shell's window up to date and closes it.</summary>
    public interface IPresentationManager
    {
        void UpdatePresentations();
        void CloseShell(IShellWorkspace shell);
    }

    public class PresentationManager : IPresentationManager
    {
        public void UpdatePresentations()
        {
            foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
            {
                form.PerformLayout();
                form.Invalidate(true);
            }
        }

        public void CloseShell(IShellWorkspace shell)
        {
            (shell.MainWindow.PlatformObject as System.Windows.Forms.Form)?.Close();
        }
    }
}
