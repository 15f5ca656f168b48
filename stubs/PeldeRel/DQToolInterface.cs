// Stand-in for the DQ Tool's plug-in contract (Torderel.PeldeRel.DQTool.PlugIn.Interface*): what a data-quality
// plug-in implements and the result types it hands the host.
using System;
using System.Collections.Generic;
using System.Data;
using Torderel.Framework.WorkItemModel;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;

namespace Torderel.PeldeRel.DQTool.PlugIn.Interface
{
    /// <summary>Marks the class the DQ Tool creates from a plug-in assembly.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DQToolPlugInAttribute : Attribute
    {
        public DQToolPlugInAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public interface IDQToolPlugIn
    {
        string PlugInName { get; }
        string DisplayName { get; }
        string Description { get; }
        int PlugInId { get; }
        bool IsAdminPlugIn { get; }
        Func<string, string, IDictionary<string, string>, DataSet> DmsDataProvider { get; set; }
        Func<string, string, IDictionary<string, string>, bool> IsDmsProviderDataToLarge { get; set; }
        Func<string, IDictionary<string, string>, DataSet> OnBrowsingRequested { get; set; }
        Action<DQToolDocumentResult, IDictionary<string, string>> ProposedDataProvider { get; set; }
        Func<string, string, IDictionary<string, string>, string> TryGetPreallocationData { get; set; }
        IList<DQToolCustomField> CustomGridFields { get; }
        void Initialize(WorkItem workItem);
        DQToolPlugInStatus Execute();
        DQToolPlugInStatus GetPlugInStatus();
        string GetPreallocationData(string property, string changedProperty, IDictionary<string, string> filledControls);
        bool IsPreallocationValid(string propertyName, string value);
    }

    /// <summary>Answers the plug-ins' questions about the DMS database.</summary>
    public interface IDQToolSystemManager
    {
        bool ExistsTable(string tableName);
        bool IsAblagerahmenplanOk(out int reasonId, out string message);
    }

    /// <summary>Holds the issue documents the plug-ins find, per plug-in id, and their failure groups.</summary>
    public interface IDQToolIssueDocumentHolderService
    {
        string CreateDocumentKey(string xxSysId, string ddcName);
        bool ExistsDocument(int plugInId, string documentKey);
        void AddIssueDocument(int plugInId, DQToolDocumentResult document);
        DQToolDocumentResult GetDocumentResult(int plugInId, string documentKey);
        IList<DQToolDocumentResult> GetIssueDocuments(int plugInId);
        void CreateIssueGroups(int plugInId);
        IList<DQToolFailureGroup> GetIssueGroups(int plugInId);
    }
}

namespace Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper
{
    public class DQPlugInException : Exception
    {
        public DQPlugInException(string message) : base(message)
        {
        }

        public DQPlugInException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public static class Constants
    {
        /// <summary>Documents with a SYSINDEXSTATE from this value on are deleted.</summary>
        public const int SYSINDEXSTATEVALUE = 65000;
    }

    public enum DQToolArchiveType
    {
        None,
        ARCHIV,
        DMS,
        EGS,
        Boerse
    }

    public enum DQToolPreallocationMode
    {
        No,
        Nothing,
        Ordner
    }

    /// <summary>How a finding is cleansed; ordered from the least to the most automatic.</summary>
    public enum DQToolValidationType
    {
        Document,
        DocumentMetadataData,
        Manual,
        Error,
        UserInteraction,
        AutomaticCorrection
    }

    /// <summary>One table a plug-in checks; the host sets IsFinished when no package is left.</summary>
    public class DQToolArchivSetup
    {
        public DQToolArchivSetup(string archive)
        {
            Archive = archive;
        }

        public string Archive { get; }
        public bool IsFinished { get; set; }
    }

    public class DQToolPlugInStatus
    {
        public IList<DQToolArchivSetup> ArchiveSetup { get; } = new List<DQToolArchivSetup>();
        public int PackageSize { get; set; }
        public bool ExecuteByPackage { get; set; }
        public int PlugInId { get; set; }
        public int CurrentDocumentPosition { get; set; }
        public IList<Exception> PlugInExceptions { get; } = new List<Exception>();
        public bool HasErrors { get; set; }
    }

    /// <summary>A grid column the host shows beside the issue documents.</summary>
    public class DQToolCustomField
    {
        public string Caption { get; private set; }
        public string Column { get; private set; }
        public DQToolArchiveType ArchiveType { get; private set; }
        public Type Type { get; private set; }
        public bool IsVisible { get; private set; }
        public bool IsArchiveName { get; private set; }

        public static DQToolCustomField CreateNewDQToolCustomField(string caption, string column)
        {
            return CreateNewDQToolCustomField(caption, column, DQToolArchiveType.None, typeof(string));
        }

        public static DQToolCustomField CreateNewDQToolCustomField(string caption, string column, Type type)
        {
            return CreateNewDQToolCustomField(caption, column, DQToolArchiveType.None, type);
        }

        public static DQToolCustomField CreateNewDQToolCustomField(string caption, string column, bool isVisible)
        {
            return CreateNewDQToolCustomField(caption, column, DQToolArchiveType.None, isVisible, false);
        }

        public static DQToolCustomField CreateNewDQToolCustomField(string caption, string column, DQToolArchiveType archiveType)
        {
            return CreateNewDQToolCustomField(caption, column, archiveType, typeof(string));
        }

        public static DQToolCustomField CreateNewDQToolCustomField(string caption, string column, DQToolArchiveType archiveType, Type type)
        {
            DQToolCustomField field = CreateNewDQToolCustomField(caption, column, archiveType, true, false);
            field.Type = type;
            return field;
        }

        public static DQToolCustomField CreateNewDQToolCustomField(string caption, string column, DQToolArchiveType archiveType, bool isVisible, bool isArchiveName)
        {
            return new DQToolCustomField { Caption = caption, Column = column, ArchiveType = archiveType, Type = typeof(string), IsVisible = isVisible, IsArchiveName = isArchiveName };
        }
    }

    /// <summary>One property of a document as found, with how the host offers it for cleansing.</summary>
    public class DQToolPropertyItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsEditable { get; set; }
        public DQToolPreallocationMode PreallocationMode { get; set; }
        public bool IsRequired { get; set; }
        public int Sequence { get; set; }
        public bool IsVisible { get; set; }
        public bool IsUsedForGroupKey { get; set; }
        public bool IsReadOnly { get; set; }
        public IList<string> VisibleColumnsInManualCleansingDropDown { get; } = new List<string>();
        /// <summary>The column of the choice list whose value the host hands back; the property's key when empty.</summary>
        public string ValueColumn { get; set; }

        public static DQToolPropertyItem CreatePropertyItem(string name, string value, bool isEditable = false,
            DQToolPreallocationMode preallocationMode = DQToolPreallocationMode.Nothing, bool isRequired = false, int sequence = 0,
            bool isVisible = true, bool isUsedForGroupKey = false, bool isReadOnly = false)
        {
            return new DQToolPropertyItem
            {
                Name = name, Value = value, IsEditable = isEditable, PreallocationMode = preallocationMode, IsRequired = isRequired,
                Sequence = sequence, IsVisible = isVisible, IsUsedForGroupKey = isUsedForGroupKey, IsReadOnly = isReadOnly
            };
        }
    }

    /// <summary>What is wrong with a document and what the plug-in proposes instead.</summary>
    public class DQToolValidationItem
    {
        public IDictionary<string, DQToolPropertyItem> IncorrectData { get; } = new Dictionary<string, DQToolPropertyItem>();
        public IDictionary<string, string> ProposedData { get; } = new Dictionary<string, string>();
        public string ErrorText { get; set; }
        public DQToolValidationType ValidationType { get; set; }
        /// <summary>Called by the host with the user's choices to fill ProposedData.</summary>
        public Action<DQToolDocumentResult, IDictionary<string, string>> ProposedDataProvider { get; set; }

        public static DQToolValidationItem CreateNewDQToolValidationItem(string errorText, DQToolValidationType validationType)
        {
            return new DQToolValidationItem { ErrorText = errorText, ValidationType = validationType };
        }
    }

    /// <summary>One document with an issue.</summary>
    public class DQToolDocumentResult
    {
        public Guid Guid { get; } = Guid.NewGuid();
        public int XXSysId { get; set; }
        public string XHDoc { get; set; }
        public string UniqueDocId { get; set; }
        public string DDCName { get; set; }
        public int DocumentNumber { get; set; }
        public int PlugInId { get; set; }
        public bool IsCleansed { get; set; }
        public IList<string> IssueKeys { get; } = new List<string>();
        public DQToolValidationItem Validation { get; set; }

        public static DQToolDocumentResult CreateNewDocumentResult(int xxSysId, string xhDoc, string ddcName, string uniqueDocId,
            bool isCleansed, DQToolValidationItem validation, int plugInId, string issueKey)
        {
            DQToolDocumentResult result = new DQToolDocumentResult
            {
                XXSysId = xxSysId, XHDoc = xhDoc, DDCName = ddcName, UniqueDocId = uniqueDocId,
                IsCleansed = isCleansed, Validation = validation, PlugInId = plugInId
            };
            result.IssueKeys.Add(issueKey);
            return result;
        }
    }

    /// <summary>Issue documents that share their issues and the values that key the group; cleansed together.</summary>
    public class DQToolFailureGroup
    {
        public IList<string> IssueKeys { get; } = new List<string>();
        public IList<DQToolDocumentResult> Documents { get; } = new List<DQToolDocumentResult>();
    }
}
