// Stand-in for the maker's application framework: catalogue messages as objects with text parameters, shown
// for an owner with a chosen answer set (Torderel.Framework.Messages).
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Torderel.Framework.Messages
{
    /// <summary>The buttons a message offers.</summary>
    public enum MessageAnswerSet
    {
        OK = MessageBoxButtons.OK,
        YesNo = MessageBoxButtons.YesNo
    }

    public partial interface IMessageObject
    {
        string Id { get; }
        string Text { get; }

        /// <summary>Fills the placeholders {0}, {1} … of the text.</summary>
        void SetTextParams(params object[] parameters);
    }

    public partial interface IMessageManager
    {
        void Show(object owner, string messageId);
        T Show<T>(object owner, string messageId, MessageAnswerSet answerSet);
        void Show(object owner, IMessageObject messageObject);

        /// <summary>The catalogue message with that id, or null.</summary>
        IMessageObject GetMessageObject(string messageId);
    }

    public partial class MessageManager
    {
        public void Show(object owner, string messageId)
        {
            Show(owner, GetMessageObject(messageId) ?? throw new ArgumentException("The message " + messageId + " is not in the catalogue."));
        }

        public T Show<T>(object owner, string messageId, MessageAnswerSet answerSet)
        {
            var message = (CatalogueMessage)(GetMessageObject(messageId) ?? throw new ArgumentException("The message " + messageId + " is not in the catalogue."));
            return (T)(object)Show(owner, message, (MessageBoxButtons)answerSet);
        }

        public void Show(object owner, IMessageObject messageObject)
        {
            var message = (CatalogueMessage)messageObject;
            Show(owner, message, message.Buttons);
        }

        public IMessageObject GetMessageObject(string messageId)
        {
            XElement message = XDocument.Load(CataloguePath).Root.Elements("Message").FirstOrDefault(element => (string)element.Attribute("Id") == messageId);
            return message == null ? null : new CatalogueMessage(messageId, message.Value.Trim(),
                (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), (string)message.Attribute("Buttons") ?? "OK"),
                (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), (string)message.Attribute("Icon") ?? "Information"));
        }

        private static MessageResult Show(object owner, CatalogueMessage message, MessageBoxButtons buttons)
        {
            if (Answer != null)
            {
                return Answer(message.Id);
            }
            DialogResult result = MessageBox.Show(owner as IWin32Window, message.Text, message.Id, buttons, message.Icon);
            return Enum.TryParse(result.ToString(), out MessageResult answer) ? answer : MessageResult.None;
        }

        private sealed class CatalogueMessage : IMessageObject
        {
            private readonly string _text;
            private object[] _parameters = new object[0];

            public CatalogueMessage(string id, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
            {
                Id = id;
                _text = text;
                Buttons = buttons;
                Icon = icon;
            }

            public string Id { get; }
            public string Text => _parameters.Length == 0 ? _text : string.Format(_text, _parameters);
            public MessageBoxButtons Buttons { get; }
            public MessageBoxIcon Icon { get; }

            public void SetTextParams(params object[] parameters)
            {
                _parameters = parameters;
            }
        }
    }
}
