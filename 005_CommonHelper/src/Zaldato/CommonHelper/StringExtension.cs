using System;
using System.Text;

namespace Zaldato.CommonHelper
{
    public static class StringExtension
    {
        public static bool IsGroupBuid(this string buid)
        {
            return Utils.IsGroupBuid(buid);
        }

        public static bool UrlIsGif(this string url)
        {
            return UrlHasExtension(url, ".gif");
        }

        public static bool UrlIsWebp(this string url)
        {
            return UrlHasExtension(url, ".webp");
        }

        /// <summary>
        /// True when the text holds a pictograph (U+1F000 to U+1FAFF, with flags), a symbol of
        /// U+2600 to U+27BF, or the emoji variation selector U+FE0F.
        /// </summary>
        public static bool ContainsEmoji(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            foreach (Rune rune in text.EnumerateRunes())
            {
                int c = rune.Value;
                if ((c >= 0x1F000 && c <= 0x1FAFF) || (c >= 0x2600 && c <= 0x27BF) || c == 0xFE0F)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the path's ending, case-insensitively, with the query and fragment left out,
        /// e.g. "https://h/a.GIF?x=1" ends with ".gif".
        /// </summary>
        private static bool UrlHasExtension(string url, string extension)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            int end = url.IndexOfAny(new[] { '?', '#' });
            string path = end >= 0 ? url.Substring(0, end) : url;
            return path.EndsWith(extension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
