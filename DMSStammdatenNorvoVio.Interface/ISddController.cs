/*
 * A contract that fills the given collection from a domain id, identifying texts, a client Guid
 * text and a last synchronisation time, and returns a bool.
 */
using System;

namespace DMSStammdatenNorvoVio.Interface
{
    /// <summary>
    /// Controller
    /// </summary>
    public interface ISddController
    {        
        bool FillSddObject(int domainId, string guid, string name, string number, string nation, string mandantGuid, DateTime lastSynchTime, ISddObjectCollection sddObjectCollection);
    }
}
