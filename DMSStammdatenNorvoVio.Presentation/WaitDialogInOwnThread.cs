/*
 * Shows the wait form on a separate background thread, so the calling thread stays free to do the
 * work itself. Show picks a parent form, may disable it and places the wait form. It then starts a
 * thread that waits Delay milliseconds and shows the form modally, and waits up to 200 ms for the
 * shown signal. While the form is open, each activation of the parent brings the wait form back to
 * the front on its own thread's sync context, unless ActivateWaitForm is false. Close unhooks the
 * parent, re-enables it if it was disabled and can activate it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Torderel.Framework;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.PresentationModel.Workspaces;
using Torderel.Framework.WorkItemModel;
using DMSStammdatenNorvoVio.Interface;
namespace DMSStammdatenNorvoVio.Presentation
{
    internal sealed class WaitDialogInOwnThread : WaitDialogBase, IWaitDialogInOwnThread, IWaitDialog
    {
        /// <summary>
        /// This is applied only when a parent form was found at Show.
        /// </summary>
        private readonly bool topMost;
        private bool disableParentWorkspace;
        /// <summary>
        /// Whether Show disabled parentForm, so Close enables it again even if
        /// DisableParentWorkspace changed in between.
        /// </summary>
        private bool parentFormDisabled;
        private Form parentForm = null;
        private Thread waitFormThread = null;
        /// <summary>
        /// When true, the wait form is brought to the front each time the parent form is activated.
        /// </summary>
        private bool activateWaitForm = true;

        public WaitDialogInOwnThread(UIWorkItem parentWorkItem, ProgressStyle progressStyle, bool supportCancel, bool topMost, bool disableParentWorkspace) : base(parentWorkItem, supportCancel, progressStyle)
        {
            this.disableParentWorkspace = disableParentWorkspace;
            this.topMost = topMost;
        }

        /// <summary>
        /// Milliseconds to wait on the form thread before showing. If a close is requested during
        /// this time, the form never appears.
        /// </summary>
        public int Delay { get; set; }

        public bool DisableParentWorkspace
        {
            get
            {
                return disableParentWorkspace;
            }
            set
            {
                disableParentWorkspace = value;
            }
        }

        /// <summary>
        /// parentForm is replaced only when the shell main window has a platform object. Otherwise
        /// a value from an earlier Show() stays, and the active form is the last fallback.
        /// </summary>
        public void Show(IShellWorkspace parentShellWorkspace)
        {
            if (WaitForm != null && !WaitForm.IsDisposed && !WaitForm.IsShown)
            {
                if (parentShellWorkspace != null)
                {
                    if (parentShellWorkspace.MainWindow != null)
                    {
                        if (parentShellWorkspace.MainWindow.PlatformObject != null)
                        {
                            parentForm = parentShellWorkspace.MainWindow.PlatformObject as Form;
                        }
                    }
                }
                if (parentForm == null)
                {
                    parentForm = GetActiveForm();
                }
                if (parentForm != null)
                {
                    OwnerForm = parentForm;
                    // This handler is removed again in Close, OnWaitFormClosed and Dispose.
                    parentForm.Activated += OnParentFormActivated;
                    if (disableParentWorkspace)
                    {
                        SetParentFormEnabled(parentForm, false);
                        parentFormDisabled = true;
                    }
                    if (!CenterScreen)
                    {
                        WaitForm.StartPosition = FormStartPosition.Manual;
                        // The form is centred by hand because StartWaitForm calls ShowDialog
                        // without an owner, so CenterParent has nothing to centre on. A parent at
                        // (100,100) sized 800x600 with a 300x100 form gives (100+400-150,
                        // 100+300-50) = (350, 350).
                        WaitForm.Location = ((StartLocation != Point.Empty) ? StartLocation : new Point(parentForm.Location.X + parentForm.Width / 2 - WaitForm.Width / 2, parentForm.Location.Y + parentForm.Height / 2 - WaitForm.Height / 2));
                    }
                    WaitForm.TopMost = topMost;
                }
                // A new AutoReset handle is made for each show. The 200 ms wait is bounded, so
                // with a longer Delay Show returns before the form appears.
                WaitFormShownWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
                // As a background thread it does not keep the process alive on exit.
                waitFormThread = new Thread(StartWaitForm)
                {
                    Name = "WaitDialogInOwnThread",
                    IsBackground = true
                };
                waitFormThread.Start();
                WaitFormShownWaitHandle.WaitOne(200, false);
            }
        }

        /// <summary>
        /// The active form is preferred and an earlier parentForm is kept. The shell workspace is
        /// looked up through the service, then Workspaces["ShellWorkspace"], only when neither
        /// exists. Nothing happens when the work item, its Services or its Workspaces is missing.
        /// </summary>
        public void Show()
        {
            if (ParentWorkItem != null && ParentWorkItem.Services != null && ParentWorkItem.Workspaces != null)
            {
                Form activeForm = GetActiveForm();
                if (activeForm != null)
                {
                    parentForm = activeForm;
                }
                if (parentForm == null)
                {
                    IShellWorkspace parentShellWorkspace = (ParentWorkItem.Services.Get<IShellWorkspace>(false) ?? (ParentWorkItem.Workspaces["ShellWorkspace"] as IShellWorkspace));
                    Show(parentShellWorkspace);
                    return;
                }
                Show(null);
            }
        }

        /// <summary>
        /// The setter acts only on a real change while the form is open. True activates the wait
        /// form on its own thread, and the flag is read again inside the delegate in case it
        /// changed meanwhile. InvalidAsynchronousStateException, raised when that thread is gone,
        /// is only traced. False hands activation back to the parent on the client thread.
        /// </summary>
        public bool ActivateWaitForm
        {
            get
            {
                return activateWaitForm;
            }
            set
            {
                if (activateWaitForm != value)
                {
                    activateWaitForm = value;
                    if (WaitForm != null && WaitForm.IsShown && !WaitForm.IsClosed)
                    {
                        if (value)
                        {
                            if (SyncContextWaitForm != null)
                            {
                                try
                                {
                                    SyncContextWaitForm.Send(delegate (object state)
                                    {
                                        if (activateWaitForm)
                                        {
                                            WaitForm.Activate();
                                        }
                                    }, null);
                                    return;
                                }
                                catch (InvalidAsynchronousStateException exception)
                                {
                                    Tracer.ErrorException(Namespace.TraceCategory, exception);
                                    return;
                                }
                            }
                        }
                        else if (SyncContextClient != null && parentForm != null)
                        {
                            SyncContextClient.Send(delegate (object state)
                            {
                                if (!parentForm.IsDisposed)
                                {
                                    SetParentFormActive(parentForm);
                                }
                            }, null);
                        }
                    }
                }
            }
        }

        protected override void OnWaitFormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (parentForm != null)
                {
                    parentForm.Activated -= OnParentFormActivated;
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
        /// Clearing parentForm at the end makes a second Close or a Dispose skip the parent, and
        /// lets the next Show pick a new one.
        /// </summary>
        public override void Close()
        {
            Tracer.Verbose(Namespace.TraceCategory, "WaitDialogInOwnThread.Close");
            base.Close();
            if (parentForm != null)
            {
                parentForm.Activated -= OnParentFormActivated;
                if (!parentForm.IsDisposed)
                {
                    if (parentFormDisabled)
                    {
                        SetParentFormEnabled(parentForm, true);
                        parentFormDisabled = false;
                    }
                    if (ActivateParentFormOnClose)
                    {
                        SetParentFormActive(parentForm);
                    }
                }
                parentForm = null;
            }
        }

        /// <summary>
        /// Body of the form thread. When non-interactive, nothing is shown and the thread just
        /// ends. ShowDialog runs this thread's message loop until the form closes. Exceptions are
        /// traced because an unhandled one on a thread ends the process.
        /// </summary>
        private void StartWaitForm()
        {
            try
            {
                if (Delay != 0)
                {
                    Thread.Sleep(Delay);
                }
                if (CloseRequested || WaitForm == null || WaitForm.IsDisposed)
                {
                    Dispose();
                    return;
                }
                if (Environment.UserInteractive)
                {
                    Tracer.Verbose(Namespace.TraceCategory, "WaitForm.ShowDialog");
                    WaitForm.ShowDialog();
                }
                else
                {
                    Tracer.Verbose(Namespace.TraceCategory, "Ohne WaitForm.ShowDialog");
                }
            }
            catch (Exception exception)
            {
                Tracer.ErrorException(Namespace.TraceCategory, exception);
            }
        }

        /// <summary>
        /// Runs on the parent's thread. Send blocks until the wait thread has activated the form,
        /// so it stays in front of its parent.
        /// </summary>
        private void OnParentFormActivated(object sender, EventArgs e)
        {
            try
            {
                if (WaitForm != null && !WaitForm.IsClosed && SyncContextWaitForm != null && activateWaitForm)
                {
                    try
                    {
                        SyncContextWaitForm.Send(delegate (object state)
                        {
                            if (activateWaitForm)
                            {
                                WaitForm.Activate();
                            }
                        }, null);
                    }
                    catch (InvalidAsynchronousStateException exception)
                    {
                        Tracer.ErrorException(Namespace.TraceCategory, exception);
                    }
                }
            }
            catch (Exception exception)
            {
                Tracer.ErrorException(Namespace.TraceCategory, exception);
            }
        }

        public override void Dispose()
        {
            if (parentForm != null)
            {
                parentForm.Activated -= OnParentFormActivated;
            }
            base.Dispose();
        }
    }
}
