// Stand-in for the DMS service provider (Torderel.PeldeRel.Shared.Interfaces): finds the classes marked
// [DmsService(typeof(I))] in the assemblies it is given and hands them out by interface.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Torderel.PeldeRel.Shared.Interfaces
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DmsServiceAttribute : Attribute
    {
        public DmsServiceAttribute(Type serviceInterface)
        {
            ServiceInterface = serviceInterface;
        }

        public Type ServiceInterface { get; }
    }

    public static class DmsServiceProvider
    {
        private static readonly Dictionary<Type, Type> Implementations = new Dictionary<Type, Type>();
        private static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

        /// <summary>Registers the [DmsService] classes of the given assemblies; the host calls it.</summary>
        public static void Register(params Assembly[] assemblies)
        {
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (DmsServiceAttribute attribute in type.GetCustomAttributes<DmsServiceAttribute>())
                    {
                        Implementations[attribute.ServiceInterface] = type;
                        Services.Remove(attribute.ServiceInterface);
                    }
                }
            }
        }

        /// <summary>The one instance of the service, or null when none is registered.</summary>
        public static T GetService<T>() where T : class
        {
            if (!Services.TryGetValue(typeof(T), out object service))
            {
                service = GetServiceComponent<T>();
                if (service != null)
                {
                    Services[typeof(T)] = service;
                }
            }
            return (T)service;
        }

        /// <summary>A new instance of the service component, or null when none is registered.</summary>
        public static T GetServiceComponent<T>() where T : class
        {
            return Implementations.TryGetValue(typeof(T), out Type type) ? (T)Activator.CreateInstance(type, true) : null;
        }
    }
}
