using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Zaldato.ZalteLio
{
    /// <summary>
    /// Replaces a destination URI's host (and optionally its port) with a
    /// user-specified value after validating it as a domain name or IPv4 address.
    /// </summary>
    internal static class StatisticHostReplacement
    {
        // IRI/UCS char class that isn't whitespace or line-separator. Same set
        // shared by every domain component below.
        private const string UcsChar =
            @"(?:(?![\u2000-\u200A\u2028\u2029\u202F\u3000])[\u00A1-\uD7FF\uF900-\uFDCF\uFDF0-\uFFEF]|" +
            @"(?![\uD83F\uD87F\uD8BF\uD8FF\uD93F\uD97F\uD9BF\uD9FF\uDA3F\uDA7F\uDABF\uDAFF\uDB3F\uDB7F][\uDFFE\uDFFF])[\uD800-\uDB3F\uDB44-\uDB7F][\uDC00-\uDFFF])";

        /// <summary>Regex for a single domain label (1-63 chars, alnum/_/-, no leading/trailing '_' or '-').</summary>
        private const string LabelChar = @"(?:[a-zA-Z0-9]|" + UcsChar + ")";
        /// <summary>
        /// Labels are 1 to 63 characters: one label character, then optionally up to 61 middle
        /// characters and a closing label character, so '_' and '-' can never start or end a label.
        /// </summary>
        private const string Label = LabelChar + @"(?:(?:" + LabelChar + @"|[_\-]){0,61}" + LabelChar + @")?";

        /// <summary>
        /// Either a punycode top-level label starting "xn--" or 2 to 63 letters or UCS characters;
        /// an all-digit last label is not accepted here, which leaves dotted numbers to IpAddress.
        /// </summary>
        private const string Tld = @"(?:xn\-\-[a-zA-Z0-9_\-]{0,58}[a-zA-Z0-9_]|(?:[a-zA-Z]|" + UcsChar + @"){2,63})";
        private const string IpAddress =
            @"(?:(?:25[0-5]|2[0-4][0-9]|[0-1][0-9]{2}|[1-9][0-9]|[1-9])\.(?:(?:25[0-5]|2[0-4][0-9]|[0-1][0-9]{2}|[1-9][0-9]|[1-9]|0)\.){2}(?:25[0-5]|2[0-4][0-9]|[0-1][0-9]{2}|[1-9][0-9]|[0-9]))";

        /// <summary>
        /// Anchored with \A and \z so the whole host must match; the 100 ms timeout bounds the
        /// backtracking the nested label quantifiers can cause.
        /// </summary>
        private static readonly Regex DomainName = new Regex(
            @"\A(?:(?:" + Label + @"\.)+" + Tld + @"|" + IpAddress + @")\z",
            RegexOptions.CultureInvariant,
            TimeSpan.FromMilliseconds(100));

        /// <summary>
        /// Applies <paramref name="replacement"/>, which may carry a ":port"
        /// suffix, to <paramref name="originalUri"/>'s host, keeping its
        /// scheme/path/query/fragment and, unless a port is given, its port.
        /// </summary>
        internal static bool TryReplace(Uri originalUri, string replacement, out Uri finalUri, out string reason)
        {
            // finalUri starts as the original, so every false return still hands back a usable
            // URI.
            finalUri = originalUri;
            reason = null;

            if (string.IsNullOrWhiteSpace(replacement))
            {
                reason = "empty host";
                return false;
            }

            string newHost = replacement;
            int? newPort = null;
            // Only the first ':' splits host from port; any later ':' lands in portText and fails
            // the digit check.
            var colon = replacement.IndexOf(':');
            if (colon >= 0)
            {
                newHost = replacement.Substring(0, colon);
                var portText = replacement.Substring(colon + 1);
                // The digit loop also rejects whitespace and signs before parsing; an empty port
                // after ':' passes the loop and is rejected by TryParse.
                foreach (char c in portText) // only decimal digits allowed, no '+' or '-'
                {
                    if (c < '0' || c > '9')
                    {
                        reason = "invalid port";
                        return false;
                    }
                }
                // Ports 1 to 65535 only, so "host:0" and "host:70000" both fail; overflowing digit
                // strings fail in TryParse.
                if (!int.TryParse(portText, NumberStyles.None, CultureInfo.InvariantCulture, out var p) ||
                    p < 1 || p > 65535)
                {
                    reason = "invalid port";
                    return false;
                }
                newPort = p;
            }

            try
            {
                // An empty host, as in ":8080", does not match and is reported as an invalid
                // domain.
                if (!DomainName.IsMatch(newHost))
                {
                    reason = "invalid domain";
                    return false;
                }

                var builder = new UriBuilder(originalUri) { Host = newHost };
                // Without a port suffix the builder keeps the original URI's port.
                if (newPort.HasValue) builder.Port = newPort.Value;
                finalUri = builder.Uri;
                return true;
            }
            catch (RegexMatchTimeoutException)
            {
                reason = "domain validation timed out";
                return false;
            }
            catch (UriFormatException)
            {
                reason = "invalid replacement URI";
                return false;
            }
        }
    }
}
