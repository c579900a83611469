/*
 * Holds one group audio/video call record under the code "01006004": a group id, a reason, a
 * duration in milliseconds, the call type, an IsInitiator flag, and three follow-system strings.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
	[ZensalioDataStatistic("01006004")]
	public class AVGroupCallModule : BaseModule
	{
		/// <summary>
		/// This CallTypeEnum is a separate type from the enums of the same name in the other AV
		/// modules, so values must be converted between them.
		/// </summary>
		public enum CallTypeEnum
		{
			[ZensalioDataStatistic(null, null, "audio_chat")]
			AudioChat,
			[ZensalioDataStatistic(null, null, "video_chat")]
			VideoChat
		}

		[ZensalioDataStatistic(null, "speaker_follow_system", null, true)]
		public string SpeakerFollowSystem { get; set; }
		[ZensalioDataStatistic(null, "mic_follow_system", null, true)]
		public string MicFollowSystem { get; set; }
		[ZensalioDataStatistic(null, "camera_follow_system", null, true)]
		public string CameraFollowSystem { get; set; }
		[ZensalioDataStatistic(null, "gid")]
		public string Gid { get; set; }
		[ZensalioDataStatistic(null, "reason")]
		public string Reason { get; set; }
		[ZensalioDataStatistic(null, "call_type")]
		public CallTypeEnum CallType { get; set; }
		[ZensalioDataStatistic(null, "time_ms")]
		public long TimeMs { get; set; }
		[ZensalioDataStatistic(null, "is_initiator")]
		public bool IsInitiator { get; set; }
	}
}
