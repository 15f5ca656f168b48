/*
 * Example host of the Saperion presentation services (part 004). It does the DMS host's part only:
 * it registers the services, stores a context on a mask's document, reads and deletes it, shows the
 * login dialog, reads a mask definition (first argument, else SaperionMaskDefinition.xml beside the
 * program) and formats numbers as typed into mask fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Torderel.PeldeRel.Shared.Interfaces;
using Torderel.PeldeRel.Shared.Saperion.Interfaces.Presentation;
using Torderel.PeldeRel.Shared.Saperion.LowLevel.Api;
using Torderel.PeldeRel.Shared.Saperion.Presentation;
using Torderel.PeldeRel.Shared.Saperion.Presentation.UtilityHelper;

namespace SaperionServices
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs the main thread in a single-threaded apartment to show the login
        /// dialog below.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Services are looked up in the presentation assembly and in the assembly of
            // DmsServiceProvider itself.
            DmsServiceProvider.Register(typeof(DmsContextContainerService).Assembly, typeof(DmsServiceProvider).Assembly);

            ContextContainer storedContext = new ContextContainer();
            storedContext.Values["MANDANT_NR"] = "1000";
            storedContext.Values["AUFTRAG_AJ_NR"] = "2026 - 000042";
            // The mask holds the serialized context under the key DvApplicationContext. The
            // context service is then asked to read it back from this same mask.
            Mask mask = new Mask(new Dictionary<string, string>
            {
                { "DvApplicationContext", DmsServiceProvider.GetService<IContextContainerSerializer>().Serialize(storedContext) }
            });
            IDmsContextContainerService contextService = DmsServiceProvider.GetService<IDmsContextContainerService>();
            foreach (KeyValuePair<string, string> value in contextService.GetContextContainerBasedOnMask(mask).Values)
            {
                Console.WriteLine("Context: {0} = {1}", value.Key, value.Value);
            }
            contextService.DeleteContextContainerBasedOnMask(mask);
            Console.WriteLine("Context after delete: {0}", contextService.GetContextContainerBasedOnMask(mask) == null ? "<none>" : "still stored");

            IDmsLoginDialogService loginService = DmsServiceProvider.GetService<IDmsLoginDialogService>();
            // ShowLoginDialog reports whether the user confirmed, and only then are the
            // credentials read and printed.
            if (loginService.ShowLoginDialog())
            {
                Console.WriteLine("Credentials: user '{0}', password '{1}'", loginService.GetCredentials().UserName, loginService.GetCredentials().Password);
            }
            else
            {
                Console.WriteLine("Login cancelled");
            }

            XmlDocument maskDefinition = new XmlDocument();
            // With no argument, the definition is read from beside the program. XmlDocument.Load
            // throws if the file is missing or is not well-formed XML.
            maskDefinition.Load(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SaperionMaskDefinition.xml"));
            foreach (Field field in new SaperionMaskDefinitionHandler(maskDefinition).ReadMaskInformation().FieldCollection)
            {
                Console.WriteLine("Mask field: {0}, preset '{1}'", field.FieldName, field.DefaultPreset);
            }

            InputFormatter formatter = new InputFormatter();
            // Each row pairs a format name with an input as typed into a mask field of that kind.
            string[,] numbers = { { "ORDERNUMBER", "26-42" }, { "ORDERNUMBER", "5 42" }, { "LAWFILENUMBER", "4711-89" }, { "LAWFILENUMBER", "1-93/2:1" }, { "LAWFILEREGISTERNUMBER", "5-3" } };
            for (int index = 0; index < numbers.GetLength(0); index++)
            {
                // The format name becomes the format string of argument 1, so row 0 builds "{0}
                // {1} -> {1:ORDERNUMBER}". string.Format then passes "ORDERNUMBER" and "26-42" to
                // the formatter, but only if its GetFormat returns an ICustomFormatter; otherwise
                // the raw input is printed unchanged.
                Console.WriteLine(string.Format(formatter, "{0} {1} -> {1:" + numbers[index, 0] + "}", numbers[index, 0], numbers[index, 1]));
            }
        }
    }
}
