// Stand-in for the maker's application framework: workspaces (Torderel.Framework.PresentationModel.Workspaces).
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.Windows.Forms;
using Torderel.Framework.WorkItemModel;

namespace Torderel.Framework.PresentationModel.Workspaces
{
    /// <summary>A place where smart parts are shown.</summary>
    public interface IWorkspace
    {
        void Show(ISmartPart smartPart);
        void Close(ISmartPart smartPart);
    }

    /// <summary>A window of the platform.</summary>
    public interface IWindow
    {
        object PlatformObject { get; }
    }

    /// <summary>The program's main window as a workspace.</summary>
    public interface IShellWorkspace : IWorkspace
    {
        IWindow MainWindow { get; }
    }

    public class WorkspaceEventArgs : EventArgs
    {
        public WorkspaceEventArgs(IWorkspace workspace)
        {
            Workspace = workspace;
        }

        public IWorkspace Workspace { get; }
    }

    public class WorkspaceCancelEventArgs : CancelEventArgs
    {
        public WorkspaceCancelEventArgs(IWorkspace workspace)
        {
            Workspace = workspace;
        }

        public IWorkspace Workspace { get; }
    }

    /// <summary>Creates workspaces by type name for a work item.</summary>
    public interface IWorkspaceManager
    {
        IWorkspace AddNewWorkspace(string key, string typeName, WorkItem parent);
    }

    public class WorkspaceManager : IWorkspaceManager
    {
        public IWorkspace AddNewWorkspace(string key, string typeName, WorkItem parent)
        {
            Type type = typeof(WorkspaceManager).Assembly.GetType(typeName) ?? Type.GetType(typeName, true);
            var workspace = (IWorkspace)Builder.Create(type, parent, true);
            (parent as UIWorkItem)?.Workspaces.Add(key, workspace);
            return workspace;
        }
    }

    /// <summary>The shell: a main window showing one smart part at a time.</summary>
    public class ShellWorkspace : Form, IShellWorkspace, IWindow
    {
        public ShellWorkspace()
        {
            Text = "Stammdatenübernahme";
            Size = new System.Drawing.Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;
        }

        public IWindow MainWindow => this;

        public object PlatformObject => this;

        public void Show(ISmartPart smartPart)
        {
            DeckWorkspace.ShowIn(this, smartPart);
        }

        public void Close(ISmartPart smartPart)
        {
            Controls.Remove((Control)smartPart.PlatformObject);
        }
    }

    /// <summary>Shows each smart part in a window of its own; a smart part's WindowSmartPartInfo sets title,
    /// border, buttons and whether the window is modal.</summary>
    public class SdiWorkspace : IWorkspace
    {
        public void Show(ISmartPart smartPart)
        {
            var control = (Control)smartPart.PlatformObject;
            var form = new Form { Text = "", StartPosition = FormStartPosition.CenterParent };
            form.ClientSize = control.Size;
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            var provider = control as ISmartPartInfoProvider;
            WindowSmartPartInfo info = provider?.GetSmartPartInfo(typeof(WindowSmartPartInfo)) as WindowSmartPartInfo;
            if (info == null)
            {
                form.Show(Form.ActiveForm);
                return;
            }
            form.FormBorderStyle = info.BorderStyle;
            form.MaximizeBox = info.MaximizeBox;
            form.MinimizeBox = info.MinimizeBox;
            form.StartPosition = info.StartPosition;
            form.AcceptButton = info.AcceptButton;
            form.CancelButton = info.CancelButton;
            EventHandler refresh = (sender, e) => form.Text = info.Title;
            refresh(null, EventArgs.Empty);
            control.GetType().GetEvent("RefreshSmartPartInfo")?.AddEventHandler(control, refresh);
            if (info.Modal)
            {
                using (form)
                {
                    form.ShowDialog(Form.ActiveForm);
                }
            }
            else
            {
                form.Show(Form.ActiveForm);
            }
        }

        public void Close(ISmartPart smartPart)
        {
            ((Control)smartPart.PlatformObject).FindForm()?.Close();
        }
    }
}

namespace Torderel.Framework.Windows.Forms
{
    using Torderel.Framework.PresentationModel.SmartParts;
    using Torderel.Framework.PresentationModel.Workspaces;

    /// <summary>A workspace control that shows its smart parts stacked, the last one on top.</summary>
    public class DeckWorkspace : Panel, IWorkspace
    {
        public WorkItem WorkItem { get; set; }

        public IWorkspaceManager WorkspaceManager { get; set; }

        public void Show(ISmartPart smartPart)
        {
            ShowIn(this, smartPart);
        }

        public void Close(ISmartPart smartPart)
        {
            Controls.Remove((Control)smartPart.PlatformObject);
        }

        internal static void ShowIn(Control host, ISmartPart smartPart)
        {
            var control = (Control)smartPart.PlatformObject;
            control.Dock = DockStyle.Fill;
            if (!host.Controls.Contains(control))
            {
                host.Controls.Add(control);
            }
            control.Visible = true;
            control.BringToFront();
        }
    }

    /// <summary>How a smart part's own window looks.</summary>
    public class WindowSmartPartInfo : Component, ISmartPartInfo
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public IButtonControl AcceptButton { get; set; }
        public IButtonControl CancelButton { get; set; }
        public FormBorderStyle BorderStyle { get; set; } = FormBorderStyle.Sizable;
        public bool MaximizeBox { get; set; } = true;
        public bool MinimizeBox { get; set; } = true;
        public bool Modal { get; set; }
        public FormStartPosition StartPosition { get; set; } = FormStartPosition.CenterParent;
    }
}
