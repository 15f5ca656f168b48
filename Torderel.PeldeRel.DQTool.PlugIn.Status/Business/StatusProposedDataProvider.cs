/*
 * Takes the state the user picked in the drop-down and stores it as the document's proposed
 * correction. It reads the filledControls entry keyed DOKU_STATUS or BELEG_STATUS, the same keys
 * used for the drop-down columns and for IncorrectData. It then replaces the validation's
 * ProposedData with that single pair.
 */
using System.Collections.Generic;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

namespace Torderel.PeldeRel.DQTool.PlugIn.Status.Business
{
    /// <summary>
    /// StatusProposedDataProvider Class
    /// </summary>
    public class StatusProposedDataProvider
    {
        /// <summary>
        /// ProvideProposedData Method
        /// </summary>
        /// <param name="doc"> the document</param>
        /// <param name="filledControls">all filledcontrols</param>
        public void ProvideProposedData(DQToolDocumentResult doc, IDictionary<string, string> filledControls)
        {
            using (var recorder = DmsRecorder.RecordScope(
                   Reasons.Krypta,
                   OpCodes.StatusProposedDataProviderModule.ProvideProposedData,
                   string.Empty,
                   "Torderel.PeldeRel.DQTool.PlugIn",
                   this))
            {
                // DOKU_STATUS wins when both keys are present; with neither key, ProposedData is
                // left unchanged. Clearing before adding leaves exactly one proposed entry, the
                // latest pick.
                if (filledControls.ContainsKey("DOKU_STATUS"))
                {
                    doc.Validation.ProposedData.Clear();
                    doc.Validation.ProposedData.Add("DOKU_STATUS", filledControls["DOKU_STATUS"]);
                }
                else if (filledControls.ContainsKey("BELEG_STATUS"))
                {
                    doc.Validation.ProposedData.Clear();
                    doc.Validation.ProposedData.Add("BELEG_STATUS", filledControls["BELEG_STATUS"]);
                }
            }
        }
    }
}
