/*
 * A contract for filling the Ausnahmelisten of a given options object in place.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    /// <summary>
    /// Provides access to KGMA and EDV data for Ausnahmelisten
    /// </summary>
    public interface IAusnahmelistenDataProvider
    {
        void FillAusnahmelisten(DataTransferOptions dataTransferOptions);
    }
}
