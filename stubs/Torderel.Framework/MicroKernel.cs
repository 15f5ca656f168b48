// Stand-in for the maker's application framework: the service container of work items (Torderel.Framework.MicroKernel).
using System;
using System.Collections.Generic;
using System.Linq;
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.WorkItemModel;

namespace Torderel.Framework.MicroKernel
{
    /// <summary>The services of a work item, keyed by type; a missing one is looked up in the parent's.
    /// A service registered by its class is built on first use.</summary>
    public class ServiceCollection
    {
        private readonly WorkItem _owner;
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        private readonly Dictionary<Type, Type> _pending = new Dictionary<Type, Type>();

        public ServiceCollection(WorkItem owner)
        {
            _owner = owner;
        }

        /// <summary>Adds a service; a second service for the same type is refused.</summary>
        public void Add(Type serviceType, object service)
        {
            if (Contains(serviceType))
            {
                throw new ArgumentException("A service of type " + serviceType.FullName + " is already registered.");
            }
            _services[serviceType] = service;
        }

        public void Add<TService>(TService service)
        {
            Add(typeof(TService), service);
        }

        /// <summary>Registers the class that provides a service; it is built when first asked for.</summary>
        public void AddOnDemand(Type serviceType, Type implementationType)
        {
            if (Contains(serviceType))
            {
                throw new ArgumentException("A service of type " + serviceType.FullName + " is already registered.");
            }
            _pending[serviceType] = implementationType;
        }

        /// <summary>Builds every service that was registered by its class and not yet used.</summary>
        public void BuildPending()
        {
            foreach (Type serviceType in _pending.Keys.ToList())
            {
                Get(serviceType, true);
            }
        }

        public bool Contains(Type serviceType)
        {
            return _services.ContainsKey(serviceType) || _pending.ContainsKey(serviceType);
        }

        /// <summary>Registers an object as the service of a type, replacing an earlier one.</summary>
        public void RegisterDependency(Type serviceType, object service)
        {
            _pending.Remove(serviceType);
            _services[serviceType] = service;
        }

        public void UnregisterDependency(DependencyResolutionLocatorKey key)
        {
            Remove(key.Type);
        }

        public bool Remove(Type serviceType)
        {
            return _services.Remove(serviceType) | _pending.Remove(serviceType);
        }

        public object Get(Type serviceType, bool ensureExists)
        {
            for (WorkItem workItem = _owner; workItem != null; workItem = workItem.Parent)
            {
                ServiceCollection services = workItem.Services;
                if (services._services.TryGetValue(serviceType, out object service))
                {
                    return service;
                }
                if (services._pending.TryGetValue(serviceType, out Type implementationType))
                {
                    services._pending.Remove(serviceType);
                    service = Builder.Create(implementationType, workItem, true);
                    services._services[serviceType] = service;
                    return service;
                }
            }
            if (ensureExists)
            {
                throw new InvalidOperationException("Service " + serviceType.FullName + " is not available.");
            }
            return null;
        }

        public T Get<T>()
        {
            return (T)Get(typeof(T), false);
        }

        public T Get<T>(bool throwIfMissing)
        {
            return (T)Get(typeof(T), throwIfMissing);
        }
    }
}
