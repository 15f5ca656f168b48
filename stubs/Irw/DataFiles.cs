// Stand-in helper shared by the accounting-service stand-ins: where their plain data files lie, and how a
// CSV file of them is read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Torderel.Irw.DataFiles
{
    public static class DataFolder
    {
        /// <summary>The data path: the folder named by the environment variable IRW_DATA, else IrwData beside
        /// the program.</summary>
        public static string Path =>
            System.Environment.GetEnvironmentVariable("IRW_DATA") ?? System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IrwData");

        /// <summary>Reads a CSV file (UTF-8, ';' between values, a header line naming the columns) into one
        /// dictionary per line, keyed by column name. A missing file has no lines.</summary>
        public static List<Dictionary<string, string>> ReadCsv(string file)
        {
            var rows = new List<Dictionary<string, string>>();
            if (!File.Exists(file))
            {
                return rows;
            }
            string[] lines = File.ReadAllLines(file, Encoding.UTF8).Where(line => line.Trim().Length > 0).ToArray();
            string[] header = lines.Length > 0 ? lines[0].Split(';').Select(name => name.Trim()).ToArray() : new string[0];
            foreach (string line in lines.Skip(1))
            {
                string[] values = line.Split(';');
                var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int column = 0; column < header.Length; column++)
                {
                    row[header[column]] = column < values.Length ? values[column].Trim() : "";
                }
                rows.Add(row);
            }
            return rows;
        }
    }
}
