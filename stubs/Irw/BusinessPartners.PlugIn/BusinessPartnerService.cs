// Stand-in for the business-partner service plug-in: offers IBusinessPartnerService over the file
// Geschaeftspartner.xml in the data path (Torderel.Irw.DataFiles.DataFolder). The file holds
//   <Geschaeftspartner Id="" Unternehmen="company id" Typ="Kunde|Kreditor" GeschaeftspartnerNummer=""
//                      KontonummerFachlich="" Geaendert="last change, ISO 8601">
//     <Adressat Typ="KeineAngabe|NatuerlichePerson|UnternehmenVereinigung" AdressatId="" ...its names...>
//       <Adresse .../> <Kommunikation Medium="" Inhalt=""/> <Bankverbindung .../>
// below a root element; each attribute sets the model's property of the same name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Torderel.Framework.PlugInModel;
using Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface;
using Torderel.Irw.DataFiles;
using Torderel.Sdd.Data.ClientInterfaces.External;

namespace Torderel.BusinessPartners.PlugIn
{
    /// <summary>
    /// Serves business partners from Geschaeftspartner.xml in the data folder, which ReadEntries
    /// reads on every lookup and every Execute; a missing file yields no partners.
    /// GetBusinessPartner keeps the context's company and returns the first entry matching by id,
    /// by account number when it is not 0, or by partner number when it is not null, else null. A
    /// query remembers a company and a change time (only entries changed strictly later pass) and
    /// projects each entry to the full model or to the compact form built from the first address
    /// and first business telephone. Fill sets same-named writable properties from attributes.
    /// </summary>
    [Service(typeof(IBusinessPartnerService))]
    public class BusinessPartnerService : IBusinessPartnerService
    {
        public IBusinessPartnerQuery<T> GetBusinessPartners<T>()
        {
            return new BusinessPartnerQuery<T>(entry => entry.Geschaeftspartner);
        }

        public IBusinessPartnerQuery<T> GetBusinessPartnersCompact<T>()
        {
            return new BusinessPartnerQuery<T>(entry => Compact(entry.Geschaeftspartner));
        }

        public IBusinessPartnerContext CreateBusinessPartnerContext(Guid companyId, long kontonummerFachlich, Guid businessPartnerId, string geschaeftspartnerNummer)
        {
            return new BusinessPartnerContext
            {
                CompanyId = companyId, KontonummerFachlich = kontonummerFachlich, BusinessPartnerId = businessPartnerId, GeschaeftspartnerNummer = geschaeftspartnerNummer
            };
        }

        public Geschaeftspartner GetBusinessPartner(IBusinessPartnerContext context)
        {
            var named = (BusinessPartnerContext)context;
            return ReadEntries().Where(entry => entry.CompanyId == named.CompanyId)
                .FirstOrDefault(entry => entry.Id == named.BusinessPartnerId
                    || (named.KontonummerFachlich != 0 && entry.Geschaeftspartner.KontonummerFachlich == named.KontonummerFachlich)
                    || (named.GeschaeftspartnerNummer != null && entry.Geschaeftspartner.GeschaeftspartnerNummer == named.GeschaeftspartnerNummer))
                ?.Geschaeftspartner;
        }

        /// <summary>The compact form: names composed, the first address and the first business telephone.</summary>
        private static GeschaeftspartnerKompakt Compact(Geschaeftspartner geschaeftspartner)
        {
            Adressat adressat = geschaeftspartner.Adressat;
            Adresse adresse = adressat.Adressen.FirstOrDefault() ?? new Adresse();
            string bezeichnung = adressat is KeineAngabe keineAngabe ? keineAngabe.Name
                : adressat is NatuerlichePerson person ? string.Join(" ", new[] { person.Vorname, person.Nachname }.Where(name => !string.IsNullOrEmpty(name)))
                : ((UnternehmenVereinigung)adressat).Unternehmensname;
            return new GeschaeftspartnerKompakt
            {
                GeschaeftspartnerTyp = geschaeftspartner.Typ,
                GeschaeftspartnerNummer = geschaeftspartner.GeschaeftspartnerNummer,
                KontonummerFachlich = geschaeftspartner.KontonummerFachlich,
                AdressatId = adressat.AdressatId,
                BezeichnungZusammengesetzt = bezeichnung,
                Kurzbezeichnung = adressat.BezeichnungKurz,
                PrimaerTelefonNummer = adressat.Kommunikationen.FirstOrDefault(k => k.Medium == KommunikationsMedium.TelefonDienstlich)?.Inhalt,
                PrimaerStrasse = adresse.Strasse,
                PrimaerPLZ = adresse.Plz,
                PrimaerOrt = adresse.Ort,
                PrimaerPostfach = adresse.Postfach,
                UStId = adressat.UStEgLaenderKennzeichen + adressat.UStId
            };
        }

        internal static List<Entry> ReadEntries()
        {
            string file = Path.Combine(DataFolder.Path, "Geschaeftspartner.xml");
            if (!File.Exists(file))
            {
                return new List<Entry>();
            }
            return XElement.Load(file).Elements("Geschaeftspartner").Select(element =>
            {
                XElement adressatElement = element.Element("Adressat");
                string adressatTyp = (string)adressatElement.Attribute("Typ");
                Adressat adressat = adressatTyp == "NatuerlichePerson" ? new NatuerlichePerson()
                    : adressatTyp == "UnternehmenVereinigung" ? (Adressat)new UnternehmenVereinigung() : new KeineAngabe();
                Fill(adressat, adressatElement);
                adressat.Adressen.AddRange(adressatElement.Elements("Adresse").Select(e => Fill(new Adresse(), e)));
                adressat.Kommunikationen.AddRange(adressatElement.Elements("Kommunikation").Select(e => Fill(new Kommunikation(), e)));
                adressat.Bankverbindungen.AddRange(adressatElement.Elements("Bankverbindung").Select(e => Fill(new Bankverbindung(), e)));
                return new Entry
                {
                    Id = (Guid)element.Attribute("Id"),
                    CompanyId = (Guid)element.Attribute("Unternehmen"),
                    Geaendert = DateTime.Parse((string)element.Attribute("Geaendert"), CultureInfo.InvariantCulture),
                    Geschaeftspartner = Fill(new Geschaeftspartner { Adressat = adressat }, element)
                };
            }).ToList();
        }

        /// <summary>Sets each writable property that an attribute of the element names to the attribute's value.</summary>
        private static T Fill<T>(T target, XElement element)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                var property = target.GetType().GetProperty(attribute.Name.LocalName);
                if (property == null || !property.CanWrite)
                {
                    continue;
                }
                Type type = property.PropertyType;
                property.SetValue(target, type.IsEnum ? Enum.Parse(type, attribute.Value)
                    : type == typeof(Guid) ? new Guid(attribute.Value)
                    : Convert.ChangeType(attribute.Value, type, CultureInfo.InvariantCulture));
            }
            return target;
        }

        internal class Entry
        {
            public Guid Id;
            public Guid CompanyId;
            public DateTime Geaendert;
            public Geschaeftspartner Geschaeftspartner;
        }

        private class BusinessPartnerContext : IBusinessPartnerContext
        {
            public Guid CompanyId;
            public long KontonummerFachlich;
            public Guid BusinessPartnerId;
            public string GeschaeftspartnerNummer;
        }
    }

    /// <summary>Business partners of the data file, narrowed by company and last change, in the form the
    /// projection gives.</summary>
    internal class BusinessPartnerQuery<T> : IBusinessPartnerQuery<T>
    {
        private readonly Func<BusinessPartnerService.Entry, object> _projection;
        private Guid? _companyId;
        private DateTime? _changedSince;

        public BusinessPartnerQuery(Func<BusinessPartnerService.Entry, object> projection)
        {
            _projection = projection;
        }

        public IBusinessPartnerQuery<T> FromCompany(Guid companyId)
        {
            _companyId = companyId;
            return this;
        }

        public IBusinessPartnerQuery<T> ChangedSince(DateTime changedSince)
        {
            _changedSince = changedSince;
            return this;
        }

        public IEnumerable<T> Execute()
        {
            return BusinessPartnerService.ReadEntries()
                .Where(entry => (_companyId == null || entry.CompanyId == _companyId) && (_changedSince == null || entry.Geaendert > _changedSince))
                .Select(entry => (T)_projection(entry)).ToList();
        }
    }
}
