/*
 * A contract that builds IKostInformationen for one client and a kostTyp text, using the transfer
 * options.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    public interface IKostDataProvider
    {
        IKostInformationen GetKostInformationen(IWaitDialog waitingDialog, string kostTyp, IMandant mandant, DataTransferOptions dataTransferOptions);
    }
}
