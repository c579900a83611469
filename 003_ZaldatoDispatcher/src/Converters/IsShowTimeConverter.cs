/*
 * Decides whether a message's time label is shown at one placement, named by the converter
 * parameter, and returns Visible or Collapsed. It measures the message text in pixels and
 * subtracts the padded width of the time label from the available width. It then combines that
 * comparison with the exact message type to pick the result for the requested placement.
 */
using System;
using System.Globalization;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using System.Windows;
using System.Windows.Data;

namespace Zaldato.Dispatcher.Converters
{
    public class IsShowTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The width estimate only holds if this size and family match the font the message
                // text is rendered with.
                var fsize = 14;
                var fname = "Segoe UI";
                // Lowercasing makes the placement name case-insensitive; a null parameter throws
                // here and ends up in the catch.
                var paramString = parameter.ToString().ToLower();
                // The exact runtime type is compared with == below, so a subclass of a listed
                // message type matches none of the checks.
                var objtype = values[0].GetType();
                // The time label width gets 24 units of padding, and a non-double value gives 0;
                // for example, 40 becomes 64.
                var timeWidth = values[3] is Double ? System.Convert.ToDouble(values[3]) + 24 : 0;
                var msg = ((MessageModel)values[0]).Msg;
                if (values[0] is MessageReplyMessage replyMessageModel)
                {
                    // For a reply, the longer of the quoted content and the reply's own text is
                    // measured, judged by character count rather than rendered width.
                    msg = replyMessageModel.QuoteMessage.Content.Length > msg.Length
                        ? replyMessageModel.QuoteMessage.Content
                        : msg;
                }
                var msgWidth = ControlHelper.MeasureTextWidth(msg, fsize, fname) ;
                // This is the room left for text beside the time label. Continuing the example, an
                // available width of 300 gives 236, so a 200-wide TextMessage passes the right
                // check.
                var checkSizeWidth = values[1] is Double ? System.Convert.ToDouble(values[1]) - timeWidth : 0;
                // A non-double third value counts as 0, so isStatus is then true only when
                // timeWidth is also 0.
                var isStatus = (values[2] is Double ? System.Convert.ToDouble(values[2]) : 0) >= timeWidth;
                bool showTime;
                switch (paramString)
                {
                    case "right":
                        showTime = objtype == typeof(TextMessage) && msgWidth < checkSizeWidth;
                        break;
                    case "bottom":
                        // Because && binds tighter than ||, an ObjectReplyMessage shows its time
                        // here only when isStatus is false, whatever its text width.
                        showTime = objtype == typeof(AudioMessage) || ((objtype == typeof(TextMessage) || objtype == typeof(MessageReplyMessage)) && (isStatus || msgWidth < checkSizeWidth)) || objtype == typeof(ObjectReplyMessage) && !isStatus;
                        break;
                    case "inner":
                        showTime = objtype == typeof(PhotoMessage) || objtype == typeof(VideoMessage);
                        break;
                    case "innerright":
                        // An ObjectReplyMessage shows its time here only when isStatus is true,
                        // the opposite of its bottom condition, and a FileMessage shows it here in
                        // every case.
                        showTime = (objtype == typeof(TextMessage) || objtype == typeof(MessageReplyMessage)) && isStatus && msgWidth > checkSizeWidth || (objtype == typeof(ObjectReplyMessage) && isStatus) || objtype == typeof(FileMessage);
                        break;
                    case "bottomback":
                        showTime = objtype == typeof(StickerMessage);
                        break;
                    default:
                        showTime = false;
                        break;
                }
                return showTime ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception)
            {
                // Any failure hides the time instead of breaking the binding: fewer than four
                // values, a null parameter, or a first value that is not a MessageModel.
                return Visibility.Collapsed;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
