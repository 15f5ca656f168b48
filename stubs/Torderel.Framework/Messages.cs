// Stand-in for the maker's application framework: messages (Torderel.Framework.Messages).
namespace Torderel.Framework.Messages
{
    /// <summary>One message of the catalogue.</summary>
    public interface IMessageObject
    {
    }

    /// <summary>A list of messages shown together.</summary>
    public interface IMessageCollection
    {
        void Add(IMessageObject messageObject);
    }
}
