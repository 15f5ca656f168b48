/*
 * A contract that assembles IKontoInformationen for one client from a data path and the transfer
 * options.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    public interface IKontoDataProvider
    {
        IKontoInformationen GetKontoInformationen(IWaitDialog waitingDialog, string datenpfad, IMandant mandant, DataTransferOptions dataTransferOptions);
    }
}
