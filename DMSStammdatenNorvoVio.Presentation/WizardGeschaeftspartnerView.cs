/*
 * Lets the user choose whether and how business partners are taken: customers and/or suppliers,
 * only the ones changed since the last run, the compact record, and the firm-wide partners. Each
 * checkbox is bound to its own flag on the shared transfer options.
 */
using System;
using System.Windows.Forms;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.StateModel;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Presentation
{
    [SmartPart("DMSStammdatenNorvoVio.WizardGeschaeftspartnerPageView")]
    public partial class WizardGeschaeftspartnerView : UserControl
    {
        #region Komponenten

        /// <summary>
        /// Sits at x 20 while the five boxes below it sit at x 40, so they read as its sub-options;
        /// every control field is created and placed in InitializeComponent.
        /// </summary>
        private Torderel.Framework.Windows.Controls.ExtendedCheckBox GeschaeftspartnerUebernehmenBox;
        private Torderel.Framework.Windows.Controls.ExtendedCheckBox KundenBox;
        private Torderel.Framework.Windows.Controls.ExtendedCheckBox LieferantenBox;
        private Torderel.Framework.Windows.Controls.ExtendedCheckBox DeltaBox;
        private Torderel.Framework.Windows.Controls.ExtendedCheckBox KompaktBox;
        private Torderel.Framework.Windows.Controls.ExtendedCheckBox KanzleiweitBox;
        private Label GeschaeftspartnerLabel;
        private Label label2;

        #endregion

        #region Konstruktoren, Destruktor

        /// <summary>
        /// InitializeComponent must run first: it creates all control fields and wires the Load
        /// handler that binds them.
        /// </summary>
        public WizardGeschaeftspartnerView()
        {
            InitializeComponent();
        }

        #endregion

        #region Zustände

        /// <summary>
        /// Has to be assigned before Load fires, because the bindings capture the object held at
        /// that moment; replacing the object later does not rebind the checkboxes.
        /// </summary>
        [State("DMSStammdatenNorvoVio.DataTransferOptions")]
        public DataTransferOptions DataTransferOptions { get; set; }

        #endregion

        #region Windows.Forms-Ereignisse

        /// <summary>
        /// Runs once, when the control first loads, which is why the bindings are set up here and
        /// not in the constructor.
        /// </summary>
        private void WizardGeschaeftspartnerView_Load(object sender, EventArgs e)
        {
            // Passing false turns off formatting, and OnPropertyChanged writes the flag on every
            // Checked change rather than on validation. The property names are plain strings, so
            // renaming a DataTransferOptions property breaks the binding only at run time.
            this.GeschaeftspartnerUebernehmenBox.DataBindings.Add("Checked", this.DataTransferOptions, "GeschaeftspartnerEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            this.KundenBox.DataBindings.Add("Checked", this.DataTransferOptions, "KundenUebernehmen", false, DataSourceUpdateMode.OnPropertyChanged);
            this.LieferantenBox.DataBindings.Add("Checked", this.DataTransferOptions, "LieferantenUebernehmen", false, DataSourceUpdateMode.OnPropertyChanged);
            this.DeltaBox.DataBindings.Add("Checked", this.DataTransferOptions, "GeschaeftspartnerDelta", false, DataSourceUpdateMode.OnPropertyChanged);
            this.KompaktBox.DataBindings.Add("Checked", this.DataTransferOptions, "GeschaeftspartnerKompakt", false, DataSourceUpdateMode.OnPropertyChanged);
            this.KanzleiweitBox.DataBindings.Add("Checked", this.DataTransferOptions, "GeschaeftspartnerKanzleiweit", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        #endregion
    }
}
