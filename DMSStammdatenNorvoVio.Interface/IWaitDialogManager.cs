/*
 * Declares the contract through which application code obtains wait and progress dialogs, together
 * with the progress-style and result-code enumerations and the start-work delegate. A caller picks
 * a factory method by threading model. Same-thread methods return IWaitDialogInSameThread,
 * own-thread methods return IWaitDialogInOwnThread, and the worker method returns
 * IWaitDialogForBackgroundThread, so the returned type decides which control calls are open
 * afterwards. ProgressStyle feeds the style-taking overloads, the overloads that take message and
 * max fix the bar range directly, and the Indeterminate ones take no range at all. The declared
 * types share no state and need no particular order of calls.
 */
using System;
using System.ComponentModel;
using Torderel.Framework.PresentationModel;

namespace DMSStammdatenNorvoVio.Interface
{
    /// <summary>
    /// Implementations must supply every member, and the target framework has no default interface
    /// members, so adding a factory method here breaks every implementing class until it is
    /// updated. Overloads differ only by parameter types and order, for example the same-thread
    /// pair (UIWorkItem, ProgressStyle, bool, bool) and (UIWorkItem, bool, bool, string, int). The
    /// default of false for setInitialTextSizeForCancelBefore is compiled into each calling
    /// assembly, so changing it takes effect only after callers are rebuilt. Several overloads
    /// place two or three bool flags side by side, so named arguments keep supportCancel, topMost
    /// and disableParentWorkspace from being swapped without any compiler error.
    /// </summary>
    public interface IWaitDialogManager
    {
        /// <summary>
        /// Gibt an, ob ein ToolongOperationDialog aktiv ist.
        /// </summary>
        Boolean WaitingDialogIsActive { get; }

        /// <summary>
        /// Öffnet den ToolongOperationDialog im selben Thread.
        /// </summary>
        /// <param name="parent">Eltern-Workitem</param>
        /// <param name="message">Anzuzeigender Nachrichtenstext</param>
        /// <returns>Created ToolongOperationDialog</returns>
        IWaitDialogInSameThread CreateWaitDialogInSameThreadIndeterminate(UIWorkItem parent, String message);

        /// <summary>
        /// Öffnet den ToolongOperationDialog im selben Thread.
        /// </summary>
        /// <param name="parent">Eltern-Workitem</param>
        /// <param name="message">Anzuzeigender Nachrichtenstext</param>
        /// <param name="max">Maximalwert des ProgressBar</param>
        /// <returns>Created ToolongOperationDialog</returns>
        IWaitDialogInSameThread CreateWaitDialogInSameThread(UIWorkItem parent, String message, Int32 max);

        /// <overloads>
        /// Erstellt einen ToolongOperationDialog, der im selben Thread ausgeführt wird.
        /// </overloads>
        /// <summary>
        /// Erstellt einen ToolongOperationDialog, der im selben Thread ausgeführt wird.
        /// Der Dialog wird erst angezeigt, wenn der Timer VerzögerungBeforeShow abläuft.
        /// Mit SetProgress und CloseProgress kann der Dialog angesteuert werden.
        /// </summary>
        /// <param name="parentWorkItem">Eltern-Workitem</param>
        /// <param name="progressStyle">Style für das Anzeigen des Fortschritts</param>
        /// <param name="supportCancel">Wird true übergeben, kann der Dialog abgebrochen werden.</param>
        /// <param name="disableParentWorkspace">Wird false übergeben, kann das Eltern-Workitem nicht deaktiviert werden.</param>
        /// <returns>Eine Instanz des erstellten Dialogs</returns>
        IWaitDialogInSameThread CreateWaitDialogInSameThread(UIWorkItem parentWorkItem, ProgressStyle progressStyle, Boolean supportCancel, Boolean disableParentWorkspace);

        /// <overloads>
        /// Erstellt einen ToolongOperationDialog, der im selben Thread ausgeführt wird.
        /// </overloads>
        /// <summary>
        /// Erstellt einen ToolongOperationDialog, der im selben Thread ausgeführt wird.
        /// Der Dialog kann abgebrochen werden, falls im Manifest ein Cancel-Button definiert ist.
        /// Außerdem wird das aufrufende Workitem deaktiviert. 
        /// Mit SetProgress und CloseProgress kann der Dialog angesteuert werden.
        /// </summary>
        /// <param name="parentWorkItem">Eltern-Workitem.</param>
        /// <param name="supportCancel">Wird true übergeben, kann der Dialog abgebrochen werden.</param>
        /// <param name="disableParentWorkspace">Wird false übergeben, kann das Eltern-Workitem nicht deaktiviert werden.</param>
        /// <param name="message">Initialer Anzeigetext des Dialogs</param>
        /// <param name="max">Der Maximalwert für den ProgressBar-Fortschritt</param>
        /// <returns>Eine Instanz des erstellten Dialogs.</returns>
        IWaitDialogInSameThread CreateWaitDialogInSameThread(
            UIWorkItem parentWorkItem,
            bool supportCancel,
            bool disableParentWorkspace,
            string message,
            int max);

        /// <overloads>
        /// Erstellt einen ToolongOperationDialog, der in einem separaten Thread ausgeführt wird.
        /// </overloads>
        /// <summary>
        /// Erstellt einen ToolongOperationDialog, der in einem separaten Thread ausgeführt wird.
        /// Der Dialog kann abgebrochen werden, falls im Manifest ein Cancel-Button definiert ist.
        /// Außerdem wird das aufrufende Workitem deaktiviert. Die Dauer der Anzeigeverzögerung
        /// kann mit dem Property DialogDelayMilliSeconds angepasst werden.
        /// Mit SetProgress und CloseProgress kann der Dialog angesteuert werden.
        /// </summary>
        /// <param name="parent">Eltern-Workitem</param>
        /// <param name="supportCancel">Wird true übergeben, kann der Dialog abgebrochen werden</param>
        /// <param name="disableParentWorkspace">Wird false übergeben, kann das Eltern-Workitem nicht deaktiviert werden</param>
        /// <param name="delay">Anzeigeverzögerung des Dialogs</param>
        /// <param name="message">Initialer Anzeigetext des Dialogs</param>
        /// <param name="setInitialTextSizeForCancelBefore">Bei true wird bis zum ersten Aufruf von SetProgtress die Texteinstellung für "Abbrechen" und für "Abbrechen im Gange" verwendet.</param>
        /// <returns>Eine Instanz des erstellten Dialogs</returns>
        IWaitDialogInOwnThread CreateWaitDialogInOwnThreadIndeterminate(
            UIWorkItem parent,
            bool supportCancel,
            bool disableParentWorkspace,
            int? delay,
            string message,
            bool setInitialTextSizeForCancelBefore = false);

        /// <summary>
        /// Erstellt einen ToolongOperationDialog, der in einem separaten Thread ausgeführt wird. 
        /// Der Dialog kann abgebrochen werden, falls im Manifest ein CancelButton definiert ist.
        /// Außerdem wird das aufrufende Workitem deaktiviert. Die Dauer der Anzeigeverzögerung 
        /// kann mit dem property DialogDelayMilliSeconds angepasst werden.
        /// </summary>
        /// <param name="parent">Eltern-Workitem</param>
        /// <param name="supportCancel">Wird true übergeben, kann der Dialog abgebrochen werden.</param>
        /// <param name="disableParentWorkspace">Wird false übergeben, kann das Eltern-Workitem nicht deaktiviert werden.</param>
        /// <param name="delay">Anzeigeverzögerung des Dialogs</param>
        /// <param name="message">Initialer Anzeigetext des Dialogs</param>
        /// <param name="max">Der Maximalwert für den ProgressBar-Fortschritt</param>
        /// <param name="setInitialTextSizeForCancelBefore">Bei true wird bis zum ersten Aufruf von SetProgtress die Texteinstellung für "Abbrechen" und für "Abbrechen im Gange" verwendet.</param>
        /// <returns>Eine Instanz des erstellten Dialogs</returns>
        IWaitDialogInOwnThread CreateWaitDialogInOwnThread(
            UIWorkItem parent,
            bool supportCancel,
            bool disableParentWorkspace,
            int? delay,
            string message,
            int max,
            bool setInitialTextSizeForCancelBefore = false);

        /// <summary>
        /// Erstellt einen ToolongOperationDialog, der in einem separaten Thread ausgeführt wird. 
        /// Der Dialog kann abgebrochen werden, falls im Manifest ein CancelButton definiert ist.
        /// Außerdem wird das aufrufende Workitem deaktiviert. Die Dauer der Anzeigeverzögerung 
        /// kann mit dem property DialogDelayMilliSeconds angepasst werden.
        /// </summary>
        /// <param name="parentWorkItem">Eltern-Workitem.</param>
        /// <param name="progressStyle">Style für das Anzeigen des Fortschritts</param>
        /// <param name="supportCancel">Wird true übergeben, kann der Dialog abgebrochen werden.</param>
        /// <param name="topMost">Die Instanz wird mit der TopMost-Eigenschaft auf true erstellt.</param>
        /// <param name="disableParentWorkspace">Wird false übergeben, kann das Eltern-Workitem nicht deaktiviert werden.</param>
        /// <param name="setInitialTextSizeForCancelBefore">Bei true wird bis zum ersten Aufruf von SetProgtress die Texteinstellung für "Abbrechen" und für "Abbrechen im Gange" verwendet.</param>
        /// <returns>Eine Instanz des erstellten Dialoges.</returns>
        IWaitDialogInOwnThread CreateWaitDialogInOwnThread(
            UIWorkItem parentWorkItem,
            ProgressStyle progressStyle,
            bool supportCancel,
            bool topMost,
            bool disableParentWorkspace,
            bool setInitialTextSizeForCancelBefore = false);

        /// <overloads>
        /// Erstellt einen WaitingDialog, der in einem separaten Thread ausgeführt wird.
        /// </overloads>
        /// <summary>
        /// Erstellt einen WaitingDialog, der in einem separaten Thread ausgeführt wird.
        /// Der Dialog kann abgebrochen werden, falls im Manifest ein Cancel-Button definiert ist.
        /// Außerdem wird das aufrufende Workitem deaktiviert.
        /// Hinweis: Der DelayValue-Parameter beginnt hier nicht an der Erstellung des Dialogs, sondern
        /// an der Methode ProgressDialogInOwnThread.StartWaiting.
        /// </summary>
        /// <param name="parentWorkItem">Eltern-Workitem.</param>
        /// <param name="backgroundWorker">BackgroundWorker für die Ausführung der die lang andauernde Operation steuernden Methode</param>
        /// <param name="progressStyle">Style für das Anzeigen des Fortschritts</param>
        /// <returns>Eine Instanz des erstellten Dialogs</returns>
        IWaitDialogForBackgroundThread CreateWaitDialogForBackgroundThread(
            UIWorkItem parentWorkItem,
            BackgroundWorker backgroundWorker,
            ProgressStyle progressStyle);

        /// <summary>
        /// Erstellt einen ToolongOperationDialog, der in einem separaten Thread ausgeführt wird. 
        /// Der Dialog kann abgebrochen werden, falls im Manifest ein CancelButton definiert ist.
        /// Außerdem wird das aufrufende Workitem deaktiviert. Die Dauer der Anzeigeverzögerung 
        /// kann mit dem property DialogDelayMilliSeconds angepasst werden.
        /// </summary>
        /// <param name="parent">Eltern-Workitem</param>
        /// <param name="supportCancel">Wird true übergeben, kann der Dialog abgebrochen werden.</param>
        /// <param name="disableParentWorkspace">Wird false übergeben, kann das Eltern-Workitem nicht deaktiviert werden.</param>
        /// <param name="delay">Anzeigeverzögerung des Dialogs</param>
        /// <param name="message">Initialer Anzeigetext des Dialogs</param>
        /// <param name="setInitialTextSizeForCancelBefore">Bei true wird bis zum ersten Aufruf von SetProgtress die Texteinstellung für "Abbrechen" und für "Abbrechen im Gange" verwendet.</param>
        /// <returns>Eine Instanz des erstellten Dialogs</returns>
        IWaitDialogInOwnThread CreateWaitDialogInOwnThreadIndeterminateShowSubStatusText(
            UIWorkItem parent,
            bool supportCancel,
            bool disableParentWorkspace,
            int? delay,
            string message,
            bool setInitialTextSizeForCancelBefore = false);
    }

    /// <summary>
    /// Der zu benutzende Style
    /// </summary>
    public enum ProgressStyle
    {
        /// <summary>
        /// Es wird kein Fortschritt angezeigt
        /// </summary>
        None,

        /// <summary>
        /// Es wird ein Balken angezeigt, der 'endlos' von links nach rechts geht.
        /// (Asynchrone Anzeige)
        /// </summary>
        Marquee,

        /// <summary>
        /// Es werden viele Blöcke angezeigt, die von links nach rechts gehen.
        /// </summary>
        Blocks,

        /// <summary>
        /// Es wird ein durchgehender Balken angezeigt, der im Verhältnis zum 
        /// gesamten Fortschritt steht.
        /// </summary>
        Continuous,

        /// <summary>
        /// Der Fortschritt wird als Prozentzahl angezeigt.
        /// </summary>
        Percent,

        /// <summary>
        /// Der Fortschritt wird als Anzahl angezeigt.
        /// </summary>
        Number,

        /// <summary>
        /// Fortschritt ohne bekanntes Ende: wie Marquee.
        /// </summary>
        Indeterminate = Marquee,

        /// <summary>
        /// Fortschritt in Schritten: wie Continuous.
        /// </summary>
        Determinate = Continuous,

        /// <summary>
        /// Balken, der die Schritte zeigt: wie Continuous.
        /// </summary>
        ProgressBar = Continuous,

        /// <summary>
        /// Schritte als Blöcke: wie Blocks.
        /// </summary>
        EPR = Blocks,
    }

    /// <summary>
    /// Enumerates outcome categories with no explicit values, so the members are numbered 0 to 4 in
    /// declaration order. Inserting or reordering members therefore changes the number behind any
    /// value that was stored, cast or compared numerically.
    /// </summary>
    public enum ResultCode
    {
        /// <summary>
        /// Value 0, which is also default(ResultCode), so an uninitialized field or array element
        /// reads as None rather than Success.
        /// </summary>
        None,
        /// <summary>
        /// Value 1. Code testing for a good outcome must compare against Success explicitly,
        /// because the default None is a separate member.
        /// </summary>
        Success,
        /// <summary>
        /// Value 2. The enum carries no Flags attribute, so combining members with bitwise OR gives
        /// values that collapse into a single member; for example, Warning | Error yields 3, which
        /// is indistinguishable from Error alone.
        /// </summary>
        Warning,
        /// <summary>
        /// Value 3. Because Canceled follows it, a range check such as result &gt;= Warning also
        /// matches Canceled (4), so code that wants only problem outcomes has to exclude Canceled
        /// explicitly.
        /// </summary>
        Error,
        /// <summary>
        /// Value 4, the last member; members appended after it leave all existing numbers
        /// unchanged, unlike members inserted earlier.
        /// </summary>
        Canceled
    }
    /// <summary>
    /// Follows the standard .NET event shape of a sender plus an arguments object, so events of
    /// this type are raised and subscribed like any EventHandler. The sender is typed as object, so
    /// a handler must cast it before using members of the raising instance.
    /// </summary>
    public delegate void StartWorkEventHandler(object sender, StartWorkEventArgs e);
}
