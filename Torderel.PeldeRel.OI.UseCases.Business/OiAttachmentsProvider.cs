/*
 * Decides which attachments of a mail document are archived, saves them to disk and cleans up
 * again, with each step wrapped in a recorder scope. SelectAttachments takes the list from the
 * document adapter and can narrow it in two stages: first to real file attachments, then either
 * through the selection dialog or through the profile's extension rule. Only a non-empty result is
 * stored in OutlookData.Attachments. SaveAttachments reads that list and writes it into a freshly
 * emptied "Attachments" folder below the temporary path, and RemoveAttachmentsPath deletes that
 * folder afterwards. So SelectAttachments has to run before SaveAttachments.
 */
namespace Torderel.PeldeRel.OI.UseCases.Business.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;

    using Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration;
    using Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration.OiProfileTypes;
    using Torderel.PeldeRel.OI.UseCases.PrivateInterfaces.Business;
    using Torderel.PeldeRel.OI.UseCases.PrivateInterfaces.Presentation;
    using Torderel.PeldeRel.Shared.Interfaces;
    using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

    using OpCodes = Torderel.PeldeRel.OI.UseCases.PrivateInterfaces.OpCodes;

    /// <summary>
    /// Registered as the IOiAttachmentsProvider service. The only state it keeps is the lazily read
    /// settings.
    /// </summary>
    [DmsService(typeof(IOiAttachmentsProvider))]
    public sealed class OiAttachmentsProvider : IOiAttachmentsProvider
    {
        #region Constant

        /// <summary>
        /// Name of the folder created below the temporary path. Saving and removing both derive the
        /// folder from this name, so they always agree on it.
        /// </summary>
        private const string AttachmentsSubDir = "Attachments";

        #endregion



        #region Fields

        /// <summary>
        /// Cache for Settings. It stays null until the settings service is found and returns a
        /// value.
        /// </summary>
        private OiSettings _oiSettings;

        #endregion




        #region Properties

        /// <summary>
        /// Reads the settings only on first use. While the result is null, every access asks the
        /// service again. RemoveAttachmentsPath reads its delete retry count and wait time from
        /// here.
        /// </summary>
        private OiSettings Settings
        {
            get
            {
                if (this._oiSettings == null)
                {
                    var oiSettingsService = DmsServiceProvider.GetService<IOiSettingsService>();
                    this._oiSettings = oiSettingsService?.ReadOiSettings();
                }
                return this._oiSettings;
            }
        }

        #endregion




        #region IOiAttachmentsProvider

        /// <summary>
        /// Fills oiDocument.OutlookData.Attachments from the adapter's attachments, filtered
        /// according to the profile. When nothing is left after filtering, the property is not
        /// written at all, so it keeps its previous value.
        /// </summary>
        public void SelectAttachments(OiDocument oiDocument, OiProfileArchiveMail archiveMailProfile)
        {
            if (oiDocument == null)
                throw new ArgumentNullException(nameof(oiDocument), @"NO OI-document given!");
            if (archiveMailProfile == null)
                throw new ArgumentNullException(nameof(archiveMailProfile), @"NO archive-MAIL-profile!");
            if (oiDocument.DocumentAdapter == null)
                throw new MemberAccessException(@"NO document-adapter given!");

            using (var scope = DmsRecorder.RecordScope(Reasons.Business, OpCodes.UseCaseBusiness3Module.SelectAttachments, null, null, this))
            {
                // If the profile does not archive attachments, the adapter is never asked for
                // them.
                if (archiveMailProfile.ArchiveAttachments)
                {
                    var attachments = this.AsAttachmentProvider(oiDocument.DocumentAdapter).ProvideAttachments();

                    scope.RecordInformation($@"attachments = {attachments?.Count.ToString() ?? @"<null>"}");
                    if (attachments != null && attachments.Count > 0)
                    {
                        // This filter runs before any other selection. The comparison with true
                        // means any value other than true skips it.
                        if (archiveMailProfile.AttachmentsOnlyFiles == true)
                        {
                            scope.RecordInformation(@"Only classic Outlook-File-Attachments wanted!");

                            attachments = this.CheckAttachmentsAgainstFileOutlookAttachments(archiveMailProfile, attachments);
                        } 

                        // The dialog and the extension rule exclude each other. A list picked in
                        // the dialog is not checked against the allowed or blocked list
                        // afterwards. The rule path is also taken when the file filter has left
                        // nothing.
                        if ((attachments != null) && (attachments.Count > 0) && (archiveMailProfile.AttachmentSelection == true))
                        {
                            scope.RecordInformation(@"attachments selected MANUALLY (dialog)!");
                            
                            attachments = this.SelectAttachmentsViaDialog(oiDocument, attachments);
                        }
                        else
                        {
                            scope.RecordInformation(@"attachments selected AUTOMATICALLY!");

                            attachments = this.CheckAttachmentsAgainstBlackWhiteLists(archiveMailProfile, attachments);
                        }
                    }
                    else
                        scope.RecordInformation(@"attachment-provider returned NO attachments!");

                    // Both an empty result and a null result, such as from an unknown rule or a
                    // missing dialog, leave the document unchanged.
                    if ((attachments != null) && (attachments.Count > 0))
                    {
                        oiDocument.OutlookData.Attachments = attachments;
                        scope.RecordInformation($@"{attachments.Count} attachments was assigned to {nameof(oiDocument)}.{nameof(oiDocument.OutlookData)}.{nameof(oiDocument.OutlookData.Attachments)}!");
                    }
                }
                else
                    scope.RecordInformation($@"NO attachments archived ({nameof(OiProfileArchiveMail.ArchiveAttachments)} = '{archiveMailProfile.ArchiveAttachments}')");
            }
        }

        /// <summary>
        /// Writes the already selected attachments into "Attachments" below temporaryPath.
        /// OutlookData.Attachments must be set beforehand, because its Count is read even for the
        /// recorder text.
        /// </summary>
        public void SaveAttachments(string temporaryPath, OiDocument oiDocument)
        {
            if (string.IsNullOrEmpty(temporaryPath))
                throw new ArgumentNullException(nameof(temporaryPath), @"NO temporary-path given!");
            if (oiDocument == null)
                throw new ArgumentNullException(nameof(oiDocument), @"NO OI-document given!");

            // The count in this text is read before the folder is prepared.
            using (DmsRecorder.RecordScope(Reasons.Business, OpCodes.UseCaseBusiness3Module.SaveAttachments, $@"{temporaryPath} | attachments-count: {oiDocument.OutlookData.Attachments.Count}", null, this))
            {
                // Deletes any earlier folder and creates a new one, so the folder holds only the
                // files of this call.
                var attachmentsPath = this.GuardAttachmentsSubDirectory(temporaryPath); 

                this.SaveAttachmentsToAttachmentsPath(attachmentsPath, oiDocument);
            }
        }

        /// <summary>
        /// Deletes the attachments folder together with its content. temporaryPath may be either
        /// the parent folder or the attachments folder itself.
        /// </summary>
        public void RemoveAttachmentsPath(string temporaryPath)
        {
            if (string.IsNullOrEmpty(temporaryPath))
                throw new ArgumentNullException(nameof(temporaryPath), @"NO temporary-path given!");

            using (var scope = DmsRecorder.RecordScope(Reasons.Business, OpCodes.UseCaseBusiness3Module.RemoveAttachmentsPath, temporaryPath, null, this))
            {
                // Example: "C:\Temp\Job" becomes "C:\Temp\Job\Attachments".
                // "C:\Temp\Job\Attachments" is used as it stands.
                var attachmentsPath = !temporaryPath.EndsWith(AttachmentsSubDir) ? Path.Combine(temporaryPath, AttachmentsSubDir) : temporaryPath;

                scope.RecordInformation($@"attachments-path to remove = {attachmentsPath}");
                if (Directory.Exists(attachmentsPath))
                {
                    // The delete is recursive, so the files saved by SaveAttachments go with the
                    // folder.
                    Directory.Delete(attachmentsPath, true);
                    scope.RecordInformation($@"directory {attachmentsPath} DELETED!");
                    // The folder can still be reported as existing right after the delete. The
                    // loop waits for it to vanish. Example: with a repeat count of 3 it sleeps at
                    // most three times, each time for AttachmentPathDeleteTimeout. It stops early
                    // once the folder is gone. If the folder is still there afterwards, the method
                    // returns without an error.
                    for (int i = 0; Directory.Exists(attachmentsPath) && i < this.Settings.OutlookSettings.AttachmentPathDeleteRepeatCount; i++)
                    {
                        scope.RecordInformation($@"trigger Directory.Delete wait cycle ({i})");

                        Thread.Sleep(this.Settings.OutlookSettings.AttachmentPathDeleteTimeout);
                    }
                }
                else
                    scope.RecordInformation($@"directory {attachmentsPath} does NOT EXIST!");
            }
        }

        /// <summary>
        /// Hands an existing file on disk to the adapter, which adds it to the document as a new
        /// attachment named displayName.
        /// </summary>
        public void AddNewAttachment(IOfficeDocumentAdapter documentAdapter, string fullName, string displayName)
        {
            if (documentAdapter == null)
                throw new ArgumentNullException(nameof(documentAdapter), @"NO document-adapter given!");
            if (string.IsNullOrEmpty(fullName))
                throw new ArgumentNullException(nameof(fullName), @"NO fullname given!");
            if (string.IsNullOrEmpty(displayName))
                throw new ArgumentNullException(nameof(displayName), @"NO displayName given!");
            // The file's existence is checked here, so a missing file fails with an
            // ArgumentException before the adapter is asked.
            if (!File.Exists(fullName))
                throw new ArgumentException($@"phys. file {fullName} does NOT EXIST!", nameof(fullName));

            using (var scope = DmsRecorder.RecordScope(Reasons.Business, OpCodes.UseCaseBusiness3Module.AddNewAttachment, $@"{displayName} -> {fullName}", null, this))
            {
                this.AsAttachmentProvider(documentAdapter).AddNewAttachment(fullName, displayName);
                scope.RecordInformation($@"attachment {displayName} ADDED!");
            }
        }

        #endregion




        #region Methods

        /// <summary>
        /// The attachment functions live on the adapter object itself. Here the adapter must also
        /// implement IOfficeDocumentAttachmentProvider, otherwise this throws.
        /// </summary>
        private IOfficeDocumentAttachmentProvider AsAttachmentProvider(IOfficeDocumentAdapter documentAdapter)
        {
            if (documentAdapter == null)
                throw new ArgumentNullException(nameof(documentAdapter), @"NO document-adater given!");

            // The pattern match tests the type and casts in one step. A non-matching adapter is
            // rejected, not returned as null.
            if (!(documentAdapter is IOfficeDocumentAttachmentProvider theProvider))
                throw new ArgumentException(@"given document-adapter is NOT an attachment-provider!");
            return theProvider;
        }

        /// <summary>
        /// Returns the path of an empty "Attachments" folder below temporaryPath and creates the
        /// folder if needed.
        /// </summary>
        private string GuardAttachmentsSubDirectory(string temporaryPath)
        {
            if (string.IsNullOrEmpty(nameof(temporaryPath)))
                throw new ArgumentNullException(nameof(temporaryPath), @"NO temporary-path given!");

            using (var scope = DmsRecorder.RecordScope(Reasons.Business, OpCodes.UseCaseBusiness3Module.GuardAttachmentsSubDirectory, temporaryPath, null, this))
            {
                // Removes what an earlier run left behind. RemoveAttachmentsPath may wait here for
                // the delete to finish.
                this.RemoveAttachmentsPath(temporaryPath);
                scope.RecordInformation(@"path REMOVED!");

                var attachmentsPath = Path.Combine(temporaryPath, AttachmentsSubDir);
                scope.RecordInformation($@"attachments-path = {attachmentsPath}");
                // The folder may still exist if the delete wait loop ran out. CreateDirectory is
                // then skipped.
                if (!Directory.Exists(attachmentsPath))
                {
                    Directory.CreateDirectory(attachmentsPath);
                    scope.RecordInformation(@"attachments-path CREATED!");
                }

                scope.SetScopeReturnValue(attachmentsPath);
                return attachmentsPath;
            }
        }

        /// <summary>
        /// The folder must already exist, as GuardAttachmentsSubDirectory ensures. Each adapter
        /// saves itself into the folder and chooses its own file name there.
        /// </summary>
        private void SaveAttachmentsToAttachmentsPath(string attachmentsPath, OiDocument oiDocument)
        {
            if (string.IsNullOrEmpty(attachmentsPath))
                throw new ArgumentNullException(nameof(attachmentsPath), @"NO attachments-path given!");
            if (oiDocument == null)
                throw new ArgumentNullException(nameof(oiDocument), @"NO OI-document given!");
            if (!Directory.Exists(attachmentsPath))
                throw new ArgumentException(@"attachments-path does NOT EXIST!", nameof(attachmentsPath));

            using (var scope = DmsRecorder.RecordScope(Reasons.Business, OpCodes.UseCaseBusiness3Module.SaveAttachmentsToAttachmentsPath, $@"attachments-count = {oiDocument.OutlookData.Attachments.Count} | {attachmentsPath}", null, this))
            {
                if (oiDocument.OutlookData.Attachments.Count > 0)
                {
                    foreach (var attachment in oiDocument.OutlookData.Attachments)
                    {
                        // Files are written in list order. An exception from one save ends the
                        // loop, and the files already saved stay on disk.
                        attachment.SaveAsFile(attachmentsPath);
                        scope.RecordInformation($@"attachment '{attachment.DisplayName}' SAVED");
                    }
                }
                else
                    scope.RecordInformation(@"NO attachments to save!");
            }
        }

        /// <summary>
        /// Shows the selection dialog over the candidate list and returns what the user picked.
        /// </summary>
        private IReadOnlyList<IOfficeAttachmentAdapter> SelectAttachmentsViaDialog(OiDocument oiDocument, IReadOnlyList<IOfficeAttachmentAdapter> attachments)
        {
            if (oiDocument == null)
                throw new ArgumentNullException(nameof(oiDocument), @"NO OI-document given!");
            if (oiDocument.DocumentAdapter == null)
                throw new MemberAccessException(@"NO document-adapter given!");

            IReadOnlyList<IOfficeAttachmentAdapter> result;
            using (var scope = DmsRecorder.RecordScope(Reasons.Business, OpCodes.UseCaseBusiness3Module.SelectAttachmentsViaDialog, null, null, this))
            {
                // If no dialog component is registered, the null-conditional call yields null.
                // SelectAttachments then assigns nothing.
                result = DmsServiceProvider.GetServiceComponent<IOiAttachmentSelectionDialog>()?.SelectAttachments(oiDocument.DocumentAdapter, attachments);
                scope.SetScopeReturnValue($@"{result?.Count.ToString() ?? @"<null>"}");
            }
            return result;
        }

        /// <summary>
        /// Applies the profile's attachment rule. All copies the list, InWhiteList keeps matching
        /// extensions, InBlackList keeps the others. Any other rule value, or an empty input list,
        /// returns null.
        /// </summary>
        private IReadOnlyList<IOfficeAttachmentAdapter> CheckAttachmentsAgainstBlackWhiteLists(OiProfileArchiveMail archiveMailProfile, IReadOnlyList<IOfficeAttachmentAdapter> attachments)
        {
            IList<IOfficeAttachmentAdapter> result = null;
            if (archiveMailProfile == null)
                throw new ArgumentNullException(nameof(archiveMailProfile), @"NO archive-mail-profile given!");

            using (var scope = DmsRecorder.RecordScope(Reasons.Business, OpCodes.UseCaseBusiness3Module.CheckAttachmentsAgainstBlackWhiteLists, null, null, this))
            {
                // Count is read directly, so the caller must pass a non-null list.
                if (attachments.Count > 0)
                {
                    // ToList makes a new list, so the caller's list is never changed.
                    if (archiveMailProfile.AttachmentsRule == AttachmentsRuleType.All)
                    {
                        result = attachments.ToList();
                    }
                    else if (archiveMailProfile.AttachmentsRule == AttachmentsRuleType.InWhiteList)
                    {
                        result = CheckAgainstAttachmentList(archiveMailProfile, attachments, scope, (mailProfile, extension, attachment, innerScope, theAttachments) =>
                        {
                            innerScope.RecordInformation(@"doing WHITELIST-check!");

                            // The match is a case-insensitive substring test on the whole list
                            // text, not a comparison per entry. Example: list "pdf;docx" and file
                            // "a.doc" gives "DOC", which is found inside "PDF;DOCX", so the file
                            // is kept.
                            if (mailProfile.AttachmentsList.ToUpper().Contains(extension.ToUpper()))
                            {
                                theAttachments.Add(attachment);
                                innerScope.RecordInformation($@"attachment {attachment.FileName} ADDED!");
                            }
                            else
                                innerScope.RecordInformation($@"{extension} NOT contained!");
                        });
                    }
                    else if (archiveMailProfile.AttachmentsRule == AttachmentsRuleType.InBlackList)
                    {
                        result = CheckAgainstAttachmentList(archiveMailProfile, attachments, scope, (mailProfile, extension, attachment, innerScope, theAttachments) =>
                        {
                            innerScope.RecordInformation(@"doing BLACKLIST-check!");

                            // This is the same substring test inverted. An extension found
                            // anywhere in the list text is dropped.
                            if (!mailProfile.AttachmentsList.ToUpper().Contains(extension.ToUpper()))
                            {
                                theAttachments.Add(attachment);
                                innerScope.RecordInformation($@"attachment {attachment.FileName} ADDED!");
                            }
                            else
                                innerScope.RecordInformation($@"{extension} IS contained!");
                        });
                    }
                    else
                        scope.RecordInformation(@"NO VALID attachment-rule -> NO result!");
                }
                else
                    scope.RecordInformation(@"NO attachments to check (0)");

                scope.SetScopeReturnValue($@"{result?.Count.ToString() ?? @"<null>"}");
            }
            // The List built by CheckAgainstAttachmentList or ToList also implements
            // IReadOnlyList, so this cast returns the same object.
            return result as IReadOnlyList<IOfficeAttachmentAdapter>;
        }

        /// <summary>
        /// Keeps every attachment except names of the form IMAGEnnn.ext whose extension does not
        /// start with DO, XL, PDF, PPT or MSG. Attachments with an empty base name are dropped as
        /// well. The order of the kept ones is unchanged.
        /// </summary>
        private IReadOnlyList<IOfficeAttachmentAdapter> CheckAttachmentsAgainstFileOutlookAttachments(OiProfileArchiveMail archiveMailProfile, IReadOnlyList<IOfficeAttachmentAdapter> attachments)
        {
            IList<IOfficeAttachmentAdapter> result = new List<IOfficeAttachmentAdapter>();
            if (archiveMailProfile == null)
                throw new ArgumentNullException(nameof(archiveMailProfile), @"NO archive-mail-profile given!");

            using (var scope = DmsRecorder.RecordScope(Reasons.Business, OpCodes.UseCaseBusiness3Module.CheckAttachmentsAgainstFileOutlookAttachments, null, null, this))
            {
                if (attachments.Count > 0)
                {
                    foreach (var attachment in attachments)
                    {
                        // The upper-cased base name is used for the IMAGE prefix and the digit
                        // test. The positions checked below refer to the original FileName, whose
                        // length matches for plain ASCII names.
                        var filenameStart = Path.GetFileNameWithoutExtension(attachment.FileName)?.ToUpper();

                        scope.RecordInformation($@"current attachment-filename = {attachment.FileName}");
                        if(!string.IsNullOrEmpty(filenameStart))
                        {
                            // Names that do not start with IMAGE, ignoring case, are kept
                            // directly.
                            if(filenameStart.StartsWith("IMAGE"))
                            {
                                // Characters 5 to 7 must parse as an integer. Example:
                                // "Image12.jpg" has base "IMAGE12" with only 7 characters, and
                                // "IMAGEabc.png" does not parse, so both are kept.
                                if (filenameStart.Length >= 8 && int.TryParse(filenameStart.Substring(5, 3), out int nnn))
                                {
                                    // The dot must come directly after the three characters, and
                                    // at least three characters must follow it. Example:
                                    // "image0012.png" has '2' at index 8, so it is kept.
                                    // "image001.js" has length 11 and is also kept.
                                    if (attachment.FileName.Length > 11 && attachment.FileName.Substring(8, 1) == ".")
                                    {
                                        var extension = attachment.FileName.Substring(9)?.ToUpper();
                                        // Example: "image001.png" gives "PNG" and is dropped,
                                        // while "image001.pdf" gives "PDF" and is kept. The test
                                        // only looks at how the extension starts, so "DOCX" and
                                        // "XLSM" pass too.
                                        if (extension.StartsWith("DO") || extension.StartsWith("XL") || extension.StartsWith("PDF") || extension.StartsWith("PPT") || extension.StartsWith("MSG"))
                                        {
                                            scope.RecordInformation($@"classic Outlook-Attach-File found: extension is: {extension}, see conrete filename: {attachment.FileName}");

                                            result.Add(attachment);
                                        }
                                        else
                                        {
                                            scope.RecordInformation($@"no classic Outlook-Attach-File - Filename has structure <IMAGEnnn.*>, see conrete filename: {attachment.FileName}");
                                        }
                                    }
                                    else
                                    {
                                        scope.RecordInformation($@"classic Outlook-Attach-File found: '.' not on pos 9 of filename, see conrete filename: {attachment.FileName}");
                                        result.Add(attachment);
                                    }
                                }
                                else
                                {
                                        scope.RecordInformation($@"classic Outlook-Attach-File found: filename: IMAGEnnn.* --> <nnn> ist not a integer, see conrete filename: {attachment.FileName}");
                                        result.Add(attachment);
                                }
                            }
                            else
                            {
                                scope.RecordInformation($@"classic Outlook-Attach-File found: Filename not start's with 'IMAGE', see conrete filename: {attachment.FileName}");
                                result.Add(attachment);
                            }
                        }
                    }
                }
                else
                {
                    scope.RecordInformation(@"NO attachments-list given - attachments.Count = 0!");
                }

                scope.SetScopeReturnValue($@"{result?.Count.ToString() ?? @"<null>"}");
            }
            return result as IReadOnlyList<IOfficeAttachmentAdapter>;
        }

        /// <summary>
        /// Shared loop for the allowed and blocked list checks. It strips the dot from each
        /// extension and lets filterLogic decide, by adding to result, whether the attachment
        /// stays.
        /// </summary>
        private static IList<IOfficeAttachmentAdapter> CheckAgainstAttachmentList(OiProfileArchiveMail archiveMailProfile, IReadOnlyList<IOfficeAttachmentAdapter> attachments, IRecorderScope scope, Action<OiProfileArchiveMail, string, IOfficeAttachmentAdapter, IRecorderScope, IList<IOfficeAttachmentAdapter>> filterLogic)
        {
            IList<IOfficeAttachmentAdapter> result = new List<IOfficeAttachmentAdapter>();
            if (archiveMailProfile == null)
                throw new ArgumentNullException(nameof(archiveMailProfile), @"NO archive-mail profile given!");

            // Without a list nothing passes, for the blocked-list rule as well. The result is then
            // an empty list, not null.
            if (string.IsNullOrEmpty(archiveMailProfile.AttachmentsList) == false)
            {
                scope.RecordInformation($@"list = {archiveMailProfile.AttachmentsList}");

                foreach (var attachment in attachments)
                {
                    string extension = Path.GetExtension(attachment.FileName);
                    scope.RecordInformation($@"current extension = {extension}");
                    // Path.GetExtension returns the extension with its dot, for example ".pdf",
                    // which becomes "pdf" here, in the same form as the list entries.
                    if (string.IsNullOrEmpty(extension) == false && extension.StartsWith("."))
                    {
                        extension = extension.Substring(1);
                        scope.RecordInformation($@"extension AFTER period-trim = {extension}");
                    }
                    
                    // The decision is made by filterLogic, which adds to result itself. This loop
                    // never adds anything.
                    filterLogic.Invoke(archiveMailProfile, extension, attachment, scope, result);
                    scope.RecordInformation(@"filter-logic applied!");
                }
            }
            else
                scope.RecordInformation(@"NO attachments-list given!");

            return result;
        }

        #endregion
    }
}
