// Stand-in for the DMS's low-level API (Torderel.PeldeRel.Shared.Saperion.LowLevel.Api): a mask and the document
// behind it, whose properties the host hands in, and the base class that turns an untyped mask into the native one.
using System;
using System.Collections.Generic;

namespace Torderel.PeldeRel.Shared.Saperion.LowLevel.Api
{
    public interface IMask
    {
        /// <summary>A new handle on the mask's document, or null when the mask shows none.</summary>
        IDocument Document { get; }
    }

    public interface IDocument : IDisposable
    {
        string GetProperty(string name);
        void RemoveProperty(string name);
    }

    public class Mask : IMask
    {
        private readonly IDictionary<string, string> _documentProperties;

        /// <summary>A mask over a document with the given properties; null means no document.</summary>
        public Mask(IDictionary<string, string> documentProperties)
        {
            _documentProperties = documentProperties;
        }

        public IDocument Document => _documentProperties == null ? null : new Document(_documentProperties);
    }

    /// <summary>A handle on a document's properties; it can't be used once disposed.</summary>
    public sealed class Document : IDocument
    {
        private IDictionary<string, string> _properties;

        public Document(IDictionary<string, string> properties)
        {
            _properties = properties;
        }

        public string GetProperty(string name)
        {
            return Properties.TryGetValue(name, out string value) ? value : string.Empty;
        }

        public void RemoveProperty(string name)
        {
            Properties.Remove(name);
        }

        public void Dispose()
        {
            _properties = null;
        }

        private IDictionary<string, string> Properties => _properties ?? throw new ObjectDisposedException(nameof(Document));
    }
}

namespace Torderel.PeldeRel.Shared.Saperion
{
    public abstract class MaskBaseService
    {
        /// <summary>The object as T when it is of the native type; otherwise null.</summary>
        protected T ToNative<T>(Type nativeType, object obj) where T : class
        {
            return nativeType.IsInstanceOfType(obj) ? obj as T : null;
        }
    }
}
