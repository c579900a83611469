using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using SkiaSharp;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.Collections;
using Zaldato.CommonLog;
using Zaldato.DataCommon.Storage;
using Zaldato.DataCore;

namespace Zaldato.Dispatcher.Loader
{
    /// <summary>
    /// Loads photos, GIFs and WebP pictures from a file path or an http URL on a worker thread.
    /// Decoded pictures stay in a small memory cache; downloads are kept in the user's image cache
    /// folder. The callback gets (bitmap, key), with a null bitmap on failure; the key is
    /// GetSourcePath of the requested path.
    /// </summary>
    public class ImageLoader
    {
        private const int MEMORY_CACHE_COUNT = 100;

        private static readonly Lazy<ImageLoader> lazy = new Lazy<ImageLoader>(() => new ImageLoader());

        public static ImageLoader Instance => lazy.Value;

        private readonly Dictionary<string, ZaldatoBitmap> memoryCache = new Dictionary<string, ZaldatoBitmap>();
        private readonly Queue<string> memoryOrder = new Queue<string>();

        private ImageLoader()
        {
        }

        /// <summary>
        /// The source a path names: a sticker pack thumbnail path without its prefix, else the path.
        /// </summary>
        public string GetSourcePath(string source)
        {
            if (source != null && source.StartsWith(Constants.STICKER_PACK_THUMBNAIL_PREFIX))
            {
                return source.Substring(Constants.STICKER_PACK_THUMBNAIL_PREFIX.Length);
            }
            return source;
        }

        /// <summary>
        /// Where a load of source will be served from: "memory", "disk" or "http" for a web
        /// picture, "local" for a file.
        /// </summary>
        public string GetChannel(string source, bool isHttp = false)
        {
            string path = GetSourcePath(source);
            if (!isHttp && !FileHelper.CheckIdIsHttp(path))
            {
                return "local";
            }
            lock (memoryCache)
            {
                if (memoryCache.ContainsKey(path + "|0")) return "memory";
            }
            return File.Exists(GetDiskCachePath(path)) ? "disk" : "http";
        }

        public void LoadImage(string path, Action<ZaldatoBitmap, string> callback, bool isStickerPackThumbnail = false, int maxSizes = 0)
        {
            string key = isStickerPackThumbnail ? GetSourcePath(path) : path;
            Task.Run(() => Load(key, maxSizes, callback));
        }

        /// <summary>
        /// Same as LoadImage; callers use it for web pictures and animated stickers.
        /// </summary>
        public void LoadImageV2(string url, Action<ZaldatoBitmap, string> callback, bool isStickerPackThumbnail = false, int maxSizes = 0)
        {
            LoadImage(url, callback, isStickerPackThumbnail, maxSizes);
        }

        private void Load(string key, int maxSizes, Action<ZaldatoBitmap, string> callback)
        {
            if (string.IsNullOrEmpty(key))
            {
                callback?.Invoke(null, key);
                return;
            }
            string cacheKey = key + "|" + maxSizes;
            lock (memoryCache)
            {
                if (memoryCache.TryGetValue(cacheKey, out ZaldatoBitmap cached))
                {
                    callback?.Invoke(Copy(cached, CacheType.Memory), key);
                    return;
                }
            }
            if (!FileHelper.CheckIdIsHttp(key))
            {
                Finish(key, cacheKey, ReadFile(key), CacheType.None, maxSizes, callback);
                return;
            }
            string diskPath = GetDiskCachePath(key);
            if (File.Exists(diskPath))
            {
                Finish(key, cacheKey, ReadFile(diskPath), CacheType.Disk, maxSizes, callback);
                return;
            }
            Market.Instance.HttpsDownloaderV2.DownloadTask(key, (error, bytes) =>
            {
                if (error == null && bytes != null)
                {
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(diskPath));
                        File.WriteAllBytes(diskPath, bytes);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error("ImageLoader cache write failed: " + diskPath, ex);
                    }
                }
                Finish(key, cacheKey, bytes, CacheType.None, maxSizes, callback);
            });
        }

        private void Finish(string key, string cacheKey, byte[] bytes, CacheType cacheType, int maxSizes, Action<ZaldatoBitmap, string> callback)
        {
            ZaldatoBitmap bitmap = Decode(bytes, maxSizes);
            if (bitmap == null)
            {
                LogHelper.Error("ImageLoader could not load " + key);
                callback?.Invoke(null, key);
                return;
            }
            lock (memoryCache)
            {
                if (!memoryCache.ContainsKey(cacheKey))
                {
                    memoryCache[cacheKey] = bitmap;
                    memoryOrder.Enqueue(cacheKey);
                    if (memoryOrder.Count > MEMORY_CACHE_COUNT)
                    {
                        memoryCache.Remove(memoryOrder.Dequeue());
                    }
                }
            }
            callback?.Invoke(Copy(bitmap, cacheType), key);
        }

        private static ZaldatoBitmap Copy(ZaldatoBitmap bitmap, CacheType cacheType)
        {
            return new ZaldatoBitmap
            {
                BitmapSource = bitmap.BitmapSource,
                Bytes = bitmap.Bytes,
                IsGif = bitmap.IsGif,
                IsWebp = bitmap.IsWebp,
                Size = bitmap.Size,
                CacheType = cacheType
            };
        }

        private static byte[] ReadFile(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            }
            catch (Exception ex)
            {
                LogHelper.Error("ImageLoader read failed: " + path, ex);
                return null;
            }
        }

        /// <summary>
        /// The still frame, no larger than maxSizes on its longer side when maxSizes is positive;
        /// WebP through SkiaSharp, the rest through WPF's decoders. Null when the bytes are no
        /// picture.
        /// </summary>
        private static ZaldatoBitmap Decode(byte[] bytes, int maxSizes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return null;
            }
            try
            {
                var bitmap = new ZaldatoBitmap { Bytes = bytes, Size = bytes.Length };
                if (bytes.Length > 12 && Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF" && Encoding.ASCII.GetString(bytes, 8, 4) == "WEBP")
                {
                    using (var codec = SKCodec.Create(new MemoryStream(bytes)))
                    using (var decoded = SKBitmap.Decode(bytes))
                    {
                        bitmap.IsWebp = codec.FrameCount > 1;
                        SKSizeI size = Fit(decoded.Width, decoded.Height, maxSizes);
                        using (var scaled = size.Width == decoded.Width ? null : decoded.Resize(new SKImageInfo(size.Width, size.Height, SKColorType.Bgra8888, SKAlphaType.Premul), new SKSamplingOptions(SKFilterMode.Linear)))
                        using (var bgra = (scaled ?? decoded).Copy(SKColorType.Bgra8888))
                        {
                            bitmap.BitmapSource = bgra.ToBitmapSource();
                        }
                    }
                    return bitmap;
                }

                var decoder = BitmapDecoder.Create(new MemoryStream(bytes), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                bitmap.IsGif = decoder is GifBitmapDecoder && decoder.Frames.Count > 1;
                BitmapFrame first = decoder.Frames[0];
                SKSizeI fit = Fit(first.PixelWidth, first.PixelHeight, maxSizes);
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(bytes);
                if (fit.Width != first.PixelWidth)
                {
                    image.DecodePixelWidth = fit.Width;
                    image.DecodePixelHeight = fit.Height;
                }
                image.EndInit();
                image.Freeze();
                bitmap.BitmapSource = image;
                return bitmap;
            }
            catch (Exception ex)
            {
                LogHelper.Error("ImageLoader decode failed", ex);
                return null;
            }
        }

        /// <summary>
        /// The size scaled down so its longer side is at most maxSizes; as it is when maxSizes is
        /// not positive or the picture is smaller.
        /// </summary>
        private static SKSizeI Fit(int width, int height, int maxSizes)
        {
            int longer = Math.Max(width, height);
            if (maxSizes <= 0 || longer <= maxSizes)
            {
                return new SKSizeI(width, height);
            }
            double scale = (double)maxSizes / longer;
            return new SKSizeI(Math.Max(1, (int)(width * scale)), Math.Max(1, (int)(height * scale)));
        }

        /// <summary>
        /// The image cache file of a web picture, in the user's folder, named by a hash of its URL.
        /// </summary>
        private static string GetDiskCachePath(string url)
        {
            string name = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url)));
            return Path.Combine(UserStorage.Instance.GetUserPath(), "cache", "images", name);
        }
    }
}
