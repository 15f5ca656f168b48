/*
 * Empty placeholder page registered under its own smart part name; apart from the designer's size
 * it has no controls, state or logic.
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
    [SmartPart("DMSStammdatenNorvoVio.WizardEmptyPageView")]
    public partial class WizardEmptyPageView : UserControl
    {
        public WizardEmptyPageView()
        {
            InitializeComponent();
        }
    }
}
