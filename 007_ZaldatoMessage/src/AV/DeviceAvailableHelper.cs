/*
 * Decides before a call whether the machine has the needed microphone or camera, and asks the user
 * what to do when it does not. CheckDeviceAvailableIfNeed returns true at once when the precheck
 * setting is off. Otherwise it counts microphones through AudioMessageRecorder and cameras through
 * a new CameraGrabber, and when a device is missing it shows one "call anyway" dialog whose answer
 * becomes the return value. When a module is passed, each dialog causes two ReadyReport calls on
 * the shared ZalteLioManager: one as the dialog opens and one with the user's answer, both tagged
 * with the missing device kind.
 */
using Zaldato.Dispatcher.Windows;

namespace Zaldato.Message.AV
{
    /// <summary>
    /// Windows是否含麦克风、摄像头等设备校验
    /// </summary>
    internal static class DeviceAvailableHelper
    {
        /// <summary>
        /// 检测设备是否插入
        /// </summary>
        public static bool CheckDeviceAvailableIfNeed(CheckDeviceAccessType checkType, ZalteLio.Modules.AVButtonFunctionModule zensalioModule)
        {
            // The setting is a master switch: when it is off, no device is counted, no dialog
            // appears and nothing is reported, so every check type passes.
            if (!CommonHelper.ABSettingData.ZaldatoWinAVDevicePrecheckEnable)
                return true;

            /// 麦克风设备检查
            if (checkType == CheckDeviceAccessType.Mic)
            {
                // A count of zero or any negative value is treated as no microphone; a positive
                // count skips the dialog and reaches the return true below.
                if (AudioMessageRecorder.MicsCount <= 0)
                {
                    // The module is optional. With null the dialog still runs and only the
                    // reporting is skipped; the same null guard surrounds every report in this
                    // method.
                    if (zensalioModule != null)
                    {
                        zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUp;
                        zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Audio;
                        // This first report is sent before the user answers, so the event for the
                        // popup being shown exists whichever button is pressed afterwards.
                        ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }

                    // A true result is the "call anyway" choice. It is reported as
                    // NoDevicePopUpContinue and lets the call go ahead, while false or a null result
                    // cancels the call.
                    var callAnyway = ZaldatoDialogWindow.CreateShowDialog(null,
                                                                           Language.Properties.Resources.NoMicrophoneFound_Title,
                                                                           Language.Properties.Resources.NoMicrophoneFound_Content,
                                                                           Language.Properties.Resources.CallAnyway,
                                                                           true).GetValueOrDefault();
                    if (callAnyway)
                    {
                        if (zensalioModule != null)
                        {
                            // The same module instance that was just reported is changed from the
                            // shown event to the continue event. NoDeviceType is set again to the
                            // same value so each report carries a full pair.
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUpContinue;
                            zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Audio;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        return true;
                    }
                    else
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUpCancel;
                            zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Audio;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        // False tells the caller not to start the call; the dialog has already
                        // told the user why, so nothing more is shown here.
                        return false;
                    }
                }

                // Reached when at least one microphone is counted, with no dialog and no report.
                return true;
            }

            /// 摄像头设备检查
            if (checkType == CheckDeviceAccessType.Camera)
            {
                // A CameraGrabber is created only to read the count; nothing from it is kept after
                // this line.
                int cameraNums = (new CameraGrabber()).GetCameraCount();
                // Zero or fewer cameras opens the dialog. This branch mirrors the microphone one,
                // using the camera title and text and Camera as the reported device kind.
                if (cameraNums <= 0)
                {
                    if (zensalioModule != null)
                    {
                        zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUp;
                        zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Camera;
                        ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }

                    var callAnyway = ZaldatoDialogWindow.CreateShowDialog(null,
                                                                           Language.Properties.Resources.NoCameraFound_Title,
                                                                           Language.Properties.Resources.NoCameraFound_Content,
                                                                           Language.Properties.Resources.CallAnyway,
                                                                           true).GetValueOrDefault();
                    if (callAnyway)
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUpContinue;
                            zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Camera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        return true;
                    }
                    else
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUpCancel;
                            zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Camera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        // The camera dialog is also cancelled when its result is null, because
                        // GetValueOrDefault turns null into false.
                        return false;
                    }
                }

                return true;
            }

            /// 麦克风、摄像头设备检查
            if (checkType == CheckDeviceAccessType.Both)
            {
                // Both counts are read before any dialog so the combined case can be detected
                // first. Because of the order of the three checks below, at most one dialog is
                // shown per call.
                var hasMic = AudioMessageRecorder.MicsCount > 0;
                int cameraNums = (new CameraGrabber()).GetCameraCount();
                var hasCamera = cameraNums > 0;
                // Example: 0 microphones and 0 cameras give hasMic false and hasCamera false, so
                // only this combined dialog appears and AudioCamera is reported. The single-device
                // blocks below are never reached, because this block returns either way.
                if (!hasMic && !hasCamera)
                {
                    if (zensalioModule != null)
                    {
                        zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUp;
                        zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.AudioCamera;
                        ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }

                    var callAnyway = ZaldatoDialogWindow.CreateShowDialog(null,
                                                                           Language.Properties.Resources.NoMicrophoneOrCameraFound_Title,
                                                                           Language.Properties.Resources.NoMicrophoneOrCameraFound_Content,
                                                                           Language.Properties.Resources.CallAnyway,
                                                                           true).GetValueOrDefault();
                    if (callAnyway)
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUpContinue;
                            zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.AudioCamera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        return true;
                    }
                    else
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUpCancel;
                            zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.AudioCamera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        return false;
                    }
                }

                // Reached only when at least one device exists. Example: 0 microphones and 2
                // cameras give hasMic false and hasCamera true, so the microphone dialog appears
                // and the camera is not mentioned.
                if (!hasMic)
                {
                    if (zensalioModule != null)
                    {
                        zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUp;
                        zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Audio;
                        ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }

                    var callAnyway = ZaldatoDialogWindow.CreateShowDialog(null,
                                                                           Language.Properties.Resources.NoMicrophoneFound_Title,
                                                                           Language.Properties.Resources.NoMicrophoneFound_Content,
                                                                           Language.Properties.Resources.CallAnyway,
                                                                           true).GetValueOrDefault();
                    if (callAnyway)
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUpContinue;
                            zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Audio;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        return true;
                    }
                    else
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUpCancel;
                            zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Audio;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        return false;
                    }
                }

                // Reached only when a microphone is present, so only Camera is reported. Example:
                // 1 microphone and 0 cameras skip both blocks above and land here.
                if (!hasCamera)
                {
                    if (zensalioModule != null)
                    {
                        zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUp;
                        zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Camera;
                        ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                    }

                    // This is the same dialog as the camera-only check. The variable name differs,
                    // but the true and false handling matches the other branches.
                    var result = ZaldatoDialogWindow.CreateShowDialog(null,
                                                                          Language.Properties.Resources.NoCameraFound_Title,
                                                                          Language.Properties.Resources.NoCameraFound_Content,
                                                                          Language.Properties.Resources.CallAnyway,
                                                                          true).GetValueOrDefault();
                    if (result)
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUpContinue;
                            zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Camera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        return true;
                    }
                    else
                    {
                        if (zensalioModule != null)
                        {
                            zensalioModule.Click = ZalteLio.Modules.AVButtonFunctionModule.ClickEnum.NoDevicePopUpCancel;
                            zensalioModule.NoDeviceType = ZalteLio.Modules.AVButtonFunctionModule.NoDeviceTypeEnum.Camera;
                            ZalteLio.ZalteLioManager.Instance.ReadyReport(zensalioModule);
                        }
                        return false;
                    }
                }

                // Both devices are present, so the call proceeds with no dialog and no report.
                return true;
            }

            // A check type other than Mic, Camera or Both is not examined and passes.
            return true;
        }
    }
}
