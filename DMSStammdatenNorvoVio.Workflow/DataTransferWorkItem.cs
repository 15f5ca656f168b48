/*
 * Runs one master data transfer on request. It loads and activates the data and business plug-ins,
 * opens the database connection when a business partner GUID is set, and shows an indeterminate
 * wait dialog. It then hands the options, the dialog and a result object to the transfer manager.
 * The connection and the dialog are released in a finally block, so they close even when the
 * transfer throws. Services are resolved lazily and cached in fields on first use, and the result
 * object that the manager fills is the one returned to the caller.
 */
using DMSStammdatenNorvoVio.Interface;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.Messages;
using Torderel.Framework.PresentationModel;
using Torderel.Framework.WorkItemModel;
using System;
using System.Windows.Forms;

namespace DMSStammdatenNorvoVio.Workflow
{
    [WorkItem(typeof(IDataTransferWorkItem))]
    public sealed class DataTransferWorkItem : UIWorkItem, IDataTransferWorkItem
    {
        #region Member Variables
        private IMessageManager _messageManager;
        private IDataTransferManager _dataTransferManager;
        private IWaitDialogManager _waitDialogManager;

        /// <summary>
        /// Created on first read of DataTransferResult and then kept, so repeated transfers on this
        /// work item write into the same result object.
        /// </summary>
        private DataTransferResult _dataTransferResult;

        // connection
        private IConApiConnection _conApiConnection;

        #endregion

        #region Properties
        private IMessageManager MessageManager
        {
            get
            {
                if (_messageManager == null)
                    _messageManager = Services.Get<IMessageManager>(true);
                return _messageManager;
            }
        }

        private IDataTransferManager DataTransferManager
        {
            get
            {
                if (_dataTransferManager == null)
                    _dataTransferManager = Services.Get<IDataTransferManager>(true);
                return _dataTransferManager;
            }
        }

        private IWaitDialogManager WaitDialogManager
        {
            get
            {
                if (_waitDialogManager == null)
                    _waitDialogManager = Services.Get<IWaitDialogManager>(true);
                return _waitDialogManager;
            }
        }


        // connection

        private IConApiConnection ConApiConnection
        {
            get
            {
                if (_conApiConnection == null)
                    _conApiConnection = Services.Get<IConApiConnection>(true);
                return _conApiConnection;
            }
        }

        private DataTransferResult DataTransferResult
        {
            get
            {
                return _dataTransferResult ?? (_dataTransferResult = new DataTransferResult());
            }
            set
            {
                _dataTransferResult = value;
            }
        }
        #endregion

        #region Public Methods
        public DataTransferResult RunDataTransfer(DataTransferOptions dataTransferOptions)
        {
            using(Tracer.TraceMethod(Level.Info, Namespace.TraceCategory, this, dataTransferOptions))
            {

            // Both plug-ins are loaded and activated before DataTransferManager is first resolved
            // further down.
            var pluginManager = Services.Get<Torderel.Framework.PlugInModel.IPlugInManager>();

            pluginManager.LoadPlugIn("DMSStammdatenNorvoVio.Data");
            pluginManager.LoadPlugIn("DMSStammdatenNorvoVio.Business");
            pluginManager.ActivatePlugIns();

            IWaitDialog waitDialog = null;

                // connection
                if (dataTransferOptions.GeschaeftspartnerGuid != null )
                     ConApiConnection.Connect_DMSDB();

                Guard.ArgumentNotNull(dataTransferOptions, "DataTransferOptions");

                // there are problems with the trace output asynchronicity
                // if you will use a UI element as parent of the wait dialog
                Run();
                try
                {
                    // create a wait dialog as child of the workitem, but set the shellworkspace as owner
                    waitDialog = WaitDialogManager.CreateWaitDialogInOwnThreadIndeterminateShowSubStatusText(this, true, false, null, ("Stammdatenübernahme"), false);
                }
                catch (Exception ) 
                { 

                }
                // start data transfer
                try
                {
                    DataTransferManager.ExecuteMasterDataTransfer(waitDialog, dataTransferOptions, DataTransferResult);
                }

                catch (Exception e)
                {
                    // Failures are shown to the user with message and stack trace instead of being
                    // rethrown, so the caller always receives the result object.
                    MessageBox.Show(e.Message + "\n\n" + e.StackTrace);
                }

                finally
                {
                    // connection
                    if (dataTransferOptions.GeschaeftspartnerGuid != null)
                        ConApiConnection.Disconnect();

                    // close wait dialog
                    if(waitDialog != null)
                        waitDialog.Close();
                }


                return DataTransferResult;
            }
        }
        #endregion
    }
}
