// Stand-in for the maker's application framework: work item state (Torderel.Framework.StateModel).
using System;
using System.Collections.Generic;
using Torderel.Framework.EventModel;

namespace Torderel.Framework.StateModel
{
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

    /// <summary>Marks a property that holds the work item's state value of a key.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StateAttribute : Attribute
    {
        public StateAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    /// <summary>Marks a method (object, StateChangedEventArgs) called when the state value of a key is set.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class StateChangedAttribute : Attribute
    {
        public StateChangedAttribute(string key, ThreadOption thread)
        {
            Key = key;
            Thread = thread;
        }

        public string Key { get; }
        public ThreadOption Thread { get; }
    }
}

namespace Torderel.Framework.EventModel
{
    /// <summary>The thread a handler runs on.</summary>
    public enum ThreadOption
    {
        Publisher,
        UserInterface
    }
}
