/*
 * Wraps a WaitForm so that code on any thread can drive a progress dialog with a main bar, a sub
 * bar, status texts and a cancel button exposed as a CancellationToken. Every runtime setter
 * follows one path: it skips when the form is gone, closed or canceled. If OnWaitFormShown has
 * captured the form's synchronization context, the setter marshals the assignment with a blocking
 * Send; otherwise it falls back to Control.Invoke or assigns directly. Layout settings such as
 * ShowWaitSymbol or SubProgressStyle are accepted only before the form is shown. A static counter
 * tracks open dialogs: construction raises it and Close lowers it, and closing the form runs
 * OnWaitFormClosed, which may reactivate the owner form and then disposes the wrapper.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Globalization;
using Torderel.Framework;
using Torderel.Framework.WorkItemModel;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.MicroKernel;
using Torderel.Framework.Windows.Forms;
using Torderel.Framework.Diagnostics;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Presentation
{
    /// <summary>
    /// Owns the WaitForm, the cancellation source and an optional shown wait handle, and releases
    /// all of them in Dispose. It subscribes to form and parent work item events in the
    /// constructor.
    /// </summary>
    internal class WaitDialogBase : IDisposable
    {
        #region - Felder - 

        /// <summary>
        /// Delegate shape for the Control.Invoke fallback; each setter wraps its own assignment in
        /// one of these, taking the boxed value.
        /// </summary>
        private delegate void ObjectDel(object value);
        
        /// <summary>
        /// Set by Close when the form's context is not yet known, that is before the form is shown;
        /// OnWaitFormShown then closes at once. The flag also keeps the counter from being lowered
        /// twice on that path.
        /// </summary>
        private bool closeRequested;
        private Point startLocation = Point.Empty;
        /// <summary>
        /// Makes Dispose(bool) run its cleanup only once.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Read in OnWaitFormClosed for reactivation and cleared in Dispose.
        /// </summary>
        private Form ownerForm;
        /// <summary>
        /// Mirror of the sub progress style that SubCurrentStep checks. It is written only by the
        /// SubProgressStyle setter before showing, so otherwise it keeps the enum's default value.
        /// </summary>
        private ProgressStyle subProgressStyle;
        /// <summary>
        /// Canceled when the form raises Canceled; disposed and set to null in Dispose.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        #endregion - Felder - 

        #region - Konstruktoren - 

        /// <summary>
        /// Creates the form at once but does not show it, and showCancelButton also switches on the
        /// title bar. A null parentWorkItem is allowed and only skips the termination hook.
        /// </summary>
        public WaitDialogBase(UIWorkItem parentWorkItem, bool showCancelButton, ProgressStyle progressStyle)
        {
            // The dialog counts as active from construction on, not from showing; only Close
            // lowers the count again.
            WaitingDialogInstanceCounter++;

            ActivateParentFormOnClose = false;
            this.ParentWorkItem = parentWorkItem;
            ProgressStyle = progressStyle;

            this.WaitForm = new WaitForm(parentWorkItem, showCancelButton, progressStyle);
            this.WaitForm.ShowTitleBar = showCancelButton;
            this.WaitForm.Shown += this.OnWaitFormShown;
            this.WaitForm.Canceled += this.OnWaitFormCanceled;
            // FormClosed leads to OnWaitFormClosed, which disposes this wrapper, so the instance
            // must not be used once the form has closed.
            this.WaitForm.FormClosed += this.OnWaitFormClosed;

            if (this.ParentWorkItem != null)
            { 
                this.ParentWorkItem.Terminated += this.OnParentWorkItemTerminated;
            }

            // Captured on the creating thread and used only to reactivate the owner form on close;
            // if this is null, that reactivation is skipped.
            this.SyncContextClient = SynchronizationContext.Current;

            this.cancellationTokenSource = new CancellationTokenSource();
        }

        #endregion - Konstruktoren - 

        #region - Eigenschaften - 

        #region - Eigenschaften des Moduls - 

        /// <summary>
        /// Shared by all instances: raised once per construction and lowered at most once per
        /// dialog by Close.
        /// </summary>
        private static int WaitingDialogInstanceCounter { get; set; }

        /// <summary>
        /// True while any dialog has been constructed and not yet closed through Close; for
        /// example, two open dialogs give 2, and closing one leaves 1, which is still true.
        /// </summary>
        public static bool WaitingDialogIsActive
        {
            get
            {
                return WaitingDialogInstanceCounter > 0;
            }
        }

        #endregion - Eigenschaften des Moduls - 

        /// <summary>
        /// Set to false in the constructor; when true, OnWaitFormClosed activates OwnerForm on the
        /// client context.
        /// </summary>
        public bool ActivateParentFormOnClose { get; set; }

        /// <summary>
        /// Returns the form as a plain object; it becomes null after disposal.
        /// </summary>
        public virtual object PlatformObject
        {
            get
            {
                return this.WaitForm;
            }
        }

        public virtual Point StartLocation
        {
            get
            {
                return this.startLocation;
            }

            set
            {
                this.startLocation = value;
            }
        }

        public bool CenterScreen { get; set; }

        /// <summary>
        /// Before-show layout setting: reads return false after disposal, and writes are ignored
        /// once the form has been shown.
        /// </summary>
        public virtual bool ShowWaitSymbol
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.ShowWaitSymbol;
                }

                return false;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsShown)
                {
                    this.WaitForm.ShowWaitSymbol = value;
                }
            }
        }

        public virtual bool ShowTitleBar
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.ShowTitleBar;
                }

                return false;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsShown)
                {
                    this.WaitForm.ShowTitleBar = value;
                }
            }
        }

        public virtual string Title
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.Title;
                }

                return string.Empty;
            }

            // Ignored after the form is closed or canceled. Send blocks the caller until the UI
            // thread has applied the value, so updates arrive in order. If the UI thread is gone,
            // Send throws InvalidAsynchronousStateException, which is only traced, and the value
            // is lost.
            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.Title = p as string;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        // This branch runs only before OnWaitFormShown has captured the context.
                        // Invoke also blocks until the form's thread has run the delegate, and a
                        // caller already on that thread assigns directly.
                        if (this.WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.Title = (string)o; });

                            this.WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            WaitForm.Title = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same marshalling as Title; CurrentStep also writes through this setter when a default
        /// message is set.
        /// </summary>
        public virtual string StatusText
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.StatusText;
                }

                return string.Empty;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.StatusText = p as string;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.StatusText = (string)o; });

                            WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            WaitForm.StatusText = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads return Center after disposal; the enum value is boxed for Send or Invoke and
        /// unboxed in the callback.
        /// </summary>
        public virtual HorizontalAlignment StatusTextAlignment
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.StatusTextAlignment;
                }

                return HorizontalAlignment.Center;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.StatusTextAlignment = (HorizontalAlignment)p;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.StatusTextAlignment = (HorizontalAlignment)o; });

                            WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            this.WaitForm.StatusTextAlignment = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same marshalling as the other runtime setters, with the bool boxed through the callback.
        /// </summary>
        public virtual bool StatusTextBold
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.StatusTextBold;
                }

                return false;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.StatusTextBold = (bool)p;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (this.WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.StatusTextBold = (bool)o; });

                            this.WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            this.WaitForm.StatusTextBold = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps to the form's StatusTextSize and can be set only before showing, which is why it is
        /// called Initial; reads give Size.Empty after disposal.
        /// </summary>
        public virtual Size InitialStatusTextSize
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.StatusTextSize;
                }

                return Size.Empty;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsShown)
                {
                    this.WaitForm.StatusTextSize = value;
                }
            }
        }

        /// <summary>
        /// Before-show counterpart of InitialStatusTextSize for the sub status area.
        /// </summary>
        public virtual Size InitialSubStatusTextSize
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.SubStatusTextSize;
                }

                return Size.Empty;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsShown)
                {
                    this.WaitForm.SubStatusTextSize = value;
                }
            }
        }

        #region - Progressbar - 

        /// <summary>
        /// Can be changed while the dialog is shown, unlike the layout settings. It also gives the
        /// total in CurrentStep's step text, and because it reads 0 after disposal, that text is
        /// then turned off.
        /// </summary>
        public virtual int MaximumSteps
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.MaximumSteps;
                }

                return 0;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.MaximumSteps = (int)p;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (this.WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.MaximumSteps = (int)o; });

                            this.WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            this.WaitForm.MaximumSteps = value;
                        }
                    }
                }
            }
        }

        public virtual int MinimumSteps
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.MinimumSteps;
                }

                return 0;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.MinimumSteps = (int)p;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (this.WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.MinimumSteps = (int)o; });

                            this.WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            this.WaitForm.MinimumSteps = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads always come from the form. Writes are marshalled only for the EPR and ProgressBar
        /// styles, so with any other ProgressStyle the value and the automatic status text are both
        /// dropped.
        /// </summary>
        public virtual int CurrentStep
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.CurrentStep;
                }

                return 0;
            }

            set
            {
                // Bitte nur bei EPR-belegter Progressbar verwenden – ansonsten ist der Wert nicht erkennbar.
                // Alle anderen Progressstyles bitte regelmäßig mit RefreshUI aktualisieren.
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled && (this.ProgressStyle == ProgressStyle.EPR || this.ProgressStyle == ProgressStyle.ProgressBar))
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.CurrentStep = (int)p;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (this.WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.CurrentStep = (int)o; });

                            this.WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            this.WaitForm.CurrentStep = value;
                        }
                    }

                    // Needs a positive MaximumSteps and a message that is not blank. For example,
                    // message "Import", value 3 and maximum 10 give "Import: 3 von 10", and the
                    // invariant culture keeps the numbers free of culture-specific formatting.
                    if (this.MaximumSteps > 0 && !string.IsNullOrWhiteSpace(CurrentStepDefaultStatusMessage))
                    {
                        string msg = string.Format(CultureInfo.InvariantCulture, "{0}: {1} von {2}", CurrentStepDefaultStatusMessage, value, MaximumSteps);

                        // Goes through the StatusText setter, so it is marshalled a second time
                        // and is dropped in the same way if the form closes in between.
                        StatusText = msg;
                    }
                }
            }
        }

        /// <summary>
        /// Prefix for the automatic step text; null or whitespace turns that text off.
        /// </summary>
        public virtual string CurrentStepDefaultStatusMessage { get; set; }

        #endregion - Progressbar - 

        /// <summary>
        /// After disposal this returns a new token that is not canceled, so a token fetched that
        /// late does not show a cancellation the user made earlier.
        /// </summary>
        public virtual CancellationToken CancellationToken
        {
            get
            {
                if (cancellationTokenSource == null)
                {
                    return new CancellationToken(false);
                }

                return this.cancellationTokenSource.Token;
            }
        }

        /// <summary>
        /// Only stored here; OnWaitFormClosed activates it when ActivateParentFormOnClose is set.
        /// </summary>
        public virtual Form OwnerForm
        {
            get
            {
                return this.ownerForm;
            }

            set
            {
                this.ownerForm = value;
            }
        }

        #region - Sub Progressbar - 

        /// <summary>
        /// Before-show setting. Together with the None sub style and a positive SubMaximumSteps, it
        /// lets SubCurrentStep take values that appear only as text.
        /// </summary>
        public virtual bool ShowSubProgressText
        {
            get
            {
                if (WaitForm != null)
                {
                    return this.WaitForm.ShowSubProgressText;
                }

                return false;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsShown)
                {
                    this.WaitForm.ShowSubProgressText = value;
                }
            }
        }

        public virtual ProgressStyle SubProgressStyle
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.SubProgressStyle;
                }

                return ProgressStyle.Marquee;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsShown)
                {
                    this.WaitForm.SubProgressStyle = value;

                    // Stored in the field so that SubCurrentStep can check the style; the field is
                    // not updated when the form is already shown.
                    this.subProgressStyle = value;
                }
            }
        }

        /// <summary>
        /// Same marshalling as StatusText; SubCurrentStep also writes through this setter.
        /// </summary>
        public virtual string SubStatusText
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.SubStatusText;
                }

                return string.Empty;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.SubStatusText = p as string;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (this.WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.SubStatusText = (string)o; });

                            this.WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            this.WaitForm.SubStatusText = value;
                        }
                    }
                }
            }
        }

        public virtual HorizontalAlignment SubStatusTextAlignment
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.SubStatusTextAlignment;
                }

                return HorizontalAlignment.Center;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.SubStatusTextAlignment = (HorizontalAlignment)p;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (this.WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.SubStatusTextAlignment = (HorizontalAlignment)o; });

                            this.WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            this.WaitForm.SubStatusTextAlignment = value;
                        }
                    }
                }
            }
        }

        public virtual bool SubStatusTextBold
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.SubStatusTextBold;
                }

                return false;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.SubStatusTextBold = (bool)p;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (this.WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.SubStatusTextBold = (bool)o; });

                            this.WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            this.WaitForm.SubStatusTextBold = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A positive value is needed both for the text-only case in SubCurrentStep and for its
        /// step text.
        /// </summary>
        public virtual int SubMaximumSteps
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.SubMaximumSteps;
                }

                return 0;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.SubMaximumSteps = (int)p;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (this.WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.SubMaximumSteps = (int)o; });

                            this.WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            this.WaitForm.SubMaximumSteps = value;
                        }
                    }
                }
            }
        }

        public virtual int SubMinimumSteps
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.SubMinimumSteps;
                }

                return 0;
            }

            set
            {
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.SubMinimumSteps = (int)p;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (this.WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.SubMinimumSteps = (int)o; });

                            this.WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            this.WaitForm.SubMinimumSteps = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes are taken in two cases: the sub style is EPR or ProgressBar, or the style is None
        /// with sub progress text shown and SubMaximumSteps above 0. For example, None with text on
        /// and a maximum of 0 drops the value.
        /// </summary>
        public virtual int SubCurrentStep
        {
            get
            {
                if (this.WaitForm != null)
                {
                    return this.WaitForm.SubCurrentStep;
                }

                return 0;
            }

            set
            {
                // Bitte nur bei EPR-belegter Progressbar verwenden – ansonsten ist der Wert nicht erkennbar.
                // Alle anderen Progressstyles bitte regelmäßig mit RefreshUI aktualisieren.
                if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled && ((subProgressStyle == ProgressStyle.None && this.ShowSubProgressText && this.SubMaximumSteps > 0) || (subProgressStyle == ProgressStyle.EPR || subProgressStyle == ProgressStyle.ProgressBar)))
                {
                    if (this.SyncContextWaitForm != null)
                    {
                        try
                        {
                            SendOrPostCallback setCallback = p =>
                            {
                                this.WaitForm.SubCurrentStep = (int)p;
                            };

                            this.SyncContextWaitForm.Send(setCallback, value);
                        }
                        catch (InvalidAsynchronousStateException ex)
                        {
                            Tracer.ErrorException(Namespace.TraceCategory, ex);
                        }
                    }
                    else
                    {
                        if (this.WaitForm.InvokeRequired)
                        {
                            ObjectDel d = new ObjectDel((o) => { this.WaitForm.SubCurrentStep = (int)o; });

                            this.WaitForm.Invoke(d, new object[] { value });
                        }
                        else
                        {
                            this.WaitForm.SubCurrentStep = value;
                        }
                    }

                    // Same pattern as CurrentStep: prefix "Datei", value 2 and maximum 5 give
                    // "Datei: 2 von 5", written through SubStatusText.
                    if (this.SubMaximumSteps > 0 && !string.IsNullOrWhiteSpace(SubCurrentStepDefaultStatusMessage))
                    {
                        string msg = string.Format(CultureInfo.InvariantCulture, "{0}: {1} von {2}", SubCurrentStepDefaultStatusMessage, value, SubMaximumSteps);

                        SubStatusText = msg;
                    }
                }
            }
        }

        public virtual string SubCurrentStepDefaultStatusMessage { get; set; }

        #endregion - Sub Progressbar - 

        #endregion - Eigenschaften - 

        #region - geschützte Eigenschaften - 

        /// <summary>
        /// Lets derived classes see that Close was called before the form was shown.
        /// </summary>
        protected bool CloseRequested
        {
            get
            {
                return this.closeRequested;
            }
        }

        /// <summary>
        /// Fixed at construction; it decides whether writes to CurrentStep take effect.
        /// </summary>
        protected ProgressStyle ProgressStyle { get; private set; }

        /// <summary>
        /// Null until OnWaitFormShown captures the UI thread's context, and null again from
        /// OnWaitFormClosed on. While it is null, setters use Invoke, Close only records the
        /// request and RefreshUI does nothing.
        /// </summary>
        protected SynchronizationContext SyncContextWaitForm { get; set; }

        /// <summary>
        /// Signalled by OnWaitFormShown once setters can be marshalled. The class never assigns it
        /// itself, so it is signalled only if something sets it before the form is shown; it is
        /// disposed with the dialog.
        /// </summary>
        protected EventWaitHandle WaitFormShownWaitHandle { get; set; }

        protected SynchronizationContext SyncContextClient { get; private set; }

        /// <summary>
        /// Set to null when the work item terminates or the dialog is disposed.
        /// </summary>
        protected UIWorkItem ParentWorkItem { get; set; }

        protected WaitForm WaitForm { get; set; }

        #endregion - geschützte Eigenschaften - 

        #region - geschützte Methoden - 

        /// <summary>
        /// Returns the application's active form, or null when that form is a wait form (this one
        /// or another) or belongs to a different thread than the caller, so any form returned can
        /// be touched directly.
        /// </summary>
        protected Form GetActiveForm()
        {
            Form activeForm = Form.ActiveForm;

            if (activeForm != null)
            {
                if (activeForm == this.WaitForm || activeForm is WaitForm || activeForm.InvokeRequired)
                {
                    activeForm = null;
                }
            }

            return activeForm;
        }

        /// <summary>
        /// Runs when the form closes. It first clears the form context so that later setters stop
        /// sending to it, then may activate the owner form through a blocking Send to the client
        /// context.
        /// </summary>
        protected virtual void OnWaitFormClosed(object sender, FormClosedEventArgs e)
        {
            this.SyncContextWaitForm = null;

            try
            {
                if (this.SyncContextClient != null && this.ownerForm != null)
                {
                    try
                    {
                        if (this.ActivateParentFormOnClose)
                        {
                            SendOrPostCallback setCallback = a =>
                            {
                                this.ownerForm.Activate();
                            };

                            this.SyncContextClient.Send(setCallback, null);
                        }
                    }
                    catch (InvalidAsynchronousStateException ex)
                    {
                        Tracer.ErrorException(Namespace.TraceCategory, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in reactivation is only traced, so the Dispose below always runs.
                Tracer.ErrorException(Namespace.TraceCategory, ex);
            }

            // Also disposes the form, the wait handle and the cancellation source, and detaches
            // from the work item.
            this.Dispose();
        }

        /// <summary>
        /// Only detaches from the terminated work item; the dialog stays open.
        /// </summary>
        protected virtual void OnParentWorkItemTerminated(object sender, EventArgs e)
        {
            if (this.ParentWorkItem != null)
            {
                this.ParentWorkItem.Terminated -= this.OnParentWorkItemTerminated;
                this.ParentWorkItem = null;
            }
        }

        /// <summary>
        /// Unsubscribes itself first, so it runs only on the first show.
        /// </summary>
        protected virtual void OnWaitFormShown(object sender, EventArgs e)
        {
            this.WaitForm.Shown -= this.OnWaitFormShown;
            this.SyncContextWaitForm = SynchronizationContext.Current;
            // Polls every 100 ms until the form's thread has a SynchronizationContext, because all
            // marshalled setters and Close depend on it.
            while (this.SyncContextWaitForm == null)
            {
                Thread.Sleep(100);
                this.SyncContextWaitForm = SynchronizationContext.Current;
            }

            // Signalled before a pending close, which disposes the handle, so a waiting thread
            // wakes once the context exists.
            if (this.WaitFormShownWaitHandle != null)
            {
                this.WaitFormShownWaitHandle.Set();
            }

            if (this.closeRequested)
            {
                // Carries out a Close that was requested before showing. Now that the context is
                // set, it sends CloseForm, and since closeRequested is already true, the counter
                // is not lowered again.
                this.Close();
            }
        }

        protected virtual void OnWaitFormCanceled(object sender, EventArgs e)
        {
            // Only cancels the token; the running work stops only if it checks CancellationToken.
            this.cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Does nothing for a null or disposed form, and when called from a thread other than the
        /// form's, it skips the change instead of marshalling it.
        /// </summary>
        protected void SetParentFormEnabled(Form parentForm, bool enabled)
        {
            if (parentForm == null || parentForm.IsDisposed)
            {
                return;
            }

            if (!parentForm.InvokeRequired)
            {
                parentForm.Enabled = enabled;
            }
        }

        /// <summary>
        /// Same guards as SetParentFormEnabled, but it activates the form instead of enabling it.
        /// </summary>
        protected void SetParentFormActive(Form parentForm)
        {
            if (parentForm == null || parentForm.IsDisposed)
            {
                return;
            }

            if (!parentForm.InvokeRequired)
            {
                parentForm.Activate();
            }
        }

        #endregion - geschützte Methoden - 

        #region - Public Methoden - 

        /// <summary>
        /// Public entry for disposal, also reached from OnWaitFormClosed; later calls do nothing
        /// because of the disposed flag.
        /// </summary>
        public virtual void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing once the form is closed or the wrapper has been disposed.
        /// </summary>
        public virtual void Close()
        {
            if (this.WaitForm != null && !this.WaitForm.IsClosed)
            {
                // Read before the flag can be set below, so the deferred Close from
                // OnWaitFormShown sees true and does not lower the counter again.
                bool alreadyRequested = closeRequested;

                if (this.SyncContextWaitForm != null)
                {
                    try
                    {
                        SendOrPostCallback setCallback = e =>
                        {
                            this.WaitForm.CloseForm();
                        };

                        // Closes the shown form synchronously on its own thread, which raises
                        // FormClosed and so leads to disposal.
                        this.SyncContextWaitForm.Send(setCallback, null);
                    }
                    catch (InvalidAsynchronousStateException ex)
                    {
                        Tracer.ErrorException(Namespace.TraceCategory, ex);
                    }
                }
                else
                {
                    // Before the form is shown there is no context yet, so the close is only
                    // recorded for OnWaitFormShown.
                    closeRequested = true;
                }

                if (!alreadyRequested)
                {
                    // Lowered on the first request for each dialog, whether that close runs at
                    // once or later.
                    WaitingDialogInstanceCounter--;
                }
            }
        }

        /// <summary>
        /// Works only once the form's context is known; unlike the setters it has no Invoke
        /// fallback, so before showing it does nothing.
        /// </summary>
        public virtual void RefreshUI()
        {
            if (this.WaitForm != null && !this.WaitForm.IsClosed && !this.WaitForm.IsCanceled)
            {
                if (this.SyncContextWaitForm != null)
                {
                    try
                    {
                        SendOrPostCallback setCallback = e =>
                        {
                            this.WaitForm.RefreshUI();
                        };

                        this.SyncContextWaitForm.Send(setCallback, null);
                    }
                    catch (InvalidAsynchronousStateException ex)
                    {
                        Tracer.ErrorException(Namespace.TraceCategory, ex);
                    }
                }
            }
        }

        #endregion - Public Methoden - 

        #region - Private Methoden - 

        /// <summary>
        /// Releases the form, the work item subscription, the owner reference, the wait handle and
        /// the cancellation source, and sets each to null so that getters return their defaults and
        /// setters skip. With disposing false, it only sets the flag.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.WaitForm != null)
                    {
                        this.WaitForm.Dispose();
                        this.WaitForm = null;
                    }

                    if (this.ParentWorkItem != null)
                    {
                        this.ParentWorkItem.Terminated -= this.OnParentWorkItemTerminated;
                        this.ParentWorkItem = null;
                    }

                    this.ownerForm = null;

                    if (this.WaitFormShownWaitHandle != null)
                    {
                        this.WaitFormShownWaitHandle.Dispose();
                        this.WaitFormShownWaitHandle = null;
                    }

                    if (this.cancellationTokenSource != null)
                    {
                        this.cancellationTokenSource.Dispose();
                        this.cancellationTokenSource = null;
                    }
                }

                this.disposed = true;
            }
        }
        #endregion - Private Methoden - 
    }
}
