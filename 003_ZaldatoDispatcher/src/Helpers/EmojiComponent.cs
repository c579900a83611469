using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldato.Dispatcher.Helpers
{
    /// <summary>
    /// Group reads through SubGroup, so SubGroup must be set first.
    /// </summary>
    public class Emoji
    {
        public Emoji()
        {
        }
        public string Name { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Public fields, not properties.
        /// </summary>
        public SubGroup SubGroup;
        public IList<Emoji> VariationList { get; } = new List<Emoji>();
        public bool HasVariations { get { return VariationList.Count > 0; } }
        public Group Group { get { return SubGroup.Group; } }
    }
    public class SubGroup
    {
        public Group Group;
        public SubGroup()
        {
        }
        public string Name { get; set; }
        public IList<Emoji> EmojiList { get; } = new List<Emoji>();
    }
    public class Group
    {
        public Group()
        {
        }
        public string Name { get; set; }
        public string Icon
        {
            get
            {
                // Only the first subgroup is looked at. If it is empty, the result is null even
                // when later subgroups hold emoji.
                var firstGroup = SubGroups.FirstOrDefault();
                if (firstGroup == null) return null;
                var firstEmoji = firstGroup.EmojiList.FirstOrDefault();
                if (firstEmoji == null) return null;
                return firstEmoji.Text;
            }
        }
        /// <summary>
        /// Recounted on every read.
        /// </summary>
        public int EmojiCount
        {
            get { return SubGroups.Select(s => s.EmojiList.Count).Sum(); }
        }
        public IList<SubGroup> SubGroups { get; } = new List<SubGroup>();

        public IEnumerable<Emoji> EmojiList
        {
            get
            {
                // Deferred: each enumeration reflects the current lists, subgroup by subgroup.
                return from s in SubGroups from e in s.EmojiList select e;
            }
        }
    }
}
