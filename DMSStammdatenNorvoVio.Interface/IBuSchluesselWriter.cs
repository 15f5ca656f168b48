/*
 * A contract that stores a DataTable for one client number and returns a TransferResult, reporting
 * through a wait dialog.
 */
using System.Data;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface IBuSchluesselWriter
    {
        /// <summary>
        /// saves bu schluessel Data...
        /// </summary>
        TransferResult SaveBuSchluessel(string mandantNr, DataTable buSchluessel, IWaitDialog waitDialog);
    }
}
