/*
 * Multi-binding converter that decides whether a call-screen element is shown, using the call
 * state in the first bound value, an optional video-enabled flag in the second, and the element's
 * role passed as the converter parameter. Unknown roles and unlisted states fall through to
 * Collapsed.
 */
using Zaldato.DataModel.Enums;
using System;
using System.Windows;
using System.Windows.Data;

namespace Zaldato.Message.AV.Views
{
    public class VideoAVStateToVisibilityConverter : IMultiValueConverter
    {
        public Object Convert(object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var type = parameter as string;

            // The first bound value must be an AVStateEnum, or this cast throws.
            var stateEnum = (AVStateEnum)values[0];

            // With only one bound value, video counts as enabled, so the state alone decides.
            var enableVideo = values.Length > 1 ? (bool)values[1] : true;
            // This role is checked before the video flag, so it answers true only while receiving,
            // even when video is off.
            if(type == "HeaderLogo")
            {

                return stateEnum == AVStateEnum.RECEIVING;

            }
            if(enableVideo == false)
            {
                return Visibility.Collapsed;
            }
            
            switch (stateEnum)
            {
                case AVStateEnum.NONE:
                    return Visibility.Collapsed;
                // Ringing and calling show the same elements: talk buttons, call info and shadow
                // panel.
                case AVStateEnum.Ringing:
                    if (type == "TalkButtons" || type == "CallInfo" || type == "ShadowPanel")
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;
                case AVStateEnum.CALLING:
                    if (type == "TalkButtons" || type == "CallInfo" || type == "ShadowPanel")
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;
                case AVStateEnum.RECEIVING:
                    if (type == "ReceiveButtons" || type == "CallInfo" || type == "ShadowPanel")
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;
                // Once connected, only the talk buttons stay visible.
                case AVStateEnum.Connected:
                    if (type == "TalkButtons")
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;

                default:
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only one-way binding is supported, so converting back always throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
