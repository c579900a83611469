/*
 * Converts a GDI+ Bitmap into a frozen WPF BitmapSource by passing it through an in-memory PNG.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Zaldato.Dispatcher.CommonUserControls
{
    public static class Extension
    {
        public static BitmapSource ToBitmapSource(this Bitmap bitmap)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                // OnLoad decodes everything during EndInit, so the image outlives the MemoryStream
                // disposed on return.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                // Only the width is set, so the image decodes 100 pixels wide with its height
                // scaled to keep the aspect ratio.
                bitmapImage.DecodePixelWidth = 100;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }
    }
}
