// Test data for the batch master-data transfer: the accounting data files (stubs/Irw) in a fresh folder, the
// settings INI pointing at the SQL Server stand-in, and the options of a batch run.
using System;
using System.IO;
using System.Text;
using DMSStammdatenNorvoVio.Interface;

namespace DataTransfer.Tests
{
    internal sealed class BatchData : IDisposable
    {
        public static readonly Guid Alpha = new Guid("a1a1a1a1-0000-0000-0000-000000000001");
        public static readonly Guid Beta = new Guid("b2b2b2b2-0000-0000-0000-000000000002");
        public static readonly int Year = DateTime.Now.Year;

        public BatchData(int sqlPort)
        {
            Folder = Path.Combine(Path.GetTempPath(), "irw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            int last = Year - 1;
            // Alpha has this year and last, Beta last year only; Gamma's year is too old to be transferred.
            Write("Mandanten.csv", "SddId;ZmsdNr;MandantenNr;BeraterNr;Unternehmensbezeichnung;Jahr;WjBeginn;LaengePersKtoNr",
                $"{Alpha};1001;1001;4711;Alpha GmbH;{Year};{Year}0101;5", $"{Alpha};1001;1001;4711;Alpha GmbH;{last};{last}0101;5",
                $"{Beta};1002;1002;4711;Beta KG;{last};{last}0101;5", $"{Guid.NewGuid()};1003;1003;4711;Gamma AG;{Year - 3};{Year - 3}0101;5");
            Write("MandantAdressen.csv", "BeraterNr;MandantenNr;Strasse;PLZ;Ort", "4711;1001;Hauptstr. 1;90402;Nürnberg", "4711;1002;Ring 2;80331;München");
            Write("MandantDaten.csv", "BeraterNr;MandantenNr;Jahr;LaengeSachKtoNr;UStBesteuerungsart",
                $"4711;1001;{Year};4;Soll", $"4711;1001;{last};4;Soll", $"4711;1002;{last};4;Ist");
            Write("Sachkonten.csv", "BeraterNr;MandantenNr;Jahr;KontoNr;Beschriftung",
                $"4711;1001;{Year};12000000;Bank", $"4711;1001;{Year};84000000;Erlöse", $"4711;1002;{last};12000000;Bank Beta");
            Write("Hauptfunktionen.csv", "BeraterNr;MandantenNr;FunktionsErgaenzung;FunktionsErgaenzungText;BuProzSteuerAktuell;BuProzSteuerSubAktuell;GueltigVonAktuell;GueltigBisAktuell",
                "4711;1001;100;Umsatzsteuer 19 %;19,00;0,00;01.01.2007;31.12.9999");
            Write("Kontenplan.csv", "BeraterNr;MandantenNr;Jahr;FE;WJ;KTOVON;KTOBIS;BESCHRIFTUNG",
                $"4711;1001;{Year};100;{Year};84000000;84009999;Erlöse 19 %", $"4711;1002;{last};0;{last};12000000;12009999;Bank");
            Write("Kostenstellen.csv", "BeraterNr;MandantenNr;Jahr;KostTyp;Kostenstelle;Langbezeichnung;Kurzbezeichnung",
                $"4711;1001;{Year};1;100;Verwaltung;Verw", $"4711;1001;{Year};1;200;Vertrieb;Vertr", $"4711;1001;{Year};2;7000;Projekt A;PrA",
                $"4711;1002;{last};1;100;Lager;Lag");
            Write("BuSchluessel.csv", "BeraterNr;MandantenNr;WjBeginn;BuSchl;BuProzSteuerAktuell;UstGesetz;FktBeschr;SachverhaltNr;SkiBuSchl",
                $"4711;1001;{Year}0101;9;19.00;UStG 12;Umsatzsteuer 19 %;1;9", $"4711;1002;{last}0101;8;7.00;UStG 12 Abs. 2;Umsatzsteuer 7 %;2;8");
            Write("Artikel.csv", "SddId;Id;Artikelnr;Bezeichnung", $"{Alpha};art-1;A-100;Schraube", $"{Alpha};art-2;A-200;Mutter", $"{Beta};art-3;B-1;Dübel");
            WritePartners("Meier", "Muster GmbH", new DateTime(2020, 1, 1), new DateTime(2020, 1, 1));

            IniFile = Path.Combine(Folder, "DMS.ini");
            File.WriteAllText(IniFile, $"[TORDEREL Database]\nDatabase=DATABASE=127.0.0.1,{sqlPort}\\DMS\n" +
                "[RPClassic.Stammdaten]\nHauptfunktionen=true\nKontenplan=true\nBuSchluessel=true\nKundenNr=false\n");
            System.Environment.SetEnvironmentVariable("DMS_INI", IniFile);
            System.Environment.SetEnvironmentVariable("IRW_DATA", Folder);
        }

        public string Folder { get; }

        public string IniFile { get; }

        /// <summary>Customers of Alpha of each addressee kind, with bank accounts, and one supplier; the person's
        /// and the company's names and last changes as given.</summary>
        public void WritePartners(string nachname, string unternehmensname, DateTime personGeaendert, DateTime unternehmenGeaendert)
        {
            Write("Geschaeftspartner.xml", "<Partner>",
                Partner("10001", personGeaendert, "Kunde", $"<Adressat Typ=\"NatuerlichePerson\" AdressatId=\"{Guid.NewGuid()}\" Nachname=\"{nachname}\" Vorname=\"Anna\" UStEgLaenderKennzeichen=\"DE\" UStId=\"123456789\">",
                    "<Adresse Strasse=\"Weg 1\" Plz=\"90402\" Ort=\"Nürnberg\" /><Kommunikation Medium=\"TelefonDienstlich\" Inhalt=\"0911 1\" />",
                    Bank("DE02120300000000202051", false), Bank("DE02500105170137075030", true)),
                Partner("10002", unternehmenGeaendert, "Kunde", $"<Adressat Typ=\"UnternehmenVereinigung\" AdressatId=\"{Guid.NewGuid()}\" Unternehmensname=\"{unternehmensname}\" BezeichnungKurz=\"Muster\">",
                    "<Adresse Strasse=\"Allee 5\" Plz=\"80331\" Ort=\"München\" /><Kommunikation Medium=\"EMailDienstlich\" Inhalt=\"info@muster.example\" />",
                    Bank("DE12500105170648489890", true)),
                Partner("10003", new DateTime(2020, 1, 1), "Kunde", $"<Adressat Typ=\"KeineAngabe\" AdressatId=\"{Guid.NewGuid()}\" Name=\"Verein Sport\">",
                    "", Bank("DE89370400440532013000", true)),
                Partner("70001", new DateTime(2020, 1, 1), "Kreditor", $"<Adressat Typ=\"UnternehmenVereinigung\" AdressatId=\"{Guid.NewGuid()}\" Unternehmensname=\"Lieferant AG\">",
                    "", ""),
                "</Partner>");
        }

        /// <summary>Options of a batch run of every section, customers only, as the saved settings give them.</summary>
        public static DataTransferOptions Options()
        {
            return new DataTransferOptions
            {
                MandantEnabled = true, GeschaeftspartnerEnabled = true, GeschaeftspartnerDelta = true, KundenUebernehmen = true,
                KostenstellenEnabled = true, KostenstellenVorjahr = true, SachkontenEnabled = true, SachkontenVorjahr = true, ArtikelEnabled = true
            };
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }

        private static string Partner(string nummer, DateTime geaendert, string typ, string adressat, string details, params string[] banks)
        {
            return $"<Geschaeftspartner Id=\"{Guid.NewGuid()}\" Unternehmen=\"{Alpha}\" Typ=\"{typ}\" GeschaeftspartnerNummer=\"{nummer}\" KontonummerFachlich=\"{nummer}\" Geaendert=\"{geaendert:s}\">"
                + adressat + details + string.Concat(banks) + "</Adressat></Geschaeftspartner>";
        }

        private static string Bank(string iban, bool geschaeftspartnerBank)
        {
            return $"<Bankverbindung Iban=\"{iban}\" Bic=\"BANKDEFFXXX\" Laenderkennzeichen=\"DE\" Blz=\"{iban.Substring(4, 8)}\" Kontonummer=\"{iban.Substring(12)}\" BankBezeichnung=\"Bank\" IstGeschaeftspartnerBank=\"{geschaeftspartnerBank.ToString().ToLower()}\" />";
        }

        private void Write(string file, params string[] lines)
        {
            File.WriteAllText(Path.Combine(Folder, file), string.Join("\n", lines), Encoding.UTF8);
        }
    }
}
