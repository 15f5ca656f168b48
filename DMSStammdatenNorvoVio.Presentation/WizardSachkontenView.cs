/*
 * Lets the user take general ledger accounts for the current year only or for the current and
 * prior year. The two checkboxes are bound to SachkontenEnabled and SachkontenVorjahr on the
 * shared transfer options. The click handlers make the flags exclusive when one is checked, and
 * unchecking leaves both false.
 */
using System;
using System.Windows.Forms;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.StateModel;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Presentation
{
    [SmartPart("DMSStammdatenNorvoVio.WizardSachkontenPageView")]
    public partial class WizardSachkontenView : UserControl
    {
        #region Komponenten

        private Torderel.Framework.Windows.Controls.ExtendedCheckBox SachkontenAktuellesJahrUndVorjahrBox;
        private Torderel.Framework.Windows.Controls.ExtendedCheckBox SachkontenAktuellesJahrBox;
        private Label SachkontenLabel;
        private Label label2;

        #endregion

        #region Konstruktoren, Destruktor

        public WizardSachkontenView()
        {
            InitializeComponent();
        }

        #endregion

        #region Zustände

        /// <summary>
        /// Uses the same state key as the other pages, so all pages edit one options object. It
        /// must be present when Load creates the bindings.
        /// </summary>
        [State("DMSStammdatenNorvoVio.DataTransferOptions")]
        public DataTransferOptions DataTransferOptions { get; set; }

        #endregion

        #region Windows.Forms-Ereignisse

        private void WizardSachkontenView_Load(object sender, EventArgs e)
        {
            // Each binding writes its flag on every change of Checked.
            SachkontenAktuellesJahrBox.DataBindings.Add("Checked", this.DataTransferOptions, "SachkontenEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            SachkontenAktuellesJahrUndVorjahrBox.DataBindings.Add("Checked", this.DataTransferOptions, "SachkontenVorjahr", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        #endregion

        /// <summary>
        /// Runs after Checked has already flipped, so only a new check acts. Example: with the
        /// prior-year option set, checking this box leaves SachkontenEnabled = true and
        /// SachkontenVorjahr = false.
        /// </summary>
        private void SachkontenAktuellesJahrBox_Click(object sender, EventArgs e)
        {
            if (SachkontenAktuellesJahrBox.Checked == true)
            {
                DataTransferOptions.SachkontenEnabled = SachkontenAktuellesJahrBox.Checked;
                DataTransferOptions.SachkontenVorjahr = false;
            }
        }

        /// <summary>
        /// Mirror case: checking this box sets SachkontenVorjahr and clears SachkontenEnabled, and
        /// an uncheck changes nothing here.
        /// </summary>
        private void SachkontenAktuellesJahrUndVorjahrBox_Click(object sender, EventArgs e)
        {
            if (SachkontenAktuellesJahrUndVorjahrBox.Checked == true)
            {
                DataTransferOptions.SachkontenVorjahr = SachkontenAktuellesJahrUndVorjahrBox.Checked;
                DataTransferOptions.SachkontenEnabled = false;
            }
            
        }
    }
}
