/*
 * Exposes the ARP check to the data-quality tool host and forwards nearly every call to one lazily
 * built ValidationStrategy. The host is expected to call Initialize first, which stores the work
 * item and prepares the plug-in status. Execute and GetPlugInStatus then return that same status
 * object. Display texts come from the resource class. The data, browsing, size-check and proposal
 * delegates are the strategy's own, so grid and cleanup-proposal requests are served by the
 * objects that ran the check.
 */
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.Shared.Interfaces;
using Torderel.Framework.MicroKernel;
using Torderel.Framework.WorkItemModel;
using System;
using System.Collections.Generic;
using System.Data;
using DqToolResources = Torderel.PeldeRel.DQTool.PlugIn.ARP.Resources;

namespace Torderel.PeldeRel.DQTool.PlugIn.ARP
{
    [DQToolPlugIn(
        "Torderel.PeldeRel.DQTool.PlugIn.ARP")]
    public sealed class ARPEntryPoint : IDQToolPlugIn
    {
        #region Fields

        private ValidationStrategy _strategy;

        #endregion Fields

        #region Private Properties

        //-------------------------------------------------------------
        private WorkItem WorkItem { get; set; }

        //-------------------------------------------------------------
        private ValidationStrategy Strategy
        {
            get
            {
                // The strategy is created once and captures WorkItem as it is at first access.
                // Reading any strategy-backed property before Initialize would bind it to a null
                // work item for the life of this object, so Initialize must come first.
                return _strategy ?? (_strategy = new ValidationStrategy(WorkItem));
            }
        }

        #endregion Private Properties

        #region Properties

        //-------------------------------------------------------------
        public string PlugInName
        {
            get { return DqToolResources.PlugInNameText; }
        }

        //-------------------------------------------------------------
        public string DisplayName
        {
            get { return DqToolResources.DisplayNameText; }
        }

        //-------------------------------------------------------------
        public string Description
        {
            get { return DqToolResources.DescriptionText; }
        }

        //-------------------------------------------------------------
        public int PlugInId
        {
            // Must match the PlugInId that ValidationStrategy writes into the plug-in status,
            // which is also 1.
            get { return 1; }
        }

        //-------------------------------------------------------------
        public Func<string, string, IDictionary<string, string>, DataSet> DmsDataProvider
        {
            get { return Strategy.DmsDataProvider; }
            // Assigned values are discarded, so the getter always returns the strategy's delegate;
            // the same holds for the other delegate setters below.
            set { }
        }

        //-------------------------------------------------------------
        public Func<string, string, IDictionary<string, string>, bool> IsDmsProviderDataToLarge
        {
            get { return Strategy.IsDmsProviderDataToLarge; }
            set { }
        }

        //-------------------------------------------------------------
        public Func<string, IDictionary<string, string>, DataSet> OnBrowsingRequested
        {
            get { return Strategy.OnBrowsingRequested; }
            set { }
        }

        //-------------------------------------------------------------
        public Action<DQToolDocumentResult, IDictionary<string, string>> ProposedDataProvider
        {
            get { return Strategy.ProposedDataProvider; }
            set { }
        }

        //-------------------------------------------------------------
        public Func<string, string, IDictionary<string, string>, string> TryGetPreallocationData
        {
            // Hands out this class's GetPreallocationData, which in turn defers to the strategy's
            // data provider.
            get { return GetPreallocationData; }
            set { }
        }

        //-------------------------------------------------------------
        public IList<DQToolCustomField> CustomGridFields
        {
            get { return Strategy.CustomGridFields; }
        }

        //-------------------------------------------------------------
        public bool IsAdminPlugIn
        {
            get { return false; }
        }

        #endregion Properties

        #region Interface

        //-------------------------------------------------------------
        public void Initialize(WorkItem workItem)
        {
            WorkItem = workItem;
            // Must follow the assignment above, because this first touch of Strategy builds it
            // with the current work item.
            Strategy.Initialize();
        }

        //-------------------------------------------------------------
        public DQToolPlugInStatus Execute()
        {
            return Strategy.Execute();
        }

        //-------------------------------------------------------------
        public DQToolPlugInStatus GetPlugInStatus()
        {
            return Strategy.GetStatus();
        }

        //-------------------------------------------------------------
        public string GetPreallocationData(string property, string changedProperty, IDictionary<string, string> filledControls)
        {
            return Strategy.GetPreallocationData(property, changedProperty, filledControls);
        }

        public bool IsPreallocationValid(string propertyName, string value)
        {
            // Every preallocated value is accepted for any property; no check runs here.
            return true;
        }

        #endregion Interface
    }
}
