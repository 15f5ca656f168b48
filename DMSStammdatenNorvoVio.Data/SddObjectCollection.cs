/*
 * The business objects that SddBusinessObjectManager hands out: a list of SddObject entries, each
 * added by AddNew and filled by whoever fills the collection (the Sdd manager).
 */
using System.Collections.Generic;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Data
{
    public class SddObjectCollection : List<ISddObject>, ISddObjectCollection
    {
        public SddObjectCollection(SddBusinessObjectManager sddBusinessObjectManager)
        {
        }

        public ISddObject AddNew()
        {
            ISddObject sddObject = new SddObject();
            Add(sddObject);
            return sddObject;
        }
    }

    public class SddObject : ISddObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
    }
}
