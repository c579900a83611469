// Stand-in for MediaInfoDotNet's video stream model (see MediaFile.cs).
namespace MediaInfoDotNet.Models
{
    public class VideoStream
    {
        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>Degrees clockwise: 0, 90, 180 or 270.</summary>
        public int Rotation { get; set; }

        /// <summary>Milliseconds.</summary>
        public long Duration { get; set; }

        /// <summary>Bytes.</summary>
        public long Size { get; set; }

        /// <summary>Bits per second, empty when the duration is unknown.</summary>
        public string BitRate { get; set; }
    }
}
