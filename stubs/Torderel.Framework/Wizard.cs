// Stand-in for the maker's application framework: the wizard micro part (Torderel.Framework.MicroParts.Wizard).
// A page frame with a title, a description, the page, and the buttons Back, Next, Finish and Cancel.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.PresentationModel.Workspaces;
using Torderel.Framework.WorkItemModel;

namespace Torderel.Framework.MicroParts.Wizard
{
    public enum WizardMode
    {
        Default
    }

    public enum WizardNodeState
    {
        Default,
        NotCacheable
    }

    /// <summary>One page of the wizard.</summary>
    public class WizardNode
    {
        public WizardNode(string key, string title, ISmartPart smartPart, string description, WizardNodeState state)
        {
            Key = key;
            Title = title;
            SmartPart = smartPart;
            Description = description;
            State = state;
        }

        public string Key { get; }
        public string Title { get; }
        public ISmartPart SmartPart { get; }
        public string Description { get; }
        public WizardNodeState State { get; }
    }

    /// <summary>A step the user asked for; setting Cancel refuses it.</summary>
    public class WizardCancelSelectionEventArgs : CancelEventArgs
    {
        public WizardCancelSelectionEventArgs(WizardNode node)
        {
            Node = node;
        }

        public WizardNode Node { get; }
    }

    public interface IWizardWorkItem
    {
        WizardMode Mode { get; set; }
        IWorkspace Workspace { get; set; }
        bool ShowStartPage { get; set; }
        bool ShowEndPage { get; set; }
        bool ShowHelpButton { get; set; }
        WizardNode CurrentNode { get; }

        event EventHandler<WizardCancelSelectionEventArgs> WizardCanceled;
        event EventHandler<WizardCancelSelectionEventArgs> WizardFinishing;
        event EventHandler WizardFinished;

        void ClearNodes();
        void AddNode(string key, string title, ISmartPart smartPart, string description, WizardNodeState state);
        WizardNode GetNode(string key);

        /// <summary>Shows the wizard in its workspace at the first step.</summary>
        void RunWizard();
        void SelectStep(WizardNode node);

        /// <summary>Raises WizardFinishing; unless refused, shows the end page node.</summary>
        void FinishWizard(WizardNode endNode);
    }

    /// <summary>The nodes are the start page (first node, shown only with ShowStartPage), the steps, and the end
    /// page (last node, shown after Finish with ShowEndPage). Cancel raises WizardCanceled; closing the end page,
    /// or finishing without one, raises WizardFinished.</summary>
    [WorkItem(typeof(IWizardWorkItem))]
    public class WizardWorkItem : UIWorkItem, IWizardWorkItem
    {
        private readonly List<WizardNode> _nodes = new List<WizardNode>();
        private WizardFrame _frame;
        private bool _finished;

        public WizardMode Mode { get; set; }
        public IWorkspace Workspace { get; set; }
        public bool ShowStartPage { get; set; } = true;
        public bool ShowEndPage { get; set; } = true;
        public bool ShowHelpButton { get; set; }
        public WizardNode CurrentNode { get; private set; }

        public event EventHandler<WizardCancelSelectionEventArgs> WizardCanceled;
        public event EventHandler<WizardCancelSelectionEventArgs> WizardFinishing;
        public event EventHandler WizardFinished;

        private List<WizardNode> Steps =>
            _nodes.Skip(ShowStartPage ? 0 : 1).Take(_nodes.Count - (ShowStartPage ? 0 : 1) - (ShowEndPage ? 1 : 0)).ToList();

        public void ClearNodes()
        {
            _nodes.Clear();
            CurrentNode = null;
            _finished = false;
        }

        public void AddNode(string key, string title, ISmartPart smartPart, string description, WizardNodeState state)
        {
            _nodes.Add(new WizardNode(key, title, smartPart, description, state));
        }

        public WizardNode GetNode(string key)
        {
            return _nodes.FirstOrDefault(node => node.Key == key);
        }

        public void RunWizard()
        {
            _frame = new WizardFrame(this);
            Workspace.Show(new SmartPart(ID, _frame));
            SelectStep(Steps.FirstOrDefault());
        }

        public void SelectStep(WizardNode node)
        {
            CurrentNode = node;
            _frame?.ShowNode(node);
        }

        public void FinishWizard(WizardNode endNode)
        {
            var args = new WizardCancelSelectionEventArgs(endNode);
            WizardFinishing?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            _finished = true;
            if (endNode == null)
            {
                WizardFinished?.Invoke(this, EventArgs.Empty);
                return;
            }
            SelectStep(endNode);
        }

        internal void Back() => SelectStep(Steps[Steps.IndexOf(CurrentNode) - 1]);

        internal void Next() => SelectStep(Steps[Steps.IndexOf(CurrentNode) + 1]);

        internal void Finish()
        {
            if (_finished)
            {
                WizardFinished?.Invoke(this, EventArgs.Empty);
                return;
            }
            FinishWizard(ShowEndPage ? _nodes.LastOrDefault() : null);
        }

        internal void Cancel()
        {
            WizardCanceled?.Invoke(this, new WizardCancelSelectionEventArgs(CurrentNode));
        }

        internal bool CanGoBack => !_finished && Steps.IndexOf(CurrentNode) > 0;

        internal bool CanGoNext => !_finished && Steps.IndexOf(CurrentNode) < Steps.Count - 1;

        internal bool CanFinish => _finished || Steps.IndexOf(CurrentNode) == Steps.Count - 1;

        internal bool Finished => _finished;
    }

    /// <summary>The wizard's window content: header, page area and button bar.</summary>
    internal class WizardFrame : UserControl
    {
        private readonly WizardWorkItem _wizard;
        private readonly Label _title = new Label { Dock = DockStyle.Top, Height = 28, Font = new Font(Control.DefaultFont.FontFamily, 11f, FontStyle.Bold), Padding = new Padding(8, 6, 0, 0) };
        private readonly Label _description = new Label { Dock = DockStyle.Top, Height = 44, Padding = new Padding(8, 2, 8, 0) };
        private readonly Panel _page = new Panel { Dock = DockStyle.Fill };
        private readonly Button _back = new Button { Name = "backButton", Text = "< Zurück", Width = 90 };
        private readonly Button _next = new Button { Name = "nextButton", Text = "Weiter >", Width = 90 };
        private readonly Button _finish = new Button { Name = "finishButton", Text = "Fertig stellen", Width = 100 };
        private readonly Button _cancel = new Button { Name = "cancelButton", Text = "Abbrechen", Width = 90 };
        private readonly Button _help = new Button { Name = "helpButton", Text = "Hilfe", Width = 90 };

        public WizardFrame(WizardWorkItem wizard)
        {
            _wizard = wizard;
            Name = "wizardFrame";
            var header = new Panel { Dock = DockStyle.Top, Height = 74, BackColor = Color.White };
            header.Controls.Add(_description);
            header.Controls.Add(_title);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            buttons.Controls.AddRange(new Control[] { _cancel, _finish, _next, _back, _help });
            _help.Visible = wizard.ShowHelpButton;
            Controls.Add(_page);
            Controls.Add(new Label { Dock = DockStyle.Bottom, Height = 2, BorderStyle = BorderStyle.Fixed3D });
            Controls.Add(buttons);
            Controls.Add(new Label { Dock = DockStyle.Top, Height = 2, BorderStyle = BorderStyle.Fixed3D });
            Controls.Add(header);
            _back.Click += (sender, e) => _wizard.Back();
            _next.Click += (sender, e) => _wizard.Next();
            _finish.Click += (sender, e) => _wizard.Finish();
            _cancel.Click += (sender, e) => _wizard.Cancel();
        }

        public void ShowNode(WizardNode node)
        {
            _title.Text = node?.Title ?? "";
            _description.Text = node?.Description ?? "";
            _page.Controls.Clear();
            if (node?.SmartPart?.PlatformObject is Control control)
            {
                control.Dock = DockStyle.Fill;
                _page.Controls.Add(control);
            }
            _back.Enabled = _wizard.CanGoBack;
            _next.Enabled = _wizard.CanGoNext;
            _finish.Enabled = _wizard.CanFinish;
            _finish.Text = _wizard.Finished ? "Schließen" : "Fertig stellen";
            _cancel.Enabled = !_wizard.Finished;
        }
    }
}
