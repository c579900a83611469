/*
 * Converts a GDI+ Bitmap to a WPF BitmapSource by encoding it as PNG into memory and decoding it
 * back.
 */
namespace Zaldato.DataCommon
{
    using System.Drawing;
    using System.Windows.Media.Imaging;

    public static class Extension
    {
        public static BitmapSource ToBitmapSource(this Bitmap bitmap)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                // OnLoad decodes the whole stream during EndInit, so the stream can be disposed
                // when the using block ends.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                // Freezing makes the image immutable and usable from other threads.
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }
    }
}
