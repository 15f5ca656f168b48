/*
 * Attaches a correction proposal to every document result found by the UID checks. For each result
 * it builds a document-type validation item that records the current UNIQUE_DOK_ID as incorrect
 * data and proposes a newly generated GUID as the replacement. The results are changed in place
 * and handed back to the caller.
 */
using System;
using System.Collections.Generic;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.UniqueDocId.OpCodes;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

namespace Torderel.PeldeRel.DQTool.PlugIn.UniqueDocId.Business
{
    /// <summary>
    /// Class that contains the business logic related to the UniqueDocId DQ Tool Plugin
    /// </summary>
    public class UIDPrinciples
    {
        /// <summary>
        /// Method that creates the ValidationItem collection for each incorrect Document
        /// </summary>
        /// <param name="issueDocuments">List of Issue Document objects</param>
        /// <returns>IList of DQToolDocumentResult</returns>
        public IList<DQToolDocumentResult> CreateValidationItems(IList<DQToolDocumentResult> issueDocuments)
        {
            using (var recorderScope = DmsRecorder.RecordScope(Reasons.Checks, PrinciplesModule.CreateValidationItems, "", "Torderel.PeldeRel.DQTool.PlugIn", this, new object[0]))
            {
                // Each document gets its own Guid.NewGuid. Two rows that shared a duplicate UID
                // therefore get different proposals, written in upper-case "D" form (32 hex digits
                // with hyphens), which the format check accepts.
                foreach (var incorrectDoc in issueDocuments)
                {
                    //Create new ValidationItem with incorrect Item and ValidationType = Document
                    var validationItem = DQToolValidationItem.CreateNewDQToolValidationItem(string.Empty, DQToolValidationType.Document);
                    var incorrectItem = new DQToolPropertyItem();
                    // The current value is recorded as it was read. An empty or malformed UID is
                    // kept as it is and is not normalised here.
                    incorrectItem.Value = incorrectDoc.UniqueDocId;
                    //UNIQUE_DOK_ID = incorrect value
                    validationItem.IncorrectData.Add("UNIQUE_DOK_ID", incorrectItem);

                    //Generate a new value for UNIQUE_DOK_ID
                    string newData = Guid.NewGuid().ToString("D", null).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                    //UNIQUE_DOK_ID = correct value
                    validationItem.ProposedData.Add("UNIQUE_DOK_ID", newData);
                    //assign Validation with created item
                    incorrectDoc.Validation = validationItem;
                }

                // The same list instance comes back, with each element's Validation replaced. An
                // empty list is returned unchanged.
                recorderScope.SetScopeReturnValue(issueDocuments);
                return issueDocuments;
            }
        }
    }
}
