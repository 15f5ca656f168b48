// Stand-in for the maker's application framework: loading a plug-in from a given folder
// (Torderel.Framework.PlugInModel).
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Torderel.Framework.PlugInModel
{
    public partial interface IPlugInManager
    {
        /// <summary>Loads the assembly of that name from the folder (null: the program's folder) and registers its services.</summary>
        void LoadPlugIn(string folder, string name);
    }

    public partial class PlugInManager
    {
        public void LoadPlugIn(string folder, string name)
        {
            if (folder != null && !AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == name))
            {
                Assembly.LoadFrom(Path.Combine(folder, name + ".dll"));
            }
            LoadPlugIn(name);
        }
    }
}
