/*
 * Immutable piece of a system message: its kind, text, an optional user id and whether that user
 * is the current user.
 */
namespace Zaldato.DataModel.Models.Messages {
    public sealed class SystemMessagePart {
        public SystemMessagePart(SystemMessagePartType type, string text, string uid = null, bool isCurrentUser = false) {
            this.Type = type;
            // Null text or uid become empty strings, so readers never see null.
            this.Text = text ?? string.Empty;
            this.Uid = uid ?? string.Empty;
            this.IsCurrentUser = isCurrentUser;
        }
        public SystemMessagePartType Type { get; }
        public string Text { get; }
        public string Uid { get; }
        public bool IsCurrentUser { get; }
    }
}
