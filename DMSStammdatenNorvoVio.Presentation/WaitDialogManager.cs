/*
 * Builds, configures and hands out wait dialogs of three kinds: dialogs tied to a
 * BackgroundWorker, dialogs running on their own thread, and dialogs on the calling thread. The
 * convenience factories construct a dialog and copy the message into its status text, and usually
 * its title. Determinate ones get a step range starting at 0. Some get a widened status text area
 * through SetInitialTextSizeForCancelBefore, and own-thread ones get an optional delay before Show
 * is called. If any configuration step throws, the dialog is closed and the exception rethrown, so
 * a half-configured dialog is not left behind. The class keeps no state of its own;
 * WaitingDialogIsActive reads a static member of WaitDialogBase.
 */
using System.Windows.Forms;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.PresentationModel;
using DMSStammdatenNorvoVio.Interface;


namespace DMSStammdatenNorvoVio.Presentation
{
    using System;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Implementation of the WaitDialogManager.
    /// </summary>
    [Service(typeof(IWaitDialogManager))]
    public sealed class WaitDialogManager : IWaitDialogManager
    {
        #region Implementation of IWaitDialogManager

        /// <summary>
        /// Returns whether there is a wait dialog currently being displayed.
        /// </summary>
        public bool WaitingDialogIsActive => WaitDialogBase.WaitingDialogIsActive;

        /// <summary>
        /// Creates a wait dialog that is executed in the same thread as the parentWorkItem.
        /// </summary>
        /// <param name="parentWorkItem">The parent work item.</param>
        /// <param name="backgroundWorker">The <see cref="BackgroundWorker"/> to use in background
        /// thread.</param>
        /// <param name="progressStyle">The progress style.</param>
        /// <returns>A <see cref="WaitDialogForBackgroundThread"/> instance.</returns>
        /// <remarks>The <paramref name="parentWorkItem"/> is used to obtain a service reference of
        /// <see cref="WaitDialog"/> and as a context for the wait dialog.</remarks>
        /// <exception cref="Torderel.Framework.Diagnostics.ArgumentNullException">The parent work item
        /// is null.</exception>
        /// <exception cref="Torderel.Framework.Diagnostics.ArgumentNullException">The background
        /// worker is null.</exception>
        /// <exception cref="Torderel.Framework.Diagnostics.ArgumentNullException">The progress style
        /// is null.</exception>
        public IWaitDialogForBackgroundThread CreateWaitDialogForBackgroundThread(
            UIWorkItem parentWorkItem,
            BackgroundWorker backgroundWorker,
            ProgressStyle progressStyle)
        {
            // All three guards run before anything is constructed, so a null argument throws
            // without creating a dialog that would need closing.
            Guard.ArgumentNotNull(parentWorkItem, "parentWorkItem");
            Guard.ArgumentNotNull(backgroundWorker, "backgroundWorker");
            Guard.ArgumentNotNull(progressStyle, "progressStyle");

            // Returned without setting any text, delay or step values and without calling Show;
            // all of that is left to the caller.
            return new WaitDialogForBackgroundThread(parentWorkItem, backgroundWorker, progressStyle);
        }

        /// <summary>
        /// Creates an instance of <see cref="WaitDialogInOwnThread"/> based on the
        /// Indeterminate-ProgressStyle.
        /// </summary>
        /// <param name="parent">The parent work item.</param>
        /// <param name="supportCancel">True if the operation supports cancel, otherwise false.
        /// </param>
        /// <param name="disableParentWorkspace">True if the parent workspace shall be disabled.
        /// </param>
        /// <param name="delay">The delay time (ms) or null.</param>
        /// <param name="message">The initially displayed message.</param>
        /// <param name="setInitialTextSizeForCancelBefore">True in order to set the initial text
        /// size for a cancelable wait dialog as it would be displayed for a cancelable wait dialog.
        /// This is due to the fact, that currently there is no cancelable 'Indeterminate'-wait
        /// dialog existing throughout DMS-Stammdaten. Rather than creating a wholely new cancelable
        /// 'Indeterminate'-wait dialog with these properties, this property provides a quick and safe
        /// way to setting said cancelable properties.</param>
        /// <remarks>The <paramref name="parent"/> is used to obtain a service reference
        /// of <see cref="WaitDialog"/> and as a context for the wait dialog.</remarks>
        /// <returns>A <see cref="WaitDialogInOwnThread"/> instance.</returns>
        public IWaitDialogInOwnThread CreateWaitDialogInOwnThreadIndeterminate(
            UIWorkItem parent,
            bool supportCancel,
            bool disableParentWorkspace,
            int? delay,
            string message,
            bool setInitialTextSizeForCancelBefore = false)
        {
            // Declared outside the try block so the catch block can tell whether construction
            // returned an object that now has to be closed.
            IWaitDialogInOwnThread waitDialog = null;

            // The guard sits before the try block, so a null parent throws straight to the caller
            // and never reaches the cleanup in catch.
            Guard.ArgumentNotNull(parent, "parent");

            try
            {
                // Indeterminate style, so no step range is set in this method; topMost is always
                // false here, while cancel support and workspace disabling come from the caller.
                waitDialog = new WaitDialogInOwnThread(parent, ProgressStyle.Indeterminate, supportCancel, topMost: false, disableParentWorkspace: disableParentWorkspace);
                waitDialog.ShowWaitSymbol = false;
                // The same message serves as both the status line and the window title.
                waitDialog.StatusText = message;
                waitDialog.Title = message;
                // The sub-progress line is hidden, but its style is still set so the dialog has a
                // defined sub-progress style.
                waitDialog.ShowSubProgressText = false;
                waitDialog.SubProgressStyle = ProgressStyle.ProgressBar;
                waitDialog.ShowWaitSymbol = false;

                // Runs after the text is assigned and before Show, so the widened size is in place
                // when the dialog first appears, whether or not supportCancel is true.
                if (setInitialTextSizeForCancelBefore == true)
                    SetInitialTextSizeForCancelBefore(waitDialog);

                // A null delay keeps whatever delay the dialog already has; a value such as 500 is
                // assigned as the delay in milliseconds.
                if (delay.HasValue)
                    waitDialog.Delay = delay.Value;

                // Show is the last step, so an exception from Show or from any setter above lands
                // in the catch block.
                waitDialog.Show();
            }
            catch (Exception)
            {
                // waitDialog is still null only when the constructor itself threw; in every later
                // failure the partly configured dialog is closed before the exception moves on.
                if (waitDialog != null)
                {
                    waitDialog.Close();
                }

                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }

            return waitDialog;
        }

        /// <summary>
        /// Creates an instance of <see cref="WaitDialogInOwnThread"/>.
        /// </summary>
        /// <param name="parent">The parent work item.</param>
        /// <param name="supportCancel">True if the operation supports cancel, otherwise false.
        /// </param>
        /// <param name="disableParentWorkspace">True if the parent workspace shall be disabled.
        /// </param>
        /// <param name="delay">The delay time (ms) or null.</param>
        /// <param name="message">The initially displayed message.</param>
        /// <param name="max">The maximum step number.</param>
        /// <returns>A <see cref="WaitDialogInOwnThread"/> instance.</returns>
        /// <param name="setInitialTextSizeForCancelBefore">True in order to set the initial text
        /// size for a cancelable wait dialog as it would be displayed for a cancelable wait dialog.
        /// This is due to the fact, that currently there is no cancelable 'Indeterminate'-wait
        /// dialog existing throughout DMS-Stammdaten. Rather than creating a wholely new cancelable
        /// 'Indeterminate'-wait dialog with these properties, this property provides a quick and safe
        /// way to setting said cancelable properties.</param>
        /// <remarks>The <paramref name="parent"/> is used to obtain a service reference of
        /// <see cref="WaitDialog"/> and as a context for the wait dialog.</remarks>
        public IWaitDialogInOwnThread CreateWaitDialogInOwnThread(
            UIWorkItem parent,
            bool supportCancel,
            bool disableParentWorkspace,
            int? delay,
            string message,
            int max,
            bool setInitialTextSizeForCancelBefore = false)
        {
            // Same construct, configure, show and close-on-failure pattern as the indeterminate
            // factory, plus a step range taken from max.
            IWaitDialogInOwnThread waitDialog = null;

            // Checked outside the try block, so a null parent never reaches the cleanup path.
            Guard.ArgumentNotNull(parent, "parent");

            try
            {
                // Determinate style, so the dialog reports progress as CurrentStep against
                // MaximumSteps.
                waitDialog = new WaitDialogInOwnThread(parent, ProgressStyle.Determinate, supportCancel, topMost: false, disableParentWorkspace: disableParentWorkspace);
                waitDialog.ShowWaitSymbol = false;
                waitDialog.StatusText = message;
                waitDialog.Title = message;
                waitDialog.ShowSubProgressText = false;
                waitDialog.SubProgressStyle = ProgressStyle.ProgressBar;
                // max is passed through unchecked, so 0 or a negative value reaches the dialog
                // unchanged. With max = 50, progress starts at 0 of 50 after the next line.
                waitDialog.MaximumSteps = max;
                waitDialog.CurrentStep = 0;
                // The initial message also becomes the default text for steps, besides the status
                // text and title set above.
                waitDialog.CurrentStepDefaultStatusMessage = message;

                if (setInitialTextSizeForCancelBefore == true)
                    SetInitialTextSizeForCancelBefore(waitDialog);

                // Same delay handling as the indeterminate factory: null leaves the existing delay
                // untouched.
                if (delay.HasValue)
                    waitDialog.Delay = delay.Value;

                // Show comes after every setting, including the delay, so the dialog's first
                // display already uses them.
                waitDialog.Show();
            }
            catch (Exception)
            {
                // Closes the dialog only when construction succeeded; the exception is then
                // rethrown unchanged.
                if (waitDialog != null)
                {
                    waitDialog.Close();
                }

                throw;
            }

            return waitDialog;
        }

        /// <summary>
        /// Creates a wait dialog that is run in a seperate thread owned by the parent workItem.
        /// </summary>
        /// <param name="parentWorkItem">The parent work item.</param>
        /// <param name="progressStyle">The progress style.</param>
        /// <param name="supportCancel">True if the operation supports cancel, otherwise false.
        /// </param>
        /// <param name="topMost">True if the wait dialog shall be displayed topmost.</param>
        /// <param name="disableParentWorkspace">True if the parent workspace shall be disabled.
        /// </param>
        /// <param name="setInitialTextSizeForCancelBefore">
        /// True in order to set the initial text size for a cancelable wait dialog as it would be
        /// displayed for a cancelable wait dialog. This is due to the fact, that currently there
        /// is no cancelable 'Indeterminate'-wait dialog existing throughout DMS-Stammdaten. Rather
        /// than creating a wholely new cancelable 'Indeterminate'-wait dialog with these properties,
        /// this property provides a quick and safe way to setting said cancelable properties.
        /// </param>
        /// <returns>A reference to an <see cref="WaitDialogInOwnThread"/>.</returns>
        public IWaitDialogInOwnThread CreateWaitDialogInOwnThread(
            UIWorkItem parentWorkItem,
            ProgressStyle progressStyle,
            bool supportCancel,
            bool topMost,
            bool disableParentWorkspace,
            bool setInitialTextSizeForCancelBefore = false)
        {
            // Guards run before construction; unlike the message-based overloads, this method has
            // no try/catch because nothing after the constructor is likely to throw except the
            // optional resize.
            Guard.ArgumentNotNull(parentWorkItem, "parentWorkItem");
            Guard.ArgumentNotNull(progressStyle, "progressStyle");

            // Only the constructor arguments are applied; text, title, delay and steps stay at the
            // dialog's defaults, and Show is not called.
            var waitDialog = new WaitDialogInOwnThread(
                    parentWorkItem,
                    progressStyle,
                    supportCancel,
                    topMost,
                    disableParentWorkspace);

            // The only optional adjustment made here; the same width-plus-10, height-70 change
            // used by the other own-thread factories.
            if (setInitialTextSizeForCancelBefore == true)
                SetInitialTextSizeForCancelBefore(waitDialog);

            return waitDialog;
        }

        /// <summary>
        /// Creates an instance of <see cref="WaitDialogInOwnThread"/> based on the
        /// Indeterminate-ProgressStyle.
        /// </summary>
        /// <param name="parent">The parent work item.</param>
        /// <param name="supportCancel">True if the operation supports cancel, otherwise false.
        /// </param>
        /// <param name="disableParentWorkspace">True if the parent workspace shall be disabled.
        /// </param>
        /// <param name="delay">The delay time (ms) or null.</param>
        /// <param name="message">The initially displayed message.</param>
        /// <remarks>The <paramref name="parent"/> is used to obtain a service reference of
        /// <see cref="WaitDialog"/> and as a context for the wait dialog.</remarks>
        /// <returns>A <see cref="WaitDialogInOwnThread"/> instance.</returns>
        /// <param name="setInitialTextSizeForCancelBefore">
        /// True in order to set the initial text size for a cancelable wait dialog as it would be
        /// displayed for a cancelable wait dialog. This is due to the fact, that currently there
        /// is no cancelable 'Indeterminate'-wait dialog existing throughout DMS-Stammdaten. Rather
        /// than creating a wholely new cancelable 'Indeterminate'-wait dialog with these properties,
        /// this property provides a quick and safe way to setting said cancelable properties.
        /// </param>
        public IWaitDialogInOwnThread CreateWaitDialogInOwnThreadIndeterminateShowSubStatusText(
            UIWorkItem parent,
            bool supportCancel,
            bool disableParentWorkspace,
            int? delay,
            string message,
            bool setInitialTextSizeForCancelBefore = false)
        {
            // The null declaration comes before the guard, so the catch block can check it, and
            // the guard itself throws outside the try.
            IWaitDialogInOwnThread waitDialog = null;
            Guard.ArgumentNotNull(parent, "parent");

            try
            {
                // Indeterminate style with topMost fixed to false, as in
                // CreateWaitDialogInOwnThreadIndeterminate.
                waitDialog = new WaitDialogInOwnThread(parent, ProgressStyle.Indeterminate, supportCancel, topMost: false, disableParentWorkspace: disableParentWorkspace);
                waitDialog.ShowWaitSymbol = false;
                waitDialog.StatusText = message;
                waitDialog.Title = message;
                waitDialog.StatusText = message;
                // The only setting that differs from CreateWaitDialogInOwnThreadIndeterminate: the
                // sub-progress text line is shown, so callers can post sub-status text under the
                // main message.
                waitDialog.ShowSubProgressText = true;
                waitDialog.SubProgressStyle = ProgressStyle.ProgressBar;

                // Applied before the delay and Show, so the first display already uses the resized
                // text area.
                if (setInitialTextSizeForCancelBefore == true)
                    SetInitialTextSizeForCancelBefore(waitDialog);

                // null keeps the dialog's existing delay; otherwise the value is taken as
                // milliseconds.
                if (delay.HasValue)
                    waitDialog.Delay = delay.Value;

                // Last step inside the try block, so a failure while showing also closes the
                // dialog.
                waitDialog.Show();
            }
            catch (Exception)
            {
                // Null only if the constructor threw; any later failure closes the dialog before
                // rethrowing.
                if (waitDialog != null)
                {
                    waitDialog.Close();
                }

                throw;
            }

            return waitDialog;
        }

        /// <summary>
        /// Supplies the wait dialog with the settings necessary for it to also display cancel
        /// with the same initial size as it would when cancel is selected
        /// to be displayed from the start.
        /// This is due to the fact, that currently there is no cancelable 'Indeterminate'-wait dialog
        /// existing throughout DMS-Stammdaten. Rather than creating a wholely new cancelable
        /// 'Indeterminate'-wait dialog with these properties, this method provides a quick and safe
        /// way to setting said cancelable properties.
        /// </summary>
        /// <param name="waitDialog">The <see cref="Torderel.Framework.Windows.Controls.ExtendedControls.WaitDialog"/> instance to be set.</param>
        private static void SetInitialTextSizeForCancelBefore(IWaitDialogInOwnThread waitDialog)
        {
            // A null dialog is ignored silently rather than rejected; every caller in this class
            // passes a dialog it has just constructed.
            if (waitDialog == null)
            {
                return;
            }

            // Size is a struct, so a whole new Size is assigned rather than changing one dimension
            // in place. The width grows by 10 from its current value and the height is fixed at
            // 70; for example, 250 by 40 becomes 260 by 70. Calling this twice would add 20 to the
            // width.
            waitDialog.InitialStatusTextSize = new Size(width: waitDialog.InitialStatusTextSize.Width + 10, height: 70);
        }

        /// <summary>
        /// Creates a wait dialog that is executed in the same thread as the parent UI work item.
        /// </summary>
        /// <param name="parent">The parent UI work item.</param>
        /// <param name="message">The current status message.</param>
        /// <returns>A reference to an <see cref="WaitDialogInSameThread"/>.</returns>
        public IWaitDialogInSameThread CreateWaitDialogInSameThreadIndeterminate(UIWorkItem parent, string message)
        {
            // Declared outside the try block so the catch block can close a constructed dialog.
            IWaitDialogInSameThread waitDialog = null;

            // Checked before the try block, so a null parent throws without any cleanup.
            Guard.ArgumentNotNull(parent, "parent");

            try
            {
                // The flags follow the same order as the four-argument overload below, which
                // passes supportCancel and then disableParentWorkspace. This dialog therefore has
                // no cancel button and disables the parent workspace.
                waitDialog = new WaitDialogInSameThread(parent, ProgressStyle.Indeterminate, false, true);
                waitDialog.ShowWaitSymbol = false;
                // The step is reset to 0 even though the style is indeterminate and no maximum is
                // set.
                waitDialog.CurrentStep = 0;
                // The title bar is hidden, and this is the only factory that sets no Title; the
                // message appears only as status text.
                waitDialog.ShowTitleBar = false;
                waitDialog.StatusText = message;
                waitDialog.ShowSubProgressText = false;
                // Unlike the own-thread factories, Show is not called and no delay is set, so the
                // dialog is returned unshown.
                waitDialog.SubProgressStyle = ProgressStyle.ProgressBar;
            }
            catch (Exception)
            {
                // Only setters can fail after construction here, so closing covers a dialog that
                // was built but not fully configured.
                if (waitDialog != null)
                {
                    waitDialog.Close();
                }

                throw;
            }

            return waitDialog;
        }

        /// <summary>
        /// Creates a wait dialog that is executed in the same thread as the parent
        /// UI work item and provides maximum steps for finite progress calculation.
        /// </summary>
        /// <param name="parent">The parent UI work item.</param>
        /// <param name="message">The current status message.</param>
        /// <param name="max">The maximum amount of steps.</param>
        /// <returns>A reference to an <see cref="WaitDialogInSameThread"/>.</returns>
        public IWaitDialogInSameThread CreateWaitDialogInSameThread(UIWorkItem parent, string message, int max)
        {
            // Determinate counterpart of the indeterminate same-thread factory, with the same
            // fixed flags and the same cleanup on failure.
            IWaitDialogInSameThread waitDialog = null;

            // Guard outside the try block, so a null parent throws before anything is created.
            Guard.ArgumentNotNull(parent, "parent");

            try
            {
                // The fixed false and true match the indeterminate same-thread factory: no cancel,
                // and the parent workspace is disabled.
                waitDialog = new WaitDialogInSameThread(parent, ProgressStyle.Determinate, false, true);
                waitDialog.ShowWaitSymbol = false;
                // Here CurrentStep is set before MaximumSteps, while the own-thread determinate
                // factory sets the maximum first; with max = 20, progress starts at 0 of 20 either
                // way.
                waitDialog.CurrentStep = 0;
                waitDialog.MaximumSteps = max;
                // The message becomes both the default text for steps and the current status text,
                // but not the title; the title bar stays visible here.
                waitDialog.CurrentStepDefaultStatusMessage = message;
                waitDialog.StatusText = message;
                waitDialog.ShowSubProgressText = false;
                waitDialog.SubProgressStyle = ProgressStyle.ProgressBar;
            }
            catch (Exception)
            {
                // Closes the constructed dialog before rethrowing; the dialog was never shown by
                // this method.
                if (waitDialog != null)
                {
                    waitDialog.Close();
                }

                throw;
            }

            return waitDialog;
        }

        /// <summary>
        /// Creates a wait dialog that is executed in the same thread as the parentWorkItem.
        /// </summary>
        /// <param name="parentWorkItem">The parent work item.</param>
        /// <param name="progressStyle">The progress style.</param>
        /// <param name="supportCancel">True if the operation supports cancel, otherwise false.
        /// </param>
        /// <param name="disableParentWorkspace">True if the parent workspace shall be disabled.
        /// </param>
        /// <returns>A <see cref="WaitDialogInSameThread"/>.</returns>
        /// <remarks>The <paramref name="parentWorkItem"/> is used to obtain a service reference of
        /// <see cref="WaitDialog"/> and as a context for the wait dialog.</remarks>
        /// <exception cref="Torderel.Framework.Diagnostics.ArgumentNullException">The parent work item
        /// is null.</exception>
        /// <exception cref="Torderel.Framework.Diagnostics.ArgumentNullException">The progress style
        /// is null.</exception>
        public IWaitDialogInSameThread CreateWaitDialogInSameThread(
            UIWorkItem parentWorkItem,
            ProgressStyle progressStyle,
            bool supportCancel,
            bool disableParentWorkspace)
        {
            // Both guards run before construction, so a null style or parent never creates a
            // dialog.
            Guard.ArgumentNotNull(parentWorkItem, "parentWorkItem");
            Guard.ArgumentNotNull(progressStyle, "progressStyle");

            // All four arguments pass straight through; the dialog is returned with no text or
            // steps and without Show.
            return new WaitDialogInSameThread(
                    parentWorkItem,
                    progressStyle,
                    supportCancel,
                    disableParentWorkspace);
        }

        /// <summary>
        /// Creates a wait dialog that is executed in the same thread as the parentWorkItem.
        /// </summary>
        /// <param name="parentWorkItem">The parent work item.</param>
        /// <param name="supportCancel">True if the operation supports cancel, otherwise false.
        /// </param>
        /// <param name="disableParentWorkspace">True if the parent workspace shall be disabled.
        /// </param>
        /// <param name="message">The current message displayed by the wait dialog.</param>
        /// <param name="max">The amount of maximum steps that the wait dialog is needs to display.
        /// </param>
        /// <returns>An instance of type <see cref="IWaitDialogInSameThread"/>.</returns>
        /// <remarks>The <paramref name="parentWorkItem"/> is used to obtain a service reference of
        /// <see cref="WaitDialog"/> and as a context for the wait dialog.</remarks>
        /// <exception cref="Torderel.Framework.Diagnostics.ArgumentNullException">The parent work item
        /// is null.</exception>
        public IWaitDialogInSameThread CreateWaitDialogInSameThread(UIWorkItem parentWorkItem, bool supportCancel, bool disableParentWorkspace, string message, int max)
        {
            // Unlike the other message-based same-thread factories, the caller chooses cancel
            // support and workspace disabling here.
            IWaitDialogInSameThread waitDialog = null;

            // Checked before the try block; a null parentWorkItem throws straight to the caller.
            Guard.ArgumentNotNull(parentWorkItem, "parentWorkItem");

            try
            {
                // Determinate style, so max below defines the step range.
                waitDialog = new WaitDialogInSameThread(parentWorkItem, ProgressStyle.Determinate, supportCancel, disableParentWorkspace);
                waitDialog.ShowWaitSymbol = false;
                waitDialog.CurrentStep = 0;
                // max is not validated; the step range runs from 0 to whatever max is.
                waitDialog.MaximumSteps = max;
                waitDialog.CurrentStepDefaultStatusMessage = message;
                waitDialog.StatusText = message;
                // The title is also set to the message here, unlike
                // CreateWaitDialogInSameThread(parent, message, max).
                waitDialog.Title = message;
                waitDialog.ShowSubProgressText = false;
                waitDialog.SubProgressStyle = ProgressStyle.ProgressBar;
            }
            catch (Exception)
            {
                // Null means the constructor failed; otherwise the dialog is closed before the
                // exception is rethrown.
                if (waitDialog != null)
                {
                    waitDialog.Close();
                }

                // Rethrown with its original stack trace; the caller receives no dialog.
                throw;
            }

            return waitDialog;
        }
        #endregion
    }
}
