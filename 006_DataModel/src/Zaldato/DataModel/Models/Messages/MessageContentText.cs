namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// A text made from a message, e.g. for a notification or the clipboard.
    /// </summary>
    public class MessageContentText
    {
        public MessageContentText(string text, int type)
        {
            Text = text;
            Type = type;
        }

        public string Text { get; private set; }

        /// <summary>
        /// The kind of text: 0 the message's own text, 10 a label standing for it.
        /// </summary>
        public int Type { get; private set; }
    }
}
