// Stand-in for the maker's application framework: the shell application that a program's start hands its
// shell work item, with the root work item and its services (Torderel.Framework.PresentationModel).
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Torderel.Framework.Data;
using Torderel.Framework.Environment;
using Torderel.Framework.Events.PresentationModel.ShellWorkspace;
using Torderel.Framework.Messages;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.PresentationModel.Workspaces;
using Torderel.Framework.ResourceDataModel;
using Torderel.Framework.WorkItemModel;

namespace Torderel.Framework.PresentationModel
{
    public class ShellApplication
    {
        public ShellApplication()
        {
            RootWorkItem = CreateRootWorkItem();
        }

        public UIWorkItem RootWorkItem { get; }

        public ShellWorkspace Shell { get; private set; }

        /// <summary>A root work item with the framework's services.</summary>
        public static UIWorkItem CreateRootWorkItem()
        {
            var root = new UIWorkItem();
            root.Services.Add<IPlugInManager>(new PlugInManager(root));
            root.Services.Add<IWorkItemManager>(new WorkItemManager());
            root.Services.Add<ISmartPartManager>(new SmartPartManager());
            root.Services.Add<IWorkspaceManager>(new WorkspaceManager());
            root.Services.Add<IPresentationManager>(new PresentationManager());
            root.Services.Add<IMessageManager>(new MessageManager());
            root.Services.Add<IEnvironmentManager>(new EnvironmentManager());
            root.Services.Add<IConnectionManager>(new ConnectionManager());
            root.Services.Add<IResourceDataManager>(new ResourceDataManager());
            return root;
        }

        /// <summary>Loads the plug-ins by assembly name and activates them.</summary>
        public void LoadPlugIns(params string[] names)
        {
            var plugInManager = RootWorkItem.Services.Get<IPlugInManager>(true);
            foreach (string name in names)
            {
                plugInManager.LoadPlugIn(name);
            }
            plugInManager.ActivatePlugIns();
        }

        /// <summary>Builds the shell work item, hands it the shell window and runs it; the window raises the
        /// work item's [OnShown] and [OnClosing] handlers and terminates the work items when closed.</summary>
        public T Start<T>() where T : WorkItem, IShellWorkItem
        {
            Shell = new ShellWorkspace();
            RootWorkItem.Workspaces.Add("ShellWorkspace", Shell);
            T shellWorkItem = RootWorkItem.WorkItems.AddNew<T>(typeof(T).FullName);
            RootWorkItem.Services.Add<IShellWorkItem>(shellWorkItem);
            Shell.Shown += (sender, e) => Raise<OnShownAttribute>(shellWorkItem, sender, new WorkspaceEventArgs(Shell));
            Shell.FormClosing += (sender, e) =>
            {
                var args = new WorkspaceCancelEventArgs(Shell);
                Raise<OnClosingAttribute>(shellWorkItem, sender, args);
                e.Cancel = args.Cancel;
            };
            Shell.FormClosed += (sender, e) => RootWorkItem.Terminate();
            shellWorkItem.Run(Shell);
            return shellWorkItem;
        }

        /// <summary>Starts the shell work item and shows the shell window until it is closed.</summary>
        public void Run<T>() where T : WorkItem, IShellWorkItem
        {
            Application.EnableVisualStyles();
            Start<T>();
            Application.Run(Shell);
        }

        private static void Raise<TAttribute>(object target, object sender, EventArgs e) where TAttribute : Attribute
        {
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.IsDefined(typeof(TAttribute), true)))
            {
                method.Invoke(target, new[] { sender, e });
            }
        }
    }
}

namespace Torderel.Framework.Events.PresentationModel.ShellWorkspace
{
    /// <summary>Marks a handler (object, WorkspaceEventArgs) of the shell window's first showing.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class OnShownAttribute : Attribute
    {
    }

    /// <summary>Marks a handler (object, WorkspaceCancelEventArgs) of the shell window's closing.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class OnClosingAttribute : Attribute
    {
    }
}
