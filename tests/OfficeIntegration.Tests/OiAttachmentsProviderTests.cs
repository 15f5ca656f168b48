/*
 * Checks the attachment provider taken from the service registry against mails built from real
 * files. Each test gets a fresh class instance, so the unique temporary folder made in the
 * constructor and the recursive delete in Dispose give every test its own files. Mail writes each
 * named file with its own name as content, adds it to a new mail adapter and wraps that in a
 * document. Selected turns attachment archiving on, runs the selection with the given profile and
 * returns the remaining file names in order.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration;
using Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration.OiProfileTypes;
using Torderel.PeldeRel.OI.UseCases.Business.Services;
using Torderel.PeldeRel.OI.UseCases.PrivateInterfaces.Business;
using Torderel.PeldeRel.OI.UseCases.Presentation;
using Torderel.PeldeRel.Shared.Interfaces;
using Xunit;

namespace OfficeIntegration.Tests
{
    /// <summary>Each test gets a mail with the attachments it names, made in a folder of its own.</summary>
    public class OiAttachmentsProviderTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly IOiAttachmentsProvider _provider;

        public OiAttachmentsProviderTests()
        {
            Directory.CreateDirectory(_folder);
            DmsServiceProvider.Register(typeof(OiAttachmentsProvider).Assembly);
            _provider = DmsServiceProvider.GetService<IOiAttachmentsProvider>();
        }

        public void Dispose()
        {
            // The recursive flag also removes the written files and any Job/Attachments folder a
            // test left behind; a plain Delete would throw on a folder that is not empty.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Files are added in argument order, which the order-sensitive array assertions rely on.
        /// Each file's content equals its name, so a saved copy can be recognised.
        /// </summary>
        private OiDocument Mail(params string[] fileNames)
        {
            OfficeMailAdapter mail = new OfficeMailAdapter();
            foreach (string fileName in fileNames)
            {
                string fullName = Path.Combine(_folder, fileName);
                File.WriteAllText(fullName, fileName);
                _provider.AddNewAttachment(mail, fullName, fileName);
            }
            return new OiDocument { DocumentAdapter = mail };
        }

        private string[] Selected(OiDocument document, OiProfileArchiveMail profile)
        {
            profile.ArchiveAttachments = true;
            _provider.SelectAttachments(document, profile);
            // Assert.Equal on arrays also compares order. A null attachment list would make Select
            // throw, so the empty-selection test checks the document directly.
            return document.OutlookData.Attachments.Select(attachment => attachment.FileName).ToArray();
        }

        [Fact]
        public void DropsInlineImagesButKeepsOfficeFilesOfTheSameNameForm()
        {
            // Of the four files, only image001.png is expected to be dropped. image002.pdf shares
            // its name pattern but is a PDF, and Image12.jpg is kept although it is an image.
            OiDocument mail = Mail("image001.png", "image002.pdf", "Image12.jpg", "Bericht.docx");

            Assert.Equal(new[] { "image002.pdf", "Image12.jpg", "Bericht.docx" }, Selected(mail, new OiProfileArchiveMail { AttachmentsOnlyFiles = true }));
        }

        [Fact]
        public void KeepsOnlyAllowedExtensions()
        {
            OiDocument mail = Mail("image001.png", "Rechnung.pdf", "Bericht.docx");

            // The list holds extensions without dots, separated by semicolons; only pdf and docx
            // pass the whitelist.
            Assert.Equal(new[] { "Rechnung.pdf", "Bericht.docx" }, Selected(mail, new OiProfileArchiveMail { AttachmentsRule = AttachmentsRuleType.InWhiteList, AttachmentsList = "pdf;docx" }));
        }

        [Fact]
        public void DropsBlockedExtensions()
        {
            OiDocument mail = Mail("image001.png", "Rechnung.pdf", "Bericht.docx");

            Assert.Equal(new[] { "Rechnung.pdf", "Bericht.docx" }, Selected(mail, new OiProfileArchiveMail { AttachmentsRule = AttachmentsRuleType.InBlackList, AttachmentsList = "png" }));
        }

        [Fact]
        public void AnEmptySelectionLeavesTheDocumentAsItWas()
        {
            OiDocument mail = Mail("image001.png");

            // Called directly because no attachment matches the whitelist. Afterwards the list
            // stays null rather than becoming empty.
            _provider.SelectAttachments(mail, new OiProfileArchiveMail { ArchiveAttachments = true, AttachmentsRule = AttachmentsRuleType.InWhiteList, AttachmentsList = "pdf" });

            Assert.Null(mail.OutlookData.Attachments);
        }

        [Fact]
        public void TakesTheAttachmentsCheckedInTheDialog()
        {
            OiDocument mail = Mail("Rechnung.pdf", "Bericht.docx");
            // A Windows Forms timer ticks on this thread through the message loop that the modal
            // dialog runs. This lets the handler reach the dialog while Selected is still blocked
            // inside it.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    OiAttachmentSelectionDialog dialog = Application.OpenForms.OfType<OiAttachmentSelectionDialog>().FirstOrDefault();
                    if (dialog != null && dialog.Visible)
                    {
                        // Stopped first so a later tick cannot act twice. Unchecking item 0, which
                        // the expected result shows is Rechnung.pdf, leaves only Bericht.docx
                        // checked before OK.
                        timer.Stop();
                        ((CheckedListBox)dialog.Controls["attachmentsListBox"]).SetItemChecked(0, false);
                        ((Button)dialog.Controls["okButton"]).PerformClick();
                    }
                };
                timer.Start();

                Assert.Equal(new[] { "Bericht.docx" }, Selected(mail, new OiProfileArchiveMail { AttachmentSelection = true }));
            }
        }

        [Fact]
        public void SavedAttachmentsAreRemovedWithTheirFolder()
        {
            OiDocument mail = Mail("Rechnung.pdf", "Bericht.docx");
            Selected(mail, new OiProfileArchiveMail { AttachmentsRule = AttachmentsRuleType.All });
            string temporaryPath = Path.Combine(_folder, "Job");

            _provider.SaveAttachments(temporaryPath, mail);
            // The content "Rechnung.pdf" shows that the file under temporaryPath/Attachments is a
            // copy of the one Mail wrote.
            Assert.Equal("Rechnung.pdf", File.ReadAllText(Path.Combine(temporaryPath, "Attachments", "Rechnung.pdf")));
            _provider.RemoveAttachmentsPath(temporaryPath);

            // Only the Attachments subfolder is checked; Job itself goes with the test folder in
            // Dispose.
            Assert.False(Directory.Exists(Path.Combine(temporaryPath, "Attachments")));
        }

        [Fact]
        public void AddingAMissingFileFails()
        {
            OfficeMailAdapter mail = new OfficeMailAdapter();

            ArgumentException exception = Assert.Throws<ArgumentException>(() => _provider.AddNewAttachment(mail, Path.Combine(_folder, "missing.pdf"), "missing.pdf"));

            // ParamName ties the failure to the path argument, and the mail is left without
            // attachments.
            Assert.Equal("fullName", exception.ParamName);
            Assert.Empty(mail.ProvideAttachments());
        }
    }
}
