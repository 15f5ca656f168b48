/*
 * Runs a borderless modal window that reports progress of background work through a status text, a
 * sub-status text, an optional wait symbol, two progress bars and a cancel button. The constructor
 * records the form size before and after font scaling and the starting sizes of the controls.
 * CalculateSize rebuilds the window height and width from those baselines each time a layout
 * option changes, and the Load handler hides unused controls and shifts the rest once. Text and
 * progress setters are ignored after the form has closed, and they repaint at once while it is
 * shown. Every close passes through OnFormClosing, which lets only CloseForm really close the
 * window and turns any other close attempt into a cancel request that Canceling listeners may
 * veto.
 */
#region Using statements
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.ObjectAdministration;
using Torderel.Framework.Windows.Controls;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.Diagnostics;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Torderel.Framework.ResourceDataModel;
#endregion

namespace DMSStammdatenNorvoVio.Presentation
{
	/// <summary>
	/// Displays a long running wait progress while a backgroud process works. Replacement for
    /// the SimpleWaitForm.
	/// </summary>
	internal sealed partial class WaitForm : Form
	{
        #region Constructors

        /// <summary>
        /// Leaves all sizing baselines at their empty defaults, so CalculateScaleSize returns any
        /// size unchanged because both form sizes are equal.
        /// </summary>
        public WaitForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentWorkItem"></param>
        /// <param name="showCancelButton"></param>
        /// <param name="progressStyle"></param>
        public WaitForm(UIWorkItem parentWorkItem, bool showCancelButton, ProgressStyle progressStyle)
        {
            // Stored before any sizing because CalculateSize, called at the end, reads
            // progressStyle and showCancelButton.
            this.parentWorkItem = parentWorkItem;
            this.showCancelButton = showCancelButton;
            this.progressStyle = progressStyle;

            InitializeComponent();

            // Captured after InitializeComponent but before the font is assigned, so it holds the
            // designer size; comparing it with scaledFormSize gives the factor that
            // CalculateScaleSize applies to sizes requested later.
            this.unscaledFormSize = this.Size;
            this.Font = FontScaling.DefaultFont;

            // Without a parent work item no image is loaded, but the empty picture box still keeps
            // its place in the layout.
            if (this.parentWorkItem != null)
            {
                IResourceDataManager resourceDataManager = parentWorkItem.Services.Get<IResourceDataManager>();
                pictureBoxWaitSymbol.Image = resourceDataManager.Get<System.Drawing.Bitmap>("Feedback.ModalDialogWorking_Image");
                // Closes the form when the work item ends; Dispose detaches it again.
                this.parentWorkItem.Terminated += OnParentWorkItemTerminated;
            }

            // Taken after the font assignment, so it includes any rescaling that assigning the
            // font causes under AutoScaleMode.Font.
            this.scaledFormSize = this.Size;

            // These baselines are recorded in the same scaled state as the form, so CalculateSize
            // and HideControlsAndCalculatePositions measure growth as the difference from them.
            statusTextInitialSize = textBoxStatusText.Size;
            subStatusTextInitialSize = textBoxSubStatusText.Size;

            initialSize = this.Size;
            initialWaitSymbolLocation = pictureBoxWaitSymbol.Location;

            // Applies the constructor's progress style and cancel button choice to the window size
            // before the form is shown.
            CalculateSize();
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised from OnFormClosing when the user tries to close or cancel; a listener sets Cancel
        /// to true to keep the work running.
        /// </summary>
        public event CancelEventHandler Canceling;
        /// <summary>
        /// Raised after a cancel was allowed and the texts were switched to CancelMessage; the form
        /// itself stays open until CloseForm is called.
        /// </summary>
        public event EventHandler Canceled;

        #endregion

        #region Plublic Properties

        /// <summary>
        /// Set by the Shown handler; while false, the text and progress setters skip the forced
        /// repaint.
        /// </summary>
        public bool IsShown
        {
            get
            {
                return this.isShown;
            }
            set
            {
                isShown = value;
            }
        }
        /// <summary>
        /// Set by OnFormClosed; once true, every text and progress setter ignores new values.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return this.isClosed;
            }
            set
            {
                this.isClosed = value;
            }
        }
        /// <summary>
        /// A change resizes the window at once, but the picture box is only hidden or shown by
        /// HideControlsAndCalculatePositions on Load, so set this before the form loads.
        /// </summary>
        public bool ShowWaitSymbol
        {
            get { return this.showWaitSymbol; }
            set
            {
                if (showWaitSymbol != value)
                {
                    showWaitSymbol = value;
                    CalculateSize();
                }
            }
        }
        /// <summary>
        /// Same rule as ShowWaitSymbol: the size follows at once, while the visibility of the
        /// sub-status text is only applied on Load.
        /// </summary>
        public bool ShowSubProgressText
        {
            get
            {
                return this.showSubProgressText;
            }
            set
            {
                if (showSubProgressText != value)
                {
                    showSubProgressText = value;
                    CalculateSize();
                }
            }
        }

        /// <summary>
        /// Unlike the main style, which the constructor fixes, this can change later; CalculateSize
        /// applies the new bar style, but the sub bar panel is only hidden or shown on Load.
        /// </summary>
        public ProgressStyle SubProgressStyle
        {
            get
            {
                return this.subProgressStyle;
            }
            set
            {
                if (subProgressStyle != value)
                {
                    subProgressStyle = value;
                    CalculateSize();
                }
            }
        }
        public System.Drawing.Size StatusTextSize
        {
            get
            {
                return this.textBoxStatusText.Size;
            }
            set
            {
                // The requested size is in designer units and is multiplied by the font scaling
                // factor; with a factor of 1.25, a request of 353 by 20 becomes 441 by 25.
                System.Drawing.Size scaledSize = this.CalculateScaleSize(value);
                // CalculateSize runs only when the scaled size differs, because it rebuilds the
                // whole form size.
                if (!scaledSize.Equals(this.textBoxStatusText.Size))
                {
                    this.textBoxStatusText.Size = scaledSize;
                    CalculateSize();
                }
            }
        }
        public System.Windows.Forms.HorizontalAlignment StatusTextAlignment
        {
            get
            {
                return this.textBoxStatusText.TextAlign;
            }
            set
            {
                // Alignment takes part in sizing, because CalculateSize narrows a centred status
                // text so that it stays clear of the wait symbol.
                if (!value.Equals(this.textBoxStatusText.TextAlign))
                {
                    this.textBoxStatusText.TextAlign = value;
                    CalculateSize();
                }
            }
        }
        public bool StatusTextBold
        {
            get
            {
                return this.textBoxStatusText.Font.Bold;
            }
            set
            {
                if (this.textBoxStatusText.Font.Bold != value)
                {
                    // The new font takes only Bold or Regular, so any other style on the old font,
                    // such as Italic, is dropped; the window size is not recalculated.
                    System.Drawing.Font newFont = new System.Drawing.Font(this.textBoxStatusText.Font, value ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
                    this.textBoxStatusText.Font = newFont;
                }
            }
        }
        public System.Drawing.Size SubStatusTextSize
        {
            get

            {
                return this.textBoxSubStatusText.Size;
            }
            set
            {
                // Scaled like StatusTextSize; a new height only changes the window while
                // ShowSubProgressText is true, because otherwise CalculateSize removes the sub
                // text's height.
                System.Drawing.Size scaledSize = this.CalculateScaleSize(value);
                if (!scaledSize.Equals(this.textBoxSubStatusText.Size))
                {
                    this.textBoxSubStatusText.Size = scaledSize;
                    CalculateSize();
                }
            }
        }
        public System.Windows.Forms.HorizontalAlignment SubStatusTextAlignment
        {
            get
            {
                return this.textBoxSubStatusText.TextAlign;
            }
            set
            {
                if (!value.Equals(this.textBoxSubStatusText.TextAlign))
                {
                    this.textBoxSubStatusText.TextAlign = value;
                    CalculateSize();
                }
            }
        }
        public bool SubStatusTextBold
        {
            get
            {
                return this.textBoxSubStatusText.Font.Bold;
            }
            set
            {
                if (this.textBoxSubStatusText.Font.Bold != value)
                {
                    System.Drawing.Font newFont = new System.Drawing.Font(this.textBoxSubStatusText.Font, value ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
                    this.textBoxSubStatusText.Font = newFont;
                }
            }
        }
        /// <summary>
        /// Set only in OnFormClosing once a cancel request was not vetoed, and it never goes back
        /// to false; after that, every close attempt that does not come from CloseForm is refused.
        /// </summary>
        public bool IsCanceled { private set; get; }
        public bool ShowTitleBar
        {
            get
            {
                return this.FormBorderStyle != FormBorderStyle.None;
            }
            set
            {
                // The close box is enabled only together with the cancel button, because closing
                // through it runs the same cancel path as the button.
                this.FormBorderStyle = (value ? FormBorderStyle.FixedSingle : FormBorderStyle.None);
                if (this.showCancelButton && this.FormBorderStyle != FormBorderStyle.None)
                    this.ControlBox = true;
                else
                    this.ControlBox = false;

                // Always recalculates, even when the value is unchanged, so the caption height is
                // added or left out according to the new border.
                CalculateSize();
            }
        }
        public string Title
        {
            get
            {
                return this.Text;
            }
            set
            {
                // Null or empty titles are ignored, so a title cannot be cleared through this
                // property.
                if (!IsClosed && !string.IsNullOrEmpty(value))
                {
                    this.Text = value;
                    if (isShown)
                    {
                        this.Update();
                    }
                }
            }
        }
        public string StatusText
        {
            get
            {
                return this.textBoxStatusText.Text;
            }
            set
            {
                // Null is ignored; a multiline TextBox breaks lines only at "\r\n", so single "\n"
                // characters are converted before display.
                if (!IsClosed && value != null && !this.textBoxStatusText.Text.Equals(value))
                {
                    this.textBoxStatusText.Text = value.Replace("\n", "\r\n");
                    if (isShown)
                    {
                        // Update paints the invalidated area immediately instead of waiting for
                        // the message loop, which matters while the caller keeps the UI thread
                        // busy.
                        this.Update();
                    }
                }
            }
        }
        public string SubStatusText
        {
            get
            {
                return this.textBoxSubStatusText.Text;
            }
            set
            {
                if (!IsClosed && value != null && !this.textBoxSubStatusText.Text.Equals(value))
                {
                    this.textBoxSubStatusText.Text = value.Replace("\n", "\r\n");
                    if (isShown)
                    {
                        this.Update();
                    }
                }
            }
        }
        public int MaximumSteps
        {
            get
            {
                return this.progressBar.Maximum;
            }
            set
            {
                // No range check is made here, but CurrentStep drops values outside the current
                // range, so set Minimum and Maximum before the step.
                if (!IsClosed && value != this.progressBar.Maximum)
                {
                    this.progressBar.Maximum = value;
                    if (isShown)
                    {
                        this.Update();
                    }
                }
            }
        }
        public int MinimumSteps
        {
            get
            {
                return this.progressBar.Minimum;
            }
            set
            {
                if (!IsClosed && value != this.progressBar.Minimum)
                {
                    this.progressBar.Minimum = value;
                    if (isShown)
                    {
                        this.Update();
                    }
                }
            }
        }
        public int CurrentStep
        {
            get
            {
                return this.progressBar.Value;
            }
            set
            {
                // Values outside the range are dropped silently instead of reaching
                // ProgressBar.Value, which would throw; with Minimum 0 and Maximum 100, a value of
                // 150 leaves the bar unchanged.
                if (!IsClosed && value != this.progressBar.Value
                    && value >= this.progressBar.Minimum && value <= this.progressBar.Maximum)
                {
                    this.progressBar.Value = value;

                    if (isShown)
                    {
                        this.Update();
                    }
                }
            }
        }
        public int SubMaximumSteps
        {
            get
            {
                return this.progressBarSub.Maximum;
            }
            set
            {
                if (!IsClosed && value != this.progressBarSub.Maximum)
                {
                    this.progressBarSub.Maximum = value;
                    if (isShown)
                    {
                        this.Update();
                    }
                }
            }
        }
        public int SubMinimumSteps
        {
            get
            {
                return this.progressBarSub.Minimum;
            }
            set
            {
                if (!IsClosed && value != this.progressBarSub.Minimum)
                {
                    this.progressBarSub.Minimum = value;
                    if (isShown)
                    {
                        this.Update();
                    }
                }
            }
        }
        public int SubCurrentStep
        {
            get
            {
                return this.progressBarSub.Value;
            }
            set
            {
                // Same range rule as CurrentStep, checked against the sub bar's own Minimum and
                // Maximum.
                if (!IsClosed && value != this.progressBarSub.Value
                    && value >= this.progressBarSub.Minimum && value <= this.progressBarSub.Maximum)
                {
                    this.progressBarSub.Value = value;

                    if (isShown)
                    {
                        this.Update();
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Calculate the size of the control.
        /// </summary>
        private System.Drawing.Size CalculateScaleSize(System.Drawing.Size currentSize)
        {
            // Both form sizes are equal when the font assignment did not rescale the form, and
            // then sizes pass through unchanged; otherwise width and height each get their own
            // factor.
            if (this.unscaledFormSize.Height != this.scaledFormSize.Height
                || this.unscaledFormSize.Width != this.scaledFormSize.Width)
            {
                double heightScale = ((double)this.scaledFormSize.Height / (double)this.unscaledFormSize.Height);
                double widthScale = ((double)this.scaledFormSize.Width / (double)this.unscaledFormSize.Width);

                // The casts truncate, so 353 times 1.25, which is 441.25, becomes 441.
                return new System.Drawing.Size((int)(currentSize.Width * widthScale), (int)(currentSize.Height * heightScale));
            }
            else
            {
                return currentSize;
            }
        }

        /// <summary>
        /// Calculate the size of the control.
        /// </summary>
        private void CalculateSize()
        {
            // Starting from initialSize on every call means each call subtracts the gaps and
            // heights of hidden parts from the full layout, not from the previous result, so
            // repeated calls give the same size.
            this.Size = this.initialSize;

            int newHeight = this.Size.Height;
            int newWidth = this.Size.Width;

            // A taller status text adds its extra height; growing from 20 to 60 adds 40 pixels.
            if (this.textBoxStatusText.Size.Height != this.statusTextInitialSize.Height)
            {
                newHeight -= this.statusTextInitialSize.Height;
                newHeight += this.textBoxStatusText.Size.Height;
            }
            // Only a mapped style keeps the main bar; any other value, such as None, removes the
            // bar's panel height and the gap above it, which at the designer positions is 21 plus
            // 44 minus 38, so 27 pixels.
            switch (this.progressStyle)
            {
                case ProgressStyle.Blocks:
                    this.progressBar.Style = ProgressBarStyle.Blocks;
                    break;
                case ProgressStyle.Marquee:
                    this.progressBar.Style = ProgressBarStyle.Marquee;
                    break;
                case ProgressStyle.Continuous:
                    this.progressBar.Style = ProgressBarStyle.Continuous;
                    break;
                default:
                    newHeight -= this.panelProgressBar.Top - this.textBoxStatusText.Bottom;
                    newHeight -= this.panelProgressBar.Height;
                    break;
            }
            // Without sub text, its height and the gap below it are removed, and the gap above it
            // is removed only when no sub bar follows; in the default state the designer positions
            // give 8 + 20 + 3 = 31 pixels.
            if (!this.showSubProgressText)
            {
                if (this.subProgressStyle == ProgressStyle.None)
                    newHeight -= this.textBoxSubStatusText.Top - this.panelProgressBar.Bottom;
                newHeight -= this.textBoxSubStatusText.Height;
                newHeight -= this.panelProgressBarSub.Top - this.textBoxSubStatusText.Bottom;
            }
            else if (this.textBoxSubStatusText.Size.Height != this.subStatusTextInitialSize.Height)
            {
                // A shown sub text that grew adds its growth, the same way as the status text.
                newHeight -= this.subStatusTextInitialSize.Height;
                newHeight += this.textBoxSubStatusText.Size.Height;
            }

            // The width grows only by the larger of the two text widenings and never shrinks below
            // initialSize; a status text of 453 against an initial 353 adds 100 pixels, and the
            // sub text counts only while shown.
            int statusTextCalSize = this.textBoxStatusText.Width - this.statusTextInitialSize.Width;
            int subStatusTextCalSize = 0;
            if (this.showSubProgressText)
                subStatusTextCalSize = this.textBoxSubStatusText.Width - this.subStatusTextInitialSize.Width;

            int newWidthCalSize = statusTextCalSize > subStatusTextCalSize ? statusTextCalSize : subStatusTextCalSize;

            if (newWidthCalSize > 0)
                newWidth += newWidthCalSize;

            if (this.showWaitSymbol)
            {
                // A symbol shorter than the status text is centred vertically against it, measured
                // from its initial location; with a text height of 60 and a symbol height of 32,
                // the offset is 30 minus 16, so 14 pixels, while a taller symbol stays where it
                // is.
                if (this.pictureBoxWaitSymbol.Height < this.textBoxStatusText.Height)
                {
                    int differenceY = (this.textBoxStatusText.Height / 2) - (this.pictureBoxWaitSymbol.Height / 2);
                    this.pictureBoxWaitSymbol.Location = new System.Drawing.Point(this.initialWaitSymbolLocation.X, this.initialWaitSymbolLocation.Y + differenceY);
                }
                // The status text starts IdentStatusTextFromWaitSymbol pixels right of the symbol;
                // at the designer positions that is 6 + 32 + 3 = 41.
                this.textBoxStatusText.Location = new System.Drawing.Point(this.pictureBoxWaitSymbol.Location.X + this.pictureBoxWaitSymbol.Width + IdentStatusTextFromWaitSymbol,
                this.textBoxStatusText.Location.Y);
            }
            else
            {
                // Without the symbol, the status text moves left to the symbol's X, so the freed
                // space is used.
                this.textBoxStatusText.Location = new System.Drawing.Point(this.pictureBoxWaitSymbol.Location.X, this.textBoxStatusText.Location.Y);
            }

            switch (this.subProgressStyle)
            {
                case ProgressStyle.Blocks:
                    this.progressBarSub.Style = ProgressBarStyle.Blocks;
                    break;
                case ProgressStyle.Marquee:
                    this.progressBarSub.Style = ProgressBarStyle.Marquee;
                    break;
                case ProgressStyle.Continuous:
                    this.progressBarSub.Style = ProgressBarStyle.Continuous;
                    break;
                default:
                    newHeight -= this.panelProgressBarSub.Height;
                    if (!this.showCancelButton)
                        newHeight -= this.buttonCancel.Top - this.panelProgressBarSub.Bottom;
                    break;
            }
            if (!this.showCancelButton)
            {
                // Without the cancel button, its height is removed as well.
                newHeight -= this.buttonCancel.Height;
            }
            if (this.ShowTitleBar)
            {
                // initialSize was captured while FormBorderStyle was None, so a caption bar's
                // height must be added here when ShowTitleBar turns a border on.
                newHeight += SystemInformation.CaptionHeight + 4;
            }

            // The progress bar panels are anchored left and right, so setting Width here stretches
            // panelProgressBar, whose width the text boxes take next.
            this.Height = newHeight;
            this.Width = newWidth;

            if (this.showWaitSymbol && this.textBoxStatusText.TextAlign == HorizontalAlignment.Center)
            {
                // A centred text beside the symbol reserves the symbol's width on both sides plus
                // the gap, so it stays clear of the symbol; 357 minus 64 minus 3 gives 290.
                this.textBoxStatusText.Width = this.panelProgressBar.Width - (this.pictureBoxWaitSymbol.Width * 2) - IdentStatusTextFromWaitSymbol;
            }
            else
            {
                this.textBoxStatusText.Width = this.panelProgressBar.Width;
            }
            // These widths are what the next call compares with the initial widths; a width below
            // the initial one gives a negative difference and leaves the form width alone.
            this.textBoxSubStatusText.Width = this.panelProgressBar.Width;
        }

        /// <summary>
        /// Hide or show control elements and set location to control elements
        /// </summary>
        private void HideControlsAndCalculatePositions()
        {
            // Runs once from the Load handler, after the constructor's CalculateSize has fixed the
            // text box sizes. Each target location stays Point.Empty when no move is needed, and
            // only non-empty ones are applied at the end, so a computed location of exactly (0,0)
            // is skipped too. All reads below use the controls' positions before any of them is
            // moved.
            System.Drawing.Point textBoxSubStatusTextLocation = System.Drawing.Point.Empty;
            System.Drawing.Point panelProgressBarSubLocation = System.Drawing.Point.Empty;
            System.Drawing.Point panelProgressBarLocation = System.Drawing.Point.Empty;

            // Only positive differences count as growth beyond the constructor's sizes; a shrunken
            // text box never moves anything.
            int diffHeightTextBoxStatusText = this.textBoxStatusText.Height - this.statusTextInitialSize.Height;
            int diffHeightTextBoxSubStatusText = this.textBoxSubStatusText.Height - this.subStatusTextInitialSize.Height;

            if (diffHeightTextBoxStatusText > 0)
            {
                panelProgressBarLocation = new System.Drawing.Point(this.panelProgressBar.Location.X, this.panelProgressBar.Location.Y + diffHeightTextBoxStatusText);
            }

            // With no main bar, a shown sub text takes the main bar panel's Y, moved or not;
            // otherwise it follows the status text growth.
            if (this.showSubProgressText && this.progressStyle == ProgressStyle.None)
            {
                textBoxSubStatusTextLocation = new System.Drawing.Point(this.textBoxSubStatusText.Location.X, panelProgressBarLocation.IsEmpty ? this.panelProgressBar.Location.Y : panelProgressBarLocation.Y);
            }
            else if (diffHeightTextBoxStatusText > 0)
            {
                textBoxSubStatusTextLocation = new System.Drawing.Point(this.textBoxSubStatusText.Location.X, this.textBoxSubStatusText.Location.Y + diffHeightTextBoxStatusText);
            }

            // With neither main bar nor sub text, the sub bar moves up to the main bar panel's
            // current place; with only one of them missing, it takes the sub text's place, moved
            // or not; with both present, it moves down by the combined growth of both texts, for
            // example 40 + 20 = 60 pixels.
            if (this.progressStyle == ProgressStyle.None && !this.showSubProgressText)
            {
                panelProgressBarSubLocation = new System.Drawing.Point(this.panelProgressBarSub.Location.X, this.panelProgressBar.Location.Y);
            }
            else if (this.progressStyle == ProgressStyle.None || !this.showSubProgressText)
            {
                if (!textBoxSubStatusTextLocation.IsEmpty)
                    panelProgressBarSubLocation = new System.Drawing.Point(this.panelProgressBarSub.Location.X, textBoxSubStatusTextLocation.Y);
                else
                    panelProgressBarSubLocation = new System.Drawing.Point(this.panelProgressBarSub.Location.X, this.textBoxSubStatusText.Location.Y);
            }
            else
            {
                int diffHeightCal = 0;
                if (diffHeightTextBoxStatusText > 0)
                    diffHeightCal += diffHeightTextBoxStatusText;
                if (diffHeightTextBoxSubStatusText > 0)
                    diffHeightCal += diffHeightTextBoxSubStatusText;

                if (diffHeightCal > 0)
                    panelProgressBarSubLocation = new System.Drawing.Point(this.panelProgressBarSub.Location.X, this.panelProgressBarSub.Location.Y + diffHeightCal);
            }

            if (!panelProgressBarLocation.IsEmpty)
            {
                this.panelProgressBar.Location = panelProgressBarLocation;
            }
            if (!textBoxSubStatusTextLocation.IsEmpty)
            {
                this.textBoxSubStatusText.Location = textBoxSubStatusTextLocation;
            }
            if (!panelProgressBarSubLocation.IsEmpty)
            {
                this.panelProgressBarSub.Location = panelProgressBarSubLocation;
            }

            // Visibility follows the flags as they are at load time; later changes to them resize
            // the form but do not hide or show controls.
            if (!this.showWaitSymbol)
            {
                this.pictureBoxWaitSymbol.Hide();
            }
            else
            {
                this.pictureBoxWaitSymbol.Show();
            }

            if (this.progressStyle == ProgressStyle.None)
            {
                this.panelProgressBar.Hide();
            }
            else
            {
                this.panelProgressBar.Show();
            }

            if (!this.showSubProgressText)
            {
                this.textBoxSubStatusText.Hide();
            }
            else
            {
                this.textBoxSubStatusText.Show();
            }

            if (this.subProgressStyle == ProgressStyle.None)
            {
                this.panelProgressBarSub.Hide();
            }
            else
            {
                this.panelProgressBarSub.Show();
            }

            if (!this.showCancelButton)
            {
                this.buttonCancel.Hide();
            }
            else
            {
                this.buttonCancel.Show();
            }
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// Event handler
        /// </summary>
        private void SimpleWaitFormLoad(object sender, EventArgs e)
        {
            // The theme is removed before the colour is assigned, because a themed progress bar is
            // drawn by the visual style and does not use ForeColor.
            Win32ApiHelper.RemoveTheme(this.progressBar);
            this.progressBar.ForeColor = System.Drawing.Color.FromArgb(0xDD, 0xE8, 0xB0);

            Win32ApiHelper.RemoveTheme(this.progressBarSub);

            this.HideControlsAndCalculatePositions();
        }

        /// <summary>
        /// Event handler
        /// </summary>
        private void SimpleWaitFormShown(object sender, EventArgs e)
        {
            // From now on, the setters force an immediate repaint with Update.
            this.isShown = true;
        }

        /// <summary>
        /// Event handler
        /// </summary>
        private void ButtonCancelClick(object sender, EventArgs e)
        {
            // Close goes through OnFormClosing, which turns this click into a cancel request and
            // keeps the form open.
            this.Close();
        }

        /// <summary>
        /// form closing event handler
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Guard.ArgumentNotNull(e, "e");
            Tracer.Verbose(Namespace.TraceCategory, "OnFormClosing");

            // closeRequested is true only after CloseForm, so this refuses repeated user close
            // attempts once a cancel has been accepted.
            if (this.IsCanceled && (this.closeRequested == false))
            {
                // Already canceled and not from outside closed.
                e.Cancel = true;
                return;
            }
            else
            {
                if (this.closeRequested == false)
                {
                    // Without a cancel button, any user close, such as Alt+F4, is refused.
                    if (!this.showCancelButton)
                        e.Cancel = true;
                    else
                    {
                        // Cancel starts as false, so with no listeners the cancel is accepted.
                        var cancel = new System.ComponentModel.CancelEventArgs(false);
                        // The finally block runs even when a Canceling listener throws; the
                        // decision then uses whatever Cancel holds at that point, and the
                        // exception propagates afterwards.
                        try
                        {
                            if (this.Canceling != null)
                                this.Canceling(this, cancel);
                        }
                        finally
                        {
                            if (cancel.Cancel)
                                e.Cancel = true;
                            else
                            {
                                // The form stays open even when the cancel is accepted; only the
                                // flag, the texts and the button change, and a later CloseForm
                                // closes it.
                                e.Cancel = true;
                                this.IsCanceled = true;

                                // CancelMessage goes to the status text when it is visible,
                                // otherwise to the sub-status text; the sub-status is cleared only
                                // when both are visible.
                                if (this.textBoxStatusText.Visible && this.textBoxSubStatusText.Visible)
                                {
                                    this.textBoxStatusText.Text = CancelMessage;
                                    this.textBoxSubStatusText.Text = string.Empty;
                                }
                                else if (this.textBoxStatusText.Visible)
                                {
                                    this.textBoxStatusText.Text = CancelMessage;
                                }
                                else if (this.textBoxSubStatusText.Visible)
                                {
                                    this.textBoxSubStatusText.Text = CancelMessage;
                                }
                                // RefreshUI only invalidates, so the new texts are painted when
                                // the message loop next runs.
                                this.RefreshUI();
                                this.buttonCancel.Enabled = false; // After canceling a Wait Form a Wait Form can (must?) not be canceled again.
                                if (this.Canceled != null)
                                    this.Canceled(this, EventArgs.Empty);
                            }
                        }
                    }
                }
                // A close from CloseForm always overrides every refusal above.
                if (this.closeRequested)
                    e.Cancel = false;
            }
            base.OnFormClosing(e);

        }

        /// <summary>
        /// Form closed event handler.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Marked before the base class raises FormClosed, so handlers already find the setters
            // ignoring new values.
            this.isClosed = true;
            base.OnFormClosed(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            // Invalidating the wait symbol on activation repaints its image when the window comes
            // to the front.
            if (this.showWaitSymbol)
            {
                this.pictureBoxWaitSymbol.Invalidate();
            }
            base.OnActivated(e);
        }

        /// <summary>
        /// Close dialog box immediately.
        /// </summary>
        /// <remarks>To be used never for a cancel. Use <see cref="IsCanceled"/> for a Cancel.</remarks>
        public void CloseForm()
        {
            // Setting closeRequested before Close is what lets OnFormClosing accept the close;
            // Invoke blocks the calling thread until Close has run on the form's UI thread.
            if (this.InvokeRequired)
            {
                this.closeRequested = true;
                this.Invoke(new MethodInvoker(Close));
            }
            else
            {
                this.closeRequested = true;
                Close();
            }
        }

        /// <summary>
        /// Refresh UI
        /// </summary>
        public void RefreshUI()
        {
            // Does nothing after dispose or close; Invalidate only marks the controls for
            // repainting, unlike the Update calls in the setters.
            if (!IsDisposed && !IsClosed)
            {
                if (this.pictureBoxWaitSymbol.Visible)
                    this.pictureBoxWaitSymbol.Invalidate();
                if (this.textBoxStatusText.Visible)
                    this.textBoxStatusText.Invalidate();
                if (this.textBoxSubStatusText.Visible)
                    this.textBoxSubStatusText.Invalidate();
                if (this.progressBar.Visible)
                    this.progressBar.Invalidate();
                if (this.progressBarSub.Visible)
                    this.progressBarSub.Invalidate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches from the work item's Terminated event and drops the reference, so the
                // work item no longer reaches this form; clearing the reference makes this run at
                // most once.
                if (!this.IsDisposed && this.parentWorkItem != null)
                {
                    this.parentWorkItem.Terminated -= OnParentWorkItemTerminated;
                    this.parentWorkItem = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Eventhandler for parentworkitem terminate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnParentWorkItemTerminated(object sender, EventArgs e)
        {
            // Closes through CloseForm, so OnFormClosing lets the close pass without a cancel
            // prompt, and then disposes the form.
            this.CloseForm();
            this.Dispose();
        }
        #endregion

        #region Private fileds

        /// <summary>
        /// Fixed at construction; CalculateSize sets the main bar's style from it and removes the
        /// bar for any value it does not map.
        /// </summary>
        private readonly DMSStammdatenNorvoVio.Interface.ProgressStyle progressStyle;
        /// <summary>
        /// The initializer only matters for the parameterless constructor; the other constructor
        /// overwrites it.
        /// </summary>
        private readonly bool showCancelButton = true;
        private bool showWaitSymbol = true;
        /// <summary>
        /// Set only by CloseForm; OnFormClosing lets a close through only while it is true.
        /// </summary>
        private bool closeRequested = false;
        private bool isShown = false;
        private bool isClosed = false;
        private bool showSubProgressText = false;
        private DMSStammdatenNorvoVio.Interface.ProgressStyle subProgressStyle = ProgressStyle.None;
        private UIWorkItem parentWorkItem;

        /// <summary>
        /// Form size after the construction-time scaling; every CalculateSize starts from it.
        /// </summary>
        private readonly System.Drawing.Size initialSize;
        /// <summary>
        /// Wait symbol position before vertical centring, so repeated centring does not add up
        /// offsets.
        /// </summary>
        private readonly System.Drawing.Point initialWaitSymbolLocation;

        /// <summary>
        /// Text box sizes at construction, used to measure how much a text box grew.
        /// </summary>
        private System.Drawing.Size statusTextInitialSize;
        private System.Drawing.Size subStatusTextInitialSize;

        /// <summary>
        /// Form size before and after the font assignment; their ratio scales the sizes passed to
        /// StatusTextSize and SubStatusTextSize.
        /// </summary>
        private System.Drawing.Size unscaledFormSize;
        private System.Drawing.Size scaledFormSize;

        /// <summary>
        /// Written into a visible text box when a cancel is accepted.
        /// </summary>
        private const string CancelMessage = "Der Vorgang wird abgebrochen.";
        /// <summary>
        /// Gap in pixels between the wait symbol and the status text, also reserved when a centred
        /// status text is narrowed.
        /// </summary>
        private const int IdentStatusTextFromWaitSymbol = 3;
        #endregion

    }

    /// <summary>
    /// Class for calling API functions.
    /// </summary>
    /// <see cref="http://msdn.microsoft.com/en-us/library/windows/desktop/bb762153(v=vs.85).aspx"/>
    public static class Win32ApiHelper
    {
        /// <summary>
        /// Native SetWindowTheme; RemoveTheme ignores its integer result.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("uxtheme.dll")]
        private extern static int SetWindowTheme(IntPtr hwnd, string subAppName, string subIdList);

        /// <summary>
        /// Removes the XPVisualstyles from controls.
        /// Call after InitializeComponent.
        /// </summary>
        /// <param name="control"></param>
        public static void RemoveTheme(Control control)
        {
            // A null control is ignored.
            if (control != null)
            {
                try
                {
                    // Reading Handle creates the window handle if needed; any exception from the
                    // call is caught, so a failure here does not stop the form from loading.
                    SetWindowTheme(control.Handle, "", "");
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
