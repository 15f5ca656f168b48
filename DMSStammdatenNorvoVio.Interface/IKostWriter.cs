/*
 * A contract that stores an IKostInformationen bundle and returns a TransferResult.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    public interface IKostWriter
    {
        /// <summary>
        /// saves Kost Data
        /// </summary>
        TransferResult SaveKostDaten(IKostInformationen kostenstellenList, IWaitDialog waitDialog);
    }
}
