/*
 * Turns each reported document into a validation item for the correction wizard. The document's
 * current number is recorded as incorrect, and the next free number for its table, fetched through
 * the data access layer, is proposed. The column name follows the table: BELEG_NR for I_BELEG and
 * DOKU_NR for the other two. The documents are changed in place, and the same list instance is
 * returned.
 */
using System.Collections.Generic;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer.Data;
using Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer.OpCodes;
using Torderel.PeldeRel.Shared.Interfaces.Recorder;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

namespace Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer.Business
{
    /// <summary>
    ///     Class implementing the business principles of the DQToolPlugIn.
    /// </summary>
    public class DokuBelegNummerPrinciples
    {

  


      
        #region Properties

        /// <summary>
        ///     Data access objects.
        /// </summary>
        private DokuBelegNummerDataAccess DataAccess { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="dataAccess">Data access.</param>
        public DokuBelegNummerPrinciples(DokuBelegNummerDataAccess dataAccess)
        {
            // There is no null check; a null data access only fails, with NullReferenceException,
            // when the first document needs a proposed number.
            DataAccess = dataAccess;
        }

        #endregion

     

        #region Methods

        /// <summary>
        ///     method for creating validation data and parameters for the wizard,
        ///     complements the incorrect document information with proposed solutions
        /// </summary>
        /// <param name="issueDocuments">the incorrect documents</param>
        /// <returns>the documents with legit suggested solutions</returns>
        public IList<DQToolDocumentResult> CreateValidationItems(IList<DQToolDocumentResult> issueDocuments)
        {
            using (
                var scope = DmsRecorder.RecordScope(Reasons.DataAccess, PrinciplesModule.CreateValidationItems))
            {


                // Each document costs one datastore call for its proposal. An exception there
                // stops the loop and leaves the earlier documents already updated.
                foreach (var issueDoc in issueDocuments)
                {
                    var validation = DQToolValidationItem.CreateNewDQToolValidationItem(string.Empty,
                        DQToolValidationType.DocumentMetadataData);

                    // Documents from any other table still receive a validation item, but it holds
                    // no incorrect or proposed data.
                    switch (issueDoc.DDCName)
                    {
                        case "I_ARCHIV":
                            validation.IncorrectData.Add("DOKU_NR",
                                DQToolPropertyItem.CreatePropertyItem("DOKU_NR", issueDoc.DocumentNumber.ToString(),
                                    isRequired: true));
                            validation.ProposedData.Add("DOKU_NR",
                                DataAccess.GetNextFreeDocumentNumber(issueDoc.DDCName).ToString());
                            break;
                        case "I_BELEG":
                            validation.IncorrectData.Add("BELEG_NR",
                                DQToolPropertyItem.CreatePropertyItem("BELEG_NR", issueDoc.DocumentNumber.ToString(),
                                    isRequired: true));
                            validation.ProposedData.Add("BELEG_NR",
                                DataAccess.GetNextFreeDocumentNumber(issueDoc.DDCName).ToString());
                            break;
                        case "I_KAMMER":
                            validation.IncorrectData.Add("DOKU_NR",
                                DQToolPropertyItem.CreatePropertyItem("DOKU_NR", issueDoc.DocumentNumber.ToString(),
                                    isRequired: true));
                            validation.ProposedData.Add("DOKU_NR",
                                DataAccess.GetNextFreeDocumentNumber(issueDoc.DDCName).ToString());
                            break;
                    }

                    // Replaces any validation the document already carried.
                    issueDoc.Validation = validation;

                }

                scope.SetScopeReturnValue(issueDocuments);
                return issueDocuments;
            }
        }
        #endregion
    }
}
