// Stand-in for the Office-integration host (Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration*): the
// document with its adapter and mail data, mail attachments that write their content as files, the settings and the
// archive-mail profile.
using System.Collections.Generic;
using System.IO;

namespace Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration
{
    public interface IOfficeDocumentAdapter
    {
    }

    public interface IOfficeDocumentAttachmentProvider
    {
        IReadOnlyList<IOfficeAttachmentAdapter> ProvideAttachments();
        void AddNewAttachment(string fullName, string displayName);
    }

    public interface IOfficeAttachmentAdapter
    {
        string FileName { get; }
        string DisplayName { get; }
        void SaveAsFile(string directory);
    }

    /// <summary>An attachment holding its content; it saves itself under its file name.</summary>
    public sealed class OfficeAttachment : IOfficeAttachmentAdapter
    {
        private readonly byte[] _content;

        public OfficeAttachment(string fullName, string displayName)
        {
            FileName = Path.GetFileName(fullName);
            DisplayName = displayName;
            _content = File.ReadAllBytes(fullName);
        }

        public string FileName { get; }
        public string DisplayName { get; }

        public void SaveAsFile(string directory)
        {
            File.WriteAllBytes(Path.Combine(directory, FileName), _content);
        }
    }

    /// <summary>An open mail with its attachments.</summary>
    public sealed class OfficeMailAdapter : IOfficeDocumentAdapter, IOfficeDocumentAttachmentProvider
    {
        private readonly List<IOfficeAttachmentAdapter> _attachments = new List<IOfficeAttachmentAdapter>();

        public IReadOnlyList<IOfficeAttachmentAdapter> ProvideAttachments()
        {
            return _attachments.ToArray();
        }

        public void AddNewAttachment(string fullName, string displayName)
        {
            _attachments.Add(new OfficeAttachment(fullName, displayName));
        }
    }

    public class OiDocument
    {
        public IOfficeDocumentAdapter DocumentAdapter { get; set; }
        public OutlookData OutlookData { get; } = new OutlookData();
    }

    public class OutlookData
    {
        public IReadOnlyList<IOfficeAttachmentAdapter> Attachments { get; set; }
    }

    public interface IOiSettingsService
    {
        OiSettings ReadOiSettings();
    }

    public class OiSettings
    {
        public OutlookSettings OutlookSettings { get; set; }
    }

    public class OutlookSettings
    {
        public int AttachmentPathDeleteRepeatCount { get; set; }
        /// <summary>Milliseconds to wait for each repeat.</summary>
        public int AttachmentPathDeleteTimeout { get; set; }
    }
}

namespace Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration.OiProfileTypes
{
    public enum AttachmentsRuleType
    {
        All,
        InWhiteList,
        InBlackList
    }

    /// <summary>The user's profile for archiving a mail.</summary>
    public class OiProfileArchiveMail
    {
        public bool ArchiveAttachments { get; set; }
        public bool AttachmentsOnlyFiles { get; set; }
        public bool AttachmentSelection { get; set; }
        public AttachmentsRuleType AttachmentsRule { get; set; }
        /// <summary>Extensions without dot, separated by ';'.</summary>
        public string AttachmentsList { get; set; }
    }
}
