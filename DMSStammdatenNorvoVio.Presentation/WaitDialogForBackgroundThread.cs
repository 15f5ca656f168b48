/*
 * Runs a BackgroundWorker behind a modal wait form and closes the form when the work ends. The
 * constructor hooks the worker's completion event, and its progress event too if the worker
 * reports progress. Show picks an owner window and opens the form modally, and the form's shown
 * handler starts the worker with the optional parameter. Progress reports update the form's texts
 * and steps, and completion unhooks both handlers and closes the form, which ends the modal call
 * in Show. Cancel requests from the form are passed to Canceling and Canceled subscribers on the
 * client sync context, and a confirmed cancel calls CancelAsync on the worker.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.PresentationModel.Workspaces;
using Torderel.Framework.WorkItemModel;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Presentation
{
    internal sealed class WaitDialogForBackgroundThread : WaitDialogBase, IWaitDialogForBackgroundThread, IWaitDialog
    {
        private BackgroundWorker backgroundWorker;
        private object parameterBackgroundWorker;

        /// <summary>
        /// The worker must not be null, because its WorkerSupportsCancellation is read in the base
        /// call to decide whether the dialog offers cancel.
        /// </summary>
        public WaitDialogForBackgroundThread(UIWorkItem parentWorkItem, BackgroundWorker backgroundWorker, ProgressStyle progressStyle) : base(parentWorkItem, backgroundWorker.WorkerSupportsCancellation, progressStyle)
        {
            ShowWaitSymbol = false;
            this.backgroundWorker = backgroundWorker;
            BackgroundWorker.RunWorkerCompleted += OnBackgroundWorkerCompleted;
            // The progress handler is attached only for a worker that reports progress.
            if (BackgroundWorker.WorkerReportsProgress)
            {
                BackgroundWorker.ProgressChanged += OnBackgroundWorkerProgressChanged;
            }
        }

        /// <summary>
        /// ShowDialog blocks, and the worker starts only once the form is shown, so this call
        /// returns after completion closes the form or the form is closed some other way. The guard
        /// makes a second call on a form already shown do nothing.
        /// </summary>
        public void Show(IShellWorkspace parentShellWorkspace)
        {
            if (WaitForm != null && !WaitForm.IsDisposed && !WaitForm.IsShown)
            {
                if (parentShellWorkspace == null)
                {
                    parentShellWorkspace = FindShellWorkspace();
                }
                // This is attached before the modal loop starts, so cancel requests made during
                // the work reach OnWaitFormCancelling.
                WaitForm.Canceling += OnWaitFormCancelling;
                Form form;
                // The shell main window is the owner when its platform object is a Form, otherwise
                // the active form is used. If neither gives a live form, the dialog opens without
                // an owner.
                if (parentShellWorkspace != null && parentShellWorkspace.MainWindow != null && parentShellWorkspace.MainWindow.PlatformObject != null)
                {
                    form = (parentShellWorkspace.MainWindow.PlatformObject as Form) ?? GetActiveForm();
                }
                else
                {
                    form = GetActiveForm();
                }
                if (form != null && !form.IsDisposed)
                {
                    OwnerForm = form;
                    // With CenterScreen set, StartPosition is left alone. Otherwise a non-empty
                    // StartLocation such as (100, 50) places the form exactly there, and an empty
                    // one centres it on the owner.
                    if (!CenterScreen)
                    {
                        if (StartLocation != System.Drawing.Point.Empty)
                        {
                            WaitForm.Location = StartLocation;
                            WaitForm.StartPosition = FormStartPosition.Manual;
                        }
                        else
                        {
                            WaitForm.StartPosition = FormStartPosition.CenterParent;
                        }
                    }
                    WaitForm.ShowDialog(form);
                    return;
                }
                WaitForm.ShowDialog();
            }
        }

        public void Show()
        {
            if (WaitForm != null && !WaitForm.IsDisposed && !WaitForm.IsShown)
            {
                IShellWorkspace shellWorkspace = FindShellWorkspace();
                Show(shellWorkspace);
            }
        }

        /// <summary>
        /// Returns null when the parent work item, its Services or its Workspaces is missing, or
        /// when no IShellWorkspace service is found.
        /// </summary>
        private IShellWorkspace FindShellWorkspace()
        {
            IShellWorkspace result = null;
            if (ParentWorkItem != null && ParentWorkItem.Services != null && ParentWorkItem.Workspaces != null)
            {
                result = ParentWorkItem.Services.Get<IShellWorkspace>(false);
            }
            return result;
        }

        public event CancelEventHandler Canceling;

        public event EventHandler Canceled;

        public BackgroundWorker BackgroundWorker
        {
            get
            {
                return backgroundWorker;
            }
        }

        /// <summary>
        /// When this is non-null it is handed to RunWorkerAsync as the argument on show and then
        /// cleared, so a later start runs without it.
        /// </summary>
        public object ParameterBackgroundWorker
        {
            get
            {
                return parameterBackgroundWorker;
            }
            set
            {
                parameterBackgroundWorker = value;
            }
        }

        /// <summary>
        /// Unhooks, disposes and nulls the worker before closing the form, so the completion
        /// handler and later calls see no worker.
        /// </summary>
        protected override void OnParentWorkItemTerminated(object sender, EventArgs e)
        {
            if (BackgroundWorker != null)
            {
                BackgroundWorker.RunWorkerCompleted -= OnBackgroundWorkerCompleted;
                BackgroundWorker.ProgressChanged -= OnBackgroundWorkerProgressChanged;
                BackgroundWorker.Dispose();
                backgroundWorker = null;
            }
            if (WaitForm != null && !WaitForm.IsClosed)
            {
                WaitForm.CloseForm();
            }
            base.OnParentWorkItemTerminated(sender, e);
        }

        /// <summary>
        /// The work starts only after the form is visible, so the first progress report and the
        /// completion always find a form to update or close. The IsBusy check matters because
        /// RunWorkerAsync throws on a worker that is already running.
        /// </summary>
        protected override void OnWaitFormShown(object sender, EventArgs e)
        {
            base.OnWaitFormShown(sender, e);
            if (!BackgroundWorker.IsBusy)
            {
                if (parameterBackgroundWorker != null)
                {
                    BackgroundWorker.RunWorkerAsync(parameterBackgroundWorker);
                    parameterBackgroundWorker = null;
                    return;
                }
                BackgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Unhooking from WaitForm.Canceled first makes this run at most once per form. Send raises
        /// Canceled synchronously on the client thread, and the worker is checked again afterwards
        /// because it may have finished during that call. CancelAsync only sets
        /// CancellationPending, so the work itself has to stop.
        /// </summary>
        protected override void OnWaitFormCanceled(object sender, EventArgs e)
        {
            base.OnWaitFormCanceled(sender, e);
            try
            {
                WaitForm.Canceled -= OnWaitFormCanceled;
                if (BackgroundWorker != null && BackgroundWorker.WorkerSupportsCancellation && BackgroundWorker.IsBusy)
                {
                    if (SyncContextClient != null)
                    {
                        SyncContextClient.Send(delegate (object state)
                        {
                            if (Canceled != null)
                            {
                                Canceled(this, EventArgs.Empty);
                            }
                        }, null);
                    }
                    if (BackgroundWorker != null && BackgroundWorker.WorkerSupportsCancellation && BackgroundWorker.IsBusy)
                    {
                        BackgroundWorker.CancelAsync();
                    }
                }
            }
            catch (Exception exception)
            {
                Tracer.ErrorException(Namespace.TraceCategory, exception);
            }
        }

        /// <summary>
        /// The same CancelEventArgs is passed through the synchronous Send, so a subscriber that
        /// sets Cancel is seen by the form when this returns. Without a client sync context no
        /// Canceling event is raised.
        /// </summary>
        private void OnWaitFormCancelling(object sender, CancelEventArgs e)
        {
            if (SyncContextClient != null)
            {
                SyncContextClient.Send(delegate (object state)
                {
                    try
                    {
                        CancelEventArgs cancelEventArgs = state as CancelEventArgs;
                        if (Canceling != null)
                        {
                            Canceling(this, cancelEventArgs);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }, e);
            }
        }

        /// <summary>
        /// Two report formats are accepted. With ReportProgressArgs, empty texts are left
        /// unchanged, and steps outside the form's range are ignored. For example, step 12 with a
        /// range of 0 to 10 does nothing.
        /// </summary>
        private void OnBackgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (WaitForm != null && !WaitForm.IsClosed)
            {
                Guard.ArgumentNotNull(e, "e");
                ReportProgressArgs reportProgressArgs = e.UserState as ReportProgressArgs;
                if (reportProgressArgs != null)
                {
                    if (!string.IsNullOrEmpty(reportProgressArgs.StatusText))
                    {
                        WaitForm.StatusText = reportProgressArgs.StatusText;
                    }
                    if (reportProgressArgs.CurrentStep >= WaitForm.MinimumSteps && reportProgressArgs.CurrentStep <= WaitForm.MaximumSteps)
                    {
                        WaitForm.CurrentStep = reportProgressArgs.CurrentStep;
                    }
                    if (!string.IsNullOrEmpty(reportProgressArgs.SubStatusText))
                    {
                        WaitForm.SubStatusText = reportProgressArgs.SubStatusText;
                    }
                    if (reportProgressArgs.SubCurrentStep >= WaitForm.SubMinimumSteps && reportProgressArgs.SubCurrentStep <= WaitForm.SubMaximumSteps)
                    {
                        WaitForm.SubCurrentStep = reportProgressArgs.SubCurrentStep;
                        return;
                    }
                }
                else
                {
                    // A plain string state becomes the status text. A percentage is scaled to
                    // MaximumSteps: 30 percent of 200 gives (int)(200 * 0.30) = 60. A percentage
                    // of 0 is skipped, so it never resets the bar.
                    if (e.UserState != null && e.UserState is string)
                    {
                        WaitForm.StatusText = (e.UserState as string);
                    }
                    if (e.ProgressPercentage != 0 && (ProgressStyle == ProgressStyle.Percent || ProgressStyle == ProgressStyle.Number))
                    {
                        int currentStep = (int)(MaximumSteps * (e.ProgressPercentage / 100.0));
                        WaitForm.CurrentStep = currentStep;
                    }
                }
            }
        }

        /// <summary>
        /// Unhooking first keeps a worker reused elsewhere from updating or closing this dialog
        /// again. Closing the form ends the ShowDialog call in Show.
        /// </summary>
        private void OnBackgroundWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (BackgroundWorker != null)
            {
                BackgroundWorker.RunWorkerCompleted -= OnBackgroundWorkerCompleted;
                BackgroundWorker.ProgressChanged -= OnBackgroundWorkerProgressChanged;
            }
            if (WaitForm != null && !WaitForm.IsClosed)
            {
                WaitForm.CloseForm();
            }
        }
    }
}
