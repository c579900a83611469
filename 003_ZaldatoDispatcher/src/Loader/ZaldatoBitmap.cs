using System.IO;
using System.Windows.Media.Imaging;
using Zaldato.CommonHelper.Collections;

namespace Zaldato.Dispatcher.Loader
{
    /// <summary>
    /// A loaded picture: its still (first) frame, its bytes for the animated paths, and where it
    /// came from.
    /// </summary>
    public class ZaldatoBitmap
    {
        /// <summary>
        /// The still or first frame, frozen so any thread may read it.
        /// </summary>
        public BitmapSource BitmapSource { get; set; }

        /// <summary>
        /// The file's bytes, as loaded.
        /// </summary>
        public byte[] Bytes { get; set; }

        /// <summary>
        /// A new read-only stream over Bytes, so each animator reads its own.
        /// </summary>
        public MemoryStream Ms => Bytes == null ? null : new MemoryStream(Bytes, false);

        /// <summary>
        /// An animated GIF (more than one frame).
        /// </summary>
        public bool IsGif { get; set; }

        /// <summary>
        /// An animated WebP (more than one frame).
        /// </summary>
        public bool IsWebp { get; set; }

        /// <summary>
        /// Size of the file in bytes.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// None when the picture was read from its source, Memory or Disk when a cache gave it.
        /// </summary>
        public CacheType CacheType { get; set; }
    }
}
