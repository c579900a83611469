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
    /// (the lower-case code points joined by '-', as in emoji-test.txt).
    /// </summary>
    public static class EmojiComponent
    {
        /// <summary>
        /// Smileys and people.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> EmojiAndPeople = new Dictionary<string, string>
        {
            { "😀", "1f600" },
            { "😃", "1f603" },
            { "😂", "1f602" },
            { "😍", "1f60d" },
            { "❤️", "2764-fe0f" },
            { "👍", "1f44d" },
            { "👋", "1f44b" },
        };

        /// <summary>
        /// Animals and nature.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> Nature = new Dictionary<string, string>
        {
            { "🐶", "1f436" },
            { "🐱", "1f431" },
            { "🌹", "1f339" },
            { "🌲", "1f332" },
        };

        /// <summary>
        /// Food and drink.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> FoodAndDrink = new Dictionary<string, string>
        {
            { "🍎", "1f34e" },
            { "🍕", "1f355" },
            { "🍰", "1f370" },
            { "☕", "2615" },
        };

        /// <summary>
        /// Activities.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> Activity = new Dictionary<string, string>
        {
            { "🎉", "1f389" },
            { "🎁", "1f381" },
            { "⚽", "26bd" },
            { "🏀", "1f3c0" },
        };

        /// <summary>
        /// Travel and places.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> TrafficAndPlaces = new Dictionary<string, string>
        {
            { "🏠", "1f3e0" },
            { "🚗", "1f697" },
            { "✈️", "2708-fe0f" },
            { "🌙", "1f319" },
        };

        /// <summary>
        /// Objects.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> Objects = new Dictionary<string, string>
        {
            { "📱", "1f4f1" },
            { "💻", "1f4bb" },
            { "💡", "1f4a1" },
            { "📚", "1f4da" },
        };

        /// <summary>
        /// Symbols.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> Symbols = new Dictionary<string, string>
        {
            { "✅", "2705" },
            { "❌", "274c" },
            { "❗", "2757" },
            { "#️⃣", "0023-fe0f-20e3" },
        };

        /// <summary>
        /// Flags.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> Flags = new Dictionary<string, string>
        {
            { "🏁", "1f3c1" },
            { "🚩", "1f6a9" },
            { "🇬🇧", "1f1ec-1f1e7" },
            { "🇺🇸", "1f1fa-1f1f8" },
        };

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
    }
}
