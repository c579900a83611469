namespace Zaldato.Message.AV
{
    /// <summary>
    /// 检测设备状态
    /// </summary>
    public enum CheckDeviceAccessType
    {
        /// <summary>
        /// 麦克风
        /// </summary>
        Mic,
        /// <summary>
        /// 摄像头
        /// </summary>
        Camera,

        /// <summary>
        /// Both the microphone and the camera.
        /// </summary>
        Both
    }

    /// <summary>
    /// Names the device that is missing. Unlike CheckDeviceAccessType it has a None member, so its
    /// values do not line up with that enum.
    /// </summary>
    public enum NoDeviceType
    {
        None,
        Mic,
        Camera,
        Both
    }
}
