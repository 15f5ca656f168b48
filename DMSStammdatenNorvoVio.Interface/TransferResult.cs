/*
 * Models the outcome of a transfer step as a tree: each node has its own code, an optional text,
 * optional counts, one message object, and child results. The effective ResultCode is not stored
 * but folded on every read from the node's own code and its children's codes through GetResult.
 * GetResult ranks Canceled above Error above Warning above Success, and None never changes
 * anything. AddResult merges a finished step into a parent by taking over its code and text when
 * they decide the outcome, summing the counts and adopting its children. GetMessageCollection
 * later gathers the message objects of a node and its direct children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torderel.Framework.Messages;

namespace DMSStammdatenNorvoVio.Interface
{
    /// <summary>
    /// contains all Data about the Transfer Result.
    /// </summary>
    public class TransferResult
    {
        #region Fields

        /// <summary>
        /// contains the subresults of the main result.
        /// this can be (for example): WriteMandant/WriteArtikel ...
        /// </summary>
        private IList<TransferResult> _subResult;

        /// <summary>
        /// contains the result code of the entire(!) transfer result
        /// </summary>
        private ResultCode _resultCode;

        /// <summary>
        /// contains the Text...
        /// is empty of there is nothing to present to the user.
        /// </summary>
        private string _text;

        #endregion

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public TransferResult()
        {
            ResultCode = ResultCode.None;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public TransferResult(ResultCode resultCode)
        {
            ResultCode = resultCode;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public TransferResult(ResultCode resultCode, Int32 countTotal, Int32 countSuccessful)
        {
            ResultCode = resultCode;
            // Runs after the code is stored, so the counts decide the code only when None was
            // passed. For example, (None, 10, 8) becomes Warning and (None, 5, 5) becomes Success,
            // while (Error, 10, 10) stays Error.
            SetCounts(countTotal, countSuccessful);
        }

        #endregion

        #region helpers

        /// <summary>
        /// helper to get combined result
        /// </summary>
        public static ResultCode GetResult(TransferResult transferResult, ResultCode result)
        {
            // up to that point having a canceled result will return this canceled result
            if (result == ResultCode.Canceled)
            {
                return result;
            }

            // if the result does not have a code at any point getting called the result code will be set to the previous value
            if (transferResult.ResultCode == ResultCode.None)
            {
                return result;
            }

            // if code is canceled everything must be considered canceled, no matter what happened before
            if (transferResult.ResultCode == ResultCode.Canceled)
            {
                result = ResultCode.Canceled;
                return result;
            }

            // having an error in any subresult turn the entire operation into an error, but earlier canceled operation are overwriting the result
            if (result == ResultCode.Error)
            {
                return result;
            }

            // an error in a later result is worse as any success in the past, that's why it is checked before the warning/success
            if (transferResult.ResultCode == ResultCode.Error)
            {
                result = ResultCode.Error;
                return result;
            }

            // having a warning is worse then having a success, no matter what happened before
            if (transferResult.ResultCode == ResultCode.Warning)
            {
                result = ResultCode.Warning;
                return result;
            }

            // everything OK, when not ... fall through to return
            if (transferResult.ResultCode == ResultCode.Success)
            {
                // if result has not been set or set to none set it now to success 
                if (result == ResultCode.None || result == ResultCode.Success)
                {
                    // Success never lowers the accumulated code. Folding Success, Warning, Success
                    // from None gives Success, then Warning, then Warning again, because the
                    // accumulated Warning is neither None nor Success.
                    result = ResultCode.Success;
                }
                return result;
            }
            return result;
        }

        /// <summary>
        /// checks the result for conditions to cancel the workflow
        /// </summary>
        public static bool CheckContinueWorkAllowed(ResultCode resultCode)
        {
            // None and Warning both allow continuing. Only Canceled and Error stop the workflow.
            if (resultCode == ResultCode.Canceled || resultCode == ResultCode.Error)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region properties

        /// <summary>
        /// returns the ResultCode 
        /// </summary>
        public ResultCode ResultCode
        {
            get
            {
                // Starts from this node's own stored code and folds the children on top in list
                // order. Each child's getter folds its own children, so the whole subtree is
                // evaluated on every read.
                ResultCode result = _resultCode;

                // result in Sub-Result take precedence
                if (SubResultList.Count > 0)
                {
                    foreach (TransferResult subResult in SubResultList)
                    {
                        if (subResult != this)
                            // prevent stackoverflow
                        {
                            // For example, own code Success with children Warning and Error gives
                            // Warning after the first child and Error after the second. Own code
                            // Error with a Warning child stays Error.
                            result = GetResult(subResult, result);
                        }
                    }
                }
                return result;
            }
            set
            {
                // Writes only the node's own code. A reader may still see a different value when a
                // child carries a stronger code.
                _resultCode = value;
            }
        }

        /// <summary>
        /// returns the Text... if exists.
        /// </summary>
        public string Text 
        {
            get
            {
                // A default text is computed only while no text is set. Canceled and Error store a
                // fixed message in _text, so that text stays even if the code changes later.
                // Warning and other codes store an empty string, so they are evaluated again on
                // the next read.
                if (string.IsNullOrEmpty(_text))
                {
                    switch (ResultCode)
                    {
                        case ResultCode.Canceled:
                            _text = "Die Verarbeitung wurde durch den Benutzer abgebrochen.";
                            break;

                        case ResultCode.Warning:
                            _text = string.Empty;
                            break;

                        case ResultCode.Error:
                            _text = "Es ist ein schwerer technischer Fehler aufgetreten.";
                            break;

                        default:
                            _text = string.Empty;
                            break;
                    }
                }
                return _text;
            }
            set
            {
                // Assigning null or an empty string brings the default text back on the next read.
                _text = value;
            }
        }

        /// <summary>
        /// returns the count of sucessful result items
        /// </summary>
        public int? CountSuccessful { get; set; }

        /// <summary>
        /// returns the count of the total result items
        /// </summary>
        public int? CountTotal{ get; set; }

        /// <summary>
        /// returns all available sub results.
        /// </summary>
        public IList<TransferResult> SubResultList

        {
            get
            {
                // Created on first access, so callers never see null. Reading this property on
                // another result, as AddResult does, also creates that result's list.
                return _subResult ?? (_subResult = new List<TransferResult>());
            }
        }

        /// <summary>
        /// returns the message object to store an exception/whatever...
        /// 
        /// there can only be one message object!
        /// if there are more than one use the messagecollection directly.
        /// </summary>
        public IMessageObject MessageObject { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// helper method to set count result
        /// sets the ResultCode also
        /// </summary>
        public void SetCounts(Int32 countTotal, Int32 countSuccessful)
        {
            CountTotal = countTotal;
            CountSuccessful = countSuccessful;

            // Checks the combined code, so a node with a non-None child keeps its code and only
            // the counts change.
            if (ResultCode == ResultCode.None)
            {
                // Equal counts mean full success, including 0 of 0. Any difference, such as 10
                // total and 8 successful, gives Warning.
                if (countTotal == countSuccessful)
                {
                    ResultCode = ResultCode.Success;
                }
                else
                {
                    ResultCode = ResultCode.Warning;
                }
            }
        }

        /// <summary>
        /// method to populate the transfer result with other transfer results.
        /// 
        /// this method will NOT replace automatically added subresults.
        /// </summary>
        public void AddResult(TransferResult transferResult)
        {
            var transResult = transferResult.ResultCode;
            // The argument order makes this node the item and the incoming code the starting
            // value. As a result, newResult equals transResult exactly when the incoming code wins
            // or ties. For example, this Success with incoming Warning gives Warning, which is
            // taken over, while this Error with incoming Success gives Error, so this node keeps
            // its code and text.
            var newResult = TransferResult.GetResult(this, transResult);

            // if the new result makes the new entire Transferresult ... set it as result message to the current result object ...
            if (transResult == newResult)
            {
                ResultCode = newResult;
                // A tie also replaces the text, so merging two Success results keeps the later
                // one's text, even when it is empty. An incoming Canceled always wins, and an
                // incoming None is taken over only when this node is None too.
                Text = transferResult.Text;
            }
       
            // build up summary count value
            if (transferResult.CountTotal.HasValue)
            {
                // A missing count is treated as 0 only once the incoming result has a value. Null
                // plus 5 gives 5, and adding 3 then gives 8. An incoming null leaves the sum
                // untouched, so the count can stay null throughout.
                Int32 currentValue = CountTotal.HasValue ? CountTotal.Value : 0;
                CountTotal = currentValue + transferResult.CountTotal.Value;
            }

            // build up summary count value
            if (transferResult.CountSuccessful.HasValue)
            {
                Int32 currentValue = CountSuccessful.HasValue ? CountSuccessful.Value : 0;
                CountSuccessful = currentValue + transferResult.CountSuccessful.Value;
            }

            // Attaches the incoming result's children, not the incoming result itself. Its code,
            // text and counts were merged above, and its own MessageObject stays on it.
            AddSubResult(transferResult.SubResultList);
        }

        /// <summary>
        /// mehtod to populate the transfer result with another list of transferresult items
        /// </summary>
        public void AddSubResult(IList<TransferResult> subResultList)
        {
            // Passing the node's own list would add to a list while enumerating it, which List<T>
            // rejects with an exception, so the method returns early. The argument must not be
            // null.
            if (SubResultList == subResultList)
            {
                return;
            }

            foreach (TransferResult result in subResultList)
            {
                AddSubResult(result);
            }
        }

        /// <summary>
        /// mehtod to populate the transfer result with another list of transferresult items
        /// </summary>
        public void AddSubResult(TransferResult result)
        {
            if (this == result)
            {
                return;
            }

            // Uses reference comparison, because TransferResult overrides only ToString. The same
            // object is attached once, but separate objects with equal content are all kept.
            if (SubResultList.Contains(result))
            {
                return;
            }

            SubResultList.Add(result);
        }

        /// <summary>
        /// helper to determine if the result is OK.. or not
        /// </summary>
        public Boolean CheckContinueWorkAllowed()
        {
            // Applies the static rule to the combined code, so a Canceled or Error child blocks
            // continuing even when this node's own code is Success.
            return CheckContinueWorkAllowed(ResultCode);
        }

        /// <summary>
        /// method to extract all present messages into a message collection
        /// </summary>
        public void GetMessageCollection(IMessageCollection messageCollection)
        {
            // A null collection makes the call do nothing.
            if (messageCollection == null)
            {
                return;
            }

            if (this.MessageObject != null)
            {
                messageCollection.Add(this.MessageObject);
            }

            // Only direct children are visited, so messages on grandchildren are not collected.
            // For example, a parent with a message and two children, one of which has a message,
            // adds two objects.
            foreach (var subResult in this.SubResultList)
            {
                if(subResult.MessageObject != null)
                {
                    messageCollection.Add(subResult.MessageObject);
                }
            }
        }

        #endregion

        #region overrides

        /// <summary>
        /// string conversion
        /// </summary>
        public override string ToString()
        {
            // Reading ResultCode and Text here recomputes the code and may store a default text. A
            // null count prints as an empty field, for example "Totalcount: ;".
            return String.Format("ResultCode: {0}; Text: {1}; Totalcount: {2}; CountSuccessful: {3};", 
                                ResultCode, Text, this.CountTotal, CountSuccessful);
        }

        #endregion
    }
}
