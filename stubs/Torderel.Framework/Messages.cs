// Stand-in for the maker's application framework: messages (Torderel.Framework.Messages).
// Texts come from the catalogue Messages.xml beside the program (or the file named by the environment
// variable TORDEREL_MESSAGES): <Message Id="…" Buttons="YesNo|OK|OKCancel|YesNoCancel" Icon="Question|Warning|Error|Information">text</Message>.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Torderel.Framework.Messages
{
    /// <summary>One message of the catalogue.</summary>
    public partial interface IMessageObject
    {
    }

    /// <summary>A list of messages shown together.</summary>
    public interface IMessageCollection
    {
        void Add(IMessageObject messageObject);
    }

    /// <summary>The user's answer to a message.</summary>
    public enum MessageResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    public partial interface IMessageManager
    {
        /// <summary>Shows the catalogue message with that id and returns the answer.</summary>
        T Show<T>(string messageId);
    }

    public partial class MessageManager : IMessageManager
    {
        public static string CataloguePath =>
            System.Environment.GetEnvironmentVariable("TORDEREL_MESSAGES") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Messages.xml");

        /// <summary>When set, answers in place of the user (id → answer); no window is shown.</summary>
        public static Func<string, MessageResult> Answer { get; set; }

        public T Show<T>(string messageId)
        {
            return (T)(object)Show(null, messageId);
        }

        protected MessageResult Show(IWin32Window owner, string messageId)
        {
            XElement message = XDocument.Load(CataloguePath).Root.Elements("Message")
                .FirstOrDefault(element => (string)element.Attribute("Id") == messageId)
                ?? throw new ArgumentException("The message " + messageId + " is not in the catalogue.");
            if (Answer != null)
            {
                return Answer(messageId);
            }
            var buttons = (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), (string)message.Attribute("Buttons") ?? "OK");
            var icon = (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), (string)message.Attribute("Icon") ?? "Information");
            DialogResult result = MessageBox.Show(owner, message.Value.Trim(), messageId, buttons, icon);
            return result == DialogResult.Yes ? MessageResult.Yes
                : result == DialogResult.No ? MessageResult.No
                : result == DialogResult.OK ? MessageResult.OK
                : result == DialogResult.Cancel ? MessageResult.Cancel : MessageResult.None;
        }
    }
}
