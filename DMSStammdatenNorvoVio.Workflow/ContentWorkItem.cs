/*
 * Drives the master data wizard and stores its options. At run start it opens the database
 * connection, loads the saved options XML from a settings table, decides between interactive and
 * batch mode and shows the start page view. StartWizard fills the exception lists and publishes
 * options, result and a change flag in State for the page views. It then adds the pages in order
 * and runs the wizard. In batch mode it waits for the first idle moment to run the transfer and
 * close the shell. Finishing interactively saves the options back to the table, and cancelling
 * asks the user before closing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;
using System.IO;

using Torderel.Framework.Diagnostics;
using Torderel.Framework.Environment;
using Torderel.Framework.Messages;
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.PresentationModel.Workspaces;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;
using DMSStammdatenNorvoVio.Interface;
using System.ComponentModel;
using Torderel.Framework.MicroParts.Wizard;
using System.Windows.Forms;


namespace DMSStammdatenNorvoVio.Workflow
{
    [WorkItem(typeof(IContentManager))]
    public class ContentWorkItem : UIWorkItem, IContentManager
    {
        #region Constants, Fields, Delegates
        /// <summary>
        /// A new GUID per instance, so the start page smart part key is unique to this work item.
        /// </summary>
        private readonly string _startPageSmartPartKey = Guid.NewGuid().ToString();
        private ISmartPart _runningSmartPart;
        private readonly IShellWorkspace _shellWorkspace;
        private IWizardWorkItem _wizardWorkItem;

        private IWorkItemManager _workItemManager;
        private IPresentationManager _presentationManager;
        private ISmartPartManager _smartPartManager;
        private IMessageManager _messageManager;
        private IContentManager _contentManager;

        /// <summary>
        /// Starts as default options and is replaced in OnRunStarted when saved settings exist.
        /// </summary>
        private DataTransferOptions _dataTransferOptions = new DataTransferOptions();

        private IConApiConnection _conApiConnection;
        private IDataTransferWorkItem _dataTransferWorkItem;

        /// <summary>
        /// Set in OnRunStarted, either by the component check or by a /batch argument; once true,
        /// nothing here resets it.
        /// </summary>
        private bool _isBatchMode;

        #endregion

        #region Properties
        protected IWizardWorkItem WizardWorkItem
        {
            get
            {
                // Resolved relative to this work item on first access and cached, so all Init
                // methods and event hooks work on the same wizard.
                if (_wizardWorkItem == null)
                    _wizardWorkItem = WorkItemManager.GetWorkItem<IWizardWorkItem>(this);
                return _wizardWorkItem;
            }
        }

        protected IWorkItemManager WorkItemManager
        {
            get
            {
                if (_workItemManager == null)
                    _workItemManager = Services.Get<IWorkItemManager>(true);
                return _workItemManager;
            }
        }

        private ISmartPartManager SmartPartManager
        {
            get
            {
                if (_smartPartManager == null)
                    _smartPartManager = Services.Get<ISmartPartManager>(true);
                return _smartPartManager;
            }
        }

        private IPresentationManager PresentationManager
        {
            get
            {
                if (_presentationManager == null)
                    _presentationManager = Services.Get<IPresentationManager>(true);
                return _presentationManager;
            }
        }

        protected IMessageManager MessageManager
        {
            get
            {
                if (_messageManager == null)
                    _messageManager = Services.Get<IMessageManager>(true);
                return _messageManager;
            }
        }


        protected IDataTransferWorkItem DataTransferWorkItem
        {
            get
            {
                if (_dataTransferWorkItem == null)
                    _dataTransferWorkItem = Services.Get<IDataTransferWorkItem>(true);
                return _dataTransferWorkItem;
            }
        }

        protected IContentManager ContentManager
        {
            get
            {
                if (_contentManager == null)
                    _contentManager = Services.Get<IContentManager>(true);
                return _contentManager;
            }
        }



        protected IConApiConnection ConApiConnection
        {
            get
            {
                if (_conApiConnection == null)
                    _conApiConnection = Services.Get<IConApiConnection>(true);
                return _conApiConnection;
            }
        }
        #endregion

        #region Constructor
        [InjectionConstructor]
        public ContentWorkItem([ServiceDependency]IShellWorkItem shellWorkItem)
        {
            this._shellWorkspace = shellWorkItem.Shell;
        }
        #endregion

        #region lifetime
        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Registers this instance as IContentManager, so later lookups of that interface,
            // including the ContentManager property, can resolve to this work item; OnTerminated
            // removes the registration.
            Services.RegisterDependency(typeof(IContentManager), this);
        }

        protected override void OnTerminated()
        {
            Services.UnregisterDependency(new DependencyResolutionLocatorKey(typeof(IContentManager)));
            base.OnTerminated();
        }
        protected override void OnRunStarted()
        {
            base.OnRunStarted();

            // ReadDataTransferOptions just below needs the connection.
            if (ConApiConnection.SqlConnection == null)
                ConApiConnection.Connect_DMSDB();

            string ms = ReadDataTransferOptions();

            // An empty string means no connection or no stored row, and in that case the default
            // options are kept.
            if (!string.IsNullOrEmpty(ms))
                _dataTransferOptions = DeserializeDataTransferOptions(ms);

            // Voreinstellung Batch-Modus   
            Torderel.Framework.Environment.IComponent oComponent = Services.Get<IEnvironmentManager>().GetComponent("K0000128");
            // Batch mode is preset when reading the component's program path throws; a successful
            // read leaves interactive mode.
            try
            {
                string sPFad = oComponent.ProgPath;
            }
            catch
            {
                _isBatchMode = true;
            }
            // über etxras Kommandozeile auch batch ausführen (überschreibt Vorbelegung)
            foreach (string Arg in CommandLineArguments.Arguments)
            {
                // Compared in lower case, so /BATCH or /Batch also switch to batch mode; other
                // arguments are ignored.
                if (Arg.ToLower() == "/batch")
                {
                    _isBatchMode = true;
                }
            }

            // The start page view gets this work item as parent and is closed again in CloseShell
            // through _runningSmartPart.
            _runningSmartPart = SmartPartManager.AddNewSmartPart(_startPageSmartPartKey, "DMSStammdatenNorvoVio.StartPageView", this);
            _shellWorkspace.Show(_runningSmartPart);
        }

        #endregion


        #region Private methods
        private void InitWizardWorkItem(IWorkspace workspace)
        {
            // The wizard is cleared first so nodes from an earlier setup are not kept.
            WizardWorkItem.ClearNodes();
            WizardWorkItem.Mode = WizardMode.Default;
            // Cancel, finishing and finished events route back here: cancel asks for confirmation,
            // finishing saves the options and finished closes the shell.
            WizardWorkItem.WizardCanceled += WizardCanceled;
            WizardWorkItem.WizardFinishing += WizardFinishing;
            WizardWorkItem.WizardFinished += WizardFinished;
            WizardWorkItem.Workspace = workspace;
            WizardWorkItem.ShowStartPage = false;
            WizardWorkItem.ShowEndPage = true;
            WizardWorkItem.ShowHelpButton = false;
        }

        private void RunWizardInBatchMode()
        {
            // optimize loaded events
            System.Windows.Forms.Application.Idle -= OnApplicationIdleLoaded;
            // Removing before adding keeps exactly one subscription even if this runs twice,
            // because removing an unattached handler does nothing.
            System.Windows.Forms.Application.Idle += OnApplicationIdleLoaded;
        }

        void OnApplicationIdleLoaded(object sender, EventArgs e)
        {
            // remove idle event
            System.Windows.Forms.Application.Idle -= OnApplicationIdleLoaded;
            if (_isBatchMode)
            {
                // In batch mode the wizard moves to the summary page before the transfer starts.
                WizardWorkItem.SelectStep(WizardWorkItem.GetNode("DMSStammdatenNorvoVio.WizardSummaryPageView"));
            }
            else
            {
                WizardWorkItem.FinishWizard(WizardWorkItem.GetNode("DMSStammdatenNorvoVio.WizardResultPageView"));
            }

            // start data transfer
            DataTransferWorkItem dataTransferWorkItem = this.WorkItems.AddNew<DataTransferWorkItem>("DMSStammdatenNorvoVio.Workflow.DataTransferWorkItem");
            dataTransferWorkItem.RunDataTransfer(_dataTransferOptions);
            WizardFinished();
        }


        private void WizardFinished(object sender, EventArgs e)
        {
            // the finish event should be received from completion or cancelation
            WizardFinished();
        }

        private void InitStartPage()
        {
            // Each Init method creates its view with a null key and this work item as parent, then
            // registers it under the view name, which GetNode later uses to find the page.
            var smartPart = SmartPartManager.AddNewSmartPart(null, "DMSStammdatenNorvoVio.WizardEmptyPageView", this);
            WizardWorkItem.AddNode("DMSStammdatenNorvoVio.WizardEmptyPageView", "empty page", smartPart, "empty page", WizardNodeState.NotCacheable);
        }

        private void InitAllgemeinPage()
        {
            var smartPart = SmartPartManager.AddNewSmartPart(null, "DMSStammdatenNorvoVio.WizardAllgemeinPageView", this);
            WizardWorkItem.AddNode("DMSStammdatenNorvoVio.WizardAllgemeinPageView",
                "Allgemein",
                smartPart,
                "Mit Hilfe des Assistenten haben Sie die Möglichkeit, in PELDEREL classic Ihre Stammdaten zu bestücken. Nach der Übernahme stehen Ihnen die Stammdaten zur Ablage der Dokumente zur Verfügung.",
                WizardNodeState.NotCacheable);
        }

        private void InitMandantenPage()
        {
            var smartPart = SmartPartManager.AddNewSmartPart(null, "DMSStammdatenNorvoVio.WizardMandantenPageView", this);
            WizardWorkItem.AddNode("DMSStammdatenNorvoVio.WizardMandantenPageView",
                "Unternehmen",
                smartPart,
                "Übernahme der Unternehmen aus TORDEREL Rechnungswesen",
                WizardNodeState.NotCacheable);
        }

        private void InitGeschaeftspartnerPage()
        {
            var smartPart = SmartPartManager.AddNewSmartPart(null, "DMSStammdatenNorvoVio.WizardGeschaeftspartnerPageView", this);
            WizardWorkItem.AddNode("DMSStammdatenNorvoVio.WizardGeschaeftspartnerPageView",
                "Geschäftspartner",
                smartPart,
                "Übernahme der Geschäftspartner aus TORDEREL Rechnungswesen",
                WizardNodeState.NotCacheable);
        }

        private void InitKostenstellenPage()
        {
            var smartPart = SmartPartManager.AddNewSmartPart(null, "DMSStammdatenNorvoVio.WizardKostenstellenPageView", this);
            WizardWorkItem.AddNode("DMSStammdatenNorvoVio.WizardKostenstellenPageView",
                "Kostenstellen",
                smartPart,
                "Übernahme der Kostenstellen und -träger zu den jeweiligen Unternehmen",
                WizardNodeState.NotCacheable);
        }

        private void InitSachkontenPage()
        {
            var smartPart = SmartPartManager.AddNewSmartPart(null, "DMSStammdatenNorvoVio.WizardSachkontenPageView", this);
            WizardWorkItem.AddNode("DMSStammdatenNorvoVio.WizardSachkontenPageView",
                "Sachkonten",
                smartPart,
                "Übernahme der Sachkonten zu den jeweiligen Unternehmen",
                WizardNodeState.NotCacheable);
        }

        private void InitArtikelPage()
        {
            var smartPart = SmartPartManager.AddNewSmartPart(null, "DMSStammdatenNorvoVio.WizardArtikelPageView", this);
            WizardWorkItem.AddNode("DMSStammdatenNorvoVio.WizardArtikelPageView",
                "Artikel",
                smartPart,
                "Übernahme der Artikelnummern und -bezeichnungen aus TORDEREL Auftragswesen",
                WizardNodeState.NotCacheable);
        }

        private void InitZusammenfassungPage()
        {
            // This node key is the one batch mode selects before the transfer.
            var smartPart = SmartPartManager.AddNewSmartPart(null, "DMSStammdatenNorvoVio.WizardSummaryPageView", this);
            WizardWorkItem.AddNode("DMSStammdatenNorvoVio.WizardSummaryPageView",
                "Zusammenfassung",
                smartPart,
                "Zusammenfassung der für die Stammdatenübernahme ausgewählten Optionen. Wählen Sie \"Fertig stellen\", um die Einstellungen zu speichern",
                WizardNodeState.NotCacheable);
        }


        private void InitResultsPage()
        {
            // This node key is the one OnApplicationIdleLoaded passes to FinishWizard.
            var smartPart = SmartPartManager.AddNewSmartPart(null, "DMSStammdatenNorvoVio.WizardResultPageView", this);
            WizardWorkItem.AddNode("DMSStammdatenNorvoVio.WizardResultPageView",
                "resultView",
                smartPart,
                "Ergebnis der Stammdatenübernahme",
                WizardNodeState.NotCacheable);
        }


        private void WizardFinished()
        {
            // Resolved through the IContentManager service, which OnInitialized registers as this
            // instance.
            ContentManager.CloseShell();
        }


        private void WizardFinishing(object sender, WizardCancelSelectionEventArgs e)
        {
            // Replaces the cached DataTransferWorkItem with the one found under this work item.
            _dataTransferWorkItem = Services.Get<IWorkItemManager>(true).GetWorkItem<IDataTransferWorkItem>(this);
            // Options are saved only in interactive mode; in batch mode the stored settings are
            // the input and stay unchanged.
            if (!_isBatchMode)
            {
                SerializeDataTransferOptions(_dataTransferOptions);
            }

        }
        private void WizardCanceled(object sender, WizardCancelSelectionEventArgs e)
        {
            // Only a Yes answer closes the shell; any other answer sets e.Cancel so the wizard
            // stays open.
            var result = MessageManager.Show<MessageResult>("DMS91000");

            if (result == MessageResult.Yes)
                WizardFinished();
            else
                e.Cancel = true;
        }
        #endregion

        #region IContentManager implementation

        #region Wizard

        public void StartWizard(IWorkspace workspace)
        {
            using (Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this))
            {
                InitWizardWorkItem(workspace);

                // Any change on the options sets the SomethingChanged flag in State; the flag
                // starts as false a few lines below.
                _dataTransferOptions.PropertyChanged += SelectedOptionsOnPropertyChanged;

                // get selection lists for GP, Unternehmen, ...
                Services.Get<IAusnahmelistenDataProvider>().FillAusnahmelisten(_dataTransferOptions);

                // The same options instance is stored, so changes made through State are seen
                // later by SerializeDataTransferOptions and by the batch transfer.
                State["DMSStammdatenNorvoVio.DataTransferOptions"] = _dataTransferOptions;
                State["DMSStammdatenNorvoVio.DataTransferResult"] = DataTransferResult;
                State["DMSStammdatenNorvoVio.SomethingChanged"] = false;

                // add pages to wizard
                InitStartPage();


                InitAllgemeinPage();
                InitMandantenPage();
                InitGeschaeftspartnerPage();
                InitKostenstellenPage();
                InitSachkontenPage();
                InitArtikelPage();
                InitZusammenfassungPage();
                InitResultsPage();

                WizardWorkItem.RunWizard();

                // Batch mode defers the transfer to an idle event, so it starts only after
                // RunWizard has shown the wizard.
                if (_isBatchMode)
                    RunWizardInBatchMode();
            }
        }

        public void StartCommandLineHelp(IWorkspace workspace)
        {
        }

        #endregion

        /// <summary>
        /// Reached from WizardFinished through ContentManager; the connection is dropped before the
        /// start page and the shell are closed.
        /// </summary>
        public void CloseShell()
        {
           // Disconnect verursacht das Cancel nach dem Anzeigen des Ergebnisdialogs
           ConApiConnection.Disconnect();
           _shellWorkspace.Close(_runningSmartPart);
           PresentationManager.CloseShell(_shellWorkspace);
        }
        #endregion


        #region User defined methods
        public void AusschlusslisteHinzufuegen()
        {
            // Null here, where AusschlusslisteBearbeiten stores the selected list, is what tells
            // adding apart from editing in the shared edit view.
            State["DMSStammdatenNorvoVio.AusnahmelisteBearbeiten"] = null;
            var smartPart = _smartPartManager.AddNewSmartPart(Guid.NewGuid().ToString(), "DMSStammdatenNorvoVio.WizardBearbeitenEinschlusslistePageView", this);

            // Each call opens the edit view in its own new SDI workspace with a fresh GUID key.
            var panelWorkSpace = Services.Get<IWorkspaceManager>().AddNewWorkspace(Guid.NewGuid().ToString() , "Torderel.Framework.PresentationModel.Workspaces.SdiWorkspace", this);

            panelWorkSpace.Show(smartPart);
        }

        public void AusschlusslisteBearbeiten(int countRow)
        {
            // countRow must be a valid index into Ausnahmelisten; the list object itself is
            // stored, so edits to it change the options directly.
            State["DMSStammdatenNorvoVio.AusnahmelisteBearbeiten"] = _dataTransferOptions.Ausnahmelisten[countRow];
            var smartPart = _smartPartManager.AddNewSmartPart(Guid.NewGuid().ToString(), "DMSStammdatenNorvoVio.WizardBearbeitenEinschlusslistePageView", this);

            var panelWorkSpace = Services.Get<IWorkspaceManager>().AddNewWorkspace(Guid.NewGuid().ToString(), "Torderel.Framework.PresentationModel.Workspaces.SdiWorkspace", this);

            panelWorkSpace.Show(smartPart);
        }


        protected DataTransferResult DataTransferResult
        {
            get
            {
                // The result is kept in State rather than in a field, so page views reading the
                // same key see it; it is null until something stores one.
                return State["DMSStammdatenNorvoVio.DataTransferResult"] as DataTransferResult;
            }
            set
            {
                // Assigning the value that is already stored is skipped, so State is not written
                // again.
                if ((State["DMSStammdatenNorvoVio.DataTransferResult"] as DataTransferResult) == value)
                    return;

                State["DMSStammdatenNorvoVio.DataTransferResult"] = value;
            }
        }

        /// <summary>
        /// Converts the options to XML text and passes it to WriteDataTransferOptions;
        /// DeserializeDataTransferOptions reverses this when the settings are loaded.
        /// </summary>
        public void SerializeDataTransferOptions(DataTransferOptions dataTransferOptions)
        {
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(DataTransferOptions));

            using (MemoryStream memStm = new MemoryStream())
            {
                xs.Serialize(memStm, dataTransferOptions);

                XmlTextWriter xtw = new XmlTextWriter(memStm, System.Text.Encoding.UTF8);
                xtw.Formatting = Formatting.Indented;

                // Serialize leaves the stream at its end, so it is rewound; without this ReadToEnd
                // would return an empty string.
                memStm.Position = 0;

                string result = new StreamReader(memStm).ReadToEnd();
                

                WriteDataTransferOptions(result);

            }
        }

        public DataTransferOptions DeserializeDataTransferOptions(string wert)
        {
            // The text is turned back into UTF-8 bytes for XmlSerializer; malformed XML makes
            // Deserialize throw InvalidOperationException, which OnRunStarted does not catch.
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(wert);

            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(DataTransferOptions));
            using (MemoryStream memStm = new MemoryStream(byteArray))
            {
                return (DataTransferOptions)xs.Deserialize(memStm);
            }
        }


        private void WriteDataTransferOptions(string ms)
        {
            if (ConApiConnection.SqlConnection != null)
            {
                // The row count chooses the statement: exactly one row is updated in place, and
                // any other count inserts a new row.
                int lcount = 0;
                using (var sql = new SqlCommand())
                {
                    sql.Connection = ConApiConnection.SqlConnection;
                    sql.CommandText = "SELECT COUNT(*) FROM N_STAMMDATEN_EINSTELLUNGEN";
                    lcount = (int)sql.ExecuteScalar();
                }
                try
                {
                    if (lcount == 1)
                    {
                        using (var sqlUpdate = new SqlCommand("UPDATE N_STAMMDATEN_EINSTELLUNGEN SET EINSTELLUNGEN= @ms", ConApiConnection.SqlConnection))
                        {
                            // Sent as an Xml-typed parameter, so the text reaches the xml column
                            // without being built into the SQL string.
                            sqlUpdate.Parameters.Add("@ms", SqlDbType.Xml).Value = ms;
                            sqlUpdate.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        using (var sqlInsert = new SqlCommand("INSERT INTO N_STAMMDATEN_EINSTELLUNGEN (EINSTELLUNGEN) Values(@ms)", ConApiConnection.SqlConnection))
                        {
                            sqlInsert.Parameters.Add("@ms", SqlDbType.Xml).Value = ms;
                            sqlInsert.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only write failures are traced; the count query sits outside the try, so its
                    // errors reach the caller.
                    Tracer.ErrorException(Namespace.TraceCategory, ex);
                }
            }
        }

        /// <summary>
        /// Returns the stored options XML, or an empty string when there is no connection, no row
        /// or a null column value.
        /// </summary>
        private string ReadDataTransferOptions()
        {
            string sms = "";
            if (ConApiConnection.SqlConnection != null)
            {
                using (var sql = new SqlCommand())
                {
                    sql.Connection = ConApiConnection.SqlConnection;
                    sql.CommandText = "SELECT 1 FROM sys.tables WHERE name = 'N_STAMMDATEN_EINSTELLUNGEN'";
                    // Creates the one-column xml settings table on first use, so the SELECT below
                    // and the writes in WriteDataTransferOptions find it.
                    if (sql.ExecuteScalar() == null)
                    {
                        // Table does not exist, therefore create it
                        sql.CommandText = "CREATE TABLE N_STAMMDATEN_EINSTELLUNGEN (EINSTELLUNGEN xml)";
                        sql.ExecuteNonQuery();
                    }
                    sql.CommandText = "SELECT * FROM N_STAMMDATEN_EINSTELLUNGEN";

                    SqlDataReader reader = sql.ExecuteReader();

                    using (DataTable dt = new DataTable())
                    {
                        dt.Load(reader);

                        foreach (DataRow row in dt.Rows)
                        {
                            // Only the first row is used; the loop breaks after it.
                            sms = (row["EINSTELLUNGEN"]).ToString();
                            break;
                        }
                        reader.Close();
                    }
                }
            }
            return sms;
        }
        public void AusschlusslisteLöschen(int countRow)
        {
            // Removes the entry found at countRow, so countRow must be a valid index.
            _dataTransferOptions.Ausnahmelisten.Remove(_dataTransferOptions.Ausnahmelisten[countRow]);
        }
        #endregion

        #region PropertyChanged event
        private void SelectedOptionsOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Set on any property change without comparing values, so it marks that something was
            // edited, not that the options differ.
            State["DMSStammdatenNorvoVio.SomethingChanged"] = true;
        }
        #endregion
    }
}
