using Zaldato.DataModel.Attributes;

namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// The emoji for one keyword in one language; KeyID is keyword_language.
    /// </summary>
    [DB]
    public class EmojiKeyWordModel : BaseModel
    {
        public string KeyWord { get; set; }

        /// <summary>
        /// The emoji, comma separated.
        /// </summary>
        public string EmojiValue { get; set; }

        public string Language { get; set; }
    }
}
