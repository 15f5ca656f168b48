// Stand-in for the maker's application framework: work items (Torderel.Framework.WorkItemModel).
using System;
using System.Collections.Generic;

namespace Torderel.Framework.WorkItemModel
{
    /// <summary>A unit of work with its services, its state and its child work items.</summary>
    public class WorkItem
    {
        public WorkItem()
        {
            Services = new ServiceCollection(this);
            State = new State();
        }

        public WorkItem Parent { get; internal set; }

        public ServiceCollection Services { get; }

        public State State { get; }
    }

    /// <summary>The services of a work item, keyed by type; a missing one is looked up in the parent's.</summary>
    public class ServiceCollection
    {
        private readonly WorkItem _owner;
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public ServiceCollection(WorkItem owner)
        {
            _owner = owner;
        }

        public void Add(Type serviceType, object service)
        {
            _services[serviceType] = service;
        }

        public void Add<TService>(TService service)
        {
            Add(typeof(TService), service);
        }

        public bool Remove(Type serviceType)
        {
            return _services.Remove(serviceType);
        }

        public object Get(Type serviceType, bool ensureExists)
        {
            for (WorkItem workItem = _owner; workItem != null; workItem = workItem.Parent)
            {
                if (workItem.Services._services.TryGetValue(serviceType, out object service))
                {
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

        public T Get<T>(bool ensureExists)
        {
            return (T)Get(typeof(T), ensureExists);
        }
    }

    /// <summary>Named values of a work item.</summary>
    public class State
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public object this[string key]
        {
            get { return _values.TryGetValue(key, out object value) ? value : null; }
            set
            {
                _values[key] = value;
                StateChanged?.Invoke(this, new StateChangedEventArgs(key, value));
            }
        }

        public bool Contains(string key)
        {
            return _values.ContainsKey(key);
        }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(string key, object newValue)
        {
            Key = key;
            NewValue = newValue;
        }

        public string Key { get; }
        public object NewValue { get; }
    }
}
