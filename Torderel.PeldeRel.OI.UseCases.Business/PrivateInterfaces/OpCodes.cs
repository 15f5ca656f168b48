/*
 * Operation codes of the use case's business services, which label their recorder scopes.
 */
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

namespace Torderel.PeldeRel.OI.UseCases.PrivateInterfaces.OpCodes
{
    public static class UseCaseBusiness3Module
    {
        private const int MODULE = 3;

        /// <summary>
        /// The codes 1 to 9 follow the order of the fields, and each is unique within module 3. A
        /// new operation takes the next free number.
        /// </summary>
        public static readonly OPCode SelectAttachments = Create(1);
        public static readonly OPCode SaveAttachments = Create(2);
        public static readonly OPCode RemoveAttachmentsPath = Create(3);
        public static readonly OPCode AddNewAttachment = Create(4);
        public static readonly OPCode GuardAttachmentsSubDirectory = Create(5);
        public static readonly OPCode SaveAttachmentsToAttachmentsPath = Create(6);
        public static readonly OPCode SelectAttachmentsViaDialog = Create(7);
        public static readonly OPCode CheckAttachmentsAgainstBlackWhiteLists = Create(8);
        public static readonly OPCode CheckAttachmentsAgainstFileOutlookAttachments = Create(9);

        private static OPCode Create(int code)
        {
            // Every code here shares domain Business, product 9, component 13 and module 3, and
            // only the last number differs. For example, SaveAttachments is (Business, 9, 13, 3,
            // 2).
            return new OPCode(OPDomain.Business, 9, 13, MODULE, code);
        }
    }
}
