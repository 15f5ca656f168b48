// Tests of the DocTray association index mask (009), driven as the tray host drives it: the provider is found by
// the framework's work-item manager, shows its mask for a tray document and archives it into the DMS database
// (the SQL Server stand-in with the example's master data).
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using PeldeRel.Dokumentekorb.Common;
using PeldeRel.Dokumentekorb.Public;
using Tests.Shared;
using Torderel.Framework.Extenders;
using Torderel.Framework.Interface;
using Torderel.Framework.Messages;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.Validation;
using Torderel.Framework.Windows.Forms;
using Torderel.Framework.WorkItemModel;
using Torderel.PeldeRel.DocTrayPlugIn.Interface.AssociationComponent;
using Torderel.PeldeRel.DocTrayPlugIn.Workflow.Association;
using Torderel.PeldeRel.Shared.Interfaces.DomainModel;
using Xunit;

namespace DocTray.Tests
{
    /// <summary>
    /// Through IClassFixture, one server, INI file and store folder are shared by all tests of the
    /// class.
    /// </summary>
    public sealed class DmsFixture : IDisposable
    {
        public DmsFixture()
        {
            Server = new SqlServerStandIn();
            using (var connection = new SqlConnection(Server.ConnectionString))
            {
                connection.Open();
                // The script is split at every ';' and only the pieces that contain INSERT are
                // run.
                foreach (string statement in File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.sql")).Split(';').Where(s => s.Contains("INSERT")))
                {
                    // Each piece is cut to start at its INSERT keyword, so any text before it in
                    // the same piece is dropped.
                    new SqlCommand(statement.Substring(statement.IndexOf("INSERT")), connection).ExecuteNonQuery();
                }
            }
            string settings = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DMS.ini"));
            IniPath = Path.Combine(Path.GetTempPath(), "doctray-" + Guid.NewGuid().ToString("N") + ".ini");
            StorePath = Path.ChangeExtension(IniPath, null);
            File.WriteAllText(IniPath, settings.Replace("127.0.0.1,14330", "127.0.0.1," + Server.Port)
                + Environment.NewLine + "[TORDEREL Store]" + Environment.NewLine + "Path=" + StorePath + Environment.NewLine);
            Environment.SetEnvironmentVariable("DMS_INI", IniPath);
        }

        public SqlServerStandIn Server { get; }
        public string IniPath { get; }
        public string StorePath { get; }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DMS_INI", null);
            File.Delete(IniPath);
            // The store folder may not exist, for example when no document was archived.
            if (Directory.Exists(StorePath))
            {
                Directory.Delete(StorePath, true);
            }
            Server.Dispose();
        }
    }

    /// <summary>
    /// The fixture is shared across tests, but every test builds its own tray, provider, document
    /// file and list of shown messages.
    /// </summary>
    public class AssociationMaskProviderTests : IClassFixture<DmsFixture>, IDisposable
    {
        private readonly DmsFixture _fixture;
        private readonly List<string> _shown = new List<string>();
        private readonly ExtenderCatalog _extenders = new ExtenderCatalog();
        private readonly ListMessageListener _messages = new ListMessageListener();
        private readonly TrayDocument _document;
        private readonly IIndexMaskProvider _provider;
        private readonly AssociationMaskPresentation _presentation;

        public AssociationMaskProviderTests(DmsFixture fixture)
        {
            _fixture = fixture;
            // Answer is static, so it captures every message id the plug-in shows and answers No.
            // Dispose resets it to null so later tests are not affected.
            MessageManager.Answer = id => { _shown.Add(id); return MessageResult.No; };
            string file = Path.Combine(Path.GetTempPath(), "Protokoll-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "Protokoll");
            // The new GUID is the key that ReadRow looks up in UNIQUE_DOK_ID.
            _document = new TrayDocument(file) { Guid = Guid.NewGuid() };

            WorkItem tray = new WorkItem();
            tray.Services.Add<IMessageManager>(new MessageManager());
            tray.Services.Add<ISmartPartManager>(new SmartPartManager());
            tray.Services.Add<IRulesEngine>(new RulesEngine());
            tray.Services.Add(_extenders);
            // The services must be registered before the plug-in loads, because the work-item
            // manager then finds the provider in this tray.
            new PlugInManager(tray).LoadPlugIn("Torderel.PeldeRel.DocTrayPlugIn.Workflow");
            _provider = new WorkItemManager().GetWorkItem<IIndexMaskProvider>(tray);
            ((WorkItem)_provider).Run();
            _provider.SelectedDocument = _document;
            _provider.ShowIndexMask(new DeckWorkspace(), _messages, new IndexMaskBehaviorData { ShowDokuNr = true });
            // The presentation is read from the work item's state after ShowIndexMask. The tests
            // then set their choices on it directly instead of through the mask.
            _presentation = (AssociationMaskPresentation)((WorkItem)_provider).State["PeldeRel.Dokumentekorb.Presentation.StateKey.AssociationMaskPresentation"];
        }

        public void Dispose()
        {
            MessageManager.Answer = null;
            ((WorkItem)_provider).Terminate();
            File.Delete(_document.Files[0]);
        }

        [Fact]
        public void Archive_WritesTheIndexRowWithFilingPlanPersonAndDates()
        {
            _presentation.SelectedClientId = "000000100";
            _presentation.SelectedBereich = "1";
            _presentation.SelectedOrdner = "10";
            _presentation.SelectedRegister = "100";
            _presentation.SelectedPerson = "P1";
            _presentation.SelectedOccasion = "1";
            _presentation.Topic = "Vorstandssitzung";
            _presentation.DocumentDate = new DateTime(2026, 3, 1);
            _presentation.ReminderDate = DateTime.Today.AddDays(7);

            // Archive returns the documents it actually archived. The other tests expect it to
            // return an empty list when it refuses.
            IList<ITrayDocument> archived = _provider.Archive(new List<ITrayDocument> { _document });

            Assert.Equal(new[] { _document }, archived);
            Dictionary<string, object> row = ReadRow();
            // The labels are not set by the test; they come from the Sample.sql master data for
            // the chosen keys.
            Assert.Equal("Gremien", row["ARP_BEREICH_BEZ"]);
            Assert.Equal("Vorstand", row["ARP_ORDNER_BEZ"]);
            Assert.Equal("Protokolle", row["ARP_REGISTER_BEZ"]);
            Assert.Equal("Berger, Anna", row["PERSON_KURZNAME"]);
            Assert.Equal("K-0815", row["PERSON_KENNUMMER"]);
            Assert.Equal("Landesverband Nord", row["MANDANT_BEZ"]);
            Assert.Equal("Vorstandssitzung", row["BETREFF"]);
            Assert.Equal("MV26", row["EREIGNIS_KÜRZEL"]);
            Assert.Equal(new DateTime(2026, 3, 1), row["DOKU_DATUM"]);
            Assert.Equal(DateTime.Today.AddDays(7), row["WV_DATUM"]);
            // A reminder date is set, so WV_CHECK is expected to be 1.
            Assert.Equal(1, row["WV_CHECK"]);
            // Exactly one message is shown and answered No, and the document is still archived.
            Assert.Equal(new[] { "DKO10053" }, _shown);
        }

        [Fact]
        public void Archive_RefusesAFilingPlanThatNeedsAPersonWithoutOne()
        {
            _presentation.SelectedBereich = "2";
            // A filing plan is chosen but no person is set, which leads to the refusal below.
            _presentation.SelectedOrdner = "20";

            IList<ITrayDocument> archived = _provider.Archive(new List<ITrayDocument> { _document });

            Assert.Empty(archived);
            Assert.Equal(new[] { "DKO10078" }, _shown);
            Assert.Null(ReadRow());
        }

        [Fact]
        public void Archive_StopsWhenAPastReminderDateIsAnsweredNo()
        {
            _presentation.SelectedBereich = "1";
            // A reminder date in the past makes the plug-in ask, and the Answer hook replies No.
            _presentation.ReminderDate = DateTime.Today.AddDays(-1);

            IList<ITrayDocument> archived = _provider.Archive(new List<ITrayDocument> { _document });

            Assert.Empty(archived);
            Assert.Equal(new[] { "DKO10074" }, _shown);
            Assert.Null(ReadRow());
        }

        [Fact]
        public void Archive_StopsWhenTheTopicValidatorReportsAFinding()
        {
            _extenders.Add(new TopicLengthValidator());
            _presentation.SelectedBereich = "1";
            _presentation.SelectedTopicRule = "1";
            // The topic is 24 characters long, over the validator's limit of 20.
            _presentation.Topic = "Vorstandssitzung im März";

            IList<ITrayDocument> archived = _provider.Archive(new List<ITrayDocument> { _document });

            Assert.Empty(archived);
            // The finding goes to the message listener given to ShowIndexMask, not to the message
            // manager, which is why _shown stays empty.
            Assert.Equal(new[] { "Protokoll: Betreff zu lang" }, _messages.Messages);
            Assert.Empty(_shown);
            Assert.Null(ReadRow());
        }

        /// <summary>Refuses topics longer than 20 characters, naming the topic rule of the context.</summary>
        private sealed class TopicLengthValidator : ITopicValidatorExtender
        {
            private string _topic;

            public object ObjectToValidate
            {
                // The value is only stored here; Validate later checks this stored topic and not
                // its target argument.
                set { _topic = (string)value; }
            }

            public IValidationResultCollection Validate(object target, ExtenderContext context)
            {
                var results = new ValidationResultCollection();
                if (_topic.Length > 20)
                {
                    // The top of the context stack is cast to IBetreffKnigge. Its description is
                    // "Protokoll" for topic rule 1, which gives the expected text "Protokoll:
                    // Betreff zu lang".
                    results.Add(new ValidationResult(((IBetreffKnigge)context.Peek().Instance).Description + ": Betreff zu lang"));
                }
                return results;
            }
        }

        private Dictionary<string, object> ReadRow()
        {
            using (var connection = new SqlConnection(_fixture.Server.ConnectionString))
            using (var command = new SqlCommand("SELECT * FROM I_KAMMER WHERE UNIQUE_DOK_ID = @uid", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("@uid", _document.Guid.ToString());
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Returns the first matching row as a column-to-value map, or null when the
                    // document has no index row.
                    return reader.Read() ? Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, reader.GetValue) : null;
                }
            }
        }
    }
}
