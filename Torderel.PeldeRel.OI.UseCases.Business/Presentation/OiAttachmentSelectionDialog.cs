/*
 * The dialog in which the user picks the attachments to archive: one check box per attachment,
 * all checked at first, with OK and Cancel. Each instance is shown once and disposes itself.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Torderel.PeldeRel.AppComponents.Interfaces.OfficeIntegration;
using Torderel.PeldeRel.OI.UseCases.PrivateInterfaces.Presentation;
using Torderel.PeldeRel.Shared.Interfaces;

namespace Torderel.PeldeRel.OI.UseCases.Presentation
{
    [DmsService(typeof(IOiAttachmentSelectionDialog))]
    public sealed class OiAttachmentSelectionDialog : Form, IOiAttachmentSelectionDialog
    {
        /// <summary>
        /// CheckOnClick makes a single click toggle an item's box; without it, the first click only
        /// selects the row and a second click is needed to change the check.
        /// </summary>
        private readonly CheckedListBox _attachmentsListBox = new CheckedListBox { Name = "attachmentsListBox", Location = new Point(10, 10), Size = new Size(300, 120), CheckOnClick = true };

        public OiAttachmentSelectionDialog()
        {
            // Giving each button a DialogResult closes the modal dialog with that result when it
            // is clicked, so neither button needs a click handler.
            Button okButton = new Button { Name = "okButton", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(130, 140) };
            Button cancelButton = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(235, 140) };
            Controls.AddRange(new Control[] { _attachmentsListBox, okButton, cancelButton });
            Text = "Archive attachments";
            ClientSize = new Size(320, 175);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The list box is filled in the order of the given list, so item i always stands for
        /// attachments[i]; the result below depends on that position match.
        /// </summary>
        public IReadOnlyList<IOfficeAttachmentAdapter> SelectAttachments(IOfficeDocumentAdapter documentAdapter, IReadOnlyList<IOfficeAttachmentAdapter> attachments)
        {
            // Disposing the form on the way out, whether by OK, Cancel or an exception, means an
            // instance serves a single call.
            using (this)
            {
                foreach (IOfficeAttachmentAdapter attachment in attachments)
                {
                    // The second argument adds the item already checked, which is why every
                    // attachment starts selected.
                    _attachmentsListBox.Items.Add(attachment.DisplayName, true);
                }
                // Anything other than OK gives null, which callers treat as cancelled; that covers
                // the Cancel button, Escape and the title-bar close box.
                if (ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
                // CheckedIndices lists checked positions in ascending order, and each is mapped
                // back to its attachment. For example, with three attachments and the second
                // unchecked, indices 0 and 2 give attachments[0] and attachments[2]. OK with
                // nothing checked gives an empty list, not null.
                return _attachmentsListBox.CheckedIndices.Cast<int>().Select(index => attachments[index]).ToList();
            }
        }
    }
}
