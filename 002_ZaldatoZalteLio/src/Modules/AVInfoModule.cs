/*
 * Wraps a single BaseAVLinkActionModel under the key "action" and the code "05000043".
 */
using Zaldato.ZalteLio.Attributes;
using Zaldato.ZalteLio.Models;

namespace Zaldato.ZalteLio.Modules
{
	[ZensalioDataStatistic("05000043")]
	public class AVInfoModule : BaseModule
	{
		[ZensalioDataStatistic(null, "action")]
		public BaseAVLinkActionModel Action { get; set; }
	}
}
