/*
 * A contract that returns a DataTable for a data path, adviser, client and wjBegin, reporting
 * progress through a wait dialog.
 */
using System.Data;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface IBuSchluesselDataProvider
    {
        DataTable GetBuSchluessel(IWaitDialog waitingDialog, string datenpfad, string berater, string mandant, string wjBegin);
    }
}
