// Stand-in for the Sdd client plug-in: offers ISddManager over the file Artikel.csv in the data path
// (Torderel.Irw.DataFiles.DataFolder), columns SddId (the company id), Id, Artikelnr, Bezeichnung. The
// collections come from the program's ISddBusinessObjectManager.
using System;
using System.IO;
using System.Linq;
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;
using Torderel.Irw.DataFiles;

namespace Torderel.Sdd.Data.ClientPlugIn
{
    [Service(typeof(ISddManager))]
    public class SddManager : ISddManager
    {
        /// <summary>Domain of the articles, the only one the stand-in holds.</summary>
        private const int Artikel = 0;

        private readonly WorkItem _workItem;

        public SddManager([ServiceDependency] WorkItem workItem)
        {
            _workItem = workItem;
        }

        public ISddObjectCollection GetSddObjectCollection(int domainId, string mandantGuid)
        {
            if (domainId != Artikel)
            {
                throw new ArgumentOutOfRangeException(nameof(domainId), domainId, "The stand-in holds articles only.");
            }
            ISddObjectCollection collection = _workItem.Services.Get<ISddBusinessObjectManager>(true).NewSddObjectCollection();
            foreach (var row in DataFolder.ReadCsv(Path.Combine(DataFolder.Path, "Artikel.csv"))
                .Where(row => new Guid(row["SddId"]) == new Guid(mandantGuid)))
            {
                ISddObject sddObject = collection.AddNew();
                sddObject.Id = row["Id"];
                sddObject.Name = row["Bezeichnung"];
                sddObject.Number = row["Artikelnr"];
            }
            return collection;
        }
    }
}
