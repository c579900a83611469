/*
 * Holds one private audio/video call record under the code "01006003", keyed by Buid and ConvId,
 * with talk time in milliseconds stored as a long.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
	[ZensalioDataStatistic("01006003")]
	public class AVPrivateCallModule : BaseModule
	{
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
		/// <summary>
		/// Reason is a free-form string with no default, so it stays null unless a caller sets it.
		/// </summary>
		[ZensalioDataStatistic(null, "reason")]
		public string Reason { get; set; }
		[ZensalioDataStatistic(null, "buid")]
		public string Buid { get; set; }
		[ZensalioDataStatistic(null, "call_type")]
		public CallTypeEnum CallType { get; set; }
		/// <summary>
		/// This is keyed talk_time_ms, while the group module keys its duration as time_ms.
		/// </summary>
		[ZensalioDataStatistic(null, "talk_time_ms")]
		public long TalkTimeMs { get; set; }
		[ZensalioDataStatistic(null, "conv_id")]
		public string ConvId { get; set; }
		[ZensalioDataStatistic(null, "is_initiator")]
		public bool IsInitiator { get; set; }
	}
}
