/*
 * A contract that stores a list of clients and returns an int.
 */
using System.Collections.Generic;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface IMandantWriter
    {
        int SaveMandanten(IWaitDialog waitDialog, List<IMandant> mandanten);
    }
}
