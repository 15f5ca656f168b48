/*
 * The DMS login dialog: user name and password with OK and Cancel. Enter presses OK and Escape
 * presses Cancel; the entered values stay readable until the form is disposed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Torderel.PeldeRel.Shared.Saperion.Presentation.Presentation
{
    /// <summary>
    /// A caller shows the form with ShowDialog, checks that it returned OK, and reads UserName and
    /// Password before disposing it, because both properties read the live text boxes.
    /// </summary>
    public class DmsLoginDialogForm : Form
    {
        private readonly TextBox _userNameTextBox = new TextBox { Name = "userNameTextBox", Location = new Point(110, 15), Width = 180 };
        /// <summary>
        /// UseSystemPasswordChar hides the typed characters behind the system's password glyph.
        /// Text still returns the real password.
        /// </summary>
        private readonly TextBox _passwordTextBox = new TextBox { Name = "passwordTextBox", Location = new Point(110, 45), Width = 180, UseSystemPasswordChar = true };

        public DmsLoginDialogForm()
        {
            // The DialogResult on each button closes the modal dialog with OK or Cancel, so no
            // click handlers are needed.
            Button okButton = new Button { Name = "okButton", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(110, 80) };
            Button cancelButton = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 80) };
            Controls.AddRange(new Control[]
            {
                new Label { Text = "User name:", Location = new Point(10, 18), AutoSize = true }, _userNameTextBox,
                new Label { Text = "Password:", Location = new Point(10, 48), AutoSize = true }, _passwordTextBox,
                okButton, cancelButton
            });
            Text = "DMS login";
            ClientSize = new Size(305, 115);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// This reads the text box each time it is called. After Cancel it still returns whatever
        /// was typed, so only the dialog result tells whether the values count.
        /// </summary>
        public string UserName => _userNameTextBox.Text;

        public string Password => _passwordTextBox.Text;
    }
}
