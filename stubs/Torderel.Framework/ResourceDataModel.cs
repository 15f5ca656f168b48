// Stand-in for the maker's application framework: shared images and texts (Torderel.Framework.ResourceDataModel).
using System.Drawing;

namespace Torderel.Framework.ResourceDataModel
{
    public interface IResourceDataManager
    {
        T Get<T>(string key);
    }

    /// <summary>Has no resources of its own: an image is a blank placeholder, anything else its default.</summary>
    public class ResourceDataManager : IResourceDataManager
    {
        public T Get<T>(string key)
        {
            return typeof(T) == typeof(Bitmap) ? (T)(object)new Bitmap(32, 32) : default(T);
        }
    }
}
