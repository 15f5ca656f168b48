/*
 * Summary page that lists the chosen transfer options as one label per option, built entirely in
 * code. UpdateLabels rebuilds the list from the shared DataTransferOptions state when the page
 * loads. It rebuilds again whenever the SomethingChanged state element changes, so the page
 * mirrors the current options. DataTransferOptions must be injected before either happens.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Torderel.Framework.EventModel;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.StateModel;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Presentation
{
    /// <summary>
    /// Erläuterungen finden Sie im "PresentationModel Developers Guide - NET Framework" unter
    /// "Getting Started, Developing Presentation Components, Step 1: Creating the View"
    /// </summary>
    [SmartPart("DMSStammdatenNorvoVio.WizardSummaryPageView")]
    public partial class WizardZusammenfassungView : UserControl
    {
        public WizardZusammenfassungView()
        {
            InitializeComponent();
        }


        #region Instance Methods

        #endregion



        #region Class Methods

        #endregion

        /// <summary>
        /// Name des StateElements. In der Configuration per Dependency Injection zu verbinden.
        /// </summary>
        [State("DMSStammdatenNorvoVio.DataTransferOptions")]
        public DataTransferOptions DataTransferOptions { get; set; }


        /// <summary>
        /// Marked for the user-interface thread because the handler replaces controls, which
        /// Windows Forms allows only on the thread that created them.
        /// </summary>
        [StateChanged("DMSStammdatenNorvoVio.SomethingChanged", ThreadOption.UserInterface)]
        public void OnSomethingChanged(object sender, StateChangedEventArgs e)
        {
            this.UpdateLabels();
        }

        private void WizardZusammenfassungView_Load(object sender, EventArgs e)
        {
            this.UpdateLabels();
        }

        private void UpdateLabels()
        {
            // The view has no designer controls, so clearing removes only labels from the previous
            // run and keeps repeated updates from stacking them; they are disposed to free their
            // handles.
            Control[] labels = new Control[this.Controls.Count];
            this.Controls.CopyTo(labels, 0);
            this.Controls.Clear();
            foreach (Control label in labels)
            {
                label.Dispose();
            }

            List<string> ausgabe = new List<string>();

            if (this.DataTransferOptions.MandantEnabled)
            {
                ausgabe.Add("Alle Unternehmen übernehmen");
            }

            // Vorjahr flags are read independently of the matching Enabled flags, so the plain
            // line and the "inkl. Vorjahr" line can both appear.
            if (this.DataTransferOptions.MandantVorjahr)
            {
                ausgabe.Add("Alle Unternehmen übernehmen (inkl. Vorjahr)");
            }

            // Builds a single line from three flags. Example: Delta true, Kompakt false and
            // Kanzleiweit true give "Nur geänderte Geschäftspartner übernehmen (erweitert, inkl.
            // kanzleiweiten Geschäftspartnern)".
            if (this.DataTransferOptions.GeschaeftspartnerEnabled)
            {
                string item = "";
                if (this.DataTransferOptions.GeschaeftspartnerDelta)
                {
                    item = "Nur geänderte Geschäftspartner übernehmen";
                }
                else
                {
                    item = "Alle Geschäftspartner übernehmen";
                }

                if (this.DataTransferOptions.GeschaeftspartnerKompakt)
                {
                    item += " (kompakt";
                }
                else
                {
                    item += " (erweitert";
                }

                if (this.DataTransferOptions.GeschaeftspartnerKanzleiweit)
                {
                    item += ", inkl. kanzleiweiten Geschäftspartnern";
                }

                item += ")";

                ausgabe.Add(item);
            }

            if (this.DataTransferOptions.KostenstellenEnabled)
            {
                ausgabe.Add("Alle Kostenstellen übernehmen");
            }

            if (this.DataTransferOptions.KostenstellenVorjahr)
            {
                ausgabe.Add("Alle Kostenstellen übernehmen (inkl. Vorjahr)");
            }

            if (this.DataTransferOptions.SachkontenEnabled)
            {
                ausgabe.Add("Alle Sachkonten übernehmen");
            }

            if (this.DataTransferOptions.SachkontenVorjahr)
            {
                ausgabe.Add("Alle Sachkonten übernehmen (inkl. Vorjahr)");
            }

            if (this.DataTransferOptions.ArtikelEnabled)
            {
                ausgabe.Add("Alle Artikel übernehmen");
            }

            // Labels start at (20, 45) and step 30 pixels down in list order, so the third line
            // sits at y = 105.
            int x = 20;
            int y = 45;
            // Layout is suspended while labels are added so it is not recalculated for each label.
            this.SuspendLayout();
            foreach (string text in ausgabe)
            {
                this.CreateLabel(text, x, y);
                y = y + 30;
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Creates an auto-sized Label at the given position and adds it to this view.
        /// </summary>
        private void CreateLabel(string text, int x, int y)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new System.Drawing.Point(x, y);
            label.Name = "label1";
            label.Text = text;

            this.Controls.Add(label);
        }
    }
}
