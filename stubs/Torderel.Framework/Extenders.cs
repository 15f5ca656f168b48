// Stand-in for the maker's application framework: extenders (Torderel.Framework.Extenders), the plug-in points a
// presentation offers and the context handed to them.
using System.Collections.Generic;
using System.Linq;

namespace Torderel.Framework.Extenders
{
    /// <summary>Something that extends a presentation.</summary>
    public interface IExtender
    {
    }

    /// <summary>One value handed to an extender.</summary>
    public interface IExtenderContextItem
    {
        object Instance { get; }
    }

    public class InstanceExtenderContextItem : IExtenderContextItem
    {
        public InstanceExtenderContextItem(object instance)
        {
            Instance = instance;
        }

        public object Instance { get; }
    }

    /// <summary>The values handed to extenders, the last pushed on top.</summary>
    public class ExtenderContext
    {
        private readonly Stack<IExtenderContextItem> _items = new Stack<IExtenderContextItem>();

        public void Push(IExtenderContextItem item)
        {
            _items.Push(item);
        }

        public IExtenderContextItem Peek()
        {
            return _items.Count > 0 ? _items.Peek() : null;
        }
    }

    /// <summary>The extenders registered in a work item's services.</summary>
    public class ExtenderCatalog
    {
        private readonly List<IExtender> _extenders = new List<IExtender>();

        public void Add(IExtender extender)
        {
            _extenders.Add(extender);
        }

        public IEnumerable<T> GetExtenders<T>()
        {
            return _extenders.OfType<T>();
        }
    }
}
