/*
 * A contract that runs a transfer for the given options and returns its DataTransferResult.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    public interface IDataTransferWorkItem
    {
        DataTransferResult RunDataTransfer(DataTransferOptions dataTransferOptions);
    }
}
