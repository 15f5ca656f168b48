/*
 * A contract for running the whole master-data transfer. It writes outcomes into the result object
 * passed in instead of returning one.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    public interface IDataTransferManager
    {
        void ExecuteMasterDataTransfer(IWaitDialog waitingDialog, DataTransferOptions dataTransferOptions,
            DataTransferResult dataTransferResult);
    }
}
