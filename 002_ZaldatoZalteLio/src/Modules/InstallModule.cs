/*
 * Holds an install record under the code "01003001", with the install time as a string and a
 * referrer enum.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
	/// <summary>
	/// 安装事件
	/// </summary>
	[ZensalioDataStatistic("01003001")]
	public class InstallModule : BaseModule
	{
		/// <summary>
		/// 参考路径
		/// </summary>
		public enum ReferrerEnum
		{
			/// <summary>
			/// Unlike the other two members, Unknown passes an empty fifth argument instead of
			/// repeating the part after utm_source=.
			/// </summary>
			[ZensalioDataStatistic(null, null, "utm_source=pc_other", false, "")]
			Unknown,
			[ZensalioDataStatistic(null, null, "utm_source=pc_web_win", false, "pc_web_win")]
			ZaldatoWebSite,
			[ZensalioDataStatistic(null, null, "utm_source=pc_microsoft", false, "pc_microsoft")]
			MicrosoftStore
		}

		public enum StartTypeEnum
		{
			[ZensalioDataStatistic(null, null, "cold")]
			Cold,
			[ZensalioDataStatistic(null, null, "warm")]
			Warm
		}

		[ZensalioDataStatistic(null, "installts")]
		public string InstallTime { get; set; }
		/// <summary>
		/// If it is never set, Referrer holds Unknown, the enum's zero value.
		/// </summary>
		[ZensalioDataStatistic(null, "referrer")]
		public ReferrerEnum Referrer { get; set; }
	}
}
