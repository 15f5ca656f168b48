/*
 * A list of ISddObject that can also create an entry through AddNew and return it.
 */
using System.Collections.Generic;

namespace DMSStammdatenNorvoVio.Interface
{
    /// <summary>
    /// BusinessObjectCollection
    /// </summary>
    public interface ISddObjectCollection : IList<ISddObject>
    {
        ISddObject AddNew();
    }
}
