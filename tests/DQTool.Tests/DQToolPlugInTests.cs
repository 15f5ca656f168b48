// The DQ Tool plug-ins 012 ARP, 008 Status, 006 UniqueDocId and 007 DokuBelegNummer, each loaded and run by the DQ Tool
// host stand-in on a database holding the example rows of its .sql file. One class, so that the runs, which set
// DMS_INI, do not overlap.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Xunit;

namespace DQTool.Tests
{
    /// <summary>
    /// Each test opens a PlugInRun for one plug-in name and one .sql file inside a using block, so
    /// the run is disposed when the test ends, and then reads run.Documents, run.Document(table,
    /// id), run.Host and run.PlugIn.
    /// </summary>
    public class DQToolPlugInTests
    {
        /// <summary>
        /// Builds one line per result as "table/id issues: type proposals error": issue keys are
        /// joined with " + ", proposals are sorted by key and joined as key=value, and TrimEnd
        /// drops the trailing space left when ErrorText is empty. With no proposals the two spaces
        /// around the empty list stay, which is why the Status lines read "Manual  Der Status".
        /// </summary>
        private static string Describe(DQToolDocumentResult document)
        {
            return string.Format("{0}/{1} {2}: {3} {4} {5}", document.DDCName, document.XXSysId, string.Join(" + ", document.IssueKeys),
                document.Validation.ValidationType, string.Join(", ", document.Validation.ProposedData.OrderBy(item => item.Key).Select(item => item.Key + "=" + item.Value)),
                document.Validation.ErrorText).TrimEnd();
        }

        [Fact]
        public void ArpReportsEachFaultKindInEachPackageWithItsProposalOrErrorTextAndNothingForTheCorrectDocument()
        {
            using (PlugInRun run = new PlugInRun("ARP", "ARP.sql"))
            {
                // There is no OrderBy here, so the plug-in's own result order is checked too. Id 6
                // is missing from the list, so it must give no result; id 5 is filtered out and
                // checked below; id 3 carries two issue keys.
                Assert.Equal(new[]
                {
                    "I_ARCHIV/1 Bereich-ID und Bereichsbezeichnung passen nicht zusammen: AutomaticCorrection ARP_BEREICH_BEZ=Verwaltung, ARP_BEREICH_ID=1",
                    "I_ARCHIV/2 Ordner-ID und Ordnerbezeichnung passen nicht zusammen: AutomaticCorrection ARP_ORDNER_BEZ=Haushalt, ARP_ORDNER_ID=11",
                    "I_ARCHIV/3 Register-ID und Registerbezeichnung passen nicht zusammen + Register ohne gültigen Ordner: AutomaticCorrection ARP_REGISTER_BEZ=Rechnungen, ARP_REGISTER_ID=101",
                    "I_ARCHIV/4 Register ohne gültigen Ordner: UserInteraction ARP_BEREICH_BEZ=Verwaltung, ARP_BEREICH_ID=1 "
                        + "Der Ordner \"Personal\" ist im Bereich \"Verwaltung\" mit dem Register \"Altregister\" nicht eindeutig zu finden.",
                    "I_ARCHIV/7 Bereich-ID und Bereichsbezeichnung passen nicht zusammen: AutomaticCorrection ARP_BEREICH_BEZ=Verwaltung, ARP_BEREICH_ID=1"
                }, run.Documents.Where(document => document.XXSysId != 5).Select(Describe));
                // Document 5 must have exactly one issue key, since Single throws otherwise, and
                // an error text that names an empty register.
                DQToolDocumentResult deadFolder = run.Document("I_ARCHIV", 5);
                Assert.Equal("Ordner ohne gültigen Bereich", deadFolder.IssueKeys.Single());
                Assert.Equal("Der Ordner \"Altordner\" ist im Bereich \"Verwaltung\" mit dem Register \"\" nicht eindeutig zu finden.", deadFolder.Validation.ErrorText);
            }
        }

        [Fact]
        public void ArpChecksNothingWhileTheFilingPlanHasNoArea()
        {
            using (PlugInRun run = new PlugInRun("ARP", "Status.sql"))
            {
                // The ARP plug-in run on the Status.sql rows must report no document at all.
                Assert.Empty(run.Documents);
            }
        }

        [Fact]
        public void ArpFolderChoiceListHoldsOnlyTheFoldersOfTheChosenArea()
        {
            using (PlugInRun run = new PlugInRun("ARP", "ARP.sql"))
            {
                // Asks the host for the choice list of ARP_ORDNER_BEZ keyed by ARP_BEREICH_ID,
                // passing document 2 and the current values area 1 and folder 11.
                DataSet choices = run.Host.ProvideDmsData(run.PlugIn, run.Document("I_ARCHIV", 2), "ARP_ORDNER_BEZ", "ARP_BEREICH_ID",
                    new Dictionary<string, string> { { "ARP_BEREICH_ID", "1" }, { "ARP_ORDNER_ID", "11" } });

                // Only the first table is read, and its rows are sorted as "id name", so the row
                // order of the DataSet does not count; exactly one row is allowed, so folder 11
                // itself must not appear.
                Assert.Equal(new[] { "10 Personal" },
                    choices.Tables[0].Rows.Cast<DataRow>().Select(row => row["ARP_ORDNER_ID"] + " " + row["ARP_ORDNER_BEZ"]).OrderBy(text => text));
            }
        }

        [Fact]
        public void StatusReportsInactiveAndUnknownStatesInEachTableAndNothingForValidOnes()
        {
            using (PlugInRun run = new PlugInRun("Status", "Status.sql"))
            {
                // Results are sorted ordinally, so the order in which the plug-in reports the
                // tables does not count; every expected line has an empty proposal list and an
                // error text.
                Assert.Equal(new[]
                {
                    "I_ARCHIV/1 Inaktiver Status: Manual  Der Status \"Archiviert\" ist nicht mehr aktiv.",
                    "I_ARCHIV/2 Unbekannter Status: Manual  Den Status \"Verschollen\" gibt es nicht.",
                    "I_BELEG/1 Inaktiver Status: Manual  Der Status \"Storniert\" ist nicht mehr aktiv.",
                    "I_BELEG/2 Unbekannter Status: Manual  Den Status \"Verschollen\" gibt es nicht.",
                    "I_KAMMER/1 Inaktiver Status: Manual  Der Status \"Archiviert\" ist nicht mehr aktiv.",
                    "I_KAMMER/2 Unbekannter Status: Manual  Den Status \"Verschollen\" gibt es nicht."
                }, run.Documents.Select(Describe).OrderBy(text => text, StringComparer.Ordinal));
            }
        }

        [Fact]
        public void StatusChoiceListHoldsOnlyEditableStatesAndThePickBecomesTheProposal()
        {
            using (PlugInRun run = new PlugInRun("Status", "Status.sql"))
            {
                DQToolDocumentResult document = run.Document("I_ARCHIV", 2);
                // The choice list is asked for with no key field and no current values, and then
                // the pick Erledigt is handed back through ProvideProposedData.
                DataSet choices = run.Host.ProvideDmsData(run.PlugIn, document, "DOKU_STATUS", null, new Dictionary<string, string>());
                run.Host.ProvideProposedData(run.PlugIn, document, new Dictionary<string, string> { { "DOKU_STATUS", "Erledigt" } });

                // Afterwards, the document's ProposedData must hold exactly the single entry
                // DOKU_STATUS=Erledigt.
                Assert.Equal(new[] { "Erledigt", "Offen" }, choices.Tables[0].Rows.Cast<DataRow>().Select(row => row["DOKU_STATUS"].ToString()).OrderBy(text => text));
                Assert.Equal("DOKU_STATUS=Erledigt", string.Join(", ", document.Validation.ProposedData.Select(item => item.Key + "=" + item.Value)));
            }
        }

        [Fact]
        public void UniqueDocIdReportsDuplicateEmptyAndMalformedIdsEachWithANewGuid()
        {
            using (PlugInRun run = new PlugInRun("UniqueDocId", "UniqueDocId.sql"))
            {
                // The expected ids are 1 to 7 without 6. All of them are one digit long, so the
                // default string order here matches numeric order.
                Assert.Equal(new[] { "1 Doppelte Dokument-ID", "2 Doppelte Dokument-ID", "3 Leere Dokument-ID", "4 Leere Dokument-ID", "5 Ungültige Dokument-ID", "7 Leere Dokument-ID" },
                    run.Documents.Select(document => document.XXSysId + " " + string.Join(" + ", document.IssueKeys)).OrderBy(text => text));
                IList<string> proposals = run.Documents.Select(document => document.Validation.ProposedData["UNIQUE_DOK_ID"]).ToList();
                // Each proposal must parse in the "D" format, which is 32 hex digits in groups of
                // 8-4-4-4-12 with hyphens; the proposal itself is the failure message.
                Assert.All(proposals, proposal => Assert.True(Guid.TryParseExact(proposal, "D", out Guid unused), proposal));
                // Equal counts before and after Distinct mean that no two documents got the same
                // GUID.
                Assert.Equal(proposals.Count, proposals.Distinct().Count());
            }
        }

        [Fact]
        public void DokuBelegNummerProposesAFreeNumberForZeroAndDuplicateNumbersNeverTheSameTwice()
        {
            using (PlugInRun run = new PlugInRun("DokuBelegNummer", "DokuBelegNummer.sql"))
            {
                // Each line shows the incorrect values (item.Value.Value) and then the proposals,
                // and Single requires one issue key per document. In I_ARCHIV the zero gets 21 and
                // the two documents sharing 7 get 22 and 23, so no proposal repeats; the zero in
                // I_BELEG gets 6. Ordinal sorting puts I_ARCHIV before I_BELEG.
                Assert.Equal(new[]
                {
                    "I_ARCHIV/1 Nummer 0, Dokument 1: DOKU_NR=0 -> DOKU_NR=21",
                    "I_ARCHIV/2 Doppelte Nummer, Dokument 2: DOKU_NR=7 -> DOKU_NR=22",
                    "I_ARCHIV/3 Doppelte Nummer, Dokument 3: DOKU_NR=7 -> DOKU_NR=23",
                    "I_BELEG/1 Nummer 0, Dokument 1: BELEG_NR=0 -> BELEG_NR=6"
                }, run.Documents.Select(document => string.Format("{0}/{1} {2}: {3} -> {4}", document.DDCName, document.XXSysId, document.IssueKeys.Single(),
                    string.Join(", ", document.Validation.IncorrectData.Select(item => item.Key + "=" + item.Value.Value)),
                    string.Join(", ", document.Validation.ProposedData.Select(item => item.Key + "=" + item.Value)))).OrderBy(text => text, StringComparer.Ordinal));
            }
        }
    }
}
