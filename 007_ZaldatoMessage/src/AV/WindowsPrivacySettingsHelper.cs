/*
 * Opens Windows privacy settings pages and checks, before a call, whether the app has been granted
 * microphone or camera access. The Open methods pass one or more ms-settings URIs to
 * TryOpenSettingsUri, which launches the first one the shell accepts. CheckDeviceAccessIfNeed
 * reads access through BaseMicCapturerExstention and ICameraCapturerExstention and shows at most
 * one permission dialog. That dialog either opens a settings page or does nothing, and any missing
 * permission makes the method return false. As in the device-presence check, an optional module
 * receives two ReadyReport calls per dialog: one when it opens and one with the answer.
 */
using Zaldato.Dispatcher.Windows;
using System;
using System.Diagnostics;

namespace Zaldato.Message.AV
{
    /// <summary>
    /// Windows设置隐私权限辅助类
    /// </summary>
    internal static class WindowsPrivacySettingsHelper
    {
        /// <summary>
        /// 开打Windows隐私设置首页
        /// </summary>
        public static void OpenPrivacySettingsHome()
        {
            // The privacy home page is the last fallback for the two device pages, so here it is
            // passed alone. If it fails to launch, the user sees nothing.
            TryOpenSettingsUri(
                "ms-settings:privacy"
            );
        }

        /// <summary>
        /// 打开摄像头隐私设置页面
        /// </summary>
        public static void OpenCameraPrivacySettings()
        {
            // The webcam page is tried first and the general privacy page second, so a launch
            // failure on the specific URI still leads to the privacy area.
            TryOpenSettingsUri(
                "ms-settings:privacy-webcam",
                "ms-settings:privacy"
            );
        }

        /// <summary>
        /// 打开麦克风隐私设置页面
        /// </summary>
        public static void OpenMicrophonePrivacySettings()
        {
            TryOpenSettingsUri(
                "ms-settings:privacy-microphone",
                 "ms-settings:privacy"
            );
        }

        /// <summary>
        /// Tries the URIs in the order given and stops at the first launch that does not throw.
        /// Example: if starting ms-settings:privacy-microphone throws, ms-settings:privacy is tried
        /// next. If every launch throws, or no URI is passed, the method returns with no sign of
        /// failure.
        /// </summary>
        private static void TryOpenSettingsUri(params string[] settingsUris)
        {
            foreach (var settingsUri in settingsUris)
            {
                try
                {
                    // UseShellExecute must be true because an ms-settings URI is not an executable
                    // file; only the shell can hand it to its registered protocol handler.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = settingsUri,
                        UseShellExecute = true
                    });
                    // Leaving the loop stops a successful launch from being followed by a launch
                    // of the fallback page as well.
                    break;
                }
                catch (Exception)
                {
                    // 继续尝试下一个url
                }
            }
        }

        /// <summary>
        /// 检测设备权限
        /// </summary>
        public static bool CheckDeviceAccessIfNeed(CheckDeviceAccessType checkType, ZalteLio.Modules.AVButtonFunctionModule zensalioModule)
        {
            // This is the same master switch as the device-presence check: with it off, no
            // permission is read and every check type passes.
            if (!CommonHelper.ABSettingData.ZaldatoWinAVDevicePrecheckEnable)
                return true;

            /// 麦克风授权检查
            if (checkType == CheckDeviceAccessType.Mic)
            {
                // Only a missing microphone permission triggers the dialog; with access granted,
                // the branch returns true without reporting.
                if (!BaseMicCapturerExstention.HasMicAccess())
                {
                    if (zensalioModule != null)
                    {
                        zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUp;
                        zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Audio;
                        ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }

                    // A true result means the settings button was pressed. False, or a null result
                    // turned into false by GetValueOrDefault, counts as cancel.
                    if (ZaldatoDialogWindow.CreateIconShowDialog(null,
                                                     Language.Properties.Resources.AudioPermission_Title,
                                                     Language.Properties.Resources.AudioPermission_Content_Call,
                                                     "pack://application:,,,/Zaldato.CommonAssets;component/Svgs/$Icon_av_mic_outlined_mac.svg",
                                                     Language.Properties.Resources.AudioPermission_GoToSettings,
                                                     false).GetValueOrDefault())
                    {
                        // The microphone settings page is opened through BaseMicCapturerExstention
                        // before the report is sent, so it launches even when no module is given.
                        BaseMicCapturerExstention.OpenMicrophonePrivacySettings();
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUpSet;
                            zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Audio;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    else
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUpCancel;
                            zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Audio;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    // Neither choice lets the call go ahead. Opening settings does not grant
                    // access at this point, so the caller gets false whichever button was pressed.
                    return false;
                }

                return true;
            }

            /// 摄像头授权检查
            if (checkType == CheckDeviceAccessType.Camera)
            {
                // This branch repeats the microphone flow with the camera title, text and icon,
                // and Camera as the AuthorizeType.
                if (!ICameraCapturerExstention.HasCameraAccess())
                {
                    if (zensalioModule != null)
                    {
                        // The camera branch also reports the AuthorizePopUp value for the dialog being
                        // shown; only AuthorizeType tells it apart from the microphone case.
                        zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUp;
                        zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Camera;
                        ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }

                    // The button label resource is the same one used by the microphone dialog.
                    if (ZaldatoDialogWindow.CreateIconShowDialog(null,
                                                     Language.Properties.Resources.CameraPermission_Title,
                                                     Language.Properties.Resources.CameraPermission_Content,
                                                     "pack://application:,,,/Zaldato.CommonAssets;component/Svgs/$Icon_action_camera_outlined.svg",
                                                     Language.Properties.Resources.AudioPermission_GoToSettings,
                                                     false).GetValueOrDefault())
                    {
                        // This page is opened through ICameraCapturerExstention. As with the
                        // microphone, the dialog's answer only decides whether settings open; it
                        // never changes the return value.
                        ICameraCapturerExstention.OpenCameraPrivacySettings();
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUpSet;
                            zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Camera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    else
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUpCancel;
                            zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Camera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    return false;
                }

                return true;
            }

            /// 麦克风、摄像头授权检查
            if (checkType == CheckDeviceAccessType.Both)
            {
                // Both permissions are read up front so the combined case is caught before either
                // single-device dialog.
                var hasMic = BaseMicCapturerExstention.HasMicAccess();
                var hasCamera = ICameraCapturerExstention.HasCameraAccess();
                // Example: when neither permission is granted, one illustrated dialog appears and
                // Settings opens the privacy home page rather than a device page, because both
                // devices need changing.
                if (!hasMic && !hasCamera)
                {
                    if (zensalioModule != null)
                    {
                        zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUp;
                        zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.AudioCamera;
                        ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }

                    // This combined case uses CreateIllustrationShowDialog, while the
                    // single-device dialogs use CreateIconShowDialog.
                    if (ZaldatoDialogWindow.CreateIllustrationShowDialog(null,
                                                     Language.Properties.Resources.AudioCameraPermission_Title,
                                                     Language.Properties.Resources.AudioCameraPermission_Content,
                                                     "pack://application:,,,/Zaldato.CommonAssets;component/Svgs/$Icon_av_mic_camera_outlined.svg",
                                                     Language.Properties.Resources.AudioPermission_GoToSettings,
                                                     false).GetValueOrDefault())
                    {
                        OpenPrivacySettingsHome();
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUpSet;
                            zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.AudioCamera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    else
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUpCancel;
                            zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.AudioCamera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    return false;
                }

                // Reached only when camera access is granted. Example: with the microphone denied
                // and the camera granted, the microphone dialog appears, Audio is reported, and
                // the camera is not mentioned.
                if (!hasMic)
                {
                    if (zensalioModule != null)
                    {
                        zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUp;
                        zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Audio;
                        ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }

                    if (ZaldatoDialogWindow.CreateIconShowDialog(null,
                                                     Language.Properties.Resources.AudioPermission_Title,
                                                     Language.Properties.Resources.AudioPermission_Content_Call,
                                                     "pack://application:,,,/Zaldato.CommonAssets;component/Svgs/$Icon_av_mic_outlined_mac.svg",
                                                     Language.Properties.Resources.AudioPermission_GoToSettings,
                                                     false).GetValueOrDefault())
                    {
                        BaseMicCapturerExstention.OpenMicrophonePrivacySettings();
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUpSet;
                            zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Audio;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    else
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUpCancel;
                            zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Audio;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    return false;
                }

                // Reached only when microphone access is granted, so only the camera is reported
                // and only its settings page is offered.
                if (!hasCamera)
                {
                    if (zensalioModule != null)
                    {
                        zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUp;
                        zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Camera;
                        ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }

                    if (ZaldatoDialogWindow.CreateIconShowDialog(null,
                                                     Language.Properties.Resources.CameraPermission_Title,
                                                     Language.Properties.Resources.CameraPermission_Content,
                                                     "pack://application:,,,/Zaldato.CommonAssets;component/Svgs/$Icon_action_camera_outlined.svg",
                                                     Language.Properties.Resources.AudioPermission_GoToSettings,
                                                     false).GetValueOrDefault())
                    {
                        ICameraCapturerExstention.OpenCameraPrivacySettings();
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUpSet;
                            zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Camera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    else
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.AuthorizePopUpCancel;
                            zensalioModule.AuthorizeType = ZalteLio.Modules.AVButtonFunctionModule.AuthorizeTypeEnum.Camera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                    }
                    return false;
                }

                // Both permissions are granted, so there is no dialog and no report, and the call
                // may continue.
                return true;
            }

            // A check type other than Mic, Camera or Both is not examined and passes.
            return true;
        }
    }
}
