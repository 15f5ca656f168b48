/*
 * Supplies id/description choice lists and proposed values for three linked fields:
 * ARP_BEREICH_ID, ARP_ORDNER_ID and ARP_REGISTER_ID. ProvideDmsData first strips from
 * filledControls the two fields other than the one that just changed. It then fills a one-table
 * DataSet for the requested field, using the private helpers to filter by whichever related ids
 * remain. GetPreallocationData uses the changed field's value to look up a description for a
 * related field. Every lookup goes through the ARPSharedLayerAccess given to the constructor; the
 * other two public methods return fixed values.
 */
using System.Collections.Generic;
using System.Data;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.Data;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Attributes;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using System.Linq;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.OpCodes;

namespace Torderel.PeldeRel.DQTool.PlugIn.ARP.Business
{
    public class ARPDataProvider
    {
        /// <summary>
        /// Set only by the constructor; every list and lookup in this class is read through it.
        /// </summary>
        private ARPSharedLayerAccess SharedLayerAccess { get; set; }

        public ARPDataProvider(ARPSharedLayerAccess sharedLayerAccess)
        {            
            SharedLayerAccess = sharedLayerAccess;
        }

        [Record(Reasons.CallContext, OpCode = ARPDataProviderModule.ProvideDmsData, Details = "property - changedProperty",
            TargetMethodNames = SharedRecorderConstants.TargetMethodNames.Debug,
            DebugCategory = SharedRecorderConstants.DebugCategory.PlugIn)]
        public DataSet ProvideDmsData(string property, string changedProperty, IDictionary<string, string> filledControls)
        {
            // The "Result" table is always returned, so callers get a DataSet even for a property
            // this switch does not handle.
            DataSet ds = new DataSet();
            ds.Tables.Add("Result");
            
            // Removes entries from the caller's dictionary, leaving only the changed field to
            // filter the lists built below. For example, if ARP_ORDNER_ID changed and
            // ARP_REGISTER_ID is requested, ARP_BEREICH_ID is dropped and registers are filtered
            // by the folder id. If ARP_REGISTER_ID changed, both other keys go, so ARP_ORDNER_ID
            // and ARP_REGISTER_ID lists come back unfiltered. Any other changedProperty leaves the
            // dictionary untouched, and removing an absent key has no effect.
            switch(changedProperty)
            {
                case "ARP_BEREICH_ID":
                    filledControls.Remove("ARP_ORDNER_ID");
                    filledControls.Remove("ARP_REGISTER_ID");
                    break;
                case "ARP_ORDNER_ID":
                    filledControls.Remove("ARP_BEREICH_ID");
                    filledControls.Remove("ARP_REGISTER_ID");
                    break;
                case "ARP_REGISTER_ID":
                    filledControls.Remove("ARP_ORDNER_ID");
                    filledControls.Remove("ARP_BEREICH_ID");
                    break;
            }

            switch (property)
            {
                case "ARP_BEREICH_ID":
                    ds.Tables[0].Columns.Add("ARP_BEREICH_ID");
                    ds.Tables[0].Columns.Add("ARP_BEREICH_BEZ");
                    // The ARP_BEREICH_ID list is never narrowed by filledControls; it is always
                    // the full set.
                    foreach (KeyValuePair<int, string> bereich in SharedLayerAccess.GetBereichDescriptions())
                    {
                        // Columns were added without a type, so they default to string and the int
                        // key is stored as its text.
                        DataRow row = ds.Tables[0].NewRow();
                        row["ARP_BEREICH_ID"] = bereich.Key;
                        row["ARP_BEREICH_BEZ"] = bereich.Value;
                        ds.Tables[0].Rows.Add(row);
                    }
                    break;

                case "ARP_ORDNER_ID":
                    ds.Tables[0].Columns.Add("ARP_ORDNER_ID");
                    ds.Tables[0].Columns.Add("ARP_ORDNER_BEZ");
                    // Narrowed by ARP_BEREICH_ID only if that key survived the removal step above.
                    foreach (KeyValuePair<int, string> ordner in GetOrdnerDescriptions(filledControls))
                    {
                        DataRow row = ds.Tables[0].NewRow();
                        row["ARP_ORDNER_ID"] = ordner.Key;
                        row["ARP_ORDNER_BEZ"] = ordner.Value;
                        ds.Tables[0].Rows.Add(row);
                    }
                    break;

                case "ARP_REGISTER_ID":
                    ds.Tables[0].Columns.Add("ARP_REGISTER_ID");
                    ds.Tables[0].Columns.Add("ARP_REGISTER_BEZ");
                    foreach (KeyValuePair<int, string> register in GetRegisterDescriptions(filledControls))
                    {
                        DataRow row = ds.Tables[0].NewRow();
                        row["ARP_REGISTER_ID"] = register.Key;
                        row["ARP_REGISTER_BEZ"] = register.Value;
                        ds.Tables[0].Rows.Add(row);
                    }
                    break;

                // An unknown property leaves the table with no columns and no rows.
                default:
                    break;
            }
            return ds;
        }

        [Record(Reasons.CallContext, OpCode = ARPDataProviderModule.IsDmsProviderDataToLarge, Details = "property - changedProperty",
            TargetMethodNames = SharedRecorderConstants.TargetMethodNames.Debug,
            DebugCategory = SharedRecorderConstants.DebugCategory.PlugIn)]
        public bool IsDmsProviderDataToLarge(string property, string changedProperty, IDictionary<string, string> filledControls)
        {
            // Always reports that the data is not too large, whatever the arguments.
            return false;
        }

        [Record(Reasons.CallContext, OpCode = ARPDataProviderModule.OnBrowsingRequested, Details = "property",
            TargetMethodNames = SharedRecorderConstants.TargetMethodNames.Debug,
            DebugCategory = SharedRecorderConstants.DebugCategory.PlugIn)]
        public DataSet OnBrowsingRequested(string property, IDictionary<string, string> filledControls)
        {
            // Always returns null; no browse data is supplied.
            return null;
        }

        [Record(Reasons.CallContext, OpCode = ARPDataProviderModule.GetPreallocationData, Details = "property-changedProperty",
            TargetMethodNames = SharedRecorderConstants.TargetMethodNames.Debug,
            DebugCategory = SharedRecorderConstants.DebugCategory.PlugIn)]
        public string GetPreallocationData(string property, string changedProperty, IDictionary<string, string> filledControls)
        {
            // Stays null for any property/changedProperty pair not matched below, or when the
            // needed key is absent.
            string result = null;
            switch (property)
            {
                case "ARP_BEREICH_ID":
                    switch (changedProperty)
                    {
                        // Goes from register to folder id, then from folder id to the
                        // ARP_BEREICH_ID description. If the key is missing, ordnerId stays 0 and
                        // the lookup is still made with "0".
                        case "ARP_REGISTER_ID": // "ARP_BEREICH_ID" --> "ARP_REGISTER_ID"
                            int ordnerId = 0;
                            if (filledControls.ContainsKey("ARP_REGISTER_ID"))
                            {
                                ordnerId = SharedLayerAccess.GetOrdnerIdByRegisterId(filledControls["ARP_REGISTER_ID"]);
                            }
                            result = SharedLayerAccess.GetBereichBezByOrdnerId(ordnerId.ToString());
                            break;

                        // Unlike the register branch, no lookup happens when the key is missing,
                        // so result stays null.
                        case "ARP_ORDNER_ID":
                            if(filledControls.ContainsKey("ARP_ORDNER_ID"))
                            {
                                result = SharedLayerAccess.GetBereichBezByOrdnerId(filledControls["ARP_ORDNER_ID"]);
                            }
                            break;
                        default:
                            break;
                    }
                    break;

                case "ARP_ORDNER_ID":
                    switch (changedProperty)
                    {
                        // Proposes the first description of the folders related to the chosen
                        // ARP_BEREICH_ID, in the returned dictionary's enumeration order. The ?.
                        // and FirstOrDefault yield null when the key is missing or no folders are
                        // returned.
                        case "ARP_BEREICH_ID": // "ARP_ORDNER_ID" --> "ARP_BEREICH_ID"
                            IDictionary<int, string> ordnerDescriptions = null;
                            if (filledControls.ContainsKey("ARP_BEREICH_ID"))
                            {
                                ordnerDescriptions = SharedLayerAccess.GetOrdnerDescriptionsRelatedByBereichId(filledControls["ARP_BEREICH_ID"]);
                            }
                            result = ordnerDescriptions?.Values.FirstOrDefault();
                            break;

                        // Looks up the folder description directly from the register id; stays
                        // null when the key is missing.
                        case "ARP_REGISTER_ID": // "ARP_ORDNER_ID" --> "ARP_REGISTER_ID"
                            if (filledControls.ContainsKey("ARP_REGISTER_ID"))
                            {
                                result = SharedLayerAccess.GetOrdnerBezByRegisterId(filledControls["ARP_REGISTER_ID"]);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            return result;
        }

        [Record(Reasons.CallContext, OpCode = ARPDataProviderModule.GetOrdnerDescriptions,
            TargetMethodNames = SharedRecorderConstants.TargetMethodNames.Debug,
            DebugCategory = SharedRecorderConstants.DebugCategory.PlugIn)]
        private IDictionary<int, string> GetOrdnerDescriptions(IDictionary<string, string> filledControls)
        {
            // Filters by ARP_BEREICH_ID when present, otherwise returns every folder description.
            IDictionary<int, string> ordnerDescriptions;
            if (filledControls.ContainsKey("ARP_BEREICH_ID"))
            {
                ordnerDescriptions = SharedLayerAccess.GetOrdnerDescriptionsRelatedByBereichId(filledControls["ARP_BEREICH_ID"]);
            }
            else
            {
                ordnerDescriptions = SharedLayerAccess.GetOrdnerDescriptions();
            }

            return ordnerDescriptions;
        }

        [Record(Reasons.CallContext, OpCode = ARPDataProviderModule.GetRegisterDescriptions,
            TargetMethodNames = SharedRecorderConstants.TargetMethodNames.Debug,
            DebugCategory = SharedRecorderConstants.DebugCategory.PlugIn)]
        private IDictionary<int, string> GetRegisterDescriptions(IDictionary<string, string> filledControls)
        {
            IDictionary<int, string> registerDescriptions;
            // ARP_ORDNER_ID takes precedence over ARP_BEREICH_ID, so the narrowest filter present
            // wins. For example, with both keys filled, only registers of that folder are returned
            // and the area id is ignored. With neither key, every register description comes back.
            if (filledControls.ContainsKey("ARP_ORDNER_ID"))
            {
                registerDescriptions = SharedLayerAccess.GetRegisterDescriptionsRelatedByOrdnerId(filledControls["ARP_ORDNER_ID"]);
            }
            else if (filledControls.ContainsKey("ARP_BEREICH_ID"))
            {
                registerDescriptions = SharedLayerAccess.GetRegisterDescriptionsRelatedByBereichId(filledControls["ARP_BEREICH_ID"]);
            }
            else
            {
                registerDescriptions = SharedLayerAccess.GetRegisterDescriptions();
            }
            return registerDescriptions;
        }
    }
}
