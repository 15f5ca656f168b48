// The batch master-data transfer as the program runs it (ContentWorkItem, DataTransferWorkItem,
// DataTransferManager and the readers and writers), over the data files of BatchData into the SQL Server stand-in.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using DMSStammdatenNorvoVio.Interface;
using Tests.Shared;
using Xunit;

namespace DataTransfer.Tests
{
    public sealed class BatchTransferTests : IDisposable
    {
        private readonly SqlServerStandIn _sqlServer = new SqlServerStandIn();
        private readonly BatchData _data;

        public BatchTransferTests()
        {
            _data = new BatchData(_sqlServer.Port);
        }

        public void Dispose()
        {
            // Teardown runs in the reverse order of setup: the data folder is deleted first, then
            // the server.
            _data.Dispose();
            _sqlServer.Dispose();
        }

        [Fact]
        public void BatchRunFillsEveryTable()
        {
            RunBatch(BatchData.Options());

            Assert.Equal(new[] { "Alpha GmbH|Hauptstr. 1|Soll", "Beta KG|Ring 2|Ist" }, Rows("SELECT MANDANT_BEZ, MANDANT_STR, MANDANT_USTBESTEUERUNG FROM N_MANDANT ORDER BY MANDANT_ID"));
            // The trailing empty field means the partner's telephone column has no value. Rows
            // turns DBNull into an empty string, so NULL and an empty text look the same here.
            Assert.Equal(new[] { "000001001D000000000010001|Meier, Anna|DE02500105170137075030|0911 1",
                "000001001D000000000010002|Muster GmbH|DE12500105170648489890|", "000001001D000000000010003|Verein Sport|DE89370400440532013000|" },
                Rows("SELECT DEBKRED_ID, DEBKRED_BEZ, DEBKRED_IBAN, DEBKRED_TELNR FROM N_DEBKRED ORDER BY DEBKRED_ID"));
            Assert.Equal(4, Count("N_DEBKRED_KONTO"));
            Assert.Equal(new[] { "000001001KOST1000000100|Verwaltung", "000001001KOST1000000200|Vertrieb", "000001002KOST1000000100|Lager" },
                Rows("SELECT KOST_ID, KOST_LANGBEZ FROM N_KOST1 ORDER BY KOST_ID"));
            Assert.Equal(new[] { "000001001KOST2000007000|Projekt A" }, Rows("SELECT KOST_ID, KOST_LANGBEZ FROM N_KOST2"));
            Assert.Equal(new[] { "000001001x000001200|Bank", "000001001x000008400|Erlöse", "000001002x000001200|Bank Beta" },
                Rows("SELECT KONTO_ID, KONTO_BEZ FROM N_KONTO_SKIL ORDER BY KONTO_ID"));
            Assert.Equal(new[] { "100|1001" }, Rows("SELECT FunktionsErgaenzung, MANDANT_NR FROM N_HAUPTFUNKTIONERG"));
            Assert.Equal(new[] { "1001|8400|8400", "1002|1200|1200" }, Rows("SELECT MANDANT_NR, KTOVON, KTOBIS FROM N_KONTENPLAN ORDER BY MANDANT_NR"));
            Assert.Equal(new[] { "1001|A-100|Schraube", "1001|A-200|Mutter", "1002|B-1|Dübel" }, Rows("SELECT MANDANT_NR, ARTIKEL_NR, ARTIKEL_BEZ FROM N_ARTIKEL ORDER BY ARTIKEL_ID"));
            // MWST reads "19.00" rather than "19,00" because Rows formats with the invariant
            // culture, whatever the machine's locale is.
            Assert.Equal(new[] { "1001|9|19.00", "1002|8|7.00" }, Rows("SELECT MANDANT_NR, BU, MWST FROM N_BU_SCHLUESSEL ORDER BY MANDANT_NR"));
        }

        [Fact]
        public void DeltaRunUpdatesOnlyTheChangedPartner()
        {
            RunBatch(BatchData.Options());
            // Reads client Alpha's delta mark. Single throws unless the first run left exactly one
            // row for it.
            DateTime firstMark = Timestamp();
            // Only the person's change date is moved a minute into the future. The company's text
            // is renamed, but its date stays old, so the delta run picks up the person (Meier
            // becomes Schulze) and keeps "Muster GmbH".
            _data.ChangePartners();

            RunBatch(BatchData.Options());

            Assert.Equal(new[] { "Schulze, Anna", "Muster GmbH", "Verein Sport" }, Rows("SELECT DEBKRED_BEZ FROM N_DEBKRED ORDER BY DEBKRED_ID"));
            // One changed partner counts as one saved, so the delta mark moves on.
            Assert.True(Timestamp() > firstMark);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void APartnerThatFailsToSaveLeavesTheDeltaMarkUnset(bool kompakt)
        {
            // A 120-character name makes the third partner's row fail to save. The other two are
            // still written, which gives the count of 2 below.
            _data.Replace("Geschaeftspartner.xml", "Verein Sport", new string('V', 120));
            DataTransferOptions options = BatchData.Options();
            // The theory runs the same failure once on the normal path and once on the compact
            // path.
            options.GeschaeftspartnerKompakt = kompakt;

            RunBatch(options);

            // The run ends as failed, so the next delta run reads the partners again.
            Assert.Equal(2, Count("N_DEBKRED"));
            // The database is fresh for each test, so a count of 0 means this run wrote no mark at
            // all.
            Assert.Equal(0, Count("N_STAMMDATEN_TIMESTAMPS"));
        }

        [Fact]
        public void PartnerUpdateLeavesRowsAboveTheIndexLimit()
        {
            // Both rows share the first partner's ID. The row with state 0 is expected to be
            // overwritten by the run, and the row with state 65001 is expected to stay as it was.
            Execute("INSERT INTO N_DEBKRED (DEBKRED_ID, DEBKRED_BEZ, SYSINDEXSTATE) VALUES ('000001001D000000000010001', 'Alt', 0), ('000001001D000000000010001', 'Entfernt', 65001)");

            RunBatch(BatchData.Options());

            Assert.Equal(new[] { "Meier, Anna|0", "Entfernt|65001" },
                Rows("SELECT DEBKRED_BEZ, SYSINDEXSTATE FROM N_DEBKRED WHERE DEBKRED_ID = '000001001D000000000010001' ORDER BY SYSINDEXSTATE"));
        }

        [Fact]
        public void SinglePartnerRunTransfersOnlyThatPartner()
        {
            DataTransferOptions options = BatchData.Options();
            options.MandantGuid = BatchData.Alpha;
            // Restricts the run to client Alpha and one partner GUID, so only partner ...0002 and
            // its single bank account row should be written.
            options.GeschaeftspartnerGuid = new Guid("11111111-0000-0000-0000-000000000002");

            RunBatch(options);

            Assert.Equal(new[] { "000001001D000000000010002|Muster GmbH" }, Rows("SELECT DEBKRED_ID, DEBKRED_BEZ FROM N_DEBKRED"));
            Assert.Equal(1, Count("N_DEBKRED_KONTO"));

            // The client's delta mark stays, so a later delta run still reads its other partners.
            RunBatch(BatchData.Options());
            // Three rows and not four: the partner written by the single run is updated, not added
            // again.
            Assert.Equal(3, Count("N_DEBKRED"));
        }

        [Fact]
        public void CustomersAndSuppliersRunTransfersBothKinds()
        {
            DataTransferOptions options = BatchData.Options();
            options.LieferantenUebernehmen = true;

            RunBatch(options);

            // The IDs differ in the letter after the client part, and "D" sorts before "K", so the
            // supplier row comes last.
            Assert.Equal(new[] { "D", "D", "D", "K" }, Rows("SELECT DEBKRED_SATZART FROM N_DEBKRED ORDER BY DEBKRED_ID"));
        }

        [Fact]
        public void CompactRunWritesThePartnersWithoutBankAccounts()
        {
            DataTransferOptions options = BatchData.Options();
            options.GeschaeftspartnerKompakt = true;
            // A post box, and a VAT id that holds only a blank.
            _data.Replace("Geschaeftspartner.xml", "Ort=\"München\" />", "Ort=\"München\" Postfach=\"10 20 30\" />");
            _data.Replace("Geschaeftspartner.xml", "BezeichnungKurz=\"Muster\"", "BezeichnungKurz=\"Muster\" UStId=\" \"");

            RunBatch(options);

            // The compact run writes the person as "Anna Meier", while the full run writes "Meier,
            // Anna". The company's blank VAT id leaves both the country and VAT id fields empty,
            // and the post box added above shows up in the last column.
            Assert.Equal(new[] { "000001001D000000000010001|Anna Meier|D|DE|123456789|", "000001001D000000000010002|Muster GmbH|D|||10 20 30",
                "000001001D000000000010003|Verein Sport|D|||" }, Rows("SELECT DEBKRED_ID, DEBKRED_BEZ, DEBKRED_SATZART, DEBKRED_EGLAND, DEBKRED_EGUSTID, DEBKRED_POSTFACH FROM N_DEBKRED ORDER BY DEBKRED_ID"));
            Assert.Equal(0, Count("N_DEBKRED_KONTO"));
        }

        [Fact]
        public void AChartRowThatFailsToSaveKeepsTheClientsChart()
        {
            RunBatch(BatchData.Options());
            // The first run has already stored a chart, so this checks that a failed row in the
            // second run does not clear client 1002's existing row.
            _data.Replace("Kontenplan.csv", "12009999;Bank", "12009999;" + new string('B', 120));

            RunBatch(BatchData.Options());

            Assert.Equal(new[] { "1002|1200" }, Rows("SELECT MANDANT_NR, KTOVON FROM N_KONTENPLAN WHERE MANDANT_NR = 1002"));
        }

        [Fact]
        public void AnArticleThatFailsToSaveEndsTheRunAsFailed()
        {
            // The over-long article name makes this row fail to save.
            _data.Replace("Artikel.csv", "Schraube", new string('S', 120));

            RunBatch(BatchData.Options());

            // The posting keys come after the articles.
            Assert.Equal(0, Count("N_BU_SCHLUESSEL"));
        }

        [Fact]
        public void ExclusionListKeepsItsClientOut()
        {
            Execute("INSERT INTO N_STAMMDATEN_AUSNAHMELISTEN (SYSROWID, BERATER_NR, TYP) VALUES ('list-1', '4711', 'Ausschlussliste')");
            // The entry is tied to its list through AUSNAHMELISTE_GUID, which holds the list's
            // SYSROWID.
            Execute("INSERT INTO N_STAMMDATEN_MDT_NR (SYSROWID, AUSNAHMELISTE_GUID, MANDANT_NR) VALUES ('entry-1', 'list-1', 1002)");

            RunBatch(BatchData.Options());

            // Client 1002 must be missing both from the clients and from the articles, so the
            // exclusion applies to every section of the run.
            Assert.Equal(new[] { "1001" }, Rows("SELECT MANDANT_NR FROM N_MANDANT"));
            Assert.Equal(new[] { "1001" }, Rows("SELECT DISTINCT MANDANT_NR FROM N_ARTIKEL"));
        }

        /// <summary>Stores the options as the program's saved settings and starts the program with /batch, as the
        /// README says; it opens the database, fills the exclusion lists and runs the transfer work item.</summary>
        private void RunBatch(DataTransferOptions options)
        {
            var settings = new StringBuilder();
            // The declaration is left out so the stored value is just the serialized options
            // element.
            using (var writer = XmlWriter.Create(settings, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new XmlSerializer(typeof(DataTransferOptions)).Serialize(writer, options);
            }
            // The second RunBatch in a test finds the table already there. The SqlException from
            // CREATE TABLE is then swallowed because unlessDone is true.
            Execute("CREATE TABLE N_STAMMDATEN_EINSTELLUNGEN (EINSTELLUNGEN xml)", true);
            // Clearing the table first leaves exactly one settings row for the program to read.
            Execute("DELETE FROM N_STAMMDATEN_EINSTELLUNGEN");
            Execute("INSERT INTO N_STAMMDATEN_EINSTELLUNGEN (EINSTELLUNGEN) VALUES (@settings)", false, settings.ToString());

            string program = Path.Combine(_data.Root, "bin", "DMSStammdatenNorvoVio.exe");
            var startInfo = new ProcessStartInfo("mono", $"\"{program}\" /batch") { UseShellExecute = false };
            // This asks mono to map Windows-style paths and letter case onto the file system.
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(startInfo))
            {
                // The limit is 120000 ms, that is two minutes. The exit code is not read, even for
                // runs that are expected to fail.
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    Assert.Fail("The batch run did not end.");
                }
            }
        }

        private DateTime Timestamp()
        {
            // The GUID is put into the query in its default hyphenated form. The invariant culture
            // matches how Rows formatted the date.
            return DateTime.Parse(Rows("SELECT TIMESTAMP FROM N_STAMMDATEN_TIMESTAMPS WHERE VALUE = '" + BatchData.Alpha + "'").Single(), System.Globalization.CultureInfo.InvariantCulture);
        }

        private string[] Rows(string query)
        {
            using (var connection = new SqlConnection(_sqlServer.ConnectionString))
            using (var command = new SqlCommand(query, connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    var rows = new System.Collections.Generic.List<string>();
                    while (reader.Read())
                    {
                        // Each row becomes one string with its columns joined by "|", for example
                        // "1001|9|19.00".
                        rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(field => Convert.ToString(reader[field], System.Globalization.CultureInfo.InvariantCulture))));
                    }
                    return rows.ToArray();
                }
            }
        }

        private int Count(string table)
        {
            // COUNT(*) returns one row with one column, so Single always finds exactly one value
            // here.
            return int.Parse(Rows("SELECT COUNT(*) FROM " + table).Single());
        }

        private void Execute(string statement, bool unlessDone = false, string settings = null)
        {
            using (var connection = new SqlConnection(_sqlServer.ConnectionString))
            using (var command = new SqlCommand(statement, connection))
            {
                connection.Open();
                if (settings != null)
                {
                    // The @settings parameter is bound only when a value is given, and it is typed
                    // Xml to match the EINSTELLUNGEN column.
                    command.Parameters.Add("@settings", SqlDbType.Xml).Value = settings;
                }
                try
                {
                    command.ExecuteNonQuery();
                }
                catch (SqlException) when (unlessDone)
                {
                }
            }
        }
    }
}
