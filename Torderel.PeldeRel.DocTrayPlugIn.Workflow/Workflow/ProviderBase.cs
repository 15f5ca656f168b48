/*
 * Base of the DocTray plug-in's index-mask providers: a work item that keeps the selected tray document, the mask's
 * presentation and the host's message listener, runs the validation extenders before it hands the document to the
 * derived provider's archive, and supplies the DMS access, the wait dialog and the common index fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PeldeRel.Dokumentekorb.Common;
using PeldeRel.Dokumentekorb.Public;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.Messages;
using Torderel.Framework.PresentationModel.Workspaces;
using Torderel.Framework.Validation;
using Torderel.Framework.WorkItemModel;
using Torderel.PeldeRel.DocTrayPlugIn.Data.Dms;
using Torderel.PeldeRel.DocTrayPlugIn.Interface.Common;

namespace Torderel.PeldeRel.DocTrayPlugIn.Workflow
{
  public abstract class ProviderBase : WorkItem
  {
    private SaperionAccessController _saperionAccessController;
    private IDmsEnvironmentManager _dmsEnvironmentManager;
    private ValidationManager _validationManager;
    private Form _waitDialog;

    /// <summary>
    /// The tray document the mask's values belong to
    /// </summary>
    public ITrayDocument SelectedDocument { get; set; }

    public IndexMaskBehaviorData IndexMaskBehaviorData { get; set; }

    /// <summary>
    /// The presentation of the shown index mask
    /// </summary>
    protected object PresentationBase { get; set; }

    /// <summary>
    /// The host's list for data-quality and validation messages
    /// </summary>
    protected IListMessageListener DataQualityMessageListener { get; set; }

    protected IMessageManager MessageManager
    {
      get { return Services.Get<IMessageManager>(true); }
    }

    protected ValidationManager ValidationManager
    {
      get { return _validationManager ?? (_validationManager = new ValidationManager()); }
    }

    /// <summary>
    /// The DMS link of the host, or an own one that logs in on first use
    /// </summary>
    protected SaperionAccessController SaperionAccessController
    {
      get { return _saperionAccessController ?? (_saperionAccessController = Services.Get<SaperionAccessController>() ?? new SaperionAccessController()); }
    }

    protected IDmsEnvironmentManager DmsEnvironmentManager
    {
      get { return _dmsEnvironmentManager ?? (_dmsEnvironmentManager = Services.Get<IDmsEnvironmentManager>() ?? new DmsEnvironmentManager()); }
    }

    public virtual void ShowIndexMask(IWorkspace workspace, IListMessageListener dataQualityMessageListener, IndexMaskBehaviorData initialIndexMaskBehaviorData)
    {
      DataQualityMessageListener = dataQualityMessageListener;
      if (initialIndexMaskBehaviorData != null)
      {
        IndexMaskBehaviorData = initialIndexMaskBehaviorData;
      }
    }

    protected abstract IList<ITrayDocument> ArchiveDocuments(IList<ITrayDocument> selectedDocuments);

    protected abstract Guid? ArchiveDocumentToDms(ITrayDocument selectedDocument);

    /// <summary>
    /// Adds the results of the mask's own validation extenders
    /// </summary>
    protected virtual void CallValidationExtenders(IValidationResultCollection resultCollection)
    {
    }

    /// <summary>
    /// Keeps the documents that have files; containers without files of their own are left out
    /// </summary>
    protected IList<ITrayDocument> FilterDocumentAndContainerList(IList<ITrayDocument> documents)
    {
      return (documents ?? new List<ITrayDocument>()).Where(d => d != null && d.Files.Count > 0).ToList();
    }

    /// <summary>
    /// Runs the validation extenders and archives the document when none reports a finding
    /// </summary>
    /// <returns>true when the document was archived</returns>
    protected bool DoValidationAndArchiveDocument(ITrayDocument document, object presentation, string programPart, string presentationTypeName)
    {
      using (IMethodTrace trace = Tracer.TraceMethod(Level.Medium, Namespace.TraceCategory, this, programPart))
      {
        if (presentation == null)
        {
          Tracer.Error(Namespace.TraceCategory, "{0}: no {1} shown", programPart, presentationTypeName);
          trace.SetMethodReturnValue(false);
          return false;
        }
        ClearOldValidationMessages();
        IValidationResultCollection results = new ValidationResultCollection();
        CallValidationExtenders(results);
        foreach (IValidationResult validationResult in results)
        {
          DataQualityMessageListener?.AddMessage(validationResult.Message);
        }
        bool archived = false;
        if (results.Count == 0)
        {
          HourGlassWaitCursor.Enabled = true;
          try
          {
            archived = ArchiveDocumentToDms(document).HasValue;
          }
          finally
          {
            HourGlassWaitCursor.Enabled = false;
          }
        }
        trace.SetMethodReturnValue(archived);
        return archived;
      }
    }

    protected void ClearOldValidationMessages()
    {
      DataQualityMessageListener?.Clear();
    }

    /// <summary>
    /// Waits for the DMS login
    /// </summary>
    protected bool CheckSaperionAccessSuccess(bool showMessage)
    {
      return SaperionAccessController.WaitForLogInAndShowMessage(MessageManager, this, showMessage);
    }

    protected string GetDocumentName()
    {
      return SelectedDocument.Name;
    }

    protected List<string> BuildFileList(ITrayDocument document)
    {
      return new List<string>(document.Files);
    }

    /// <summary>
    /// The document's unique id
    /// </summary>
    protected void AddGuid(Guid guid, Dictionary<string, string> propertyList)
    {
      propertyList.Add("UNIQUE_DOK_ID", guid.ToString());
    }

    /// <summary>
    /// Date and time of the archive
    /// </summary>
    protected void AddAttributesCreationDateTime(Dictionary<string, string> propertyList)
    {
      propertyList.Add("ERSTELL_DATUM", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
    }

    protected void WaitDialogCreate(string text)
    {
      WaitDialogClose();
      _waitDialog = new Form { FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen, Size = new Size(320, 90) };
      _waitDialog.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
      _waitDialog.Show();
      _waitDialog.Refresh();
    }

    protected void WaitDialogClose()
    {
      _waitDialog?.Dispose();
      _waitDialog = null;
    }
  }
}
