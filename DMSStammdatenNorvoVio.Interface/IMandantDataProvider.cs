/*
 * A contract returning the clients chosen by the transfer options, plus a separate DataTable from
 * GetBmjList.
 */
using System.Collections.Generic;
using System.Data;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface IMandantDataProvider
    {
        List<IMandant> GetMandanten(DataTransferOptions dataTransferOptions);

        DataTable GetBmjList();
    }
}
