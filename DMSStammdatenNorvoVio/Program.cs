/*
 * Starts the master data transfer program: keeps the command line for ContentWorkItem, loads the
 * parts that the wizard uses as plug-ins, and hands MainWorkItem to the shell, which shows the main
 * window until it is closed. "/batch" runs the transfer without asking.
 */
using System;
using DMSStammdatenNorvoVio.Interface;
using DMSStammdatenNorvoVio.Workflow;
using Torderel.Framework.PresentationModel;

namespace DMSStammdatenNorvoVio
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            CommandLineArguments.Arguments = args;

            var shellApplication = new ShellApplication();
            shellApplication.LoadPlugIns("DMSStammdatenNorvoVio.CommonServices", "DMSStammdatenNorvoVio.Presentation");
            shellApplication.Run<MainWorkItem>();
        }
    }
}
