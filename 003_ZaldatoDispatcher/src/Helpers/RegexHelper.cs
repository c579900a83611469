/*
 * Builds regexes once per process and shares them: a URL matcher, and a tokenizer that splits text
 * on every key of the SmileyStrings resource dictionary and on line breaks.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace Zaldato.Dispatcher.Helpers
{
    public class RegexHelper
    {
        public static readonly Regex tokenizerRegex;

        public static readonly Regex urlRegex = new Regex(@"((https?|ftp|file)://|www\.)[-A-Za-z0-9+&@#/%?=~_|!:,.;\w\{\}]+[-A-Za-z0-9+&@#/%=~_|\w\{\}]",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Runs on first use of the class. It needs Application.Current and a SmileyStrings
        /// resource, otherwise the type fails to initialize.
        /// </summary>
        static RegexHelper()
        {
            patternsDictionary = (ResourceDictionary)Application.Current.FindResource("SmileyStrings");
            // Each key must be a string. It is escaped and wrapped in its own group, so keys ":)"
            // and ":(" give "(:\))|(:\()|(\r\n)|(\n)". The CRLF group comes before the LF group,
            // so a Windows line break matches as one token.
            tokenizerRegex = new Regex(String.Join("|", patternsDictionary.Keys.Cast<object>().Select(x => string.Format("({0})", Regex.Escape((string)x))).ToArray()) + @"|(\r\n)|(\n)", RegexOptions.Compiled);
        }

        public static readonly ResourceDictionary patternsDictionary;
    }
}
