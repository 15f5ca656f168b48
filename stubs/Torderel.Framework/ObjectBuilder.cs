// Stand-in for the maker's application framework: the object builder (Torderel.Framework.ObjectBuilder).
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.StateModel;
using Torderel.Framework.WorkItemModel;

namespace Torderel.Framework.ObjectBuilder
{
    /// <summary>Marks the constructor the builder calls.</summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public class InjectionConstructorAttribute : Attribute
    {
    }

    /// <summary>Marks a property or parameter that gets a newly built object of its type.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public class CreateNewAttribute : Attribute
    {
    }

    /// <summary>Names a registered service by its type.</summary>
    public class DependencyResolutionLocatorKey
    {
        public DependencyResolutionLocatorKey(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }

    /// <summary>Builds objects for a work item: constructor and property dependencies, new objects, state
    /// values and state-change handlers.</summary>
    public static class Builder
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Create<T>(WorkItem workItem)
        {
            return (T)Create(typeof(T), workItem, true);
        }

        /// <summary>Calls the [InjectionConstructor] (else the only or the parameterless constructor) with its
        /// dependencies taken from the work item, then, when asked, builds up the new object.</summary>
        public static object Create(Type type, WorkItem workItem, bool buildUp)
        {
            ConstructorInfo[] constructors = type.GetConstructors();
            ConstructorInfo constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectionConstructorAttribute), false))
                ?? (constructors.Length == 1 ? constructors[0] : constructors.FirstOrDefault(c => c.GetParameters().Length == 0));
            if (constructor == null)
            {
                throw new InvalidOperationException("The builder finds no constructor of " + type.FullName + ".");
            }
            object[] arguments = constructor.GetParameters()
                .Select(parameter => Resolve(parameter.ParameterType, parameter.IsDefined(typeof(CreateNewAttribute), false), workItem))
                .ToArray();
            object built = constructor.Invoke(arguments);
            if (buildUp)
            {
                BuildUp(built, workItem);
            }
            return built;
        }

        /// <summary>Fills the [ServiceDependency], [CreateNew] and [State] properties and hooks the
        /// [StateChanged] methods to the work item's state.</summary>
        public static void BuildUp(object target, WorkItem workItem)
        {
            Type type = target.GetType();
            foreach (PropertyInfo property in type.GetProperties(Members).Where(p => p.CanWrite))
            {
                if (property.IsDefined(typeof(ServiceDependencyAttribute), true) || property.IsDefined(typeof(CreateNewAttribute), true))
                {
                    property.SetValue(target, Resolve(property.PropertyType, property.IsDefined(typeof(CreateNewAttribute), true), workItem));
                }
                StateAttribute stateAttribute = property.GetCustomAttribute<StateAttribute>(true);
                if (stateAttribute != null)
                {
                    property.SetValue(target, workItem.State[stateAttribute.Key]);
                    workItem.State.StateChanged += (sender, e) =>
                    {
                        if (e.Key == stateAttribute.Key)
                        {
                            property.SetValue(target, e.NewValue);
                        }
                    };
                }
            }
            foreach (MethodInfo method in type.GetMethods(Members))
            {
                StateChangedAttribute changed = method.GetCustomAttribute<StateChangedAttribute>(true);
                if (changed == null)
                {
                    continue;
                }
                workItem.State.StateChanged += (sender, e) =>
                {
                    if (e.Key != changed.Key)
                    {
                        return;
                    }
                    Control control = target as Control;
                    if (changed.Thread == EventModel.ThreadOption.UserInterface && control != null && control.IsHandleCreated && control.InvokeRequired)
                    {
                        control.Invoke(new Action(() => method.Invoke(target, new object[] { sender, e })));
                    }
                    else
                    {
                        method.Invoke(target, new object[] { sender, e });
                    }
                };
            }
        }

        /// <summary>A work item type asks for the work item itself; anything else is a service, else a work item
        /// of that type in the work item tree, or, with [CreateNew], a newly built object.</summary>
        private static object Resolve(Type type, bool createNew, WorkItem workItem)
        {
            if (createNew)
            {
                return Create(type, workItem, true);
            }
            if (type.IsInstanceOfType(workItem))
            {
                return workItem;
            }
            WorkItem root = workItem;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            return workItem.Services.Get(type, false) ?? FindWorkItem(root, type)
                ?? throw new InvalidOperationException("Service " + type.FullName + " is not available.");
        }

        private static object FindWorkItem(WorkItem parent, Type type)
        {
            return type.IsInstanceOfType(parent) ? parent : parent.WorkItems.Select(child => FindWorkItem(child, type)).FirstOrDefault(found => found != null);
        }
    }
}
