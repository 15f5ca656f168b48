/*
 * Lets the user take the companies for the current year only or for the current and prior year.
 * Each checkbox is bound to its own flag on the shared transfer options; checking one box clears
 * the other flag, as on the cost-centre and account pages.
 */
using System;
using System.Windows.Forms;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.StateModel;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Presentation
{
    [SmartPart("DMSStammdatenNorvoVio.WizardMandantenPageView")]
    public partial class WizardMandantenView : UserControl
    {
        #region Komponenten

        private Torderel.Framework.Windows.Controls.ExtendedCheckBox MandantAktuellesJahrUndVorjahrBox;
        private Torderel.Framework.Windows.Controls.ExtendedCheckBox MandantAktuellesJahrBox;
        private Label MandantLabel;
        private Label label2;

        #endregion

        #region Konstruktoren, Destruktor

        public WizardMandantenView()
        {
            InitializeComponent();
        }

        #endregion

        #region Zustände

        [State("DMSStammdatenNorvoVio.DataTransferOptions")]
        public DataTransferOptions DataTransferOptions { get; set; }

        #endregion

        #region Windows.Forms-Ereignisse

        private void WizardMandantenView_Load(object sender, EventArgs e)
        {
            this.MandantAktuellesJahrBox.DataBindings.Add("Checked", this.DataTransferOptions, "MandantEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            this.MandantAktuellesJahrUndVorjahrBox.DataBindings.Add("Checked", this.DataTransferOptions, "MandantVorjahr", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        #endregion

        private void MandantAktuellesJahrBox_Click(object sender, EventArgs e)
        {
            if (MandantAktuellesJahrBox.Checked == true)
            {
                DataTransferOptions.MandantEnabled = MandantAktuellesJahrBox.Checked;
                DataTransferOptions.MandantVorjahr = false;
            }
        }

        private void MandantAktuellesJahrUndVorjahrBox_Click(object sender, EventArgs e)
        {
            if (MandantAktuellesJahrUndVorjahrBox.Checked == true)
            {
                DataTransferOptions.MandantVorjahr = MandantAktuellesJahrUndVorjahrBox.Checked;
                DataTransferOptions.MandantEnabled = false;
            }
        }
    }
}
