/*
 * The use case's own interfaces: the attachments provider of the "archive mail" use case and the
 * dialog in which the user picks the attachments to archive.
 */
using System.Collections.Generic;
using Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration;
using Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration.OiProfileTypes;

namespace Torderel.PeldeRel.OI.UseCases.PrivateInterfaces.Business
{
    public interface IOiAttachmentsProvider
    {
        void SelectAttachments(OiDocument oiDocument, OiProfileArchiveMail archiveMailProfile);
        void SaveAttachments(string temporaryPath, OiDocument oiDocument);
        void RemoveAttachmentsPath(string temporaryPath);
        void AddNewAttachment(IOfficeDocumentAdapter documentAdapter, string fullName, string displayName);
    }
}

namespace Torderel.PeldeRel.OI.UseCases.PrivateInterfaces.Presentation
{
    public interface IOiAttachmentSelectionDialog
    {
        /// <summary>The attachments the user picked, or null when the dialog was cancelled.</summary>
        IReadOnlyList<IOfficeAttachmentAdapter> SelectAttachments(IOfficeDocumentAdapter documentAdapter, IReadOnlyList<IOfficeAttachmentAdapter> attachments);
    }
}
