/*
 * Helpers for the controls of the index masks.
 */
using System.Linq;
using System.Windows.Forms;

namespace Torderel.PeldeRel.DocTrayPlugIn.Common
{
  public static class Utilities
  {
    /// <summary>
    /// Focuses the first input control in tab order that is bound to a presentation value
    /// </summary>
    /// <returns>true when a control was focused</returns>
    public static bool ActivateFirstBoundInputControl(Control parent)
    {
      if (parent == null)
      {
        return false;
      }
      foreach (Control control in parent.Controls.Cast<Control>().OrderBy(c => c.TabIndex))
      {
        if ((control.DataBindings.Count > 0 && control.CanSelect && control.Focus()) || ActivateFirstBoundInputControl(control))
        {
          return true;
        }
      }
      return false;
    }
  }
}
