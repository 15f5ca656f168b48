/*
 * Holds one flagged document row: source table in DDCName, identifiers, document and client
 * numbers, client description, status and plug-in id; unreadable integers hold -1.
 */
namespace Torderel.PeldeRel.DQTool.PlugIn.Status.Data
{
    public class StatusQueryResult
    {
        public int XXSysId { get; set; }
        public string DDCName { get; set; }
        public string UniqueDocId { get; set; }
        public int DocumentNumber { get; set; }
        public string ClientDescription { get; set; }
        public int ClientNumber { get; set; }
        public string State { get; set; }
        public string XHDoc { get; set; }
        public int PlugInId { get; set; }
    }
}
