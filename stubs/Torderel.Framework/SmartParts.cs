// Stand-in for the maker's application framework: smart parts, the views of work items
// (Torderel.Framework.PresentationModel.SmartParts).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.WorkItemModel;

namespace Torderel.Framework.PresentationModel.SmartParts
{
    /// <summary>Names a view class so that ISmartPartManager can create it.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SmartPartAttribute : Attribute
    {
        public SmartPartAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    /// <summary>A created view: its key and its control.</summary>
    public interface ISmartPart
    {
        string Key { get; }
        object PlatformObject { get; }
    }

    public class SmartPart : ISmartPart
    {
        public SmartPart(string key, object platformObject)
        {
            Key = key;
            PlatformObject = platformObject;
        }

        public string Key { get; }
        public object PlatformObject { get; }
    }

    public interface ISmartPartManager
    {
        /// <summary>Builds the view marked [SmartPart(name)] for the parent work item.</summary>
        ISmartPart AddNewSmartPart(string key, string name, WorkItem parent);
    }

    public class SmartPartManager : ISmartPartManager
    {
        public ISmartPart AddNewSmartPart(string key, string name, WorkItem parent)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => !assembly.IsDynamic)
                .SelectMany(assembly => { try { return assembly.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(candidate => candidate.GetCustomAttributes(typeof(SmartPartAttribute), false).Cast<SmartPartAttribute>().Any(a => a.Id == name))
                ?? throw new InvalidOperationException("No smart part is named " + name + ".");
            return new SmartPart(key ?? Guid.NewGuid().ToString(), Builder.Create(type, parent, true));
        }
    }

    /// <summary>Describes how a smart part is shown.</summary>
    public interface ISmartPartInfo
    {
        string Title { get; set; }
        string Description { get; set; }
    }

    public interface ISmartPartInfoProvider
    {
        ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType);
    }

    /// <summary>Holds the smart part infos of a view (a designer component).</summary>
    public class SmartPartInfoProvider : Component, ISmartPartInfoProvider
    {
        public List<ISmartPartInfo> Items { get; } = new List<ISmartPartInfo>();

        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            return Items.FirstOrDefault(smartPartInfoType.IsInstanceOfType);
        }
    }
}
