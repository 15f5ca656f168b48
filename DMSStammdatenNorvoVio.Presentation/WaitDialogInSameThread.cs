/*
 * Runs the work on the caller's UI thread inside the modal wait form. Show opens the form over the
 * shell main window, and the form's shown handler raises StartWork with ParameterStartWork. It
 * then closes the form when the handler returns or throws. While the work runs, this thread's
 * message loop gets no turn, so every step and text setter calls RefreshUI after storing its
 * value. When the form closes, the parent is re-enabled if needed and activated on the client sync
 * context.
 */
using System;
using System.Windows.Forms;
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.PresentationModel.Workspaces;
using Torderel.Framework.WorkItemModel;
namespace DMSStammdatenNorvoVio.Presentation
{
    internal sealed class WaitDialogInSameThread : WaitDialogBase, IWaitDialogInSameThread, IWaitDialog
    {
        private readonly bool disableParentWorkspace;
        private object parameterStartWork;
        private Form parentForm = null;

        public WaitDialogInSameThread(UIWorkItem parentWorkItem, ProgressStyle progressStyle, bool supportCancel, bool disableParentWorkspace) : base(parentWorkItem, supportCancel, progressStyle)
        {
            this.disableParentWorkspace = disableParentWorkspace;
            ShowWaitSymbol = false;
        }

        /// <summary>
        /// A workspace passed in is not used to pick the owner. The owner comes from the shell
        /// workspace service, or else from the IShellWorkItem's main window, and an earlier
        /// parentForm is kept.
        /// </summary>
        public void Show(IShellWorkspace parentShellWorkspace)
        {
            if (WaitForm != null && !WaitForm.IsDisposed && !WaitForm.IsShown)
            {
                if (parentShellWorkspace == null && ParentWorkItem != null && ParentWorkItem.Services != null && ParentWorkItem.Workspaces != null)
                {
                    parentShellWorkspace = ParentWorkItem.Services.Get<IShellWorkspace>(false);
                    if (parentShellWorkspace != null && parentShellWorkspace.MainWindow != null && parentShellWorkspace.MainWindow.PlatformObject != null)
                    {
                        parentForm = (parentShellWorkspace.MainWindow.PlatformObject as Form);
                    }
                }
                if (parentForm == null && ParentWorkItem != null && ParentWorkItem.Services != null)
                {
                    IShellWorkItem shellWorkItem = ParentWorkItem.Services.Get<IShellWorkItem>();
                    parentForm = (shellWorkItem.Shell.MainWindow.PlatformObject as Form);
                }
                if (parentForm != null)
                {
                    OwnerForm = parentForm;
                    if (!CenterScreen)
                    {
                        if (StartLocation != System.Drawing.Point.Empty)
                        {
                            WaitForm.StartPosition = FormStartPosition.Manual;
                            WaitForm.Location = StartLocation;
                        }
                        else
                        {
                            WaitForm.StartPosition = FormStartPosition.CenterParent;
                        }
                    }
                    // This disabled state is undone in OnWaitFormClosed.
                    if (disableParentWorkspace)
                    {
                        parentForm.Enabled = false;
                    }
                    WaitForm.ShowDialog(parentForm);
                    return;
                }
                WaitForm.ShowDialog();
            }
        }

        public void Show()
        {
            Show(null);
        }

        /// <summary>
        /// Each setter calls RefreshUI after the base setter, because otherwise the change would
        /// not show until the work returns control to the message loop.
        /// </summary>
        public override int CurrentStep
        {
            set
            {
                base.CurrentStep = value;
                RefreshUI();
            }
        }

        public override string StatusText
        {
            set
            {
                base.StatusText = value;
                RefreshUI();
            }
        }

        public override string SubStatusText
        {
            set
            {
                base.SubStatusText = value;
                RefreshUI();
            }
        }

        public override int SubCurrentStep
        {
            set
            {
                base.SubCurrentStep = value;
                RefreshUI();
            }
        }

        /// <summary>
        /// Handlers do the whole work synchronously on this thread while the form is shown.
        /// </summary>
        public event StartWorkEventHandler StartWork;

        public object ParameterStartWork
        {
            get
            {
                return parameterStartWork;
            }
            set
            {
                parameterStartWork = value;
            }
        }

        protected override void OnParentWorkItemTerminated(object sender, EventArgs e)
        {
            base.OnParentWorkItemTerminated(sender, e);
            parentForm = null;
        }

        /// <summary>
        /// The parent is restored through the client sync context. Its errors are traced, and base
        /// handling runs in every case.
        /// </summary>
        protected override void OnWaitFormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (SyncContextClient != null)
                {
                    SyncContextClient.Send(delegate (object state)
                    {
                        // OwnerForm outlives the end of the parent work item, which clears parentForm.
                        if (OwnerForm != null && !OwnerForm.IsDisposed)
                        {
                            if (disableParentWorkspace)
                            {
                                OwnerForm.Enabled = true;
                            }
                            OwnerForm.Activate();
                        }
                    }, null);
                }
            }
            catch (Exception exception)
            {
                Tracer.ErrorException(Namespace.TraceCategory, exception);
            }
            finally
            {
                base.OnWaitFormClosed(sender, e);
            }
        }

        /// <summary>
        /// The finally block closes the form even when a StartWork handler throws, so ShowDialog in
        /// Show returns and the exception passes on to the caller. With no subscriber the form
        /// stays open until closed by other means.
        /// </summary>
        protected override void OnWaitFormShown(object sender, EventArgs e)
        {
            base.OnWaitFormShown(sender, e);
            if (StartWork != null)
            {
                try
                {
                    StartWork(this, new StartWorkEventArgs(parameterStartWork));
                }
                finally
                {
                    Close();
                }
            }
        }
    }
}
