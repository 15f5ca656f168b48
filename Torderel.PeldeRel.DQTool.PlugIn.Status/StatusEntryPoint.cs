/*
 * Exposes the status check to the data-quality tool host. Initialize builds the ValidationStrategy
 * with the host's work item; status, grid fields, the choice-list and the proposal delegates are the
 * strategy's own. The check offers no browsing, size check or pre-fill values, so those members
 * answer with nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Torderel.Framework.WorkItemModel;
using Torderel.PeldeRel.DQTool.PlugIn.Interface;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;

namespace Torderel.PeldeRel.DQTool.PlugIn.Status
{
    [DQToolPlugIn(
        "Torderel.PeldeRel.DQTool.PlugIn.Status")]
    public sealed class StatusEntryPoint : IDQToolPlugIn
    {
        /// <summary>
        /// This stays null until Initialize runs. Every member that reads it throws a
        /// NullReferenceException before then.
        /// </summary>
        private ValidationStrategy _strategy;

        public string PlugInName
        {
            get { return "Torderel.PeldeRel.DQTool.PlugIn.Status"; }
        }

        public string DisplayName
        {
            get { return Resource.DisplayNameText; }
        }

        public string Description
        {
            get { return Resource.DescriptionText; }
        }

        public int PlugInId
        {
            // The status built by the strategy takes its PlugInId from a constant inside
            // ValidationStrategy, not from this parsed value.
            get { return int.Parse(Resource.PlugInId); }
        }

        public bool IsAdminPlugIn
        {
            get { return false; }
        }

        public Func<string, string, IDictionary<string, string>, DataSet> DmsDataProvider
        {
            get { return _strategy.DmsDataProvider; }
            // The setter discards what it is given, so the host cannot replace this delegate. Each
            // get builds a new delegate bound to the strategy's provider.
            set { }
        }

        /// <summary>
        /// These auto-properties only store what the host assigns. Nothing in this class reads
        /// them.
        /// </summary>
        public Func<string, string, IDictionary<string, string>, bool> IsDmsProviderDataToLarge { get; set; }

        public Func<string, IDictionary<string, string>, DataSet> OnBrowsingRequested { get; set; }

        public Action<DQToolDocumentResult, IDictionary<string, string>> ProposedDataProvider
        {
            get { return _strategy.ProposedDataProvider; }
            // The setter discards what it is given as well. The getter returns null when the
            // strategy has no WorkItem.
            set { }
        }

        public Func<string, string, IDictionary<string, string>, string> TryGetPreallocationData { get; set; }

        public IList<DQToolCustomField> CustomGridFields
        {
            get { return _strategy.CustomGridFields; }
        }

        /// <summary>
        /// Each call builds a new strategy and drops the previous status and helpers. So a repeated
        /// call starts fresh instead of appending the setup tables twice.
        /// </summary>
        public void Initialize(WorkItem workItem)
        {
            _strategy = new ValidationStrategy(workItem);
            _strategy.Initialize();
        }

        public DQToolPlugInStatus Execute()
        {
            return _strategy.Execute();
        }

        public DQToolPlugInStatus GetPlugInStatus()
        {
            // This returns the same status instance that Execute returns, including any errors
            // recorded by a failed run.
            return _strategy.GetStatus();
        }

        public string GetPreallocationData(string property, string changedProperty, IDictionary<string, string> filledControls)
        {
            return null;
        }

        public bool IsPreallocationValid(string propertyName, string value)
        {
            return true;
        }
    }
}
