/*
 * Shows a wizard page with one checkbox. Its Checked state is two-way bound to the ArtikelEnabled
 * flag of the shared transfer options, so each toggle is written straight to that object.
 */
using System;
using System.Windows.Forms;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.StateModel;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Presentation
{
    [SmartPart("DMSStammdatenNorvoVio.WizardArtikelPageView")]
    public partial class WizardArtikelView : UserControl
    {
        #region Komponenten

        private Torderel.Framework.Windows.Controls.ExtendedCheckBox ArtikelÜbernehmenCheckBox;

        #endregion

        #region Konstruktoren, Destruktor

        public WizardArtikelView()
        {
            InitializeComponent();
        }

        #endregion

        #region Zustände

        /// <summary>
        /// The cost-centre and ledger-account pages use the same state key, so all three pages
        /// share one object. It must be assigned before Load fires, because the binding is created
        /// there.
        /// </summary>
        [State("DMSStammdatenNorvoVio.DataTransferOptions")]
        public DataTransferOptions DataTransferOptions { get; set; }

        #endregion

        #region Windows.Forms-Ereignisse

        private void WizardArtikelView_Load(object sender, EventArgs e)
        {
            // OnPropertyChanged writes the value as soon as Checked changes, not when the control
            // is validated.
            this.ArtikelÜbernehmenCheckBox.DataBindings.Add("Checked", this.DataTransferOptions, "ArtikelEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        #endregion
    }
}
