/*
 * A contract for reading the business partners of one client, identified by Guid, in full or
 * compact form and filtered by partner type, or of both types when it is null. Both list calls
 * take an optional changedDate that defaults to null. A third call looks up a single partner by
 * its Guid, and every call takes a wait dialog.
 */
using System;
using System.Collections.Generic;
using Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface IGeschaeftspartnerDataProvider
    {
        IEnumerable<Geschaeftspartner> GetGeschaeftspartner(IWaitDialog waitingDialog, Guid mandantGuid, GeschaeftspartnerTyp? geschaeftspartnerTyp, DateTime? changedDate = null);
        IEnumerable<GeschaeftspartnerKompakt> GetGeschaeftspartnerKompakt(IWaitDialog waitingDialog, Guid mandantGuid, GeschaeftspartnerTyp? geschaeftspartnerTyp, DateTime? changedDate = null);
        Geschaeftspartner GetSingleGeschaeftspartner(IWaitDialog waitingDialog, Guid mandantGuid, Guid geschaeftspartnerGuid);
    }
}
