/*
 * Lets the user take cost centres for the current year only or for the current and prior year.
 * Each checkbox is bound to its own flag on the shared transfer options. The click handlers clear
 * the opposite flag, so after a check at most one flag is true. Unchecking the active box leaves
 * both flags false.
 */
using System;
using System.Windows.Forms;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.StateModel;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Presentation
{
    [SmartPart("DMSStammdatenNorvoVio.WizardKostenstellenPageView")]
    public partial class WizardKostenstellenView : UserControl
    {
        #region Komponenten

        private Torderel.Framework.Windows.Controls.ExtendedCheckBox KostenstellenAktuellesJahrUndVorjahrBox;
        private Torderel.Framework.Windows.Controls.ExtendedCheckBox KostenstellenAktuellesJahrBox;
        private Label KostenstellenLabel;
        private Label label2;

        #endregion

        #region Konstruktoren, Destruktor

        public WizardKostenstellenView()
        {
            InitializeComponent();
        }

        #endregion

        #region Zustände

        /// <summary>
        /// Shared through the same state key as the other wizard pages. It must be set before Load,
        /// where the bindings are created.
        /// </summary>
        [State("DMSStammdatenNorvoVio.DataTransferOptions")]
        public DataTransferOptions DataTransferOptions { get; set; }

        #endregion

        #region Windows.Forms-Ereignisse

        private void WizardKostenstellenView_Load(object sender, EventArgs e)
        {
            // OnPropertyChanged pushes each toggle into DataTransferOptions at once, before the
            // click handlers below run their extra step.
            this.KostenstellenAktuellesJahrBox.DataBindings.Add("Checked", this.DataTransferOptions, "KostenstellenEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            this.KostenstellenAktuellesJahrUndVorjahrBox.DataBindings.Add("Checked", this.DataTransferOptions, "KostenstellenVorjahr", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        #endregion

        /// <summary>
        /// A CheckBox flips Checked before it raises Click, so this handler sees the new state, and
        /// only a check does anything. Example: with the prior-year option set, checking this box
        /// writes KostenstellenEnabled = true and KostenstellenVorjahr = false.
        /// </summary>
        private void KostenstellenAktuellesJahrBox_Click(object sender, EventArgs e)
        {
            if (KostenstellenAktuellesJahrBox.Checked == true)
            {
                DataTransferOptions.KostenstellenEnabled = KostenstellenAktuellesJahrBox.Checked;
                DataTransferOptions.KostenstellenVorjahr = false;
            }
        }

        /// <summary>
        /// Counterpart of the handler above. A check sets KostenstellenVorjahr and clears
        /// KostenstellenEnabled; an uncheck is handled by the binding alone.
        /// </summary>
        private void KostenstellenAktuellesJahrUndVorjahrBox_Click(object sender, EventArgs e)
        {
            if (KostenstellenAktuellesJahrUndVorjahrBox.Checked == true)
            {
                DataTransferOptions.KostenstellenVorjahr = KostenstellenAktuellesJahrUndVorjahrBox.Checked;
                DataTransferOptions.KostenstellenEnabled = false;
            }

        }
    }
}
