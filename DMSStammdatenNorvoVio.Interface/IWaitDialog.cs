/*
 * Defines the progress dialog that every provider and writer receives. It has a main and a sub
 * progress area, each with text, alignment, bold flag, initial size, step range and current step,
 * plus title and placement options and a CancellationToken that long work can check. Three
 * variants extend it for different threading models: one raises StartWork with a parameter, one
 * adds a show delay and an activation flag, and one adds a background-worker parameter with
 * Canceling and Canceled events.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Torderel.Framework.PresentationModel.Workspaces;

namespace DMSStammdatenNorvoVio.Interface
{
    /// <summary>
    /// Because every provider and writer in this namespace takes an IWaitDialog, one instance can
    /// report the progress of a whole run. Its CancellationToken is the cancellation signal those
    /// callers get through that parameter.
    /// </summary>
    public interface IWaitDialog
    {
        /// <summary>
        /// get the original platform object typecastet to the PlattformObject
        /// </summary>
        object PlatformObject { get; }

        /// <summary>
        /// allows the getting and setting of the startlocation the dialog will show on screen
        /// </summary>
        Point StartLocation { get; set; }

        /// <summary>
        /// allows centering the dialog on screen (Standard is true)
        /// </summary>
        bool CenterScreen { get; set; }

        /// <summary>
        /// allows setting the title of the dialog
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// allows turning off the waiting image (standard is true)
        /// </summary>
        bool ShowWaitSymbol { get; set; }

        /// <summary>
        /// allows turning off the titlebar of the dialog (Standard is true)
        /// </summary>
        bool ShowTitleBar { get; set; }

        /// <summary>
        /// the longer text above the progress bar...
        /// </summary>
        string StatusText { get; set; }

        /// <summary>
        /// text alignment... standard left
        /// </summary>
        HorizontalAlignment StatusTextAlignment { get; set; }

        /// <summary>
        /// showStatus text in font bold
        /// </summary>
        bool StatusTextBold { get; set; }

        /// <summary>
        /// The initial size of the main status text area, the counterpart of
        /// InitialSubStatusTextSize.
        /// </summary>
        Size InitialStatusTextSize { get; set; }

        /// <summary>
        /// max steps
        /// info: all values below 2 are equal to 2
        /// </summary>
        int MaximumSteps { get; set; }

        /// <summary>
        /// min steps... normaly 0 ...
        /// if you want this standard null value leave this untouched!
        /// </summary>
        int MinimumSteps { get; set; }

        /// <summary>
        /// current step... 
        /// </summary>
        int CurrentStep { get; set; }

        /// <summary>
        /// default StatusTextMessage on each CurrentStepChange... ?? optional
        /// </summary>
        string CurrentStepDefaultStatusMessage { get; set; }

        /// <summary>
        /// provides acccess to the cancellation token
        /// </summary>
        CancellationToken CancellationToken { get; }

        /// <summary>
        /// allow turning off (standard is on)
        /// </summary>
        bool ShowSubProgressText { get; set; }

        /// <summary>
        /// use marquee style
        /// </summary>
        ProgressStyle SubProgressStyle { get; set; }

        /// <summary>
        /// the shorter text above the sub progress bar...
        /// </summary>
        string SubStatusText { get; set; }

        /// <summary>
        /// text alignment. standard left
        /// </summary>
        HorizontalAlignment SubStatusTextAlignment { get; set; }

        /// <summary>
        /// text bold... standard false
        /// </summary>
        bool SubStatusTextBold { get; set; }

        /// <summary>
        /// text initial size ... standard null
        /// </summary>
        Size InitialSubStatusTextSize { get; set; }

        /// <summary>
        /// max steps
        /// info: all values below 2 are equal to 2
        /// </summary>
        int SubMaximumSteps { get; set; }

        /// <summary>
        /// min steps... normaly 0 ...
        /// if you want this standard null value leave this untouched!
        /// </summary>
        int SubMinimumSteps { get; set; }

        /// <summary>
        /// current step... 
        /// </summary>
        int SubCurrentStep { get; set; }

        /// <summary>
        /// default StatusTextMessage on each CurrentStepChange... ?? optional
        /// </summary>
        string SubCurrentStepDefaultStatusMessage { get; set; }

        void Show();
        /// <summary>
        /// The two Show overloads differ only in the optional parent shell workspace.
        /// </summary>
        void Show(IShellWorkspace parentShellWorkspace);
        void Close();
        void RefreshUI();
        bool ActivateParentFormOnClose { get; set; }
    }

    /// <summary>
    /// A variant that raises StartWork. ParameterStartWork is an untyped value kept on the dialog
    /// for that work.
    /// </summary>
    public interface IWaitDialogInSameThread : IWaitDialog
    {
        object ParameterStartWork { get; set; }
        event StartWorkEventHandler StartWork;
    }

    /// <summary>
    /// the own thread waitingdialog has additionaly property 
    /// 
    /// 'delay', define the delay (in seconds) to show the windwow .. and 
    /// 
    /// 'ActivateWaitForm', this can deactivate the window between the waitdialog is started and the delayed showing begins...
    /// </summary>
    public interface IWaitDialogInOwnThread : IWaitDialog
    {
        /// <summary>
        /// default false... to allow the dialog to be focused directly after startup if set to true...
        /// </summary>
        bool ActivateWaitForm { get; set; }

        /// <summary>
        /// time in seconds that is used to delay the dialog activation ... and showing the dialog...
        /// </summary>
        int Delay { get; set; }
    }

    /// <summary>
    /// A variant for background work. ParameterBackgroundWorker holds an untyped value, Canceling
    /// passes CancelEventArgs whose Cancel property a handler can set, and Canceled passes plain
    /// EventArgs.
    /// </summary>
    public interface IWaitDialogForBackgroundThread : IWaitDialog
    {
        object ParameterBackgroundWorker { get; set; }
        event System.ComponentModel.CancelEventHandler Canceling;
        event System.EventHandler Canceled;
    }
}
