// Shared by the two GIF animation stand-ins (XamlAnimatedGif, WpfAnimatedGif), each of which
// compiles this file: the frames of a GIF read by WPF's own decoder, each composed at full size
// as a viewer shows it (the frame offsets and disposal from the metadata), with its delay.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AnimatedGifStandIn
{
    internal static class GifFrames
    {
        /// <summary>Full-size pictures of each frame of a multi-frame image, and how long each shows.</summary>
        internal static List<(BitmapSource Picture, TimeSpan Delay)> Compose(BitmapDecoder decoder)
        {
            var frames = new List<(BitmapSource Picture, TimeSpan Delay)>();
            int width = Number(() => decoder.Metadata, "/logscrdesc/Width", decoder.Frames[0].PixelWidth);
            int height = Number(() => decoder.Metadata, "/logscrdesc/Height", decoder.Frames[0].PixelHeight);
            var full = new Rect(0, 0, width, height);
            BitmapSource background = null;
            foreach (var frame in decoder.Frames)
            {
                var area = new Rect(Number(() => frame.Metadata, "/imgdesc/Left", 0), Number(() => frame.Metadata, "/imgdesc/Top", 0), frame.PixelWidth, frame.PixelHeight);
                var composed = Render(width, height, dc =>
                {
                    if (background != null)
                    {
                        dc.DrawImage(background, full);
                    }
                    dc.DrawImage(frame, area);
                });
                // Delay in hundredths of a second; 0 or 1 plays as 100 ms, as browsers do.
                int delay = Number(() => frame.Metadata, "/grctlext/Delay", 10);
                frames.Add((composed, TimeSpan.FromMilliseconds(delay <= 1 ? 100 : delay * 10)));
                switch (Number(() => frame.Metadata, "/grctlext/Disposal", 0))
                {
                    case 2:
                        // Restore to background: the frame's area is cleared for the next frame.
                        var kept = background;
                        background = kept == null ? null : Render(width, height, dc =>
                        {
                            dc.PushClip(new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(full), new RectangleGeometry(area)));
                            dc.DrawImage(kept, full);
                            dc.Pop();
                        });
                        break;
                    case 3:
                        // Restore to previous: the next frame draws over what was there before.
                        break;
                    default:
                        background = composed;
                        break;
                }
            }
            return frames;
        }

        private static BitmapSource Render(int width, int height, Action<DrawingContext> draw)
        {
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                draw(dc);
            }
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>A number from the decoder's or a frame's metadata.</summary>
        private static int Number(Func<ImageMetadata> metadata, string query, int fallback)
        {
            try
            {
                var value = (metadata() as BitmapMetadata)?.GetQuery(query);
                return value == null ? fallback : Convert.ToInt32(value);
            }
            catch (Exception)
            {
                // Not a GIF, or no such entry.
                return fallback;
            }
        }
    }
}
