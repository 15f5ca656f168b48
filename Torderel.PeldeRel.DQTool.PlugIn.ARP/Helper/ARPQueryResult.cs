/*
 * Holds one document row of the ARP validation query: its table in DdcName, identifiers, document
 * and client numbers and the stored area, folder and register ids and descriptions; unreadable
 * integers hold -1.
 */
namespace Torderel.PeldeRel.DQTool.PlugIn.ARP.Helper
{
    public class ARPQueryResult
    {
        public int XXSysId { get; set; }
        public string XHDoc { get; set; }
        public string DdcName { get; set; }
        public string UniqueDocId { get; set; }
        public int DokuNr { get; set; }
        public int BereichId { get; set; }
        public string BereichBez { get; set; }
        public int OrdnerId { get; set; }
        public string OrdnerBez { get; set; }
        public int RegisterId { get; set; }
        public string RegisterBez { get; set; }
        public int MandantNr { get; set; }
        public string MandantBez { get; set; }
    }
}
