/*
 * Modal dialog that adds a new per-advisor inclusion or exclusion list to
 * DataTransferOptions.Ausnahmelisten, or edits an existing one. The framework injects both state
 * elements. A null AusnahmeListe means add mode; otherwise that instance is edited in place. Load
 * sets the title and fields from the state. OK checks the entered advisor against the other
 * entries, stores the entry and closes the hosting form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torderel.Framework.EventModel;
using Torderel.Framework.Messages;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.StateModel;
using Torderel.Framework.Windows.Forms;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Presentation
{
    /// <summary>
    /// Erläuterungen finden Sie im "PresentationModel Developers Guide - NET Framework" unter
    /// "Getting Started, Developing Presentation Components, Step 1: Creating the View"
    /// </summary>
    [SmartPart("DMSStammdatenNorvoVio.WizardBearbeitenEinschlusslistePageView")]
    public partial class WizartBearbeitenEinschlusslisteView : UserControl
        ,ISmartPartInfoProvider
    {
        private UIWorkItem _uiWorkItem;
        private IMessageManager messageManager = null;

        /// <summary>
        /// Resolved from the work item's services on first use and cached in messageManager, so the
        /// lookup runs only once; it relies on the constructor having set _uiWorkItem.
        /// </summary>
        private IMessageManager MessageManager
        {
            get
            {
                if (messageManager == null)
                {
                    messageManager = _uiWorkItem.Services.Get<IMessageManager>(true);
                }

                return messageManager;
            }
        }

        /// <summary>
        /// Name des StateElements. In der Configuration per Dependency Injection zu verbinden.
        /// </summary>
        [State("DMSStammdatenNorvoVio.DataTransferOptions")]
        public DataTransferOptions DataTransferOptions { get; set; }

        /// <summary>
        /// Entry chosen for editing, or null when a new entry is being added; Load and
        /// OkButton_Click both branch on this.
        /// </summary>
        [State("DMSStammdatenNorvoVio.AusnahmelisteBearbeiten")]
        public AusnahmeListe AusnahmeListe { get; set; }

        public WizartBearbeitenEinschlusslisteView([ServiceDependency] UIWorkItem workItem)
        {
            InitializeComponent();
            _uiWorkItem = workItem;
        }

        #region Invokes

        #endregion



        #region EventHandling

        /// <summary>
        /// Fires Ok click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, EventArgs e)
        {
            // Stays true unless a duplicate advisor is found. The duplicate paths also return
            // early, so they never reach the close. An exception still leads to closing after its
            // message is shown.
            bool close = true;
            try
            {
                if (AusnahmeListe == null)
                {
                    AusnahmeListe ausnahmeListe = new AusnahmeListe();

                    ausnahmeListe.Berater = BeraterTextBox.Text;
                    ausnahmeListe.Werte = WerteTextBox.Text;
                    // Anything other than the exclusion radio being checked yields the inclusion
                    // type; the designer checks the exclusion radio by default.
                    ausnahmeListe.Typ = AusschlusslisteRadioButton.Checked ? "Ausschlussliste" : "Einschlussliste";

                    if (DataTransferOptions.Ausnahmelisten.Count > 0)
                    {
                        // Advisors are compared as exact strings, so "123" and "123 " count as
                        // different advisors.
                        if (DataTransferOptions.Ausnahmelisten.Exists(x => x.Berater == ausnahmeListe.Berater))
                        {
                            MessageManager.Show<MessageResult>("DMS91001");
                            close = false;
                            return;
                        }

                        DataTransferOptions.Ausnahmelisten.Add(ausnahmeListe);
                    }
                    else
                    {
                        DataTransferOptions.Ausnahmelisten.Add(ausnahmeListe);
                    }
                }
                else
                {
                    // Compares the text box value with every other entry before anything changes;
                    // only another entry with the same advisor triggers DMS91001.
                    if (DataTransferOptions.Ausnahmelisten.Exists(x => x != AusnahmeListe && x.Berater == BeraterTextBox.Text))
                    {
                        MessageManager.Show<MessageResult>("DMS91001");
                        close = false;
                        return;
                    }

                    List<AusnahmeListe> ausnahmelisten = DataTransferOptions.Ausnahmelisten.Where(x => x == AusnahmeListe).ToList();

                    if (ausnahmelisten.Count > 0)
                    {
                        DataTransferOptions.Ausnahmelisten.Remove(ausnahmelisten[0]);
                    }

                    string typ = AusschlusslisteRadioButton.Checked ? "Ausschlussliste" : "Einschlussliste";

                    AusnahmeListe.Berater = BeraterTextBox.Text;
                    AusnahmeListe.Werte = WerteTextBox.Text;
                    AusnahmeListe.Typ = typ;

                    DataTransferOptions.Ausnahmelisten.Add(AusnahmeListe);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }

            if (close)
            {
                ParentForm.Close();
            }
        }

        #endregion




        #region Instance Methods
        private void FireRefreshSmartPartInfo()
        {
            // Copying the handler to a local avoids a race with a subscriber removed between the
            // null check and the call.
            EventHandler eh = RefreshSmartPartInfo;
            if (eh != null)
                eh.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hands out windowSmartPartInfo1 through the designer's infoProvider. It describes the
        /// window as a fixed modal dialog with OK as accept button and Abbrechen as cancel button.
        /// </summary>
        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            return infoProvider.GetSmartPartInfo(smartPartInfoType);
        }


        #endregion



        #region Class Methods

        #endregion

        #region Event Definitions
        public event EventHandler RefreshSmartPartInfo;

        #endregion

        private void WizartBearbeitenEinschlusslisteView_Load(object sender, EventArgs e)
        {
            this.BeraterTextBox.Enabled = DataTransferOptions.UseMandantZmsdNr == false;

            if (AusnahmeListe != null)
            {
                windowSmartPartInfo1.Title = "Ein-/Ausschlussliste bearbeiten";
                // Raised after the title is changed so the host window picks up the new title.
                this.FireRefreshSmartPartInfo();

                BeraterTextBox.Text = AusnahmeListe.Berater;
                WerteTextBox.Text = AusnahmeListe.Werte;
                // A Typ other than the two known strings leaves both radios unchecked, and OK then
                // stores the entry as Einschlussliste.
                AusschlusslisteRadioButton.Checked = AusnahmeListe.Typ == "Ausschlussliste";
                EinschlusslisteRadioButton.Checked = AusnahmeListe.Typ == "Einschlussliste";
            }
            else
            {
                windowSmartPartInfo1.Title = "Ein-/Ausschlussliste hinzufügen";
                this.FireRefreshSmartPartInfo();
            }
        }

        /// <summary>
        /// Returns true when the two semicolon-separated lists share no value; both are split on
        /// ';', empty parts are dropped, and spaces and single quotes are trimmed. Example: Werte
        /// "'A'; B" gives [A, B] and row "C;A" gives [C, A], so A is shared and the result is
        /// false. Werte must not be null, or Split throws.
        /// </summary>
        private static bool WertPrüfen(AusnahmeListe ausnahmeListe, string ausnahmelistenWertRow)
        {
            char[] charsToTrim = { ' ', '\'' };
            List<string> listeEntries = ausnahmeListe.Werte.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim(charsToTrim)).ToList();
            List<string> bereinigteListeRow = ausnahmelistenWertRow.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim(charsToTrim)).ToList();

            return !listeEntries.Any(entry => bereinigteListeRow.Contains(entry));
        }
    }
}
