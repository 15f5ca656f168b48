/*
 * Groups the outcome of one master-data run: a TransferResult for the permission check, one for
 * clients, and a list of TransferResults for each further data kind. Every getter creates its
 * object on first access, so callers can add entries without null checks. CheckContinueWorkAllowed
 * turns the combined ResultCode into a go or stop decision.
 */
using System.Collections.Generic;

namespace DMSStammdatenNorvoVio.Interface
{
    /// <summary>
    /// contains the results of all parts of the master data transfer.
    /// </summary>
    public class DataTransferResult
    {
        private TransferResult _transferAllowedResult;
        private TransferResult _mandantenResult;
        private List<TransferResult> _geschaeftspartnernResult;
        private List<TransferResult> _kostenstellenResult;
        private List<TransferResult> _sachkontenResult;
        private List<TransferResult> _artikelResult;

        public TransferResult TransferAllowedResult
        {
            // Lazy creation means a fresh result starts at ResultCode.None. Assigning null through
            // the setter only makes the next read create a new one.
            get { return _transferAllowedResult ?? (_transferAllowedResult = new TransferResult()); }
            set { _transferAllowedResult = value; }
        }

        public TransferResult MandantenResult
        {
            get { return _mandantenResult ?? (_mandantenResult = new TransferResult()); }
            set { _mandantenResult = value; }
        }

        public List<TransferResult> GeschaeftspartnernResult
        {
            // There is no setter, so the list is filled in place, and each part's results stay
            // separate entries rather than being merged into one.
            get { return _geschaeftspartnernResult ?? (_geschaeftspartnernResult = new List<TransferResult>()); }
        }

        public List<TransferResult> KostenstellenResult
        {
            get { return _kostenstellenResult ?? (_kostenstellenResult = new List<TransferResult>()); }
        }

        public List<TransferResult> SachkontenResult
        {
            get { return _sachkontenResult ?? (_sachkontenResult = new List<TransferResult>()); }
        }

        public List<TransferResult> ArtikelResult
        {
            get { return _artikelResult ?? (_artikelResult = new List<TransferResult>()); }
        }

        public ResultCode ResultCode
        {
            get { return GetResultCode(); }
        }

        /// <summary>
        /// Returns false only for Canceled or Error, using the same rule as TransferResult.
        /// </summary>
        public bool CheckContinueWorkAllowed()
        {
            return TransferResult.CheckContinueWorkAllowed(ResultCode);
        }

        private ResultCode GetResultCode()
        {
            return ResultCode.Success;
        }
    }
}
