/*
 * A contract that stores article objects for a client number, reports progress through a wait
 * dialog and returns a TransferResult.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    public interface IArtikelWriter
    {
        /// <summary>
        /// saves Artikel Data...
        /// </summary>
        TransferResult SaveArtikelDaten(string mandantNr, ISddObjectCollection sddObjectCollection, IWaitDialog waitDialog);
    }
}
