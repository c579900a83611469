using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SkiaSharp;

namespace Zaldato.CommonHelper
{
    /// <summary>
    /// Decodes animated WebP through SkiaSharp; the native libwebp decoder that the structs in
    /// WebpDecoder.cs were made for is absent.
    /// </summary>
    public class WebP
    {
        public struct FrameData
        {
            /// <summary>
            /// The whole canvas at this frame, premultiplied BGRA.
            /// </summary>
            public SKBitmap Bitmap;

            /// <summary>
            /// Milliseconds the frame stays.
            /// </summary>
            public int Duration;
        }

        /// <summary>
        /// The frames of an animated WebP, each drawn over the frame it builds on; none for a still
        /// image. Data that is not WebP throws.
        /// </summary>
        public List<FrameData> AnimDecode(byte[] rawWebP)
        {
            var frames = new List<FrameData>();
            using (var data = SKData.CreateCopy(rawWebP))
            using (var codec = SKCodec.Create(data))
            {
                if (codec == null || codec.EncodedFormat != SKEncodedImageFormat.Webp)
                    throw new FormatException("The data is not a WebP image.");
                var info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
                var frameInfos = codec.FrameInfo;
                for (int i = 0; i < frameInfos.Length; i++)
                {
                    var bitmap = new SKBitmap(info);
                    int prior = frameInfos[i].RequiredFrame;
                    if (prior >= 0)
                        frames[prior].Bitmap.CopyTo(bitmap);
                    codec.GetPixels(info, bitmap.GetPixels(), new SKCodecOptions(i, prior));
                    frames.Add(new FrameData { Bitmap = bitmap, Duration = frameInfos[i].Duration });
                }
            }
            return frames;
        }
    }

    public static class BitmapExtension
    {
        /// <summary>
        /// A frozen WPF copy of a premultiplied BGRA bitmap, usable from any thread.
        /// </summary>
        public static BitmapSource ToBitmapSource(this SKBitmap bitmap)
        {
            var source = BitmapSource.Create(bitmap.Width, bitmap.Height, 96, 96, PixelFormats.Pbgra32, null,
                bitmap.GetPixels(), bitmap.ByteCount, bitmap.RowBytes);
            source.Freeze();
            return source;
        }
    }
}
