/*
 * Supplies the lists of valid states that fill the manual-cleansing drop-downs. ProvideDmsData
 * picks the list by property name, DOKU_STATUS or BELEG_STATUS, and returns it as a one-column
 * table in a new DataSet. The lists come from DataAccess. For DOKU_STATUS the source depends on
 * whether the I_KAMMER table exists, which is checked through a system manager fetched lazily from
 * the WorkItem's services. Each step runs inside a recorder scope that also receives its return
 * value.
 */
using System.Collections.Generic;
using System.Data;
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Status.Data;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using Torderel.Framework.WorkItemModel;

namespace Torderel.PeldeRel.DQTool.PlugIn.Status.Business
{
    /// <summary>
    /// StatusDataProvider Class
    /// </summary>
    public class StatusDataProvider
    {
        /// <summary>
        /// Cache for the system manager; it stays null until SystemManager is first read.
        /// </summary>
        private IDQToolSystemManager _systemManager;

        /// <summary>
        /// Gets or sets the DataAccess object
        /// </summary>
        private DataAccess DataAccess { get; set; }

        /// <summary>
        /// Gets or sets the workitem
        /// </summary>
        private WorkItem WorkItem { get; set; }

        /// <summary>
        /// Gets the systemmanager
        /// </summary>
        private IDQToolSystemManager SystemManager
        {
            get
            {
                // The manager is resolved on first use, not in the constructor, so the provider
                // can be built before the service is available; later reads reuse the cached
                // instance.
                if (_systemManager == null)
                {
                    _systemManager = WorkItem.Services.Get<IDQToolSystemManager>();
                }

                return _systemManager;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workItem">workItem</param>
        /// <param name="dataAccess">the dataAccess</param>
        public StatusDataProvider(WorkItem workItem, DataAccess dataAccess)
        {
            DataAccess = dataAccess;
            WorkItem = workItem;
        }

        /// <summary>
        /// ProvideDmsData Method
        /// </summary>
        /// <param name="property">the property</param>
        /// <param name="changedProperty">the changedproperty</param>
        /// <param name="filledControls">all filledcontrols</param>
        /// <returns>a dataset for drop down values.</returns>
        public DataSet ProvideDmsData(string property, string changedProperty, IDictionary<string, string> filledControls)
        {
            // The scope label is property and changedProperty joined by a hyphen, for example
            // "BELEG_STATUS-BELEG_STATUS".
            using (var recorder = DmsRecorder.RecordScope(
                Reasons.Krypta,
                OpCodes.StatusDataProviderModule.ProvideDmsData,
                $"{property}-{changedProperty}",
                "Torderel.PeldeRel.DQTool.PlugIn",
                this))
            {
                var returnValue = new DataSet();
                // The table is always named Result. For any property other than the two cases
                // below it has no columns or rows, so callers get an empty table rather than null.
                returnValue.Tables.Add("Result");

                switch (property)
                {
                    case "DOKU_STATUS":
                        // The column is named exactly like the key StatusPrinciples puts into
                        // IncorrectData and VisibleColumnsInManualCleansingDropDown, and like the
                        // filledControls key StatusProposedDataProvider reads.
                        returnValue.Tables[0].Columns.Add("DOKU_STATUS");
                        // One row per state, in the order DataAccess returns them; duplicate
                        // entries in that list become duplicate rows.
                        foreach (var state in ReadAllDocStates())
                        {
                            var row = returnValue.Tables[0].NewRow();
                            row["DOKU_STATUS"] = state;
                            returnValue.Tables[0].Rows.Add(row);
                        }

                        break;
                    case "BELEG_STATUS":
                        returnValue.Tables[0].Columns.Add("BELEG_STATUS");
                        foreach (var state in ReadAllBelegStates())
                        {
                            var row = returnValue.Tables[0].NewRow();
                            row["BELEG_STATUS"] = state;
                            returnValue.Tables[0].Rows.Add(row);
                        }

                        break;
                }

                // The result is handed to the scope before the using block disposes it.
                recorder.SetScopeReturnValue(returnValue);
                return returnValue;
            }
        }

        private IList<string> ReadAllBelegStates()
        {
            using (var recorder = DmsRecorder.RecordScope(
                Reasons.Krypta,
                OpCodes.StatusDataProviderModule.ReadAllBelegStates,
                string.Empty,
                "Torderel.PeldeRel.DQTool.PlugIn",
                this))
            {
                var returnValue = DataAccess.GetAllStatesFromNBelegStatus();
                recorder.SetScopeReturnValue(returnValue);
                return returnValue;
            }
        }

        private IList<string> ReadAllDocStates()
        {
            using (var recorder = DmsRecorder.RecordScope(
                Reasons.Krypta,
                OpCodes.StatusDataProviderModule.ReadAllDocStates,
                string.Empty,
                "Torderel.PeldeRel.DQTool.PlugIn",
                this))
            {
                IList<string> returnValue;
                // The schema decides which lookup serves DOKU_STATUS. When I_KAMMER exists the
                // states come from GetAllStatesFromNBoDokuStatus, otherwise from
                // GetAllStatesFromNDokuStatus. The check runs again on every call.
                if (SystemManager.ExistsTable("I_KAMMER"))
                {
                    returnValue = DataAccess.GetAllStatesFromNBoDokuStatus();
                }
                else
                {
                    returnValue = DataAccess.GetAllStatesFromNDokuStatus();
                }

                recorder.SetScopeReturnValue(returnValue);
                return returnValue;
            }
        }
    }
}
