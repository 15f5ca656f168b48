/*
 * A contract that stores a complete IKontoInformationen bundle and reports the outcome as a
 * TransferResult, showing progress on a wait dialog.
 */
using Torderel.Framework.PresentationModel.Workspaces;

namespace DMSStammdatenNorvoVio.Interface
{

    public interface IKontoWriter
    {
        /// <summary>
        /// Stores masterdata information inside the database.
        /// </summary>
        TransferResult SaveKontoDaten(IKontoInformationen kontoInformationen, IWaitDialog waitDialog);
    }
}
