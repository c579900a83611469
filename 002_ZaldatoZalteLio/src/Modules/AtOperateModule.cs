/*
 * Records an @-mention action under the code "01000077": where it started, whether a search key
 * was present, and an id.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
	[ZensalioDataStatistic("01000077")]
	public class AtOperateModule : BaseModule
	{
		public enum AtSource
		{
			[ZensalioDataStatistic(null, null, "profile_quote")]
			Profile_quote,
			[ZensalioDataStatistic(null, null, "menlist_quote")]
			Menlist_quote,
			[ZensalioDataStatistic(null, null, "online_quote")]
			Online_quote
		}

		public enum ClickType
		{
			/// <summary>
			/// The ClickType values carry the strings "1" and "2" rather than names.
			/// </summary>
			[ZensalioDataStatistic(null, null, "1")]
			NoSearchKey,
			[ZensalioDataStatistic(null, null, "2")]
			HasSearchKey
		}

		[ZensalioDataStatistic(null, "click")]
		public AtSource Click { get; set; }
		[ZensalioDataStatistic(null, "click_type")]
		public ClickType AtClickType { get; set; }
		/// <summary>
		/// Although it is named Buid, this property is tagged with the key groupid.
		/// </summary>
		[ZensalioDataStatistic(null, "groupid")]
		public string Buid { get; set; }
	}
}
