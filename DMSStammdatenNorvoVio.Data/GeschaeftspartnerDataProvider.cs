/*
 * Fetches a client's business partners from the business partner service held in the work item's
 * services. The client-number overloads look the number up in a client table that is loaded once
 * and then cached. They take the SddId of the latest-year row as the client GUID and pass it to
 * the public GUID overloads. The GUID overloads update the optional wait dialog, query full or
 * compact records (optionally only those changed since a date), and return null after tracing any
 * exception. The constructor must load and activate the business partners plug-in before any of
 * these lookups run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torderel.Framework.WorkItemModel;
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.PlugInModel;

using Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface;
using Torderel.Sdd.Data.ClientInterfaces.External;
using System.Windows.Forms;
using System.Data;

namespace DMSStammdatenNorvoVio.Data
{
    [Torderel.Framework.PlugInModel.Service(typeof(IGeschaeftspartnerDataProvider))]
    public class GeschaeftspartnerDataProvider : IGeschaeftspartnerDataProvider
    {

        /// <summary>
        /// Every service used here is resolved from this container: the plug-in manager, the client
        /// provider and the business partner service.
        /// </summary>
        private readonly WorkItem _workItem;
        /// <summary>
        /// Client table, filled on first use and never refreshed afterwards, shared by both
        /// client-number overloads and GetPersKtoLaenge; the columns read are ZmsdNr, SddId, Jahr
        /// and LaengePersKtoNr.
        /// </summary>
        private DataTable dtMandanten;

        private IMandantDataProvider _mandantDataProvider;
        protected IMandantDataProvider MandantDataProvider
        {
            // Resolved on first access and kept, so the service lookup happens once per instance.
            get { return _mandantDataProvider ?? (_mandantDataProvider = _workItem.Services.Get<IMandantDataProvider>()); }
        }

        public GeschaeftspartnerDataProvider([Torderel.Framework.ServiceModel.ServiceDependency] IDataTransferWorkItem workItem)
        {
            // The cast throws InvalidCastException if the injected object is not a WorkItem.
            _workItem = (WorkItem)workItem;

            // The business partners plug-in is loaded and activated here, before any method asks
            // the same services for IBusinessPartnerService.
            IPlugInManager plugInManager = _workItem.Services.Get<IPlugInManager>();
            plugInManager.LoadPlugIn(null, "Torderel.BusinessPartners.PlugIn");
            plugInManager.ActivatePlugIns();
        }

        /// <summary>
        /// Auserlese alle Geschaeftspartner eines Torderel Mandanten (mandantNr).
        /// </summary>
        /// <param name="changedDate">Filtert die gelieferten Daten so, dass nur Einträge angezeigt werden, die nach dem hier angegebenen Datum geändert wurden.</param>
        private IEnumerable<Geschaeftspartner> GetGeschaeftspartner(IWaitDialog waitingDialog, string mandantNr, GeschaeftspartnerTyp? geschaeftspartnerTyp, DateTime? changedDate = null)
        {
            // Stays null when no row matches or SddId is empty, so callers get null rather than an
            // empty sequence.
            IEnumerable<Geschaeftspartner> gp = null;

            string strMandantGuid = "";

            if (dtMandanten == null)
            {
                dtMandanten = MandantDataProvider.GetBmjList();

            }
            // Single quotes are doubled so a number like O'1 becomes the filter ZmsdNr = 'O''1';
            // with rows sorted by Jahr descending, rows for 2022 and 2023 put the 2023 row at
            // index 0; a null mandantNr throws NullReferenceException here.
            DataRow[] foundMandanten = dtMandanten.Select(string.Format("ZmsdNr = '{0}'", mandantNr.ToString().Replace("'", "''")), "Jahr DESC");

            if (foundMandanten.Length > 0)
            {
                strMandantGuid = foundMandanten[0]["SddId"].ToString();
                if (!string.IsNullOrEmpty(strMandantGuid))
                {
                    // A SddId that is not in GUID format throws FormatException, which is not
                    // caught here and reaches the caller.
                    Guid mandantGuid = new Guid(strMandantGuid);
                    // The Guid-typed argument selects the public overload, which does the actual
                    // service query.
                    gp = GetGeschaeftspartner(waitingDialog, mandantGuid, geschaeftspartnerTyp, changedDate);
                }
            }
            return gp;
        }

        /// <summary>
        /// Auserlese alle Geschaeftspartner (Kompakt) eines Torderel Mandanten (mandantNr).
        /// </summary>
        /// <param name="changedDate">Filtert die gelieferten Daten so, dass nur Einträge angezeigt werden, die nach dem hier angegebenen Datum geändert wurden.</param>
        private IEnumerable<GeschaeftspartnerKompakt> GetGeschaeftspartnerKompakt(IWaitDialog waitingDialog, string mandantNr, GeschaeftspartnerTyp? geschaeftspartnerTyp, DateTime? changedDate = null)
        {
            // Null when the client number is unknown or has no SddId, exactly as in the
            // full-record variant.
            IEnumerable<GeschaeftspartnerKompakt> gp = null;

            string strMandantGuid = "";

            if (dtMandanten == null)
            {
                dtMandanten = MandantDataProvider.GetBmjList();

            }
            // Same filter and ordering as the full-record lookup: quotes doubled, latest Jahr
            // first.
            DataRow[] foundMandanten = dtMandanten.Select(string.Format("ZmsdNr = '{0}'", mandantNr.ToString().Replace("'", "''")), "Jahr DESC");

            if (foundMandanten.Length > 0)
            {
                strMandantGuid = foundMandanten[0]["SddId"].ToString();
                if (!string.IsNullOrEmpty(strMandantGuid))
                {
                    Guid mandantGuid = new Guid(strMandantGuid);
                    // Delegates to the public compact overload, which wraps the service call in
                    // its own trace and error handling.
                    gp = GetGeschaeftspartnerKompakt(waitingDialog, mandantGuid, geschaeftspartnerTyp, changedDate);
                }
            }
            return gp;
        }

        /// <summary>
        /// Returns LaengePersKtoNr from the latest-year row whose SddId matches, or -1 when no row
        /// matches.
        /// </summary>
        private int GetPersKtoLaenge(Guid guid)
        {
            int result = -1;

            if (dtMandanten == null)
            {
                dtMandanten = MandantDataProvider.GetBmjList();

            }
            // The GUID is written in its default hyphenated form, which holds only hex digits and
            // hyphens and so needs no quote escaping.
            DataRow[] foundMandanten = dtMandanten.Select(string.Format("SddId = '{0}'", guid.ToString()), "Jahr DESC");

            if (foundMandanten.Length > 0)
            {
                // int.Parse throws FormatException when the column is empty or not numeric;
                // nothing here catches it.
                result = int.Parse(foundMandanten[0]["LaengePersKtoNr"].ToString());
            }

            return result;
        }

        /// <summary>
        /// Auserlese alle Geschaeftspartner eines Torderel Mandanten (companyID).
        /// </summary>
        /// <param name="changedDate">Filtert die gelieferten Daten so, dass nur Einträge angezeigt werden, die nach dem hier angegebenen Datum geändert wurden.</param>
        public IEnumerable<Geschaeftspartner> GetGeschaeftspartner(IWaitDialog waitingDialog, Guid companyID, GeschaeftspartnerTyp? geschaeftspartnerTyp, DateTime? changedDate = null)
        {
            // The trace scope covers the whole call and is disposed on every return path.
            using (Torderel.Framework.Diagnostics.IMethodTrace methodTracer = Torderel.Framework.Diagnostics.Tracer.TraceMethod(Torderel.Framework.Diagnostics.Level.Verbose, Namespace.TraceCategory, this, companyID, changedDate))
            {
                // Remains null if the service lookup or the query throws.
                IEnumerable<Geschaeftspartner> geschaeftspartners = null;
                try
                {
                    SetWaitingSubText(waitingDialog, "Geschäftspartner lesen");
                    Torderel.Framework.Diagnostics.Tracer.Verbose(Namespace.TraceCategory, "GetGeschaeftspartner: _workItem.Services.Get<IBusinessPartnerService>()");
                    IBusinessPartnerService businessPartnerService = _workItem.Services.Get<IBusinessPartnerService>();
                    // A date adds the ChangedSince filter; with null, every partner of the company
                    // is requested.
                    if (changedDate.HasValue)
                    {
                        geschaeftspartners = businessPartnerService.GetBusinessPartners<Geschaeftspartner>().FromCompany(companyID).ChangedSince(changedDate.Value).Execute().Where(gp => geschaeftspartnerTyp == null || gp.Typ == geschaeftspartnerTyp);
                    }
                    else
                    {
                        geschaeftspartners = businessPartnerService.GetBusinessPartners<Geschaeftspartner>().FromCompany(companyID).Execute().Where(gp => geschaeftspartnerTyp == null || gp.Typ == geschaeftspartnerTyp);
                    }
                }
                catch (Exception exc)
                {
                    // The exception is only traced and then swallowed, so a failed query and a
                    // missing client both show up as null to the caller.
                    Torderel.Framework.Diagnostics.Tracer.ErrorException(Namespace.TraceCategory, exc);
                }
                return geschaeftspartners;
            }
        }

        /// <summary>
        /// Auserlese alle Geschaeftspartner vom type GeschaeftspartnerKompakt eines Torderel Mandanten (companyID).
        /// </summary>
        /// <param name="changedDate">Filtert die gelieferten Daten so, dass nur Einträge angezeigt werden, die nach dem hier angegebenen Datum geändert wurden.</param>
        public IEnumerable<GeschaeftspartnerKompakt> GetGeschaeftspartnerKompakt(IWaitDialog waitingDialog, Guid companyID, GeschaeftspartnerTyp? geschaeftspartnerTyp, DateTime? changedDate = null)
        {
            using (Torderel.Framework.Diagnostics.IMethodTrace methodTracer = Torderel.Framework.Diagnostics.Tracer.TraceMethod(Torderel.Framework.Diagnostics.Level.Verbose, Namespace.TraceCategory, this, companyID, changedDate))
            {
                IEnumerable<GeschaeftspartnerKompakt> geschaeftspartners = null;
                try
                {
                    // The wait dialog may be null; SetWaitingSubText then does nothing.
                    SetWaitingSubText(waitingDialog, "Geschäftspartner lesen");
                    Torderel.Framework.Diagnostics.Tracer.Verbose(Namespace.TraceCategory, "GetGeschaeftspartnerKompact: _workItem.Services.Get<IBusinessPartnerService>()");
                    IBusinessPartnerService businessPartnerService = _workItem.Services.Get<IBusinessPartnerService>();
                    if (changedDate.HasValue)
                    {
                        // Same query shape as the full-record method, but built through
                        // GetBusinessPartnersCompact, so compact records are returned.
                        geschaeftspartners = businessPartnerService.GetBusinessPartnersCompact<GeschaeftspartnerKompakt>().FromCompany(companyID).ChangedSince(changedDate.Value).Execute().Where(gp => geschaeftspartnerTyp == null || gp.GeschaeftspartnerTyp == geschaeftspartnerTyp);
                    }
                    else
                    {
                        geschaeftspartners = businessPartnerService.GetBusinessPartnersCompact<GeschaeftspartnerKompakt>().FromCompany(companyID).Execute().Where(gp => geschaeftspartnerTyp == null || gp.GeschaeftspartnerTyp == geschaeftspartnerTyp);
                    }
                }
                catch (Exception exc)
                {
                    // Errors are traced and swallowed here too, leaving the result null.
                    Torderel.Framework.Diagnostics.Tracer.ErrorException(Namespace.TraceCategory, exc);
                }


                return geschaeftspartners;
            }
        }

        /// <summary>
        /// Fetches one partner by building a context from the client GUID and the partner GUID,
        /// then reading the partner through that context.
        /// </summary>
        public Geschaeftspartner GetSingleGeschaeftspartner(IWaitDialog waitingDialog, Guid mandantGuid, Guid geschaeftspartnerGuid)
        {
            Geschaeftspartner gp = null;

            // The GUIDs are passed to the trace as strings.
            using (Torderel.Framework.Diagnostics.IMethodTrace methodTracer = Torderel.Framework.Diagnostics.Tracer.TraceMethod(Torderel.Framework.Diagnostics.Level.Verbose, Namespace.TraceCategory, this, mandantGuid.ToString(), geschaeftspartnerGuid.ToString()))
            {
                try
                {
                    Torderel.Framework.Diagnostics.Tracer.Verbose(Namespace.TraceCategory, "GetSingleGeschaeftspartner: _workItem.Services.Get<IBusinessPartnerService>()");
                    IBusinessPartnerService businessPartnerService = _workItem.Services.Get<IBusinessPartnerService>();
                    // The second and fourth context arguments are fixed at 0 and null; only the
                    // two GUIDs vary per call.
                    IBusinessPartnerContext businessPartnerContext = businessPartnerService.CreateBusinessPartnerContext(mandantGuid, 0, geschaeftspartnerGuid, null);
                    Torderel.Framework.Diagnostics.Tracer.Verbose(Namespace.TraceCategory, "GetSingleGeschaeftspartner: businessPartnerService.GetBusinessPartner");
                    gp = businessPartnerService.GetBusinessPartner(businessPartnerContext);
                }
                catch (Exception exc)
                {
                    Torderel.Framework.Diagnostics.Tracer.ErrorException(Namespace.TraceCategory, exc);
                }
            }
            // Null when creating the context or reading the partner throws, since the catch only
            // traces.
            return gp;
        }

        private void SetWaitingSubText(IWaitDialog waitDialog, string subText)
        {
            // The null check lets every caller pass no dialog without checking for one first.
            if (waitDialog == null)
                return;
            waitDialog.SubStatusText = subText;
        }
    }
}
