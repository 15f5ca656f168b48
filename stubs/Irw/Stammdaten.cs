// Stand-in for the accounting system's business-partner model
// (Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface).
using System;
using System.Collections.Generic;

namespace Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface
{
    /// <summary>Kind of business partner.</summary>
    public enum GeschaeftspartnerTyp
    {
        Kunde,
        Kreditor
    }

    /// <summary>Kind of addressee behind a business partner.</summary>
    public enum AdressatTyp
    {
        KeineAngabe,
        NatuerlichePerson,
        UnternehmenVereinigung
    }

    /// <summary>Medium of a means of communication.</summary>
    public enum KommunikationsMedium
    {
        TelefonDienstlich = 1,
        EMailDienstlich = 2,
        FaxDienstlich = 5
    }

    /// <summary>A business partner with its full data.</summary>
    public class Geschaeftspartner
    {
        public GeschaeftspartnerTyp Typ { get; set; }
        public string GeschaeftspartnerNummer { get; set; }
        public long KontonummerFachlich { get; set; }
        public Adressat Adressat { get; set; }
    }

    /// <summary>The person or organisation a business partner stands for; its kind is its class.</summary>
    public abstract class Adressat
    {
        protected Adressat(AdressatTyp typ)
        {
            Typ = typ;
        }

        public AdressatTyp Typ { get; }
        public Guid AdressatId { get; set; }
        public string BezeichnungKurz { get; set; }
        public string UStEgLaenderKennzeichen { get; set; }
        public string UStId { get; set; }
        public List<Bankverbindung> Bankverbindungen { get; } = new List<Bankverbindung>();
        public List<Adresse> Adressen { get; } = new List<Adresse>();
        public List<Kommunikation> Kommunikationen { get; } = new List<Kommunikation>();
    }

    public class KeineAngabe : Adressat
    {
        public KeineAngabe() : base(AdressatTyp.KeineAngabe)
        {
        }

        public string Name { get; set; }
    }

    public class NatuerlichePerson : Adressat
    {
        public NatuerlichePerson() : base(AdressatTyp.NatuerlichePerson)
        {
        }

        public string Nachname { get; set; }
        public string Vorname { get; set; }
    }

    public class UnternehmenVereinigung : Adressat
    {
        public UnternehmenVereinigung() : base(AdressatTyp.UnternehmenVereinigung)
        {
        }

        public string Unternehmensname { get; set; }
    }

    public class Bankverbindung
    {
        public string Kontonummer { get; set; }
        public string Iban { get; set; }
        public string Bic { get; set; }
        public string Laenderkennzeichen { get; set; }
        public string Blz { get; set; }
        public string BankBezeichnung { get; set; }
        public string AbweichenderKontoInhaber { get; set; }
        public bool IstGeschaeftspartnerBank { get; set; }
    }

    public class Adresse
    {
        public string Strasse { get; set; }
        public string Plz { get; set; }
        public string Ort { get; set; }
        public string Postfach { get; set; }
        public string Adresszusatz { get; set; }
    }

    public class Kommunikation
    {
        public KommunikationsMedium Medium { get; set; }
        public string Inhalt { get; set; }
    }

    /// <summary>A business partner in its compact form: its main data flattened into one record.</summary>
    public class GeschaeftspartnerKompakt
    {
        public GeschaeftspartnerTyp GeschaeftspartnerTyp { get; set; }
        public string GeschaeftspartnerNummer { get; set; }
        public long KontonummerFachlich { get; set; }
        public Guid AdressatId { get; set; }
        public string BezeichnungZusammengesetzt { get; set; }
        public string Kurzbezeichnung { get; set; }
        public string PrimaerTelefonNummer { get; set; }
        public string PrimaerStrasse { get; set; }
        public string PrimaerPLZ { get; set; }
        public string PrimaerOrt { get; set; }
        public string PrimaerPostfach { get; set; }
        public string UStId { get; set; }
    }
}
