// Stand-in for the DMS presentation interfaces (Torderel.PeldeRel.Shared.Saperion.Interfaces.Presentation):
// the login dialog service and the credentials it keeps.
namespace Torderel.PeldeRel.Shared.Saperion.Interfaces.Presentation
{
    public interface IDmsLoginDialogService
    {
        bool ShowLoginDialog();
        DmsCredentials GetCredentials();
    }

    public class DmsCredentials
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
