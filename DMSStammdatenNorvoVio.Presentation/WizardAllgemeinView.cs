/*
 * Drives the wizard page where the user picks the source of client master data and keeps an
 * include/exclude list. DataTransferOptions is the shared wizard state: Load binds both radio
 * buttons to its two source flags and wraps its Ausnahmelisten in a BindingSource that feeds the
 * grid. The add, edit and delete buttons pass the work to the content manager and then rebind the
 * grid. The radio-button Click handlers run after Checked has already changed, so they either
 * clear the list once the user confirms or check the previous button again.
 */
using System;
using System.Windows.Forms;
using Torderel.Framework;
using Torderel.Framework.Messages;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.StateModel;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Presentation
{
    /// <summary>
    /// View Class für den Tabview Allgemeine Einstellungen
    /// </summary>
    [SmartPart("DMSStammdatenNorvoVio.WizardAllgemeinPageView")]
    public partial class WizardAllgemeinView : UserControl
    {
        /// <summary>Die ContentManager.</summary>
        private IContentManager _contentManager;
        /// <summary>Die BindingSource.</summary>
        private BindingSource _bindingSource;
        /// <summary>Die MessageManager</summary>
        private IMessageManager messageManager;

        /// <summary>
        /// Eigenschaft MessageManager
        /// </summary>
        private IMessageManager MessageManager => messageManager ?? (messageManager = _uiWorkItem.Services.Get<IMessageManager>(true));

        /// <summary>Die _uiWorkItem.</summary>
        private UIWorkItem _uiWorkItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardAllgemeinView"/> class.
        /// </summary>
        public WizardAllgemeinView([ServiceDependency]IContentManager contentManager, [ServiceDependency]UIWorkItem workItem)
        {
            // The designer must build the controls first, because Load and the click handlers use
            // these controls.
            InitializeComponent();
            // The content manager performs every change to the list.
            _contentManager = contentManager;
            // The work item is kept only so the MessageManager property can fetch the message
            // service on first use.
            _uiWorkItem = workItem;
        }

        /// <summary>
        /// Eigenschaft DataTransferOptions
        /// </summary>
        [State("DMSStammdatenNorvoVio.DataTransferOptions")]
        public DataTransferOptions DataTransferOptions { get; set; }


        /// <summary>
        /// Handles the Click event of the HinzufügenButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HinzufügenButton_Click(object sender, EventArgs e)
        {
            _contentManager.AusschlusslisteHinzufuegen();

            // With the central register as source the list may hold a single entry, so Add is
            // disabled once one exists; LöschenButton_Click enables it again.
            if (DataTransferOptions.UseMandantZmsdNr && DataTransferOptions.Ausnahmelisten.Count > 0)
            {
                HinzufügenButton.Enabled = false;
            }
            // Assigning the same BindingSource again points the grid back at the list after the
            // content manager has changed it.
            BeraterMandantExtendedGrid.DataSource = _bindingSource;
        }

        /// <summary>
        /// Handles the Click event of the BearbeitenButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void BearbeitenButton_Click(object sender, EventArgs e)
        {
            // Edit works only on the first selected row; with nothing selected the click does
            // nothing.
            if(BeraterMandantExtendedGrid.Selection.Rows.Count > 0)
            {
                _contentManager.AusschlusslisteBearbeiten(BeraterMandantExtendedGrid.Selection.Rows[0].Index);
                BeraterMandantExtendedGrid.DataSource = _bindingSource;
            }
        }

        /// <summary>
        /// Handles the Click event of the LöschenButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void LöschenButton_Click(object sender, EventArgs e)
        {
            // The selected row's index is passed on as the list index, so grid order must match
            // Ausnahmelisten order.
            if (BeraterMandantExtendedGrid.Selection.Rows.Count > 0)
            {
                // Remembers whether an outer caller had already suspended the grid, so only the
                // BeginUpdate made here is ended here.
                bool isUpdating = BeraterMandantExtendedGrid.IsUpdating;
                try
                {
                    if (!isUpdating)
                    {
                        BeraterMandantExtendedGrid.BeginUpdate();
                    }

                    _contentManager.AusschlusslisteLöschen(BeraterMandantExtendedGrid.Selection.Rows[0].Index);
                }
                finally
                {
                    if (!isUpdating)
                    {
                        // Runs in finally so the grid resumes drawing even when the delete throws.
                        BeraterMandantExtendedGrid.EndUpdate();
                    }
                }
                BeraterMandantExtendedGrid.DataSource = _bindingSource;
                
            }
            // Runs even with no selection: for example, one entry deleted leaves Count 0, so Add
            // is enabled again under the central register.
            if(DataTransferOptions.UseMandantZmsdNr && DataTransferOptions.Ausnahmelisten.Count == 0)
            {
                HinzufügenButton.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the Load event of the WizardAllgemeinView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void WizardAllgemeinView_Load(object sender, EventArgs e)
        {
            // The binding writes UseMandantZmsdNr as soon as Checked changes, because the update
            // mode is OnPropertyChanged.
            ZMSDButton.DataBindings.Add(new Binding("Checked", DataTransferOptions, nameof(DataTransferOptions.UseMandantZmsdNr), false, DataSourceUpdateMode.OnPropertyChanged));
            Berater_MDTButton.DataBindings.Add(new Binding("Checked", DataTransferOptions, nameof(DataTransferOptions.UseMandantRWNr), false, DataSourceUpdateMode.OnPropertyChanged));

            // A single BindingSource is created here and kept; every handler later reassigns this
            // same instance.
            _bindingSource = new BindingSource();
            _bindingSource.DataSource = DataTransferOptions.Ausnahmelisten;
            BeraterMandantExtendedGrid.DataSource = _bindingSource;


            // If the options arrive with neither source chosen, the central register becomes the
            // default, and its CheckedChanged handler sets UseMandantZmsdNr.
            if(Berater_MDTButton.Checked == false)
            {
                ZMSDButton.Checked = true;
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the ZSMDButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ZSMDButton_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the flag directly as well as through the binding from Load, so the options
            // update even when the binding has not pushed the value yet.
            DataTransferOptions.UseMandantZmsdNr = ZMSDButton.Checked;
        }

        /// <summary>
        /// Handles the Click event of the Berater_MDTButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Berater_MDTButton_Click(object sender, EventArgs e)
        {
            // The RadioButton has already checked itself before Click runs; an empty list needs no
            // confirmation.
            if(DataTransferOptions.Ausnahmelisten.Count > 0)
            {
                // Only a Yes answer clears the list; any other answer puts the previous source
                // back.
                if(MessageManager.Show<MessageResult>("DMS91003") == MessageResult.Yes)
                {
                    // The grid's update pairing works the same way as in LöschenButton_Click.
                    bool isUpdating = BeraterMandantExtendedGrid.IsUpdating;
                    try
                    {
                        if (!isUpdating)
                        {
                            BeraterMandantExtendedGrid.BeginUpdate();
                        }

                        // Empties the whole list, deleting from the end as ZMSDButton_Click does.
                        while (DataTransferOptions.Ausnahmelisten.Count > 0)
                        {
                            _contentManager.AusschlusslisteLöschen(DataTransferOptions.Ausnahmelisten.Count - 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure is shown to the user and the handler goes on to rebind and
                        // re-enable Add.
                        MessageBox.Show(ex.Message);
                    }
                    finally
                    {
                        if (!isUpdating)
                        {
                            BeraterMandantExtendedGrid.EndUpdate();
                        }
                    }

                    BeraterMandantExtendedGrid.DataSource = _bindingSource;
                    HinzufügenButton.Enabled = true;
                    // Keeps this source selected after the list change.
                    Berater_MDTButton.Checked = true;
                }
                else
                {
                    // Checking the other button unchecks this one, because both sit in the same
                    // container; this restores the source from before the click.
                    ZMSDButton.Checked = true;
                }
            }
            else
            {
                Berater_MDTButton.Checked = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the ZMSDButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ZMSDButton_Click(object sender, EventArgs e)
        {
            // Mirrors Berater_MDTButton_Click.
            if(DataTransferOptions.Ausnahmelisten.Count > 0)
            {
                if (MessageManager.Show<MessageResult>("DMS91003") == MessageResult.Yes)
                {
                    bool isUpdating = BeraterMandantExtendedGrid.IsUpdating;
                    try
                    {
                        if (!isUpdating)
                        {
                            BeraterMandantExtendedGrid.BeginUpdate();
                        }

                        // The loop ends only if each delete call shrinks Ausnahmelisten by one.
                        while (DataTransferOptions.Ausnahmelisten.Count > 0)
                        {
                            // Deletes from the end so the remaining indexes stay valid: with 3
                            // entries it deletes index 2, then 1, then 0.
                            _contentManager.AusschlusslisteLöschen(DataTransferOptions.Ausnahmelisten.Count - 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    finally
                    {
                        if (!isUpdating)
                        {
                            BeraterMandantExtendedGrid.EndUpdate();
                        }
                    }

                    BeraterMandantExtendedGrid.DataSource = _bindingSource;
                    HinzufügenButton.Enabled = true;
                    // Add is enabled above because the list is now empty, which still allows one
                    // entry under the central register.
                    ZMSDButton.Checked = true;
                }
                else
                {
                    // The user declined, so the accounting-system source is selected again and the
                    // list is kept.
                    Berater_MDTButton.Checked = true;
                }
            }
            else
            {
                // With an empty list the switch needs no confirmation, and Add stays as it was.
                ZMSDButton.Checked = true;
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the Berater_MDTButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Berater_MDTButton_CheckedChanged(object sender, EventArgs e)
        {
            // Like ZSMDButton_CheckedChanged, this writes the flag directly as well as through the
            // Load binding.
            DataTransferOptions.UseMandantRWNr= Berater_MDTButton.Checked;
        }
    }
}
