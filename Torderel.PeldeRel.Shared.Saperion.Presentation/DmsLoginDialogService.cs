/*
 * Shows a modal login form and keeps the entered user name and password on this service instance
 * for later calls to GetCredentials. Any dialog result other than OK clears the stored
 * credentials, so GetCredentials throws until a later login succeeds.
 */
using Torderel.PeldeRel.Shared.Interfaces;
using Torderel.PeldeRel.Shared.Saperion.Interfaces.Presentation;
using Torderel.PeldeRel.Shared.Saperion.Presentation.Presentation;

namespace Torderel.PeldeRel.Shared.Saperion.Presentation
{
    [DmsService(typeof(IDmsLoginDialogService))]
    public sealed class DmsLoginDialogService : IDmsLoginDialogService
    {
        #region IDmsLoginDialogService
        public bool ShowLoginDialog()
        {
            // The form is disposed once its values have been copied into the credentials.
            using (DmsLoginDialogForm loginDialog = new DmsLoginDialogForm())
            {
                if (loginDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Credentials = new DmsCredentials()
                    {
                        UserName = loginDialog.UserName,
                        Password = loginDialog.Password
                    };
                    return true;
                }
                else
                {
                    Credentials = null;
                    return false;
                }
            }
        }

        public DmsCredentials GetCredentials()
        {
            if (this.Credentials == null)
            {
                throw new DmsPresentationException("NO credentials present!");
            }

            return this.Credentials;
        }

        private DmsCredentials Credentials { get; set; }
        #endregion
    }
}
