// Stand-in for the maker's application framework: plug-ins and their services (Torderel.Framework.PlugInModel).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Torderel.Framework.WorkItemModel;

namespace Torderel.Framework.PlugInModel
{
    /// <summary>Marks a class that a plug-in offers as the service of a type.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ServiceAttribute : Attribute
    {
        public ServiceAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; }
    }

    public partial interface IPlugInManager
    {
        /// <summary>Loads the assembly of that name from the program's folder and registers its services.</summary>
        void LoadPlugIn(string name);

        /// <summary>Builds the services of the loaded plug-ins.</summary>
        void ActivatePlugIns();
    }

    /// <summary>Loads plug-in assemblies by name; their [Service] classes become services of the root work item,
    /// built on first use or by ActivatePlugIns. Loading an assembly a second time does nothing.</summary>
    public partial class PlugInManager : IPlugInManager
    {
        private readonly WorkItem _rootWorkItem;
        private readonly List<Assembly> _loaded = new List<Assembly>();

        public PlugInManager(WorkItem rootWorkItem)
        {
            _rootWorkItem = rootWorkItem;
        }

        public void LoadPlugIn(string name)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string path = new[] { ".dll", ".exe" }.Select(extension => Path.Combine(folder, name + extension)).FirstOrDefault(File.Exists);
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name)
                ?? (path != null ? Assembly.LoadFrom(path) : Assembly.Load(name));
            if (_loaded.Contains(assembly))
            {
                return;
            }
            _loaded.Add(assembly);
            foreach (Type type in assembly.GetTypes())
            {
                foreach (ServiceAttribute service in type.GetCustomAttributes<ServiceAttribute>(false))
                {
                    _rootWorkItem.Services.AddOnDemand(service.ServiceType, type);
                }
            }
        }

        public void ActivatePlugIns()
        {
            _rootWorkItem.Services.BuildPending();
        }
    }
}
