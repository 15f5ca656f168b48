// Stand-in for the PeldeRel application context (Torderel.PeldeRel.Shared.Interfaces): a container of named values,
// its XML serializer (a DMS service) and the interface of the service that reads it from a mask.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Torderel.PeldeRel.Shared.Interfaces
{
    public interface IContextContainer
    {
        IDictionary<string, string> Values { get; }
    }

    public class ContextContainer : IContextContainer
    {
        public IDictionary<string, string> Values { get; } = new Dictionary<string, string>();
    }

    public interface IContextContainerSerializer
    {
        string Serialize(IContextContainer container);
        T Deserialize<T>(string text) where T : class;
    }

    /// <summary>Writes a container as &lt;ContextContainer&gt;&lt;Value Key="…"&gt;…&lt;/Value&gt;…&lt;/ContextContainer&gt;.</summary>
    [DmsService(typeof(IContextContainerSerializer))]
    public sealed class ContextContainerSerializer : IContextContainerSerializer
    {
        public string Serialize(IContextContainer container)
        {
            return new XElement("ContextContainer", container.Values.Select(pair => new XElement("Value", new XAttribute("Key", pair.Key), pair.Value))).ToString();
        }

        public T Deserialize<T>(string text) where T : class
        {
            ContextContainer container = new ContextContainer();
            foreach (XElement value in XElement.Parse(text).Elements("Value"))
            {
                container.Values[(string)value.Attribute("Key")] = value.Value;
            }
            return container as T;
        }
    }

    public interface IDmsContextContainerService
    {
        IContextContainer GetContextContainerBasedOnMask(object saperionMask);
        void DeleteContextContainerBasedOnMask(object saperionMask);
    }
}
