using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Zaldato.CommonHelper;

namespace Zaldato.DataCommon {
	public class HashUtil {
		//The hex letters
		private static readonly string HEX_ALPHABET = "0123456789abcdef";

		//Returns the given byte array as a hexdecimal string.
		private static string HexEncode(byte[] value) {
			var builder = new StringBuilder(2 * value.Length);
			foreach (var b in value) {
				// High nibble first, so each byte gives two lowercase hex digits, e.g. 0x3C gives
				// "3c".
				builder.Append(HEX_ALPHABET[(b & 0xF0) >> 4])
				.Append(HEX_ALPHABET[b & 0x0F]);
			}
			return builder.ToString();
		}

		//Feed the string into the given MessageDigest, as a sequence of characters
		//in ASCII.
		private static void UpdateDigestAscii(MessageDigest md, string chunk) {
			if (chunk == null) {
				return;
			}
			md.Update(Encoding.ASCII.GetBytes(chunk));
		}

		//Feed the string into the given MessageDigest, as a sequence of characters
		//in UTF8.
		private static void UpdateDigestUtf8(MessageDigest md, string chunk) {
			if (chunk == null) {
				return;
			}
			md.Update(Encoding.UTF8.GetBytes(chunk));
		}

		/// <summary>
		/// The "#" separators keep field boundaries apart, so "ab"+"c" and "a"+"bc" hash
		/// differently. Alias goes in as UTF8 since it may hold non-ASCII text; a missing key
		/// throws, a null value is skipped.
		/// </summary>
		public static string EncodeContact(Dictionary<string, string> contact) {
			using (var md = new MessageDigest()) {
				UpdateDigestAscii(md, contact["KeyID"]);
				UpdateDigestAscii(md, "#");
				UpdateDigestUtf8(md, contact["Alias"]);
				UpdateDigestAscii(md, "#");
				UpdateDigestAscii(md, contact["Icon"]);
				UpdateDigestAscii(md, "#");
				UpdateDigestAscii(md, contact["IsMuted"]);
				UpdateDigestAscii(md, "#");
				return HexEncode(md.Digest());
			}
		}

		public static string EncodeContacts(List<Dictionary<string, string>> contacts) {
			// Sorting by KeyID makes the result independent of list order, so equal contact sets
			// give equal checksums.
			contacts = contacts.OrderBy(v => v["KeyID"]).ToList();
			using (var md = new MessageDigest()) {
				foreach (var item in contacts) {
					UpdateDigestAscii(md, EncodeContact(item));
				}
				return HexEncode(md.Digest());
			}
		}
	}
}
