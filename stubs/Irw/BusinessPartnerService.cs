// Stand-in for the business-partner service's interface (Torderel.Sdd.Data.ClientInterfaces.External);
// plug-in Torderel.BusinessPartners.PlugIn offers it.
using System;
using System.Collections.Generic;
using Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface;

namespace Torderel.Sdd.Data.ClientInterfaces.External
{
    public interface IBusinessPartnerService
    {
        /// <summary>A query for business partners in their full form (T is Geschaeftspartner).</summary>
        IBusinessPartnerQuery<T> GetBusinessPartners<T>();

        /// <summary>A query for business partners in their compact form (T is GeschaeftspartnerKompakt).</summary>
        IBusinessPartnerQuery<T> GetBusinessPartnersCompact<T>();

        /// <summary>Names one business partner of a company: by its id, or, where given (not 0/null),
        /// by its account number or its partner number.</summary>
        IBusinessPartnerContext CreateBusinessPartnerContext(Guid companyId, long kontonummerFachlich, Guid businessPartnerId, string geschaeftspartnerNummer);

        /// <summary>The business partner the context names, or null.</summary>
        Geschaeftspartner GetBusinessPartner(IBusinessPartnerContext context);
    }

    /// <summary>Names one business partner.</summary>
    public interface IBusinessPartnerContext
    {
    }

    public interface IBusinessPartnerQuery<T>
    {
        IBusinessPartnerQuery<T> FromCompany(Guid companyId);

        IBusinessPartnerQuery<T> ChangedSince(DateTime changedSince);

        IEnumerable<T> Execute();
    }
}
