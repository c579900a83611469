/*
 * Defines statistic payloads for audio and video calls: a device-permission enum plus plain
 * property-bag classes, where the class-level ZensalioDataStatistic tag gives an event name and
 * each property-level tag gives an alias key. The classes hold no logic; callers fill the public
 * setters. Ready and AudioDeviceChanged extend BaseAVLinkActionModel directly. CheckCameraEnable,
 * GetCameraInfo, CameraFirstFrame and ActionEnd extend BaseCameraInfoActionModel, so they also
 * carry camera_index and camera_name on top of the shared call fields such as conv_id and
 * trace_id. ActionEnd can also embed a whole AudioDeviceChanged instance.
 */
using System;
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Models
{
    /// <summary>
    ///  Event
    /// </summary>
    [Flags]
    public enum DeviceAccessEnum
    {
        /// <summary>
        /// 允许
        /// </summary>
        [ZensalioDataStatistic(Value = "Allow")] Allow=1,
        /// <summary>
        /// 拒绝
        /// </summary>
        [ZensalioDataStatistic(Value = "Deny")] Deny=0,
        /// <summary>
        /// 是系统默认的
        /// </summary>
        [ZensalioDataStatistic(Value = "DefaultDeny")] DefaultDeny = 2,
        /// <summary>
        /// DefaultAllow is 3, the bitwise union of Allow (1) and DefaultDeny (2), so in this
        /// [Flags] enum a mask test such as (v &amp; Allow) != 0 is true for both Allow and
        /// DefaultAllow. HasFlag(Deny) is true for every value because Deny is 0, so compare with
        /// == when the exact state matters.
        /// </summary>
        [ZensalioDataStatistic(Value = "DefaultAllow")] DefaultAllow=3,
    }
    /// <summary>
    ///  Ready
    /// </summary>
    [ZensalioDataStatistic( Event = "Ready")]
    public class Ready:BaseAVLinkActionModel
    {
        /// <summary>
        /// 6.5推出的修正手机群聊时间不同步时使用：单人连续不接电话的次数，如果关掉app，或者杀掉进程，重启app，视为count=1 ，count=1时说明单人视频接的第一个电话
        /// </summary>
        [ZensalioDataStatistic( AliasName = "count")]
        public int Count { get; set; }

        /// <summary>
        /// 是不是合盖 1合盖  0默认
        /// </summary>
        [ZensalioDataStatistic( AliasName = "is_lid_closed")]
        public int IsLidClosed { get; set; }

        /// <summary>
        /// 系统摄像都权限 1.allow 0.deny
        /// </summary>
        [ZensalioDataStatistic( AliasName = "system_camera_access")]
        public DeviceAccessEnum SystemCameraAccess { get; set; }

        /// <summary>
        /// 视频摄像头权限 1.allow 0.deny
        /// </summary>
        [ZensalioDataStatistic( AliasName = "app_camera_access")]
        public DeviceAccessEnum AppCameraAccess { get; set; }

    }

    /// <summary>
    ///  检查camera的能力
    /// </summary>
    [ZensalioDataStatistic( Event = "CheckCameraEnable")]
    public class CheckCameraEnable : BaseCameraInfoActionModel
    {
        /// <summary>
        /// camera是否可用
        /// </summary>
        [ZensalioDataStatistic( AliasName = "camera_available")]
        public int CameraAvailable { get; set; }
        /// <summary>
        /// 是不是合盖 1合盖  0默认
        /// </summary>
        [ZensalioDataStatistic( AliasName = "is_lid_closed")]
        public int IsLidClosed { get; set; }
    }

    /// <summary>
    /// 获取camera的信息
    /// </summary>
    [ZensalioDataStatistic( Event = "GetCameraInfo")]
    public class GetCameraInfo : BaseCameraInfoActionModel
    {
        //视频的格式类型，H264 / MPEG-4 / Progressive Video / H.263 / H.263+ / H.263++ / H.263 / H.263+ / H.263++ / Sorenson H263 / Sorenson Spark / Multi Format / Anime / MPEG Video / MPEG Video / MPEG-2 Video or MJPEG / MJPEG / cropped lossless video (PNG codec) / Other
        [ZensalioDataStatistic( AliasName = "video_sub_type")]
        public string SubType { get; set; }

        //视频宽度
        [ZensalioDataStatistic( AliasName = "width")]
        public int Width { get; set; }

        //视频高度
        [ZensalioDataStatistic( AliasName = "height")]
        public int Height { get; set; }

        // 像素长宽比
        [ZensalioDataStatistic( AliasName = "pixel_aspect_ratio")]
        public string PixelAspectRatio { get; set; }

        // 源色度二次采样
        [ZensalioDataStatistic( AliasName = "source_chroma_subsampling")]
        public string SourceChromaSubsampling { get; set; }

        // 交错方式
        [ZensalioDataStatistic( AliasName = "interlace_mode")]
        public string InterlaceMode { get; set; }

        // 传输函数
        [ZensalioDataStatistic( AliasName = "transfer_function")]
        public string TransferFunction { get; set; }

        /// <summary>
        /// 色差，白平衡类型
        /// </summary>
        [ZensalioDataStatistic( AliasName = "color_primaries")]
        public string ColorPrimaries { get; set; }

        /// <summary>
        /// 传输矩阵
        /// </summary>
        [ZensalioDataStatistic( AliasName = "transfer_matrix")]
        public string TransferMatrix { get; set; }
        /// <summary>
        /// 源照明
        /// </summary>
        [ZensalioDataStatistic( AliasName = "source_lighting")]
        public string SourceLighting { get; set; }
        /// <summary>
        /// 帧率
        /// </summary>
        [ZensalioDataStatistic( AliasName = "fps")]
        public string FramesPerSecond { get; set; }
        /// <summary>
        ///  标称范围
        /// </summary>
        [ZensalioDataStatistic( AliasName = "nominal_range")]
        public string NominalRange { get; set; }
        /// <summary>
        /// 几何光圈
        /// </summary>
        [ZensalioDataStatistic( AliasName = "geometric_aperture")]
        public string GeometricAperture { get; set; }
        /// <summary>
        /// 全景光圈
        /// </summary>
        [ZensalioDataStatistic( AliasName = "pan_scan_aperture")]
        public string PanScanAperture { get; set; }
        /// <summary>
        /// 视频标志
        /// </summary>
        [ZensalioDataStatistic( AliasName = "video_flags")]
        public string VideoFlags { get; set; }
    }
    
    /// <summary>
    /// camera是什么很快打开的
    /// </summary>
    [ZensalioDataStatistic( Event = "CameraFirstFrame")]
    public class CameraFirstFrame : BaseCameraInfoActionModel
    {
        /// <summary>
        /// first_frame_ts, like every *_ts field in ActionEnd, is a long that reads 0 until
        /// assigned, so an unset stamp cannot be told apart from a genuine zero.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "first_frame_ts")] public long FirstFrameTs { get; set; }
        /// <summary>
        /// Being a long, a byte count above the int limit of 2,147,483,647 still fits; unassigned
        /// it reads 0.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "first_frame_bytes")] public long FirstFrameBytes { get; set; }
    }

    /// <summary>
    /// 当次audio/video 结束
    /// </summary>
    [ZensalioDataStatistic( Event = "200")]
    public class ActionEnd : BaseCameraInfoActionModel
    {
        /// <summary>
        /// Shares the alias count with Ready.Count, but the two sit on different event classes
        /// (Ready and event 200), so the key repeats while the values stay independent.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "count")] public int Count { get; set; }
        /// <summary>
        /// Free-form string that stays null until set; no fixed set of reasons is enforced here.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "end_reason")] public string EndReason { get; set; }
        /// <summary>
        /// talk_time is a long duration taken as the caller supplies it; nothing here converts its
        /// unit.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "talk_time")] public long TalkTime { get; set; }
        /// <summary>
        /// connect_ts through init_finish_ts are separate long stamps with no ordering check
        /// between them; any stage never reached keeps the default 0, so consumers see 0 rather
        /// than a missing value.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "connect_ts")] public long ConnectTs { get; set; }
        [ZensalioDataStatistic( AliasName = "will_start_ts")] public long WillStartTs { get; set; }
        [ZensalioDataStatistic( AliasName = "dispatch_queue_ts")] public long DispatchQueueTs { get; set; }
        [ZensalioDataStatistic( AliasName = "on_queue_ts")] public long OnQueueTs { get; set; }
        /// <summary>
        /// The init_* stamps (start, device, resolution, input, output, finish) have independent
        /// setters; setting init_finish_ts does not fill the earlier ones.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "init_start_ts")] public long InitStartTs { get; set; }
        [ZensalioDataStatistic( AliasName = "init_device_ts")] public long InitDeviceTs { get; set; }
        [ZensalioDataStatistic( AliasName = "init_resolution_ts")] public long InitResolutionTs { get; set; }
        [ZensalioDataStatistic( AliasName = "init_input_ts")] public long InitInputTs { get; set; }
        [ZensalioDataStatistic( AliasName = "init_output_ts")] public long InitOutputTs { get; set; }
        [ZensalioDataStatistic( AliasName = "init_finish_ts")] public long InitFinishTs { get; set; }
        /// <summary>
        /// init_result and start_result are plain ints with no enumerated meaning declared here;
        /// both default to 0 when not assigned.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "init_result")] public int InitResult { get; set; }
        [ZensalioDataStatistic( AliasName = "start_result")] public int StartResult { get; set; }
        /// <summary>
        /// output_ts is a long stamp kept apart from the output_count and drop_count counters
        /// below.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "output_ts")] public long OutputTs { get; set; }
        /// <summary>
        /// output_count and drop_count are long counters stored independently, so values such as
        /// 300 and 12 are kept exactly as given.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "output_count")] public long OutputCount { get; set; }
        [ZensalioDataStatistic( AliasName = "drop_count")] public long DropCount { get; set; }

        /// <summary>
        /// success is an int flag rather than a bool, so any integer is accepted, and an instance
        /// where it is never set reports 0.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "success")] public int Success { get; set; }
        /// <summary>
        /// is_runtime_error pairs with runtime_error_msg below; setting one does not set the other.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "is_runtime_error")] public int IsRuntimeError { get; set; }
        /// <summary>
        /// Null until assigned, and separate from the inherited error_msg property.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "runtime_error_msg")] public string RuntimeErrorMsg { get; set; }
        //中断（此通话来自中断表）
        [ZensalioDataStatistic( AliasName = "interrupt_reason")] public string InterruptReason { get; set; }
        //是否为中断结束
        [ZensalioDataStatistic( AliasName = "is_interrupt_end")] public int IsInterruptEnd { get; set; }

        //end_ts
        [ZensalioDataStatistic( AliasName = "end_call_ts")] public long EndCallTs { get; set; }
        /// <summary>
        /// 麦克风权限 1.允许  0拒绝（？default allow｜default deny）
        /// </summary>
        [ZensalioDataStatistic( AliasName = "audio_permission")] public DeviceAccessEnum AudioPermission { get; set; }

        /// <summary>
        /// 输入静音状态 1.静音  0 没有静音
        /// </summary>
        [ZensalioDataStatistic( AliasName = "mute")] public int AudioInputMute { get; set; }

        /// <summary>
        /// 进度条接通的时间
        /// </summary>
        [ZensalioDataStatistic( AliasName = "buddy_accept_ts")] public long BuddyAcceptTimeSpan { get; set; }

        #region 测试数据
        //对方是否关闭耳返，测试用

        [ZensalioDataStatistic( AliasName = "macaw_step_audio_in")]
        public int MacawStepAudioIn { get; set; }

        /// <summary>
        /// Like macaw_step_audio_in, an int that defaults to 0 when unset.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "macaw_step_audio_out")]
        public int MacawStepAudioOut { get; set; }

        /// <summary>
        /// The third macaw_step_* int; each of the three is set independently.
        /// </summary>
        [ZensalioDataStatistic( AliasName = "macaw_step_set_frame")]
        public int MacawStepSetFrame { get; set; }

        /// <summary>
        /// The only property here without an AliasName: it carries IsIgnoreAlias = true and holds a
        /// full AudioDeviceChanged object, itself tagged as event 201, so one ActionEnd can bundle
        /// a device snapshot. It stays null unless assigned.
        /// </summary>
        [ZensalioDataStatistic( IsIgnoreAlias = true)]
        public AudioDeviceChanged ContainEventAudioDeviceChanged { get; set; }
        #endregion
    }

    /// <summary>
    /// 音频设备的改变
    /// </summary>
    [ZensalioDataStatistic( Event = "201")]
    public class AudioDeviceChanged : BaseAVLinkActionModel
    {
        /// <summary>
        /// 当前使用的输入设备,枚举的代号及名称(打开后的)
        /// </summary>
        [ZensalioDataStatistic( AliasName = "audio_input_device")]
        public string AudioInputDevice { get; set; }
        //是否静音 1.静音  0 没有静音
        [ZensalioDataStatistic( AliasName = "audio_input_status")]
        public int AudioInputStatus { get; set; }

        //输入设备，枚举的代号及名称(没有打开的)
        [ZensalioDataStatistic( AliasName = "audio_input_all_device")]
        public string AudioInputDevices { get; set; }

        /// <summary>
        /// 0是没有连接状态，1是连接状态
        /// </summary>
        [ZensalioDataStatistic( AliasName = "intput_bluetooth_status")]
        public int IntputBluetoothStatus { get; set; }

        /////////////////////////////////输出的 

        /// <summary>
        /// 当前使用的输出设备,枚举的代号及名称(打开后的)
        /// </summary>
        [ZensalioDataStatistic( AliasName = "audio_output_device")]
        public string AudioOutputDevice { get; set; }

        /// <summary>
        /// 0是没有连接状态，1是连接状态
        /// </summary>
        [ZensalioDataStatistic( AliasName = "output_bluetooth_status")]
        public int OutputBluetoothStatus { get; set; }

        /// <summary>
        /// 输出设备静音状态 1.静音  0 没有静音
        /// 这个属性没有完全弄明白
        /// </summary>
        [ZensalioDataStatistic( AliasName = "audio_output_status")]
        public int AudioOutputStatus { get; set; }

        //输出设备是否静音 1.静音  0 没有静音
        //这个属性没有完全弄明白
        [ZensalioDataStatistic( AliasName="audio_output_device_is_muted")]
        public int AudioOutputMuted { get; set; }
        //输出设备，枚举的代号及名称(没有打开的)
        [ZensalioDataStatistic( AliasName = "audio_output_all_device")]
        public string AudioOutputDevices { get; set; }
        //扬声器音量
        [ZensalioDataStatistic( AliasName = "volume")]
        public double OutputVolume { get; set; }
        //扬声器音量
        [ZensalioDataStatistic( AliasName = "max_volume")]
        public double OutputMaxVolume { get; set; }
        //扬声器音量的最低值
        [ZensalioDataStatistic( AliasName = "min_volume")]
        public double OutputMinVolume { get; set; }
    }

}
