/*
 * Holds the fields of one audio/video button event as settable properties and has no logic of its
 * own. The same attribute tags the class with the code "01006002", each property with a lower-case
 * key, and each enum member with a string value. Five nested enums supply the typed choices for
 * those properties. Some property tags pass a fourth argument of true, and every such property is
 * a string or a nullable enum.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
	[ZensalioDataStatistic("01006002")]
	public class AVButtonFunctionModule : BaseModule
	{
		public enum AuthorizeTypeEnum
		{
			[ZensalioDataStatistic(null, null, "record_audio")]
			Audio,
			[ZensalioDataStatistic(null, null, "camera")]
			Camera,
			[ZensalioDataStatistic(null, null, "record_audio_camera")]
			AudioCamera
		}

		public enum CallTypeEnum
		{
			[ZensalioDataStatistic(null, null, "audio_chat")]
			AudioChat,
			[ZensalioDataStatistic(null, null, "video_chat")]
			VideoChat
		}

		public enum ClickEnum
		{
			[ZensalioDataStatistic(null, null, "device_menu_show")]
			DeviceMenuShow,
			[ZensalioDataStatistic(null, null, "device_menu_click")]
			DeviceMenuClick,
			[ZensalioDataStatistic(null, null, "toast_click")]
			ToastClick,
			[ZensalioDataStatistic(null, null, "authorize_pop_up")]
			AuthorizePopUp,
			[ZensalioDataStatistic(null, null, "authorize_pop_up_set")]
			AuthorizePopUpSet,
			[ZensalioDataStatistic(null, null, "authorize_pop_up_cancel")]
			AuthorizePopUpCancel,
			[ZensalioDataStatistic(null, null, "no_device_pop_up")]
			NoDevicePopUp,
			[ZensalioDataStatistic(null, null, "no_device_pop_up_continue")]
			NoDevicePopUpContinue,
			[ZensalioDataStatistic(null, null, "no_device_pop_up_cancel")]
			NoDevicePopUpCancel,
			[ZensalioDataStatistic(null, null, "no_device_tips_show")]
			NoDeviceTipsShow
		}

		/// <summary>
		/// Audio here carries "audio", while the Audio members of AuthorizeTypeEnum and
		/// NoDeviceTypeEnum carry "record_audio", so the strings differ even though the member
		/// names match.
		/// </summary>
		public enum DeviceTypeEnum
		{
			[ZensalioDataStatistic(null, null, "audio")]
			Audio,
			[ZensalioDataStatistic(null, null, "camera")]
			Camera
		}

		public enum NoDeviceTypeEnum
		{
			[ZensalioDataStatistic(null, null, "record_audio")]
			Audio,
			[ZensalioDataStatistic(null, null, "camera")]
			Camera,
			[ZensalioDataStatistic(null, null, "record_audio_camera")]
			AudioCamera
		}

		/// <summary>
		/// These are plain string constants next to the free-form Location property; nothing in the
		/// class limits Location to these two values.
		/// </summary>
		public const string LOCATION_HOME = "home";
		public const string LOCATION_CHAT = "chat";
		/// <summary>
		/// Click is a non-nullable enum, so an instance that never gets a click assigned holds its
		/// first member, DeviceMenuShow.
		/// </summary>
		[ZensalioDataStatistic(null, "click")]
		public ClickEnum Click { get; set; }
		[ZensalioDataStatistic(null, "is_group", null, true)]
		public string IsGroup { get; set; }
		[ZensalioDataStatistic(null, "conv_id")]
		public string ConvId { get; set; }
		[ZensalioDataStatistic(null, "call_type")]
		public CallTypeEnum CallType { get; set; }
		/// <summary>
		/// IsInitiator and OnThePhone are int here, while the call modules declare IsInitiator as
		/// bool.
		/// </summary>
		[ZensalioDataStatistic(null, "is_initiator")]
		public int IsInitiator { get; set; }
		[ZensalioDataStatistic(null, "buid")]
		public string Buid { get; set; }
		[ZensalioDataStatistic(null, "on_the_phone")]
		public int OnThePhone { get; set; }
		/// <summary>
		/// DeviceType is nullable, so null stays distinct from Audio, the enum's zero value; the
		/// same holds for AuthorizeType and NoDeviceType.
		/// </summary>
		[ZensalioDataStatistic(null, "device_type", null, true)]
		public DeviceTypeEnum? DeviceType { get; set; }
		[ZensalioDataStatistic(null, "speaker_follow_system", null, true)]
		public string SpeakerFollowSystem { get; set; }
		[ZensalioDataStatistic(null, "mic_follow_system", null, true)]
		public string MicFollowSystem { get; set; }
		[ZensalioDataStatistic(null, "camera_follow_system", null, true)]
		public string CameraFollowSystem { get; set; }
		[ZensalioDataStatistic(null, "location", null, true)]
		public string Location { get; set; }
		[ZensalioDataStatistic(null, "authorize_type", null, true)]
		public AuthorizeTypeEnum? AuthorizeType { get; set; }
		[ZensalioDataStatistic(null, "no_device_type", null, true)]
		public NoDeviceTypeEnum? NoDeviceType { get; set; }
	}
}
