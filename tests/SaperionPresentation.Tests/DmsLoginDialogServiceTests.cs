/*
 * Checks the login dialog service by answering its modal form from a timer. Credentials typed
 * before OK are kept. Cancelling a later dialog returns false and discards the earlier
 * credentials, so GetCredentials then throws.
 */
using System.Linq;
using System.Windows.Forms;
using Torderel.PeldeRel.Shared.Saperion.Interfaces.Presentation;
using Torderel.PeldeRel.Shared.Saperion.Presentation;
using Torderel.PeldeRel.Shared.Saperion.Presentation.Presentation;
using Xunit;

namespace SaperionPresentation.Tests
{
    public class DmsLoginDialogServiceTests
    {
        /// <summary>Shows the dialog, types the user name and password and presses the named button.</summary>
        private static bool Login(IDmsLoginDialogService service, string userName, string password, string buttonName)
        {
            // The Windows Forms timer ticks on this thread inside the modal dialog's message loop,
            // so it can fill in the form while ShowLoginDialog blocks.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    DmsLoginDialogForm form = Application.OpenForms.OfType<DmsLoginDialogForm>().FirstOrDefault();
                    if (form != null && form.Visible)
                    {
                        // Stopped before clicking so the form is answered only once.
                        timer.Stop();
                        form.Controls["userNameTextBox"].Text = userName;
                        form.Controls["passwordTextBox"].Text = password;
                        ((Button)form.Controls[buttonName]).PerformClick();
                    }
                };
                timer.Start();
                return service.ShowLoginDialog();
            }
        }

        [Fact]
        public void KeepsTheCredentialsEnteredWithOk()
        {
            DmsLoginDialogService service = new DmsLoginDialogService();

            Assert.True(Login(service, "kammer.user", "geheim", "okButton"));

            Assert.Equal("kammer.user", service.GetCredentials().UserName);
            Assert.Equal("geheim", service.GetCredentials().Password);
        }

        [Fact]
        public void CancelDropsTheCredentialsOfAnEarlierLogin()
        {
            DmsLoginDialogService service = new DmsLoginDialogService();
            // The first login's result is not checked; it only stores credentials for the later
            // cancel to drop.
            Login(service, "kammer.user", "geheim", "okButton");

            Assert.False(Login(service, "other", "other", "cancelButton"));

            // The cancelled login removed the credentials the first login stored.
            Assert.Throws<DmsPresentationException>(() => service.GetCredentials());
        }
    }
}
