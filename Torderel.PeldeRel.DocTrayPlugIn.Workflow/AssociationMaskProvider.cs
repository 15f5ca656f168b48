/*
 * Drives the association index mask of the document tray. ShowIndexMask creates the presentation,
 * registers it with the rules engine and shows its smart part; Archive later filters the selection
 * and archives the base's selected document. ArchiveDocumentToDms asks the user about past
 * reminder and deletion dates, enforces a configured rule that certain filing-plan selections need
 * a person, and waits for the DMS login. It then builds one string dictionary of index fields
 * through the Set* helpers and adds the files under a fixed database name. Two configuration
 * switches are read once through the DMS access controller and cached for the provider's lifetime,
 * and OnTerminated detaches the presentation from the rules engine again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using PeldeRel.Dokumentekorb.Common;
using PeldeRel.Dokumentekorb.Public;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.Diagnostics.RealTimeTracing;
using Torderel.Framework.Extenders;
using Torderel.Framework.Interface;
using Torderel.Framework.Messages;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.PresentationModel.Workspaces;
using Torderel.Framework.Validation;
using Torderel.Framework.WorkItemModel;
using Torderel.PeldeRel.DocTrayPlugIn.Business;
using Torderel.PeldeRel.DocTrayPlugIn.Business.Resources;
using Torderel.PeldeRel.DocTrayPlugIn.Common;
using Torderel.PeldeRel.DocTrayPlugIn.Data;
using Torderel.PeldeRel.DocTrayPlugIn.Data.Dms;
using Torderel.PeldeRel.DocTrayPlugIn.Interface;
using Torderel.PeldeRel.DocTrayPlugIn.Interface.AssociationComponent;
using Torderel.PeldeRel.DocTrayPlugIn.Workflow.Association;
using Torderel.PeldeRel.Shared.Interfaces.DomainModel;
using Torderel.PeldeRel.Shared.Interfaces.Services;
using Torderel.PeldeRel.DocTrayPlugIn.Interface.Common;

namespace Torderel.PeldeRel.DocTrayPlugIn.Workflow
{
  /// <summary>
  /// IIndexMaskProvider for the document association
  /// </summary>
  [WorkItem(typeof(IIndexMaskProvider))]
  public sealed class AssociationMaskProvider : ProviderBase, ISingleSelectIndexMaskProvider
  {
    /// <summary>
    /// Tool that is needed by AssociationMaskPresentation
    /// </summary>
    private ISmartPartManager _smartPartManager;

    /// <summary>
    /// The current index mask presentation
    /// </summary>
    private AssociationMaskPresentation _associationMaskPresentation;

    /// <summary>
    /// The current index mask smartpart
    /// </summary>
    private ISmartPart _indexMaskSmartPart;

    /// <summary>
    /// List of filing plan values  => string fromProgram.ini mandatory for all archiveing actions
    /// </summary>
    private Dictionary<string, string> _filingPlanPersonMandatory = new Dictionary<string, string>(3);

    /// <summary>
    /// RulesEngine for Services
    /// </summary>
    private IRulesEngine _rulesEngine;

    /// <summary>
    /// \Section [TORDEREL BO.ReadOnlyOnPA] with ReadOnlyOnPA=No found
    /// </summary>
    private bool? _isReadOnlyOnPaByProgramIniActive;

    /// <summary>
    /// \Section [TORDEREL BO.Extensions] with CheckFieldName=PERSON_Kennummer found
    /// </summary>
    private bool? _isPersonMandatoryByProgramIniActive;

    #region Property

    /// <summary>
    /// Toolproperty for the smartpart manager
    /// </summary>
    private ISmartPartManager SmartPartManager
    {
      get
      {
        // Resolved lazily on first use and kept, so every later call returns the same manager
        // instance.
        if (_smartPartManager == null)
        {
          _smartPartManager = Services.Get<ISmartPartManager>(true);
        }
        return _smartPartManager;
      }
    }

    /// <summary>
    /// Property for the index mask presentation
    /// </summary>
    private AssociationMaskPresentation AssociationMaskPresentation
    {
      get
      {
        if (_associationMaskPresentation == null)
        {
          // Created on first access. Assigning PresentationBase right away lets the base class
          // work with the same instance that this provider fills and reads.
          _associationMaskPresentation = new AssociationMaskPresentation(this);
          this.PresentationBase = _associationMaskPresentation;
        }

        return _associationMaskPresentation;
      }
    }

    /// <summary>
    /// Toolproperty for the RulesEngine to connect presentation and proper Services
    /// </summary>
    private IRulesEngine RulesEngine
    {
      get
      {
        // Resolved lazily like the smart part manager, so ShowIndexMask and OnTerminated talk to
        // one rules engine.
        if (_rulesEngine == null)
        {
          _rulesEngine = Services.Get<IRulesEngine>(true);
        }
        return _rulesEngine;
      }
    }

    #endregion

    #region ISingleSelectIndexMaskProvider Members

    /// <summary>
    /// Archives the selected document in the DMS.
    /// </summary>
    /// <returns>List of the succussfully archived documents</returns>
    public IList<ITrayDocument> Archive(IList<ITrayDocument> selectedDocuments)
    {
      // The selection is filtered first, but ArchiveDocuments works on the base's
      // SelectedDocument, so the returned list holds at most one document.
      using (
          TraceScope traceScope = new TraceScope(WorkflowModule.ArchiveDocument, "Dokumente archivieren"))
      {
        IList<ITrayDocument> filteredDocumentList = FilterDocumentAndContainerList(selectedDocuments);
        IList<ITrayDocument> returnList = ArchiveDocuments(filteredDocumentList);
        // Done is reached only when no exception escapes; the using block still disposes the scope
        // otherwise.
        traceScope.Done();
        return returnList;
      }
    }

    /// <summary>
    /// Clears the fields of the user interface
    /// </summary>
    public void ClearFields()
    {
      using (Tracer.TraceMethod(Level.Medium, Namespace.TraceCategory, this))
      {
        // Validation messages are cleared even when no mask was ever shown. The field is checked
        // instead of the property, so clearing never creates a presentation.
        ClearOldValidationMessages();
        if (_associationMaskPresentation != null)
        {
          _associationMaskPresentation.ClearFields();
        }
      }
    }

    /// <summary>
    /// Shows the index mask
    /// </summary>
    /// <param name="workspace">Reference to the workspace for the index mask</param>
    /// <param name="dataQualityMessageListener">Reference to the message listener to add data quality messages</param>
    /// <param name="initialIndexMaskBehaviorData">Defines the initial appearance of the index mask</param>
    public override void ShowIndexMask(IWorkspace workspace, IListMessageListener dataQualityMessageListener, IndexMaskBehaviorData initialIndexMaskBehaviorData)
    {
      using (TraceScope traceScope = new TraceScope(WorkflowModule.ShowIndexMask, "Aufbau der Indexmaske für Berufsorganisationen"))
      {
        // If the DMS access check fails, nothing is shown, no rules-engine target is added and the
        // State entry stays unset.
        if (!CheckSaperionAccessSuccess(false))
        {
          return;
        }

        // The base receives the behavior data held before this call; the initial data passed in is
        // only stored afterwards, and a null argument keeps the previous data.
        base.ShowIndexMask(workspace, dataQualityMessageListener, this.IndexMaskBehaviorData);

        this.DataQualityMessageListener = dataQualityMessageListener;

        if (initialIndexMaskBehaviorData != null)
        {
          this.IndexMaskBehaviorData = initialIndexMaskBehaviorData;
        }

        // First use of the AssociationMaskPresentation property creates the presentation here, so
        // it exists from this point on. OnTerminated removes this target again.
        RulesEngine.AddTarget(AssociationMaskPresentation);

        // add index mask smartpart
        _indexMaskSmartPart = SmartPartManager.AddNewSmartPart(Guid.NewGuid().ToString(), "Torderel.PeldeRel.DocTrayPlugIn.Association.IndexMask", this);

        // Each call creates a smart part with a fresh GUID id and keeps it in _indexMaskSmartPart,
        // which ArchiveDocuments later uses to move focus back to the first input.
        workspace.Show(_indexMaskSmartPart);

        // Publishes the presentation in the work item state under a fixed key so other parts of
        // the tray can retrieve it.
        State["PeldeRel.Dokumentekorb.Presentation.StateKey.AssociationMaskPresentation"] = AssociationMaskPresentation;
        traceScope.Done();
      }
    }

    /// <summary>
    /// Sets the person.
    /// </summary>
    /// <param name="propertyList">The property list.</param>
    /// <param name="person">The person.</param>
    public void SetPerson(Dictionary<string, string> propertyList, IPerson person)
    {
      // Writes exactly three keys: PERSON_ID, PERSON_KENNUMMER and PERSON_KURZNAME. Because
      // Dictionary.Add throws on an existing key, the list must not already contain any of them.
      Guard.ArgumentNotNull(propertyList, "propertyList");

      // A null person, or an empty ShortID or Description, still produces the keys with empty
      // strings, so this method always supplies all three fields.
      if (person != null)
      {
        propertyList.Add("PERSON_ID", person.ID);

        if (!string.IsNullOrEmpty(person.ShortID))
        {
          propertyList.Add("PERSON_KENNUMMER", person.ShortID);
        }
        else
        {
          propertyList.Add("PERSON_KENNUMMER", string.Empty);
        }

        if (!string.IsNullOrEmpty(person.Description))
        {
          propertyList.Add("PERSON_KURZNAME", person.Description);
        }
        else
        {
          propertyList.Add("PERSON_KURZNAME", string.Empty);
        }
      }
      else
      {
        propertyList.Add("PERSON_ID", string.Empty);
        propertyList.Add("PERSON_KENNUMMER", string.Empty);
        propertyList.Add("PERSON_KURZNAME", string.Empty);
      }
    }

    /// <summary>
    /// Sets the lehrgang.
    /// </summary>
    /// <param name="propertyList">The property list.</param>
    /// <param name="lehrgang">The lehrgang.</param>
    public void SetLehrgang(Dictionary<string, string> propertyList, ILehrgang lehrgang)
    {
      // Writes four keys; the course ID goes to LEHRGANG_SCHLUESSEL and its ShortID to
      // LEHRGANG_ID. As with SetPerson, none of the keys may exist yet, since Add throws on
      // duplicates.
      Guard.ArgumentNotNull(propertyList, "propertyList");

      if (lehrgang != null)
      {
        propertyList.Add("LEHRGANG_SCHLUESSEL", lehrgang.ID);

        if (!string.IsNullOrEmpty(lehrgang.ShortID))
        {
          propertyList.Add("LEHRGANG_ID", lehrgang.ShortID);
        }
        else
        {
          propertyList.Add("LEHRGANG_ID", string.Empty);
        }

        if (!string.IsNullOrEmpty(lehrgang.Year))
        {
          propertyList.Add("LEHRGANG_JAHR", lehrgang.Year);
        }
        else
        {
          propertyList.Add("LEHRGANG_JAHR", string.Empty);
        }

        if (!string.IsNullOrEmpty(lehrgang.Description))
        {
          propertyList.Add("LEHRGANG_KURZNAME", lehrgang.Description);
        }
        else
        {
          propertyList.Add("LEHRGANG_KURZNAME", string.Empty);
        }

      }
      else
      {
        // Without a course all four fields are still added, each as an empty string.
        propertyList.Add("LEHRGANG_SCHLUESSEL", string.Empty);
        propertyList.Add("LEHRGANG_ID", string.Empty);
        propertyList.Add("LEHRGANG_JAHR", string.Empty);
        propertyList.Add("LEHRGANG_KURZNAME", string.Empty);
      }
    }

    #endregion

    #region ProviderBase implementation

    /// <summary>
    /// Archives the selected document in the DMS
    /// </summary>
    /// <param name="selectedDocuments">Reference the selected documents in the tray</param>
    /// <returns>List of the succussfully archived documents</returns>
    protected override IList<ITrayDocument> ArchiveDocuments(IList<ITrayDocument> selectedDocuments)
    {
      using (IMethodTrace loggingTraceInfo = Tracer.TraceMethod(Level.Medium, Namespace.TraceCategory, this))
      {
        // Starts empty so every early exit and handled failure returns an empty list rather than
        // null.
        IList<ITrayDocument> archivedDocuments = new List<ITrayDocument>();
        try
        {
          // Only the base's SelectedDocument is processed; the parameter list itself is not read
          // here.
          if (SelectedDocument == null)
          {
            loggingTraceInfo.SetMethodReturnValue(false);
            return archivedDocuments;
          }
          // The base call receives the presentation field, a program-part key and the presentation
          // type name. Its boolean result decides both the returned list and the focus change.
          bool result = DoValidationAndArchiveDocument(SelectedDocument, _associationMaskPresentation, "ProgramPart.AssociationArchive", "Torderel.PeldeRel.DocTrayPlugIn.Workflow.Association.AssociationMaskPresentation");
          if (result)
          {
            archivedDocuments.Add(SelectedDocument);
          }
              
          if (result)
          {
            // After a successful archive, focus moves to the first bound input of the mask, ready
            // for the next document.
            Common.Utilities.ActivateFirstBoundInputControl(_indexMaskSmartPart.PlatformObject as Control);
          }
              
          loggingTraceInfo.SetMethodReturnValue(result);
          return archivedDocuments;
        }
        catch (Exception ex)
        {
          Tracer.Error(Namespace.TraceCategory, ex);
          // Exceptions flagged by IsSystemException are rethrown; every other exception is traced
          // and reported as an empty result.
          if (ex.IsSystemException())
          {
            throw;
          }
          loggingTraceInfo.SetMethodReturnValue(false);
          return archivedDocuments;
        }
      }
    }

    /// <summary>
    /// Archives the selected document in the DMS.
    /// </summary>
    /// <param name="selectedDocument">Reference the selected document in the tray</param>
    /// <returns>Returns the guid, if the document is archived successfully</returns>
    protected override Guid? ArchiveDocumentToDms(ITrayDocument selectedDocument)
    {
      using (IMethodTrace loggingTraceInfo = Tracer.TraceMethod(Level.Low, Namespace.TraceCategory, this))
      {
        // The guard checks below run in a fixed order: missing document, past reminder date, past
        // deletion date, required person, then DMS login. Each failing check shows its own message
        // or prompt and returns null before any file is sent, and none of them triggers the
        // generic failure message further down.
        // Prüfung Einträge vorhanden
        try 
        {
          if (selectedDocument == null)
          {
            // The wait cursor is turned off so the message box is usable; it is not turned on
            // again because the method ends here.
            HourGlassWaitCursor.Enabled = false;
            MessageManager.Show(this, "DKO10005");
            loggingTraceInfo.SetMethodReturnValue(null);
            return null;
          }

          if(!CheckReminderDate())
          {
            loggingTraceInfo.SetMethodReturnValue(null);
            return null;
          }

          if(!CheckDocumentDeleteDate())
          {
            loggingTraceInfo.SetMethodReturnValue(null);
            return null;
          }

          if (!CheckPersonMandatoryByProgramIni())
          {
            loggingTraceInfo.SetMethodReturnValue(null);
            return null;
          }

          // Waiting for the login comes last, so the user answers all prompts before the method
          // blocks on the DMS connection.
          if (!this.SaperionAccessController.WaitForLogInAndShowMessage(MessageManager, this, true))
          {
            loggingTraceInfo.SetMethodReturnValue(null);
            return null;
          }
        }
        catch (Exception ex)
        {
          Tracer.Error(Namespace.TraceCategory, ex);
          if (ex.IsSystemException())
          {
            throw;
          }
          // A non-system exception in the checks ends the archive with null and without the
          // failure message.
          return null;
        }

        bool resultOfTransferProcess = false;
        try
        {
          // The tray document's own GUID is reused when present, otherwise a new one is created.
          // The same value goes into the index data and is later used by ShowDokuNr to look the
          // document up, so both must see one value.
          Guid documentGuid = selectedDocument.Guid ?? Guid.NewGuid();
          // Fixed database name, used both for the upload and for the document number lookup.
          string dataBase = "I_KAMMER";
          string description = GetDocumentName();
          // An exception while building the index data lands in the catch below, so the failure
          // message is shown and null is returned.
          Dictionary<string, string> associationArchiveData = BuildAssociationArchiveData(documentGuid);
          List<string> fileList = BuildFileList(selectedDocument);
          bool result;
          string waitText = ResourceDataManager.Get<string>("Archive_Dokument_Text", "Torderel.PeldeRel.DocTrayPlugIn.Resources.Default");
          // The wait dialog covers only the upload; the finally below closes it even when
          // AddNewDocument throws.
          WaitDialogCreate(waitText);
              
          try
          {
            result = SaperionAccessController.AddNewDocument(dataBase, description, fileList, associationArchiveData);
          }
          finally
          {
            WaitDialogClose();
          }
                
          if (result)
          {
            // Set before ShowDokuNr, so an error while showing the number no longer triggers the
            // failure message for a document that is already stored.
            resultOfTransferProcess = true;
            ShowDokuNr(documentGuid, dataBase);
                
            loggingTraceInfo.SetMethodReturnValue(documentGuid);
            Tracer.Information(Namespace.TraceCategory, "Dokument mit Guid {0} wurde in DMS abgelegt", documentGuid);
            return documentGuid;
          }
        }
        catch (Exception ex)
        {
          Tracer.Error(Namespace.TraceCategory, ex);
          if (ex.IsSystemException())
          {
            throw;
          }
        }
        finally
        {
          // Any path that does not reach a successful upload shows the generic failure message,
          // whether AddNewDocument returned false or an exception was caught. For a system
          // exception the message appears before the exception leaves the method.
          if (resultOfTransferProcess == false)
          {
            MessageManager.Show(this, "DKO10054");
          }
        }
        loggingTraceInfo.SetMethodReturnValue(null);
        return null;
      }
    }

    /// <summary>
    /// Check the reminder date of the DMS
    /// </summary>
    /// <returns>bool</returns>
    private bool CheckReminderDate()
    {
      // Returns true when no reminder date is set or it is today or later. A past date asks a
      // yes/no question; for example, with a reminder date of yesterday and the answer No, the
      // result is false and ArchiveDocumentToDms returns null.
      bool result = true;

      if (AssociationMaskPresentation.ReminderDate.HasValue && AssociationMaskPresentation.ReminderDate < DateTime.Today)
      {
        // The wait cursor is off only while the question is open and is switched back on right
        // after the answer.
        HourGlassWaitCursor.Enabled = false;
        MessageResult mr = MessageManager.Show<MessageResult>(this, "DKO10074", MessageAnswerSet.YesNo);
        HourGlassWaitCursor.Enabled = true;
        if (mr != MessageResult.Yes)
        {
          result = false;
        }
      }
      return result;
    }

    /// <summary>
    /// Check the deletion date of the DMS
    /// </summary>
    /// <returns>bool</returns>
    private bool CheckDocumentDeleteDate()
    {
      // Same pattern as CheckReminderDate for the deletion date: a date before DateTime.Today
      // needs a Yes to continue, while no date or a date from today on passes without a prompt.
      bool result = true;

      if (AssociationMaskPresentation.DocumentDeleteDate.HasValue && AssociationMaskPresentation.DocumentDeleteDate < DateTime.Today)
      {
        HourGlassWaitCursor.Enabled = false;
        MessageResult mr = MessageManager.Show<MessageResult>(this, "DKO10073", MessageAnswerSet.YesNo);
        HourGlassWaitCursor.Enabled = true;
        if (mr != MessageResult.Yes)
        {
          result = false;
        }
      }
      return result;
    }

    /// <summary>
    /// Is ReadOnlyOnPaByProgramIniActive active.
    /// </summary>
    /// <returns>true or false</returns>
    private bool IsReadOnlyOnPaByProgramIniActive()
    {
      // The setting is read from the DMS configuration only once and cached for the lifetime of
      // the provider, so a changed setting needs a new instance.
      if(_isReadOnlyOnPaByProgramIniActive.HasValue)
      {
        return _isReadOnlyOnPaByProgramIniActive.Value;
      }
      using(IMethodTrace tracer = Tracer.TraceMethod(Level.Low, Namespace.TraceCategory, this))
      {
        // Only the value no, in any case, switches the read-only flag off; a missing key (default
        // empty string) gives true.
        if (string.Equals(this.SaperionAccessController.ReadString("TORDEREL BO.ReadOnlyOnPA", "ReadOnlyOnPA", string.Empty), "no", StringComparison.OrdinalIgnoreCase))
        {
          Tracer.Information(Namespace.TraceCategory, "IsReadOnlyOnPaByProgramIniActive:Section [TORDEREL BO.ReadOnlyOnPA] with ReadOnlyOnPA=No found!");
          _isReadOnlyOnPaByProgramIniActive = false;
        }
        else
        {
          Tracer.Information(Namespace.TraceCategory, "IsReadOnlyOnPaByProgramIniActive:Section [TORDEREL BO.ReadOnlyOnPA] with ReadOnlyOnPA=no not found!");
          _isReadOnlyOnPaByProgramIniActive = true;
        }
        tracer.SetMethodReturnValue(_isReadOnlyOnPaByProgramIniActive.Value);
        return _isReadOnlyOnPaByProgramIniActive.Value;
      }
    }

    /// <summary>
    /// Is PersonMandatoryByProgramIniActive active.
    /// </summary>
    /// <returns>true or false</returns>
    private bool IsPersonMandatoryByProgramIniActive()
    {
      // Cached like the read-only switch. The first evaluation also fills
      // _filingPlanPersonMandatory, which CheckPersonMandatoryByProgramIni reads only after
      // calling this method.
      if (_isPersonMandatoryByProgramIniActive.HasValue)
      {
        return _isPersonMandatoryByProgramIniActive.Value;
      }
      using (IMethodTrace tracer = Tracer.TraceMethod(Level.Low, Namespace.TraceCategory, this))
      {
        // The rule is considered only when CheckFieldName equals PERSON_Kennummer, compared
        // without regard to case.
        if (string.Compare(this.SaperionAccessController.ReadString("TORDEREL BO.Extensions", "CheckFieldName", string.Empty), "PERSON_Kennummer", StringComparison.OrdinalIgnoreCase) == 0)
        {
          Tracer.Information(Namespace.TraceCategory, "IsPersonMandatoryByProgramIniActive:Section [TORDEREL BO.Extensions] with CheckFieldName=PERSON_Kennummer found!");

          int keyValueCount;
          // A missing or non-numeric KeyValueCount leaves keyValueCount at 0, which the next check
          // treats as an invalid definition.
          int.TryParse(this.SaperionAccessController.ReadString("TORDEREL BO.Extensions", "KeyValueCount", "0"), out keyValueCount);

          string keyName = this.SaperionAccessController.ReadString("TORDEREL BO.Extensions", "Keyname", "");
          string valueName = this.SaperionAccessController.ReadString("TORDEREL BO.Extensions", "Valuename", "");
          // Besides a positive count, the definition needs Keyname=Field and Valuename=Value,
          // ignoring case; otherwise the rule stays off and the dictionary is not rebuilt.
          if(keyValueCount <= 0 || string.Compare(keyName, "Field", StringComparison.OrdinalIgnoreCase) != 0 || string.Compare(valueName, "Value", StringComparison.OrdinalIgnoreCase) != 0)
          {
            Tracer.Information(Namespace.TraceCategory, "IsPersonMandatoryByProgramIniActive:Section [TORDEREL BO.Extensions] - CheckFieldName=PERSON_Kennummer invalid defined! KeyValueCount={0} or no entries exists: 'KeyName=Field' 'ValueName=Value'", keyValueCount);
            _isPersonMandatoryByProgramIniActive = false;
          }
          else
          {
            // 'Field' '{Bereich, Ordner, Register}_BEZ' 'Value'
            _filingPlanPersonMandatory = new Dictionary<string, string>(3);
            // Reads numbered pairs; for example, KeyValueCount=2 reads Field1/Value1 and
            // Field2/Value2. A pair is used only when both parts are non-empty and the field is
            // one of the three filing-plan description names, matched case sensitively.
            for (int i = 1; i <= keyValueCount; i++)
            {
              string field = "Field"+i;
              string value = "Value"+i;
              string fieldname = this.SaperionAccessController.ReadString("TORDEREL BO.Extensions", field, "");
              string valueOfFieldname = this.SaperionAccessController.ReadString("TORDEREL BO.Extensions", value, "");

              if(string.IsNullOrEmpty(fieldname))
              {
                Tracer.Information(Namespace.TraceCategory, "IsPersonMandatoryByProgramIniActive:Section [TORDEREL BO.Extensions] - Not used entry: Empty fieldname: {0}={1}", field, fieldname);
              }
              else if(string.IsNullOrEmpty(valueOfFieldname))
              {
                Tracer.Information(Namespace.TraceCategory, "IsPersonMandatoryByProgramIniActive:Section [TORDEREL BO.Extensions] - Not used entry: Empty Value: {0}={1}", value, valueOfFieldname);
              }
              else if(fieldname == "ARP_BEREICH_BEZ" || fieldname == "ARP_ORDNER_BEZ" || fieldname == "ARP_REGISTER_BEZ")
              {
                // When a field name appears more than once, the first value wins and later ones
                // are skipped without a trace entry.
                if(!_filingPlanPersonMandatory.ContainsKey(fieldname))
                {
                  _filingPlanPersonMandatory.Add(fieldname, valueOfFieldname);
                  Tracer.Information(Namespace.TraceCategory, "IsPersonMandatoryByProgramIniActive:Section [TORDEREL BO.Extensions] - Used entry: {0}={1}", fieldname, valueOfFieldname);
                }
              }
              else 
              {
                Tracer.Information(Namespace.TraceCategory, "IsPersonMandatoryByProgramIniActive:Section [TORDEREL BO.Extensions] - Not used entry: {0}=", fieldname);
              }
            }
            // The rule is active only if at least one pair was used. For example,
            // Field1=ARP_BEREICH_BEZ, Value1=A and Field2=OTHER gives one entry and true, while
            // only unknown names give false.
            if (_filingPlanPersonMandatory.Count > 0)
            {
              _isPersonMandatoryByProgramIniActive = true;
            }
            else
            {
              _isPersonMandatoryByProgramIniActive = false;
            }
          }
        }
        else
        {
          _isPersonMandatoryByProgramIniActive = false; 
          Tracer.Information(Namespace.TraceCategory, "IsPersonMandatoryByProgramIniActive:Section [TORDEREL BO.Extensions] with CheckFieldName=PERSON_Kennummer not found!");
        }
        tracer.SetMethodReturnValue(_isPersonMandatoryByProgramIniActive.Value);
        return _isPersonMandatoryByProgramIniActive.Value;
      }
    }

    /// <summary>
    /// Check PersonMandatoryByProgramIni active.
    /// </summary>
    /// <returns>true or false</returns>
    private bool CheckPersonMandatoryByProgramIni()
    {
      // A selected person always satisfies the rule, so no configuration is read. This property
      // access also creates the presentation if needed, which the direct field accesses below rely
      // on.
      if(!string.IsNullOrEmpty(AssociationMaskPresentation.SelectedPerson))
      {
        return true;
      }
      
      // Must run before the dictionary is read, because this call fills _filingPlanPersonMandatory
      // on first use.
      if(!IsPersonMandatoryByProgramIniActive())
      {
        return true;
      }
      
      using(IMethodTrace tracer = Tracer.TraceMethod(Level.Low, Namespace.TraceCategory, this))
      {
        bool result = true;
        bool checkPerson = false;

        // The levels are checked as a chain. Without a configured area nothing is required, and
        // folder and register are compared only after every higher configured level matched. A
        // person is required when all configured levels match the current selection.
        if(_filingPlanPersonMandatory.ContainsKey("ARP_BEREICH_BEZ"))
        {
          IBereich bereich = _associationMaskPresentation.Bereich.FirstOrDefault( b => b.ID == _associationMaskPresentation.SelectedBereich );
          string bereichName = _filingPlanPersonMandatory["ARP_BEREICH_BEZ"];
          // The area is compared by its DMS description, the same value SetFilingPlan writes to
          // ARP_BEREICH_BEZ. An unselected area gives an empty string, which never matches because
          // empty configured values were discarded.
          string bereichFilingplan = (bereich!=null?bereich.Description_Dms:string.Empty);
          // Example: configured area A and folder B, no register. A selected area with DMS
          // description a and folder b matches case-insensitively, so the archive is blocked; with
          // folder c it passes.
          if (string.Compare(bereichFilingplan, bereichName, StringComparison.InvariantCultureIgnoreCase) == 0) 
          {
            if (_filingPlanPersonMandatory.ContainsKey("ARP_ORDNER_BEZ"))
            {
              string ordnerName = _filingPlanPersonMandatory["ARP_ORDNER_BEZ"];
              IOrdner ordner = _associationMaskPresentation.Ordner.FirstOrDefault( o => o.ID == _associationMaskPresentation.SelectedOrdner );
              string ordnerFilingplan = (ordner!=null?ordner.Description:string.Empty);
              if (string.Compare(ordnerFilingplan, ordnerName, StringComparison.InvariantCultureIgnoreCase) == 0) 
              {

                if(_filingPlanPersonMandatory.ContainsKey("ARP_REGISTER_BEZ"))
                {
                  string registerName = _filingPlanPersonMandatory["ARP_REGISTER_BEZ"];
                  IRegister register = _associationMaskPresentation.Register.FirstOrDefault( r => r.ID == _associationMaskPresentation.SelectedRegister );
                  string registerFilingplan = (register!=null?register.Description:string.Empty);
                  if (string.Compare(registerFilingplan, registerName, StringComparison.InvariantCultureIgnoreCase) == 0)
                  {
                    checkPerson = true;
                    Tracer.Information(Namespace.TraceCategory, "CheckPersonMandatoryByProgramIni: Found - ARP_BEREICH_BEZ set: {0}={1}", bereichName, bereichFilingplan);
                    Tracer.Information(Namespace.TraceCategory, "CheckPersonMandatoryByProgramIni: Found - ARP_ORDNER_BEZ set: {0}={1}", ordnerName, ordnerFilingplan);
                    Tracer.Information(Namespace.TraceCategory, "CheckPersonMandatoryByProgramIni: Found - ARP_REGISTER_BEZ set: {0}={1}", registerName, registerFilingplan);
                  }
                  else
                  {
                    Tracer.Information(Namespace.TraceCategory, "CheckPersonMandatoryByProgramIni: Not found - ARP_REGISTER_BEZ not set: {0}={1}", registerName, registerFilingplan);
                  }
                }
                else
                {
                  checkPerson = true;
                  Tracer.Information(Namespace.TraceCategory, "CheckPersonMandatoryByProgramIni: Found - ARP_BEREICH_BEZ set: {0}={1}", bereichName, bereichFilingplan);
                  Tracer.Information(Namespace.TraceCategory, "CheckPersonMandatoryByProgramIni: Found - ARP_ORDNER_BEZ set: {0}={1}", ordnerName, ordnerFilingplan);
                }
              }
              else
              {
                Tracer.Information(Namespace.TraceCategory, "CheckPersonMandatoryByProgramIni: Not found - ARP_ORDNER_BEZ not set: {0}={1}", ordnerName, ordnerFilingplan);
              }
            }
            else
            {
              checkPerson = true;
              Tracer.Information(Namespace.TraceCategory, "CheckPersonMandatoryByProgramIni: Found - ARP_BEREICH_BEZ set: {0}={1}", bereichName, bereichFilingplan);
            }
          }
          else
          {
            Tracer.Information(Namespace.TraceCategory, "CheckPersonMandatoryByProgramIni: Not found - ARP_BEREICH_BEZ not set: {0}={1}", bereichName, bereichFilingplan);
          }
        }

        // A required but missing person shows a message and returns false, which makes
        // ArchiveDocumentToDms return null.
        if(checkPerson)
        {
          HourGlassWaitCursor.Enabled = false;
          MessageManager.Show(this, "DKO10078");
          HourGlassWaitCursor.Enabled = true;
          result = false;
        }
        tracer.SetMethodReturnValue(result);
        return result;
      }
    }

    /// <summary>
    /// Shows the Message Window with Document Number
    /// </summary>
    /// <param name="documentGuid">Guid of Document</param>
    /// <param name="dataBase">Dokumentbereich</param>
    private void ShowDokuNr(Guid documentGuid, string dataBase)
    {
      using(Tracer.TraceMethod(Level.Medium, Namespace.TraceCategory, this, documentGuid))
      {
        // The document number is fetched and shown only when the behavior data asks for it.
        if (IndexMaskBehaviorData.ShowDokuNr)
        {
          try
          {
            // Looks the number up by the string form of the GUID the document was stored with, in
            // the same database.
            string docNr = SaperionAccessController.GetDocNrByUniqueDocId(documentGuid.ToString(), dataBase);
            if (!string.IsNullOrEmpty(docNr))
            {
              IMessageObject message = MessageManager.GetMessageObject("DKO10053");
              if (message != null)
              {
                HourGlassWaitCursor.Enabled = false;
                // The number fills the message's text parameter; if no message object is defined,
                // nothing is shown.
                message.SetTextParams(docNr);
                MessageManager.Show(this, message);
              }
            }
            else
            {
              // An empty number means the lookup found nothing. This is traced as an error and
              // reported with a separate message, but the archive still counts as successful.
              Tracer.Error(Namespace.TraceCategory, "No dokunr found for documentguid: {0}", documentGuid);
              IMessageObject message = MessageManager.GetMessageObject("DKO10071");
              if (message != null)
              {
                HourGlassWaitCursor.Enabled = false;
                MessageManager.Show(this, message);
              }
            }
          }
          catch (Exception ex)
          {
            Tracer.Error(Namespace.TraceCategory, ex);
            // Non-system exceptions are swallowed here, so a problem with the lookup never undoes
            // the success the caller already recorded.
            if (ex.IsSystemException())
            {
              throw;
            }
          }
        }
        else if (Tracer.IsTracingEnabled() && Tracer.ShouldTrace(Level.Medium, Namespace.TraceCategory))
        {
          // Emitted only when tracing is enabled at Medium level for this category.
          Tracer.Verbose(Namespace.TraceCategory, "ShowDokuNr not set!");
        }
      }
    }

    /// <summary>
    /// Calls all IValidation extenders for the association mask
    /// </summary>
    /// <param name="resultCollection">Collection of current validatation results</param>
    protected override void CallValidationExtenders(IValidationResultCollection resultCollection)
    {
      using (Tracer.TraceMethod(Level.Medium, Namespace.TraceCategory, this))
      {
        // Topic validation runs only when a topic is entered and an active ITopicValidatorExtender
        // exists; only the first such extender is used.
        string topic = AssociationMaskPresentation.Topic;

        if (!string.IsNullOrEmpty(topic))
        {
          ITopicValidatorExtender validatorExtender = AssociationMaskPresentation.GetActiveExtenders<ITopicValidatorExtender>().FirstOrDefault();

          if (validatorExtender != null)
          {
            validatorExtender.ObjectToValidate = topic;

            string rule = AssociationMaskPresentation.SelectedTopicRule;
            // The selected topic rule, or null when none is selected or its ID is not found,
            // reaches the extender through an ExtenderContext item rather than through the
            // validated object.
            IBetreffKnigge topicRule = null;
            if (!string.IsNullOrEmpty(rule))
            {
              topicRule = AssociationMaskPresentation.TopicRules.FirstOrDefault(c => c.ID == rule);
            }

            ExtenderContext context = new ExtenderContext();
            IExtenderContextItem contextItem = new InstanceExtenderContextItem(topicRule);
            context.Push(contextItem);

            // Validates the presentation under the name panelTopicLengthAndMessage with only this
            // extender, and appends the results to the caller's collection instead of replacing
            // it.
            IValidationResultCollection validationResultCollection = base.ValidationManager.Validate(
                AssociationMaskPresentation, new ValidationParameters("panelTopicLengthAndMessage", new Collection<IExtender> { validatorExtender }, context));
            resultCollection.AddRange(validationResultCollection);
          }
        }
      }
    }

    /// <summary>
    /// Build dictionary for the archive of associations
    /// </summary>
    /// <param name="guid">Guid of the document</param>
    /// <returns>Dictionary with all Indexdata</returns>
    private Dictionary<string, string> BuildAssociationArchiveData(Guid guid)
    {
      using (IMethodTrace loggingTraceInfo = Tracer.TraceMethod(Level.Medium, Namespace.TraceCategory, this, guid))
      {
        try
        {
          // Every setter below adds its own keys to this one dictionary with Add, which throws on
          // a duplicate key, so a new field must use a key no other setter writes. Setters for
          // optional data add nothing when their selection is missing, while SetEmployee,
          // SetAttributes and SetFilingPlan always add some keys.
          Dictionary<string, string> propertyList = new Dictionary<string, string>();

          AddGuid(guid, propertyList);
          SetClient(propertyList);
          SetFilingPlan(propertyList);
          SetTopics(propertyList);
          SetAttributes(propertyList);
          SetEmployee(propertyList);
          SetNoticeUsers(propertyList);
          SetNote(propertyList);
          SetAuthor(propertyList);
          SetOccasion(propertyList);
          SetReferenceNumber(propertyList);
          SetCourseOfLecture(propertyList);
          SetPerson(propertyList);
          SetPlaceOfFinding(propertyList);
          SetPriority(propertyList);

          loggingTraceInfo.SetMethodReturnValue(propertyList);
          return propertyList;
        }
        catch (Exception ex)
        {
          // Failures are traced and rethrown; ArchiveDocumentToDms catches them and shows the
          // failure message.
          Tracer.Error(Namespace.TraceCategory, ex);
          throw;
        }
      }
    }

    /// <summary>
    /// Setze Daten der Priorität für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetPriority(Dictionary<string, string> propertyList)
    {
      // Only a found priority with a non-empty description is added; otherwise PRIORITAET is left
      // out.
      IPrioritaet prioritaet = _associationMaskPresentation.Priorities.FirstOrDefault(p => p.ID == _associationMaskPresentation.SelectedPriority);
      if (prioritaet != null && !string.IsNullOrEmpty(prioritaet.Description))
      {
        propertyList.Add("PRIORITAET", prioritaet.Description);
      }
    }

    /// <summary>
    /// Setze die Fundstelle für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetPlaceOfFinding(Dictionary<string, string> propertyList)
    {
      // FUNDSTELLE is added only for a matching place of finding with a non-empty description.
      IFundstelle fundstelle = _associationMaskPresentation.PlacesOfFindings.FirstOrDefault(p => p.ID == _associationMaskPresentation.SelectedPlaceOfFinding);
      if (fundstelle != null && !string.IsNullOrEmpty(fundstelle.Description))
      {
        propertyList.Add("FUNDSTELLE", fundstelle.Description);
      }
    }

    /// <summary>
    /// Setze Daten der Person für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetPerson(Dictionary<string, string> propertyList)
    {
      // When nothing matches the selected ID, no person keys are added at all; the public
      // overload's empty-string handling applies only when a person is found here.
      IPerson person = _associationMaskPresentation.Persons.FirstOrDefault(p => p.ID == _associationMaskPresentation.SelectedPerson);

      if (person != null)
      {
        SetPerson(propertyList, person);
      }
    }

    /// <summary>
    /// Setze Daten der Lehrgang für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetCourseOfLecture(Dictionary<string, string> propertyList)
    {
      // Without a matching course no LEHRGANG keys are added; with one, SetLehrgang adds all four.
      ILehrgang lehrgang = _associationMaskPresentation.CoursesOfLectures.
              FirstOrDefault(c => c.ID == _associationMaskPresentation.SelectedCourseOfLecture);
          
      if (lehrgang != null)
      {
        SetLehrgang(propertyList, lehrgang);
      }
    }

    /// <summary>
    /// Setze Daten des Aktenzeichens für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetReferenceNumber(Dictionary<string, string> propertyList)
    {
      // Parts of the selected reference number are added one by one under separate AZ keys, each
      // behind its own non-empty check.
      IAktenzeichen referenceNumber = _associationMaskPresentation.SelectedReferenceNumberObject;

      if (referenceNumber != null)
      {
        if (!string.IsNullOrEmpty(referenceNumber.ReferenceNumber))
        {
          propertyList.Add("AKTENZEICHEN", referenceNumber.ReferenceNumber);
        }

        if (!string.IsNullOrEmpty(referenceNumber.Description))
        {
          propertyList.Add("AZ_BEZEICHNUNG", referenceNumber.Description);
        }

        if (!string.IsNullOrEmpty(referenceNumber.AreaNumber))
        {
          propertyList.Add("AZ_BEREICHNR", referenceNumber.AreaNumber);
        }

        if (!string.IsNullOrEmpty(referenceNumber.Area))
        {
          propertyList.Add("AZ_BEREICH", referenceNumber.Area);
        }

        if (!string.IsNullOrEmpty(referenceNumber.AdditionalInformation))
        {
          propertyList.Add("AZ_ZUSATZ", referenceNumber.AdditionalInformation);
        }

        if (!string.IsNullOrEmpty(referenceNumber.Year))
        {
          propertyList.Add("AZ_JAHR", referenceNumber.Year);
        }
      }
    }

    /// <summary>
    /// Setze Daten des Ereignis für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetOccasion(Dictionary<string, string> propertyList)
    {
      // A missing occasion adds none of the EREIGNIS keys; otherwise each field is added on its
      // own.
      IEreignis occasion = _associationMaskPresentation.Occasions.FirstOrDefault(o => o.ID == _associationMaskPresentation.SelectedOccasion);

      if (occasion != null)
      {
        if (!string.IsNullOrEmpty(occasion.Shortname))
        {
          propertyList.Add("EREIGNIS_KÜRZEL", occasion.Shortname);
        }

        if (!string.IsNullOrEmpty(occasion.Year))
        {
          propertyList.Add("EREIGNIS_JAHR", occasion.Year);
        }

        if (!string.IsNullOrEmpty(occasion.Committee))
        {
          propertyList.Add("EREIGNIS_GREMIUM", occasion.Committee);
        }

        if (!string.IsNullOrEmpty(occasion.Type))
        {
          propertyList.Add("EREIGNIS_TYP", occasion.Type);
        }
      }
    }

    /// <summary>
    /// Setze Daten des Autors für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetAuthor(Dictionary<string, string> propertyList)
    {
      // The author's Longname is added as AUTOR_BEZ when an author matches the selected ID and the
      // name is non-empty.
      IBenutzer author = _associationMaskPresentation.DmsAuthors.FirstOrDefault(a => a.ID == _associationMaskPresentation.SelectedDmsAuthor);
      if (author != null && !string.IsNullOrEmpty(author.Longname))
      {
        propertyList.Add("AUTOR_BEZ", author.Longname);
      }
    }

    /// <summary>
    /// Setze Daten der Bemerkung für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetNote(Dictionary<string, string> propertyList)
    {
      string note = _associationMaskPresentation.Note;

      if (!string.IsNullOrEmpty(note))
      {
        // BEMERKUNG gets a bracketed header with the current user's long name and the formatted
        // current time, a line break, then the note, while BEMERKUNG_VIEW keeps the plain note.
        // For example, note abc gives the header line followed by abc.
        propertyList.Add("BEMERKUNG", "[" + this.SaperionAccessController.GetCurrentUserLangname() + " " + DateTimeHelper.ToDmsRemarkString(DateTime.Now) + "]" + Environment.NewLine + note);
        propertyList.Add("BEMERKUNG_VORHANDEN", "1");
        propertyList.Add("BEMERKUNG_VIEW", note);
      }
    }

    /// <summary>
    /// Setzt die Kenntnis-Benutzer für die Ersterfassung.
    /// </summary>
    /// <param name="propertyList">Liste aller Eigenschaften, welche für die Ablage in der Saperion benötigt werden</param>
    private void SetNoticeUsers(Dictionary<string, string> propertyList)
    {
      // The selected notice users arrive already joined into one string and are added unchanged.
      string noticeUsers = _associationMaskPresentation.SelectedNoticeUsersAsString;
      if (noticeUsers != null && !string.IsNullOrEmpty(noticeUsers))
      {
        propertyList.Add("KENNTNIS_BEZ", noticeUsers);
      }
    }

    /// <summary>
    /// Setze Daten des Mitarbeiters für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetEmployee(Dictionary<string, string> propertyList)
    {
      IBenutzer employee = _associationMaskPresentation.DmsUsers.FirstOrDefault(u => u.ID == _associationMaskPresentation.SelectedDmsUser);
      // ERLEDIGUNG_BEZ is always added, empty when no user matches.
      propertyList.Add("ERLEDIGUNG_BEZ", employee != null ? employee.Longname : string.Empty);
    }

    /// <summary>
    /// Setze Daten der Attribute für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetAttributes(Dictionary<string, string> propertyList)
    {
      IDocumentStatus docStatus = _associationMaskPresentation.DocumentStatus.FirstOrDefault(ds => ds.ID == _associationMaskPresentation.SelectedDocumentStatus);
      // DOKU_STATUS is always added, empty without a matching status.
      propertyList.Add("DOKU_STATUS", docStatus != null ? docStatus.Description : string.Empty);

      // DOKU_DATUM is added only when a document date is set and, unlike the dates below, has no
      // check flag.
      if (_associationMaskPresentation.DocumentDate != null)
      {
        propertyList.Add("DOKU_DATUM", DateTimeHelper.ToDmsDateString(_associationMaskPresentation.DocumentDate));
      }
      // Each of these dates is paired with a check flag: a set date adds the formatted date and
      // flag 1, no date adds only flag 0.
      if (_associationMaskPresentation.ReminderDate != null)
      {
        propertyList.Add("WV_DATUM", DateTimeHelper.ToDmsDateString(_associationMaskPresentation.ReminderDate));
        propertyList.Add("WV_CHECK", "1");
      }
      else
      {
        propertyList.Add("WV_CHECK", "0");
      }
      if (_associationMaskPresentation.DocumentDeleteDate != null)
      {
        propertyList.Add("LOESCH_DATUM", DateTimeHelper.ToDmsDateString(_associationMaskPresentation.DocumentDeleteDate));
        propertyList.Add("LOESCH_CHECK", "1");
      }
      else
      {
        propertyList.Add("LOESCH_CHECK", "0");
      }
      // The creation data and ERSTELLER_BEZ with the current user's long name are added in every
      // case.
      AddAttributesCreationDateTime(propertyList);
      propertyList.Add("ERSTELLER_BEZ", this.SaperionAccessController.GetCurrentUserLangname());

      if (_associationMaskPresentation.DateOfInboundCommunication != null)
      {
        propertyList.Add("PE_DATUM", DateTimeHelper.ToDmsDateString(_associationMaskPresentation.DateOfInboundCommunication));
        propertyList.Add("PE_CHECK", "1");
      }
      else
      {
        propertyList.Add("PE_CHECK", "0");
      }

      if (_associationMaskPresentation.DateOfOutboundCommunication != null)
      {
        propertyList.Add("PA_DATUM", DateTimeHelper.ToDmsDateString(_associationMaskPresentation.DateOfOutboundCommunication));
        propertyList.Add("PA_CHECK", "1");
        // READONLY_CHECK is 1 only with an outbound date and the read-only switch active. With an
        // outbound date and the switch off the key is not added at all, and without an outbound
        // date it is 0.
        if (IsReadOnlyOnPaByProgramIniActive())
        {
          propertyList.Add("READONLY_CHECK", "1");
        }
      }
      else
      {
        propertyList.Add("PA_CHECK", "0");
        propertyList.Add("READONLY_CHECK", "0");
      }
      // VORLAGE mirrors the template check box as 1 or 0.
      propertyList.Add("VORLAGE", (_associationMaskPresentation.TemplateCheck) ? "1" : "0");
    }

    /// <summary>
    /// Setze Daten der Betreff für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetTopics(Dictionary<string, string> propertyList)
    {
      string topicExtension = _associationMaskPresentation.TopicExtension;
      IBetreffKnigge topicRule = _associationMaskPresentation.TopicRules.FirstOrDefault(tr => tr.ID == _associationMaskPresentation.SelectedTopicRule);

      // Topic rule description, topic extension and topic are each added only when non-empty.
      if (topicRule != null && !string.IsNullOrEmpty(topicRule.Description))
      {
        propertyList.Add("BETREFF_EXT", topicRule.Description);
      }

      if (!string.IsNullOrEmpty(topicExtension))
      {
        propertyList.Add("WI_BEZ", topicExtension);
      }

      string topic = _associationMaskPresentation.Topic;
      if (topic != null && !string.IsNullOrEmpty(topic))
      {
        propertyList.Add("BETREFF", topic);
      }
    }

    /// <summary>
    /// Setze Daten der Ablage für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetFilingPlan(Dictionary<string, string> propertyList)
    {
      IBereich bereich = _associationMaskPresentation.Bereich.FirstOrDefault(b => b.ID == _associationMaskPresentation.SelectedBereich);
      IOrdner ordner = _associationMaskPresentation.Ordner.FirstOrDefault(o => o.ID == _associationMaskPresentation.SelectedOrdner);
      IRegister register = _associationMaskPresentation.Register.FirstOrDefault(r => r.ID == _associationMaskPresentation.SelectedRegister);
      // The area keys are always added, with empty strings when no area matches. The name comes
      // from Description_Dms, the value CheckPersonMandatoryByProgramIni compares against.
      propertyList.Add("ARP_BEREICH_ID", bereich != null ? bereich.ID : string.Empty);
      propertyList.Add("ARP_BEREICH_BEZ", bereich != null ? bereich.Description_Dms : string.Empty);
      // Folder and register keys are added only for a match with a non-empty description, so an
      // unselected folder or register is left out rather than sent empty.
      if (ordner != null && !string.IsNullOrEmpty(ordner.Description))
      {
        propertyList.Add("ARP_ORDNER_ID", ordner.ID);
        propertyList.Add("ARP_ORDNER_BEZ", ordner.Description);
      }
      if (register != null && !string.IsNullOrEmpty(register.Description))
      {
        propertyList.Add("ARP_REGISTER_ID", register.ID);
        propertyList.Add("ARP_REGISTER_BEZ", register.Description);
      }
    }

    /// <summary>
    /// Setze Daten des Mandanten für Saperion.
    /// </summary>
    /// <param name="propertyList">Dictionary<string, string> Liste aller Eigenschaften,
    /// welche für die Ablage in der Saperion benötigt werden</param>
    private void SetClient(Dictionary<string, string> propertyList)
    {
      IMandant client = _associationMaskPresentation.Clients.FirstOrDefault(c => c.ID == _associationMaskPresentation.SelectedClientId);

      // Client ID, number and description are added only when a client matches the selected ID.
      if (client != null)
      {
        propertyList.Add("MANDANT_ID", client.ID);
        propertyList.Add("MANDANT_NR", client.Number);
        propertyList.Add("MANDANT_BEZ", client.Description);
      }
    }

    /// <summary>
    /// This method is called by the WorkflowController when the workitem run started.
    /// </summary>
    protected override void OnRunStarted()
    {
      using (Tracer.TraceMethod(Level.Medium, Namespace.TraceCategory, this))
      {
        try
        {
          // The base start runs first. The DMS environment is then set only when the manager is
          // the concrete DmsEnvironmentManager, since the as cast yields null otherwise and the
          // null-conditional call is skipped.
          base.OnRunStarted();

          var dmsEnvironmentManager = this.DmsEnvironmentManager as DmsEnvironmentManager;
          dmsEnvironmentManager?.SetDmsEnvironment("BO");
        }
        catch (Exception ex)
        {
          // Every exception is traced and shown to the user here, and none is rethrown from this
          // method.
          Tracer.Error(Namespace.TraceCategory, ex, "OnRunStarted()");
          ExceptionInfo.ShowException("Dokumentenkorb - DokumentekorbWorkItem", ex);
        }
      }
    }

    /// <summary>
    /// Handle the terminate of the workitem.
    /// </summary>
    protected override void OnTerminated()
    {
      // The fields are checked directly, so teardown never creates the rules engine or
      // presentation through the lazy properties. Removal happens only if both exist, matching the
      // AddTarget in ShowIndexMask.
      if(_rulesEngine != null && _associationMaskPresentation != null)
      {
        _rulesEngine.RemoveTarget(_associationMaskPresentation);
      }
      base.OnTerminated();
    }
    #endregion
  }
}
