/*
 * Holds a notification's text and target URL and, when the text contains a bracketed name, splits
 * it into text before, name and text after so the name can be shown apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Zaldato.DataModel.Models.Messages {
    public class NotificationContentModel {
        /// <summary>
        /// When rawMsg contains xxxxx[name]yyyy, Msgs holds the text before, the name and the text after.
        /// </summary>
        /// <param name="isEnd">use the last match when true or null, otherwise the first</param>
        public NotificationContentModel(string rawMsg, string url, bool? isEnd, string defaultMsg) {
            
            this.Url = url;
            // Blank text is replaced by defaultMsg; then, and when no brackets match, Msgs stays
            // null.
            if (rawMsg == null || String.IsNullOrWhiteSpace(rawMsg)) {
                Msg = defaultMsg;
            } else {
                var matches = Regex.Matches(rawMsg, @"\[(.*?)\]");
                if (matches.Count > 0) {
                    // The lazy pattern matches each shortest bracket pair. For "Ann [Bob] joined
                    // [Team]" with isEnd true, the last match at index 17 gives ("Ann [Bob] joined
                    // ", false), ("Team", true), ("", false); Msg keeps the brackets.
                    var match = matches[isEnd ?? true ? matches.Count - 1 : 0];
                    this.Msg = rawMsg;
                    var name = match.Value;
                    var nameNoBrack = name.Substring(1, name.Length - 2);
                    string textBeforeName = rawMsg.Substring(0, match.Index);
                    Msgs = new List<(string Text, bool IsName)>() {
                        (textBeforeName,false),
                        (nameNoBrack,true),
                        (rawMsg.Substring(match.Index + match.Length),false)
                    };
                } else {
                    Msg = rawMsg;
                }
            }
        }
        public string Msg { get; set; }

        public List<(string Text, bool IsName)> Msgs { get; set; }

        public string Url { get; set; }

        public bool IsWebUrl {
            get {
                // Accepts an optional http or https scheme, a dotted host, an optional port of up
                // to five digits and a path without whitespace.
                return new Regex("^(https?:\\/\\/)?([\\w-]+(\\.[\\w-]+)+)(:[0-9]{1,5})?(\\/[^\\s]*)?$").IsMatch(this.Url);
            }
        }
    }
}
