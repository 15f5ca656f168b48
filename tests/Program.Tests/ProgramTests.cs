// Tests of the master-data transfer program as its start joins the parts: the database connection and
// exception lists of part 002, and the wizard of parts 005 and 001 against the SQL Server stand-in.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DMSStammdatenNorvoVio.Interface;
using DMSStammdatenNorvoVio.Workflow;
using Tests.Shared;
using Torderel.Framework.Messages;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.PresentationModel;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Each test runs its own database server from SqlServerStandIn and points the program's
    /// settings at it through a temporary ini file named in DMS_INI. Dispose resets the static
    /// message answer and the variable, disposes every open form, stops the server and deletes the
    /// ini.
    /// </summary>
    public sealed class ProgramTests : IDisposable
    {
        private readonly SqlServerStandIn _server = new SqlServerStandIn();
        private readonly string _iniPath = Path.GetTempFileName();
        private readonly List<string> _messagesShown = new List<string>();

        public ProgramTests()
        {
            File.WriteAllText(_iniPath, "[TORDEREL Database]\nDatabase=DATABASE=127.0.0.1," + _server.Port + "\\DMS\n");
            // The variable is process-wide, so every settings read in this process uses this file
            // until Dispose clears it.
            System.Environment.SetEnvironmentVariable("DMS_INI", _iniPath);
            CommandLineArguments.Arguments = new string[0];
        }

        public void Dispose()
        {
            // Answer is static; resetting it keeps one test's scripted answers out of the next
            // test.
            MessageManager.Answer = null;
            System.Environment.SetEnvironmentVariable("DMS_INI", null);
            // ToList copies the collection first, because disposing a form removes it from
            // Application.OpenForms during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
            _server.Dispose();
            File.Delete(_iniPath);
        }

        [Fact]
        public void ExceptionListsAreReadFromTheDatabaseNamedInTheSettings()
        {
            Execute("INSERT INTO N_STAMMDATEN_AUSNAHMELISTEN (SYSROWID, BERATER_NR, TYP) VALUES ('a1', '4711', 'Einschlussliste'), ('a2', '4712', 'Ausschlussliste')");
            // Client numbers link to their list through AUSNAHMELISTE_GUID, so list a1 gets 1001
            // and 1002 and list a2 gets 2001.
            Execute("INSERT INTO N_STAMMDATEN_MDT_NR (SYSROWID, AUSNAHMELISTE_GUID, MANDANT_NR) VALUES ('m1', 'a1', 1001), ('m2', 'a1', 1002), ('m3', 'a2', 2001)");
            var root = ShellApplication.CreateRootWorkItem();
            root.Services.Get<IPlugInManager>(true).LoadPlugIn("DMSStammdatenNorvoVio.CommonServices");

            Assert.True(root.Services.Get<IConApiConnection>(true).Connect_DMSDB());
            var options = new DataTransferOptions();
            root.Services.Get<IAusnahmelistenDataProvider>(true).FillAusnahmelisten(options);

            // Each list becomes "Berater|Typ|Werte" and the results are sorted, so the order of
            // rows from the database does not matter. Werte joins the numbers with semicolons.
            Assert.Equal(new[] { "4711|Einschlussliste|1001;1002", "4712|Ausschlussliste|2001" },
                options.Ausnahmelisten.Select(liste => liste.Berater + "|" + liste.Typ + "|" + liste.Werte).OrderBy(text => text));
        }

        [Fact]
        public void FinishingTheWizardStoresTheOptionsForTheNextStart()
        {
            ShellApplication first = StartProgram();
            Click(first, "nextButton");
            Click(first, "nextButton");
            // Two Next clicks reach the page with KundenBox. Waiting for its binding lets the
            // check reach the bound options instead of being overwritten when the binding is
            // added.
            PumpUntil(() => Find(first, "KundenBox").DataBindings.Count > 0);
            ((CheckBox)Find(first, "KundenBox")).Checked = true;
            while (Find(first, "nextButton").Enabled)
            {
                Click(first, "nextButton");
            }
            Click(first, "finishButton");
            Click(first, "finishButton");
            // PumpUntil also returns after ten seconds, so the assertion below reports a window
            // that never closed.
            PumpUntil(() => first.Shell.IsDisposed);
            Assert.True(first.Shell.IsDisposed);

            // A second start in the same process reads the options the first start stored:
            // KundenUebernehmen set, LieferantenUebernehmen not.
            ShellApplication second = StartProgram();

            Assert.True(Options(second).KundenUebernehmen);
            Assert.False(Options(second).LieferantenUebernehmen);
        }

        [Fact]
        public void CancellingWithNoKeepsTheWizardOpen()
        {
            // Every message id is recorded, and the message shown on cancel is answered No.
            MessageManager.Answer = id => { _messagesShown.Add(id); return MessageResult.No; };
            ShellApplication application = StartProgram();

            Click(application, "cancelButton");

            Assert.Equal(new[] { "DMS91000" }, _messagesShown);
            // After that single message the window stays open: the shell is not disposed and Next
            // is still visible.
            Assert.False(application.Shell.IsDisposed);
            Assert.True(Find(application, "nextButton").Visible);
        }

        [Fact]
        public void TheEditDialogRefusesADuplicateAdviser()
        {
            MessageManager.Answer = id => { _messagesShown.Add(id); return MessageResult.OK; };
            ShellApplication application = StartProgram();
            ((RadioButton)Find(application, "Berater_MDTButton")).PerformClick();
            bool refusedDialogStayedOpen = false;

            // The first dialog adds adviser 4711 and the second enters the same number. After the
            // second OK, the dialog is checked for still being open and then cancelled.
            InDialog(application, "HinzufügenButton", "4711", dialog => { });
            InDialog(application, "HinzufügenButton", "4711", dialog => refusedDialogStayedOpen = CloseWithCancel(dialog));

            Assert.Equal(new[] { "DMS91001" }, _messagesShown);
            Assert.True(refusedDialogStayedOpen);
            Assert.Equal(new[] { "4711" }, Options(application).Ausnahmelisten.Select(liste => liste.Berater));
        }

        [Fact]
        public void ARefusedEditKeepsTheEntry()
        {
            Execute("INSERT INTO N_STAMMDATEN_AUSNAHMELISTEN (SYSROWID, BERATER_NR, TYP) VALUES ('a1', '4711', 'Einschlussliste'), ('a2', '4712', 'Ausschlussliste')");
            MessageManager.Answer = id => { _messagesShown.Add(id); return MessageResult.OK; };
            ShellApplication application = StartProgram();
            // ClearSelection runs first so that row 1 alone is selected when Bearbeiten opens the
            // edit dialog.
            var grid = (DataGridView)Find(application, "BeraterMandantExtendedGrid");
            grid.ClearSelection();
            grid.Rows[1].Selected = true;
            bool refusedDialogStayedOpen = false;

            // Entering 4711 for that row is refused with one message, and both database entries
            // remain.
            InDialog(application, "BearbeitenButton", "4711", dialog => refusedDialogStayedOpen = CloseWithCancel(dialog));

            Assert.Equal(new[] { "DMS91001" }, _messagesShown);
            Assert.True(refusedDialogStayedOpen);
            Assert.Equal(new[] { "4711", "4712" }, Options(application).Ausnahmelisten.Select(liste => liste.Berater).OrderBy(berater => berater));
        }

        [Fact]
        public void TheTransferWaitDialogClosesWhenItsWorkItemEnds()
        {
            var root = ShellApplication.CreateRootWorkItem();
            root.Services.Get<IPlugInManager>(true).LoadPlugIn("DMSStammdatenNorvoVio.Presentation");
            var transfer = root.WorkItems.AddNew<UIWorkItem>("transfer");
            // The dialog belongs to the transfer work item; none of the code below touches the
            // dialog itself.
            IWaitDialog waitDialog = root.Services.Get<IWaitDialogManager>(true).CreateWaitDialogInOwnThreadIndeterminateShowSubStatusText(transfer, true, false, null, "Stammdatenübernahme", false);

            transfer.Terminate();

            Assert.True(((Form)waitDialog.PlatformObject).IsDisposed);
        }

        /// <summary>Starts the program as its Main does and shows its window.</summary>
        private static ShellApplication StartProgram()
        {
            var application = new ShellApplication();
            application.LoadPlugIns("DMSStammdatenNorvoVio.CommonServices", "DMSStammdatenNorvoVio.Presentation");
            application.Start<MainWorkItem>();
            application.Shell.Show();
            // Returns once the wizard's Next button is found anywhere in the window's nested
            // controls, pumping messages until then.
            PumpUntil(() => application.Shell.Controls.Find("nextButton", true).Any());
            return application;
        }

        /// <summary>Lets the window handle its messages until the condition holds (at most ten seconds).</summary>
        private static void PumpUntil(Func<bool> condition)
        {
            // The condition is tested before each 20 ms round, for at most 500 rounds. On timeout
            // it returns without error and leaves the check to the caller.
            for (int waited = 0; !condition() && waited < 10000; waited += 20)
            {
                // The tests never call Application.Run, so DoEvents is what lets the window handle
                // its queued messages.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>Clicks the button of the Allgemein page; in the modal edit dialog that opens, enters the adviser,
        /// presses OK and then hands the dialog to afterOk.</summary>
        private static void InDialog(ShellApplication application, string button, string berater, Action<Form> afterOk)
        {
            EventHandler onIdle = null;
            Form seen = null;
            // The modal dialog runs its own message loop, which raises Application.Idle, so this
            // handler runs while Click is still blocked showing the dialog.
            onIdle = (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && form.Controls.Find("BeraterTextBox", true).Any());
                // Idle fires again and again while a refused dialog stays open, so seen keeps the
                // handler from filling in and confirming the same dialog twice.
                if (dialog == null || dialog == seen)
                {
                    return;
                }
                seen = dialog;
                dialog.Controls.Find("BeraterTextBox", true)[0].Text = berater;
                ((Button)dialog.Controls.Find("OkButton", true)[0]).PerformClick();
                // Unsubscribed before afterOk, so later idle events are ignored even after afterOk
                // closes the dialog.
                Application.Idle -= onIdle;
                afterOk(dialog);
            };
            Application.Idle += onIdle;
            Click(application, button);
            // Covers the case where no dialog appeared; removing a handler that is not attached
            // does nothing.
            Application.Idle -= onIdle;
        }

        /// <summary>Answers whether the dialog was still open, and closes it with its cancel button.</summary>
        private static bool CloseWithCancel(Form dialog)
        {
            // Read before the cancel click, so a dialog that stayed open after a refused OK
            // answers true.
            bool open = dialog.Visible;
            ((Button)dialog.Controls.Find("AbbrechenButton", true)[0]).PerformClick();
            return open;
        }

        private static DataTransferOptions Options(ShellApplication application)
        {
            // The options sit in the state of the only child of the root's only child work item.
            // Single throws if either level holds more or fewer than one.
            return (DataTransferOptions)application.RootWorkItem.WorkItems.Single().WorkItems.Single().State["DMSStammdatenNorvoVio.DataTransferOptions"];
        }

        private static Control Find(ShellApplication application, string name)
        {
            return application.Shell.Controls.Find(name, true).Single();
        }

        private static void Click(ShellApplication application, string name)
        {
            ((Button)Find(application, name)).PerformClick();
            Application.DoEvents();
        }

        private void Execute(string sql)
        {
            // Each statement uses a fresh connection that is opened and disposed here; the
            // server's connection string turns pooling off.
            using (var connection = new SqlConnection(_server.ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
