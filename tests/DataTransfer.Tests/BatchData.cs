// Test data for the batch master-data transfer: the example's accounting data files (stubs/Irw) in a fresh folder,
// the settings INI pointing at the SQL Server stand-in, and the options of a batch run.
using System;
using System.Diagnostics;
using System.IO;
using DMSStammdatenNorvoVio.Interface;

namespace DataTransfer.Tests
{
    internal sealed class BatchData : IDisposable
    {
        public static readonly Guid Alpha = new Guid("a1a1a1a1-0000-0000-0000-000000000001");

        public BatchData(int sqlPort)
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "DMS.sln")))
            {
                root = root.Parent;
            }
            Root = root.FullName;
            Folder = Path.Combine(Path.GetTempPath(), "irw-" + Guid.NewGuid().ToString("N"));
            using (Process process = Process.Start(new ProcessStartInfo("sh", $"\"{Path.Combine(Root, "examples", "BatchTransfer", "make-data.sh")}\" \"{Folder}\"") { UseShellExecute = false }))
            {
                process.WaitForExit();
            }

            IniFile = Path.Combine(Folder, "DMS.ini");
            File.WriteAllText(IniFile, $"[TORDEREL Database]\nDatabase=DATABASE=127.0.0.1,{sqlPort}\\DMS\n" +
                "[RPClassic.Stammdaten]\nHauptfunktionen=true\nKontenplan=true\nBuSchluessel=true\nKundenNr=false\n");
            System.Environment.SetEnvironmentVariable("DMS_INI", IniFile);
            System.Environment.SetEnvironmentVariable("IRW_DATA", Folder);
        }

        /// <summary>The folder of DMS.sln.</summary>
        public string Root { get; }

        /// <summary>The data files of examples/BatchTransfer/make-data.sh.</summary>
        public string Folder { get; }

        public string IniFile { get; }

        /// <summary>Renames the person (changed now) and the company (with its old change date kept).</summary>
        public void ChangePartners()
        {
            string file = Path.Combine(Folder, "Geschaeftspartner.xml");
            string partners = File.ReadAllText(file).Replace("Muster GmbH", "Umbenannt GmbH");
            int person = partners.IndexOf("Geaendert=\"2020-01-01T00:00:00\"");
            partners = partners.Substring(0, person) + $"Geaendert=\"{DateTime.Now.AddMinutes(1):s}\"" + partners.Substring(person + 31).Replace("Meier", "Schulze");
            File.WriteAllText(file, partners);
        }

        /// <summary>Replaces a text in one of the data files, e.g. to make one of its rows fail to save.</summary>
        public void Replace(string file, string text, string replacement)
        {
            string path = Path.Combine(Folder, file);
            File.WriteAllText(path, File.ReadAllText(path).Replace(text, replacement));
        }

        /// <summary>Options of a batch run of every section, customers only, as the saved settings give them.</summary>
        public static DataTransferOptions Options()
        {
            return new DataTransferOptions
            {
                MandantEnabled = true, GeschaeftspartnerEnabled = true, GeschaeftspartnerDelta = true, KundenUebernehmen = true,
                KostenstellenEnabled = true, KostenstellenVorjahr = true, SachkontenEnabled = true, SachkontenVorjahr = true, ArtikelEnabled = true
            };
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
