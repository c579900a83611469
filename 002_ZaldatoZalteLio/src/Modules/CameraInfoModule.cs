/*
 * Declares a non-major statistic event whose only field, reported as action, carries one
 * camera-link action record.
 */
using System;
using Zaldato.ZalteLio.Attributes;
using Zaldato.ZalteLio.Models;

namespace Zaldato.ZalteLio.Modules
{
	[ZensalioDataStatistic(eventId: "05000043", isMajor: false)]
	public class CameraInfoModule : BaseModule
	{
		[ZensalioDataStatistic(field: "action")]
		public BaseCameraLinkActionModel Action { set; get; }
	}
}
