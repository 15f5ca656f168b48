/*
 * Rebuilds a document result's proposed location values from the ids the user picked during manual
 * cleansing. ARPPrinciples.HandleIssueDocument attaches ProvideProposedData to each result as a
 * delegate. The area and folder ids are copied from the filled controls, and their descriptions
 * are looked up through ARPSharedLayerAccess. The register is optional.
 */
using System;
using System.Collections.Generic;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.Data;


namespace Torderel.PeldeRel.DQTool.PlugIn.ARP.Business
{
    public class ARPProposedDataProvider
    {

        #region #-PROPERTIES---------------------------
        /// <summary>
        /// Property holds the Torderel.PeldeRel.DQTool.PlugIn shared layer access item
        /// </summary>
        private ARPSharedLayerAccess SharedLayerAccess { get; set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the ARPProposedDataProvider class.
        /// </summary>
        public ARPProposedDataProvider(ARPSharedLayerAccess sharedLayerAccess)
        {
            // The same lookup object that ARPPrinciples uses for its checks can be passed here, so
            // proposals and checks read descriptions from one source.
            SharedLayerAccess = sharedLayerAccess;
        }


        /// <summary>
        /// This ARP Discovery creates proposed data for manual cleansing controls.
        /// </summary>
        public void ProvideProposedData(DQToolDocumentResult doc, IDictionary<string, string> filledControls)
        {
            // Proposed data is cleared first, so each call starts empty and the Adds below never
            // meet keys left by an earlier call. Reading ARP_BEREICH_ID or ARP_ORDNER_ID through
            // the indexer throws KeyNotFoundException if that control was not filled.
            using (var recorderScope = PeldeRel.Shared.Interfaces.Recorder.Implementation.DmsRecorder.RecordScope(PeldeRel.Shared.Interfaces.Recorder.Implementation.Reasons.Clear,
              OpCodes.ARPPropesedDataProviderModule.ProvideProposedData, String.Empty, "Torderel.PeldeRel.DQTool.PlugIn", this))
            {
                // remove all proposed data
                doc.Validation.ProposedData.Clear();

                // set bereich id
                doc.Validation.ProposedData.Add("ARP_BEREICH_ID",
                    filledControls["ARP_BEREICH_ID"]);

                // set bereich bez
                doc.Validation.ProposedData.Add("ARP_BEREICH_BEZ",
                    SharedLayerAccess.GetBereichBezById(filledControls["ARP_BEREICH_ID"])
                );

                // set folder id
                doc.Validation.ProposedData.Add("ARP_ORDNER_ID",
                    filledControls["ARP_ORDNER_ID"]);

                // set folder bez
                doc.Validation.ProposedData.Add("ARP_ORDNER_BEZ",
                    SharedLayerAccess.GetOrdnerBezById(filledControls["ARP_ORDNER_ID"])
                );

                // set register id
                if (filledControls.ContainsKey("ARP_REGISTER_ID"))
                {
                    // The register id is copied as entered, and its description is looked up for
                    // that id.
                    doc.Validation.ProposedData.Add("ARP_REGISTER_ID",
                        filledControls["ARP_REGISTER_ID"]);

                    // set register bez
                    doc.Validation.ProposedData.Add("ARP_REGISTER_BEZ",
                        SharedLayerAccess.GetRegisterBezById(filledControls["ARP_REGISTER_ID"]));
                }
                else
                {
                    // With no register chosen, the proposal is id "0" with an empty description.
                    // That is the pair both register checks in ARPPrinciples treat as having no
                    // register, so they do not report it.
                    doc.Validation.ProposedData.Add("ARP_REGISTER_ID",
                        "0");

                    // set register bez
                    doc.Validation.ProposedData.Add("ARP_REGISTER_BEZ",
                        string.Empty);
                }
            }
        }
    }

}
