namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// One emoji of the picker; UseCount and LastUseTs rank the frequently used ones.
    /// </summary>
    public class EmojiModel
    {
        public string EmojiCode { get; set; }

        public string EmojiUrl { get; set; }

        public string GroupName { get; set; }

        public string EmojiType { get; set; }

        public int UseCount { get; set; }

        public long LastUseTs { get; set; }

        public bool IsFrequentlyUsed { get; set; }
    }
}
