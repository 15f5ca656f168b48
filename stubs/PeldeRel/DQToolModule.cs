// Stand-in for the DQ Tool's plug-in loading (Torderel.PeldeRel.DQTool.PlugIn.Interface.Module): finds the
// [DQToolPlugIn] class of a plug-in assembly in the program's folder and creates it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Torderel.PeldeRel.DQTool.PlugIn.Interface.Module
{
    public static class DQToolPlugInLoader
    {
        /// <summary>Loads the assembly of the given name from the program's folder and creates its plug-in class.</summary>
        public static IDQToolPlugIn Load(string assemblyName)
        {
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyName + ".dll"));
            Type plugInType = assembly.GetTypes().FirstOrDefault(type => type.GetCustomAttribute<DQToolPlugInAttribute>() != null && typeof(IDQToolPlugIn).IsAssignableFrom(type));
            if (plugInType == null)
            {
                throw new InvalidOperationException(assemblyName + " holds no [DQToolPlugIn] class.");
            }
            return (IDQToolPlugIn)Activator.CreateInstance(plugInType);
        }
    }
}
