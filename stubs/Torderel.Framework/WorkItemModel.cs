// Stand-in for the maker's application framework: work items (Torderel.Framework.WorkItemModel).
using System;
using System.Collections.Generic;
using System.Linq;
using Torderel.Framework.MicroKernel;
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.StateModel;

namespace Torderel.Framework.WorkItemModel
{
    /// <summary>A unit of work with its services, its state and its child work items.</summary>
    public class WorkItem
    {
        public WorkItem()
        {
            Services = new ServiceCollection(this);
            State = new State();
            WorkItems = new WorkItemCollection(this);
        }

        public string ID { get; internal set; }

        public WorkItem Parent { get; internal set; }

        public ServiceCollection Services { get; }

        public State State { get; }

        public WorkItemCollection WorkItems { get; }

        public WorkItemStatus Status { get; private set; }

        public event EventHandler Terminated;

        /// <summary>Called once by the builder after the work item got its parent.</summary>
        public void Initialize()
        {
            OnInitialized();
        }

        public void Run()
        {
            OnRunStarted();
        }

        public void Activate()
        {
            Status = WorkItemStatus.Active;
            OnActivated();
        }

        public void Terminate()
        {
            if (Status == WorkItemStatus.Terminated)
            {
                return;
            }
            foreach (WorkItem child in WorkItems.ToList())
            {
                child.Terminate();
            }
            Status = WorkItemStatus.Terminated;
            OnTerminated();
            Parent?.WorkItems.Remove(this);
            Terminated?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnInitialized()
        {
        }

        protected virtual void OnRunStarted()
        {
        }

        protected virtual void OnActivated()
        {
        }

        protected virtual void OnTerminated()
        {
        }
    }

    public enum WorkItemStatus
    {
        Inactive,
        Active,
        Terminated
    }

    /// <summary>Marks the interface under which IWorkItemManager.GetWorkItem finds a work item class.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class WorkItemAttribute : Attribute
    {
        public WorkItemAttribute(Type workItemType)
        {
            WorkItemType = workItemType;
        }

        public Type WorkItemType { get; }
    }

    /// <summary>The child work items of a work item, by id.</summary>
    public class WorkItemCollection : IEnumerable<WorkItem>
    {
        private readonly WorkItem _owner;
        private readonly List<WorkItem> _items = new List<WorkItem>();

        public WorkItemCollection(WorkItem owner)
        {
            _owner = owner;
        }

        public WorkItem this[string id] => _items.FirstOrDefault(item => item.ID == id);

        /// <summary>Builds a work item of type T as a child of the owner and initializes it.</summary>
        public T AddNew<T>(string id) where T : WorkItem
        {
            return (T)AddNew(typeof(T), id);
        }

        public WorkItem AddNew(Type type, string id)
        {
            WorkItem workItem = (WorkItem)Builder.Create(type, _owner, false);
            workItem.ID = id ?? Guid.NewGuid().ToString();
            workItem.Parent = _owner;
            _items.Add(workItem);
            Builder.BuildUp(workItem, workItem);
            workItem.Initialize();
            return workItem;
        }

        internal void Remove(WorkItem workItem)
        {
            _items.Remove(workItem);
        }

        public IEnumerator<WorkItem> GetEnumerator() => _items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Finds the work item that stands for an interface below a parent, building it when there is none.</summary>
    public interface IWorkItemManager
    {
        T GetWorkItem<T>(WorkItem parent);
    }

    public class WorkItemManager : IWorkItemManager
    {
        public T GetWorkItem<T>(WorkItem parent)
        {
            WorkItem found = parent.WorkItems.FirstOrDefault(item => item is T);
            if (found != null)
            {
                return (T)(object)found;
            }
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => !assembly.IsDynamic)
                .SelectMany(assembly => { try { return assembly.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(candidate => candidate.GetCustomAttributes(typeof(WorkItemAttribute), false).Cast<WorkItemAttribute>().Any(a => a.WorkItemType == typeof(T)));
            if (type == null)
            {
                throw new InvalidOperationException("No work item is marked as " + typeof(T).FullName + ".");
            }
            return (T)(object)parent.WorkItems.AddNew(type, typeof(T).FullName);
        }
    }
}
