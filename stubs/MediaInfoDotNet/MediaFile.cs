// Stand-in for the MediaInfoDotNet package, which no registry here serves: the video facts its
// callers read (size, rotation, duration, bit rate, size in bytes) of an MP4/MOV file, read from
// the file's metadata through MetadataExtractor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.QuickTime;
using MediaInfoDotNet.Models;

namespace MediaInfoDotNet
{
    public class MediaFile
    {
        /// <summary>
        /// Reads the file at once; throws when it can't be read. Video holds one stream per track
        /// with a picture size (none for a file without video).
        /// </summary>
        public MediaFile(string path)
        {
            var dirs = ImageMetadataReader.ReadMetadata(path);
            long size = new FileInfo(path).Length;
            long duration = 0;
            var movie = dirs.OfType<QuickTimeMovieHeaderDirectory>().FirstOrDefault();
            if (movie?.GetObject(QuickTimeMovieHeaderDirectory.TagDuration) is TimeSpan span)
            {
                duration = (long)span.TotalMilliseconds;
            }
            foreach (var track in dirs.OfType<QuickTimeTrackHeaderDirectory>())
            {
                double width, height, rotation;
                if (!track.TryGetDouble(QuickTimeTrackHeaderDirectory.TagWidth, out width) || width <= 0)
                {
                    continue;
                }
                track.TryGetDouble(QuickTimeTrackHeaderDirectory.TagHeight, out height);
                track.TryGetDouble(QuickTimeTrackHeaderDirectory.TagRotation, out rotation);
                Video.Add(new VideoStream
                {
                    Width = (int)width,
                    Height = (int)height,
                    Rotation = ((int)Math.Round(rotation) % 360 + 360) % 360,
                    Duration = duration,
                    Size = size,
                    // The whole file's bits over its duration, in bits per second.
                    BitRate = duration > 0 ? (size * 8 * 1000 / duration).ToString() : string.Empty
                });
            }
        }

        public List<VideoStream> Video { get; } = new List<VideoStream>();
    }
}
