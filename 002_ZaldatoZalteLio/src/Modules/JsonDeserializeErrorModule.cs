/*
 * Holds a JSON deserialization error record under the code "05000064": the error text, a source
 * string, and Action, which defaults to "100".
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
	[ZensalioDataStatistic("05000064")]
	public class JsonDeserializeErrorModule : BaseModule
	{
		[ZensalioDataStatistic(null, "action")]
		public string Action { get; set; } = "100";
		[ZensalioDataStatistic(null, "error")]
		public string Error { get; set; }
		[ZensalioDataStatistic(null, "from")]
		public string From { get; set; }
	}
}
