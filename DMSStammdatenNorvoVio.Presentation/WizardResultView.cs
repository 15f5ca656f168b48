/*
 * Final wizard page with no logic of its own. The designer lays out a note that the settings were
 * saved and how to run the transfer manually at workstations or through Windows Task Scheduler, on
 * the DMS server with /batch.
 */
using System.Windows.Forms;
using Torderel.Framework.EventModel;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.StateModel;

namespace DMSStammdatenNorvoVio.Presentation
{
    /// <summary>
    /// Erläuterungen finden Sie im "PresentationModel Developers Guide - NET Framework" unter
    /// "Getting Started, Developing Presentation Components, Step 1: Creating the View"
    /// </summary>
    [SmartPart("DMSStammdatenNorvoVio.WizardResultPageView")]
    public partial class WizardResultView : UserControl
    {
        public WizardResultView()
        {
            InitializeComponent();
        }

        #region Invokes

        #endregion


        #region State

        #endregion


        #region StateChanged

        #endregion


        #region Instance Methods
        #endregion



        #region Class Methods

        #endregion
    }
}
