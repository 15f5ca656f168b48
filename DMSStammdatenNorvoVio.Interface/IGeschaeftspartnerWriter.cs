/*
 * A contract with three save paths matching the reader: compact lists, full lists and a single
 * full partner. Each path works for one client number and returns a TransferResult that callers
 * can merge through AddResult. Each path also reports through the wait dialog passed first.
 */
using System.Collections;
using System.Collections.Generic;
using Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface IGeschaeftspartnerWriter
    {
        /// <summary>
        /// saves geschaeftspartner kompakt data...
        /// </summary>
        TransferResult SaveGeschaeftspartnerKompakt(IWaitDialog waitDialog, string mandantNr,
            IEnumerable<GeschaeftspartnerKompakt> geschaeftsPartnerList);

        /// <summary>
        /// saves geschaeftspartner data...
        /// </summary>
        TransferResult SaveGeschaeftspartner(IWaitDialog waitDialog, string mandantNr, IEnumerable<Geschaeftspartner> geschaeftsPartnerList);

        /// <summary>
        /// saves single geschaeftspartner data...
        /// </summary>
        TransferResult SaveSingleGeschaeftspartner(IWaitDialog waitDialog, string mandantNr, Geschaeftspartner geschaeftspartner);
    }
}
