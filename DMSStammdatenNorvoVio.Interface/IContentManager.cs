/*
 * A contract for shell-level actions: starting the wizard or the command-line help in a workspace,
 * closing the shell, and reacting to the add, edit and delete buttons of the list editing view.
 * The edit and delete calls receive the index of the row concerned.
 */
using Torderel.Framework.PresentationModel.Workspaces;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface IContentManager
    {
        void StartWizard(IWorkspace workspace);
        void StartCommandLineHelp(IWorkspace workspace);
        void CloseShell();

        /// <summary>
        /// button Hinzufuegen auf der Ansicht Ausnahmeliste bearbeiten wurde geklickt
        /// </summary>
        void AusschlusslisteHinzufuegen();

        /// <summary>
        /// button Bearbeiten auf der Ansicht Ausnahmeliste bearbeiten wurde geklickt
        /// </summary>
        /// <param name="countRow">aktuell zu bearbeitende Zeile</param>
        void AusschlusslisteBearbeiten(int countRow);

        /// <summary>
        /// button Loeschen auf der Ansicht Ausnahmeliste bearbeiten wurde geklickt.
        /// </summary>
        void AusschlusslisteLöschen(int countRow);



    }
}
