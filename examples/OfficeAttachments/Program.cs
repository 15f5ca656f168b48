/*
 * Example host of the Office-integration mail attachments (part 013). It does the host's part only:
 * it registers the use case's services and its own settings service, opens a mail holding the files
 * of OfficeAttachmentsMail beside the program, selects its attachments by each rule of the
 * archive-mail profile and by the selection dialog, saves the dialog's choice into a temporary
 * folder, lists it and removes it again.
 */
using System;
using System.IO;
using System.Linq;
using TORDEREL.DMS.Saperion;
using Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration;
using Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration.OiProfileTypes;
using Torderel.PeldeRel.OI.UseCases.Business.Services;
using Torderel.PeldeRel.OI.UseCases.PrivateInterfaces.Business;
using Torderel.PeldeRel.Shared.Interfaces;

namespace OfficeAttachments
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms dialogs, such as the attachment selection dialog opened below, need the
        /// main thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // The program's own assembly is passed as well, so that its OiSettingsService below is
            // available next to the use case's services.
            DmsServiceProvider.Register(typeof(OiAttachmentsProvider).Assembly, typeof(Program).Assembly);
            IOiAttachmentsProvider provider = DmsServiceProvider.GetService<IOiAttachmentsProvider>();
            OfficeMailAdapter mail = new OfficeMailAdapter();
            // Directory.GetFiles does not promise any order, so sorting by path gives the mail the
            // same attachment order on every run.
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OfficeAttachmentsMail")).OrderBy(name => name))
            {
                // The file name without its folder becomes the display name, which is what the
                // selection dialog shows for each attachment.
                provider.AddNewAttachment(mail, file, Path.GetFileName(file));
            }
            Console.WriteLine("Mail attachments: {0}", string.Join(", ", mail.ProvideAttachments().Select(attachment => attachment.FileName)));

            // Each profile is tried through Select on a fresh OiDocument over the same mail, so
            // one rule's result never carries into the next.
            Select(provider, mail, "Rule All, inline images dropped", new OiProfileArchiveMail { ArchiveAttachments = true, AttachmentsOnlyFiles = true, AttachmentsRule = AttachmentsRuleType.All });
            Select(provider, mail, "Rule InWhiteList 'pdf'", new OiProfileArchiveMail { ArchiveAttachments = true, AttachmentsRule = AttachmentsRuleType.InWhiteList, AttachmentsList = "pdf" });
            Select(provider, mail, "Rule InBlackList 'png;rtf'", new OiProfileArchiveMail { ArchiveAttachments = true, AttachmentsRule = AttachmentsRuleType.InBlackList, AttachmentsList = "png;rtf" });
            // The dialog's choice is the only result kept, because it is the one saved below.
            OiDocument chosen = Select(provider, mail, "Dialog", new OiProfileArchiveMail { ArchiveAttachments = true, AttachmentSelection = true });
            if (chosen.OutlookData.Attachments == null)
            {
                return;
            }

            // The folder name is fixed, and CreateDirectory does nothing if the folder is already
            // there, so a folder left over from an earlier run is reused.
            string temporaryPath = Path.Combine(Path.GetTempPath(), "OfficeAttachmentsExample");
            Directory.CreateDirectory(temporaryPath);
            // The listing below looks in the Attachments subfolder of the given path, which is
            // where the saved files are expected.
            provider.SaveAttachments(temporaryPath, chosen);
            foreach (string file in Directory.GetFiles(Path.Combine(temporaryPath, "Attachments")))
            {
                Console.WriteLine("Saved: {0} ({1} bytes)", file, new FileInfo(file).Length);
            }
            provider.RemoveAttachmentsPath(temporaryPath);
            // Anything still inside after the removal is listed here. Directory.Delete on the next
            // line deletes only an empty folder and throws IOException otherwise.
            string[] left = Directory.GetFileSystemEntries(temporaryPath);
            Console.WriteLine("Temporary folder {0} after removal: {1}", temporaryPath, left.Length == 0 ? "empty" : string.Join(", ", left));
            Directory.Delete(temporaryPath);
        }

        private static OiDocument Select(IOiAttachmentsProvider provider, OfficeMailAdapter mail, string title, OiProfileArchiveMail profile)
        {
            OiDocument document = new OiDocument { DocumentAdapter = mail };
            provider.SelectAttachments(document, profile);
            Console.WriteLine("{0}: {1}", title, document.OutlookData.Attachments == null ? "<none>" : string.Join(", ", document.OutlookData.Attachments.Select(attachment => attachment.FileName)));
            return document;
        }
    }

    /// <summary>The host's settings service: the Outlook settings from [TORDEREL OfficeIntegration] of the DMS INI.</summary>
    [DmsService(typeof(IOiSettingsService))]
    internal sealed class OiSettingsService : IOiSettingsService
    {
        /// <summary>
        /// int.Parse turns each text read from the INI section into a number and throws
        /// FormatException if it is not one, so a non-numeric entry stops ReadOiSettings.
        /// </summary>
        public OiSettings ReadOiSettings()
        {
            return new OiSettings
            {
                OutlookSettings = new OutlookSettings
                {
                    AttachmentPathDeleteRepeatCount = int.Parse(DMS.Application.ReadString("TORDEREL OfficeIntegration", "AttachmentPathDeleteRepeatCount", "3")),
                    AttachmentPathDeleteTimeout = int.Parse(DMS.Application.ReadString("TORDEREL OfficeIntegration", "AttachmentPathDeleteTimeout", "500"))
                }
            };
        }
    }
}
