// Stand-in for the DMS application object (TORDEREL.DMS.Saperion.DMS): its settings, read from an INI file.
// The file is named by the environment variable DMS_INI, else DMS.ini beside the program.
using System;
using System.IO;

namespace TORDEREL.DMS.Saperion
{
    public static class DMS
    {
        public static class Application
        {
            public static string IniPath =>
                System.Environment.GetEnvironmentVariable("DMS_INI") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DMS.ini");

            /// <summary>Reads key of [section]; names are matched without regard to case.</summary>
            public static string ReadString(string section, string key, string defaultValue)
            {
                if (!File.Exists(IniPath))
                {
                    return defaultValue;
                }
                string current = null;
                foreach (string raw in File.ReadAllLines(IniPath))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        current = line.Substring(1, line.Length - 2).Trim();
                    }
                    else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && line.Contains("="))
                    {
                        int equals = line.IndexOf('=');
                        if (string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        {
                            return line.Substring(equals + 1).Trim();
                        }
                    }
                }
                return defaultValue;
            }
        }
    }
}
