using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Zaldato.Message.AV
{
    public interface ICameraCapturer
    {
        int GetCameraCount();
    }

    public class SampleCapturedEventArgs : EventArgs
    {
        public SampleCapturedEventArgs(byte[] sample, string stage)
        {
            Sample = sample;
            Stage = stage;
        }

        public byte[] Sample { get; }

        /// <summary>
        /// The capture stage the sample comes from, when one is named.
        /// </summary>
        public string Stage { get; }
    }

    public enum CaptureSizeLevel
    {
    }

    /// <summary>
    /// Named as DirectShow's MediaSubType fields, which the camera's chosen format is parsed from.
    /// </summary>
    public enum EncodingType
    {
        YUY2,
        I420,
        RGB24,
        NV12
    }

    /// <summary>
    /// The system's privacy switches for the devices (Windows settings, under the
    /// CapabilityAccessManager consent store); a device is allowed unless it is denied there.
    /// </summary>
    internal static class DeviceConsent
    {
        public static bool IsAllowed(string capability)
        {
            if (!OperatingSystem.IsWindows())
            {
                return true;
            }
            string path = @"Software\Microsoft\Windows\CurrentVersion\CapabilityAccessManager\ConsentStore\" + capability;
            foreach (var root in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (var key = root.OpenSubKey(path))
                {
                    if (string.Equals(key?.GetValue("Value") as string, "Deny", StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public static class BaseMicCapturerExstention
    {
        public static bool HasMicAccess()
        {
            return DeviceConsent.IsAllowed("microphone");
        }

        public static void OpenMicrophonePrivacySettings()
        {
            WindowsPrivacySettingsHelper.OpenMicrophonePrivacySettings();
        }
    }

    public static class ICameraCapturerExstention
    {
        public static bool HasCameraAccess()
        {
            return DeviceConsent.IsAllowed("webcam");
        }

        public static void OpenCameraPrivacySettings()
        {
            WindowsPrivacySettingsHelper.OpenCameraPrivacySettings();
        }
    }

    public static class AudioMessageRecorder
    {
        /// <summary>
        /// The audio input devices the system has (winmm); none where there is no winmm.
        /// </summary>
        public static int MicsCount => OperatingSystem.IsWindows() ? (int)waveInGetNumDevs() : 0;

        [DllImport("winmm.dll")]
        private static extern uint waveInGetNumDevs();
    }
}
