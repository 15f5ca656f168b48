// Stand-in for the maker's application framework: installed components (Torderel.Framework.Environment).
// Components are sections of an INI file (Environment.ini beside the program, or the file named by the
// environment variable TORDEREL_ENVIRONMENT_INI); their paths are keys of the section, relative to the
// program's folder. A component without a section is not installed: reading its paths throws.
using System;
using System.IO;

namespace Torderel.Framework.Environment
{
    public interface IComponent
    {
        string Id { get; }
        string ProgPath { get; }
        string ActiveDataPathData { get; }
    }

    public interface IEnvironmentManager
    {
        IComponent GetComponent(string id);
    }

    public class ComponentNotInstalledException : Exception
    {
        public ComponentNotInstalledException(string id) : base("The component " + id + " is not installed.")
        {
        }
    }

    public class EnvironmentManager : IEnvironmentManager
    {
        public static string IniPath =>
            System.Environment.GetEnvironmentVariable("TORDEREL_ENVIRONMENT_INI") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Environment.ini");

        public IComponent GetComponent(string id)
        {
            return new Component(id);
        }

        /// <summary>The value of key in [section], or null when the file, the section or the key is missing.</summary>
        internal static string Read(string section, string key)
        {
            if (!File.Exists(IniPath))
            {
                return null;
            }
            string current = null;
            foreach (string raw in File.ReadAllLines(IniPath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && line.Contains("=")
                    && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return null;
        }

        private sealed class Component : IComponent
        {
            public Component(string id)
            {
                Id = id;
            }

            public string Id { get; }

            public string ProgPath => Path("ProgPath");

            public string ActiveDataPathData => Path("ActiveDataPathData");

            private string Path(string key)
            {
                string value = Read(Id, key) ?? throw new ComponentNotInstalledException(Id);
                return System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, value));
            }
        }
    }
}
