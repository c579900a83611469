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

    /// <summary>
    /// The picker's emoji by category: the emoji's text and its image name under Images/Emoji
    /// (the lower-case code points joined by '-'). EmojiHelper fills each category from its groups
    /// of emoji-test.txt as it reads the file.
    /// </summary>
    public static class EmojiComponent
    {
        /// <summary>
        /// Smileys and people.
        /// </summary>
        public static readonly Dictionary<string, string> EmojiAndPeople = new Dictionary<string, string>();

        /// <summary>
        /// Animals and nature.
        /// </summary>
        public static readonly Dictionary<string, string> Nature = new Dictionary<string, string>();

        /// <summary>
        /// Food and drink.
        /// </summary>
        public static readonly Dictionary<string, string> FoodAndDrink = new Dictionary<string, string>();

        /// <summary>
        /// Activities.
        /// </summary>
        public static readonly Dictionary<string, string> Activity = new Dictionary<string, string>();

        /// <summary>
        /// Travel and places.
        /// </summary>
        public static readonly Dictionary<string, string> TrafficAndPlaces = new Dictionary<string, string>();

        /// <summary>
        /// Objects.
        /// </summary>
        public static readonly Dictionary<string, string> Objects = new Dictionary<string, string>();

        /// <summary>
        /// Symbols.
        /// </summary>
        public static readonly Dictionary<string, string> Symbols = new Dictionary<string, string>();

        /// <summary>
        /// Flags.
        /// </summary>
        public static readonly Dictionary<string, string> Flags = new Dictionary<string, string>();

        /// <summary>
        /// Shown as frequently used until the user has used any.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> DefaultFrequentlyUsedEmojis = new Dictionary<string, string>
        {
            { "😂", "1f602" },
            { "❤️", "2764-fe0f" },
            { "👍", "1f44d" },
            { "😍", "1f60d" },
        };

        /// <summary>
        /// The category of a group of emoji-test.txt; null for one the picker doesn't show.
        /// </summary>
        internal static Dictionary<string, string> OfGroup(string group)
        {
            switch (group)
            {
                case "Smileys & Emotion":
                case "People & Body":
                    return EmojiAndPeople;
                case "Animals & Nature":
                    return Nature;
                case "Food & Drink":
                    return FoodAndDrink;
                case "Activities":
                    return Activity;
                case "Travel & Places":
                    return TrafficAndPlaces;
                case "Objects":
                    return Objects;
                case "Symbols":
                    return Symbols;
                case "Flags":
                    return Flags;
                default:
                    return null;
            }
        }
    }
}
