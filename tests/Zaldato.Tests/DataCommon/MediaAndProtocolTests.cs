using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Zaldato.DataCommon;
using Xunit;

namespace Zaldato.Tests.DataCommon
{
    public class MediaAndProtocolTests
    {
        private static Dictionary<string, string> Contact(string id, string alias, string icon = "i", string muted = "0")
        {
            return new Dictionary<string, string> { { "KeyID", id }, { "Alias", alias }, { "Icon", icon }, { "IsMuted", muted } };
        }

        private static string Md5Hex(byte[] data)
        {
            return string.Concat(MD5.HashData(data).Select(b => b.ToString("x2")));
        }

        [Fact]
        public void ContactHashIsTheMd5OfEachContactsMd5InKeyOrder()
        {
            var contacts = new List<Dictionary<string, string>> { Contact("b", "Bé"), Contact("a", "Ann", null) };
            string expected = Md5Hex(Encoding.ASCII.GetBytes(
                Md5Hex(Encoding.UTF8.GetBytes("a#Ann##0#")) + Md5Hex(Encoding.UTF8.GetBytes("b#Bé#i#0#"))));
            Assert.Equal(expected, HashUtil.EncodeContacts(contacts));

            contacts.Reverse();
            Assert.Equal(expected, HashUtil.EncodeContacts(contacts));
            Assert.NotEqual(expected, HashUtil.EncodeContacts(new List<Dictionary<string, string>> { Contact("b", "Bé"), Contact("a", "Ann", null, "1") }));
            // Fields are kept apart by '#': moving a letter across a boundary changes the hash.
            Assert.NotEqual(HashUtil.EncodeContacts(new List<Dictionary<string, string>> { Contact("a", "bc") }),
                HashUtil.EncodeContacts(new List<Dictionary<string, string>> { Contact("ab", "c") }));
            var missing = Contact("c", "C");
            missing.Remove("Icon");
            Assert.Throws<KeyNotFoundException>(() => HashUtil.EncodeContacts(new List<Dictionary<string, string>> { missing }));
        }

        [Fact]
        public void ServerClockRunsOnFromTheLastServerTime()
        {
            ulong serverMs = 1700000000000UL;
            ServerTsCalcuator.HandleNameChannel(serverMs * 1000000);
            Thread.Sleep(50);
            ulong now = ServerTsCalcuator.NowServerTimeStamp();
            Assert.InRange(now, serverMs + 30, serverMs + 2000);

            // A zero time from the server is ignored.
            ServerTsCalcuator.HandleNameChannel(0);
            Assert.InRange(ServerTsCalcuator.NowServerTimeStamp(), now, serverMs + 2000);
        }

        [Fact]
        public void DebugRequestMapKeepsTheFirstMethodPerKey()
        {
            string key = "req-" + Guid.NewGuid().ToString("N");
            DebugProtocolData.Instance.StoreRequestMethod(key, Tuple.Create("im", "send_im"));
            DebugProtocolData.Instance.StoreRequestMethod(key, Tuple.Create("im", "other"));
            if (ApplicationProperties.Instance.IsRelease)
            {
                Assert.Null(DebugProtocolData.Instance.GetRequestMethod(key));
                return;
            }
            Assert.Equal(Tuple.Create("im", "send_im"), DebugProtocolData.Instance.GetRequestMethod(key));
            Assert.Null(DebugProtocolData.Instance.GetRequestMethod("unknown-" + key));
        }

        private static byte[] Be16(int v) => new[] { (byte)(v >> 8), (byte)v };

        private static byte[] Be32(params uint[] values) => values.SelectMany(v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }).ToArray();

        /// <summary>
        /// A JPEG of width x height with only its headers: EXIF orientation, frame header, end.
        /// </summary>
        private static byte[] Jpeg(int width, int height, int orientation)
        {
            // Little-endian TIFF with one IFD0 entry: 0x0112 orientation, SHORT, 1 value.
            byte[] tiff = { 0x49, 0x49, 0x2A, 0, 8, 0, 0, 0, 1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, (byte)orientation, 0, 0, 0, 0, 0, 0, 0 };
            byte[] exif = Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff).ToArray();
            return new byte[] { 0xFF, 0xD8, 0xFF, 0xE1 }.Concat(Be16(exif.Length + 2)).Concat(exif)
                .Concat(new byte[] { 0xFF, 0xC0, 0, 11, 8 }).Concat(Be16(height)).Concat(Be16(width)).Concat(new byte[] { 1, 1, 0x11, 0 })
                .Concat(new byte[] { 0xFF, 0xD9 }).ToArray();
        }

        [Fact]
        public void ImageSizeIsReadFromTheHeadersAndTurnedByOrientation()
        {
            double w = 320, h = 240;
            ImageUtils.GetImageSizeFromMetaData(new MemoryStream(Jpeg(40, 30, 1)), ref w, ref h);
            Assert.Equal((40.0, 30.0), (w, h));

            // Orientation 6 (turned 90 degrees): the shown picture is 30 wide.
            ImageUtils.GetImageSizeFromMetaData(new MemoryStream(Jpeg(40, 30, 6)), ref w, ref h);
            Assert.Equal((30.0, 40.0), (w, h));

            // Unreadable data keeps the caller's placeholder size.
            w = 320; h = 240;
            ImageUtils.GetImageSizeFromMetaData(new MemoryStream(Encoding.ASCII.GetBytes("not an image")), ref w, ref h);
            Assert.Equal((320.0, 240.0), (w, h));
        }

        private static byte[] Box(string type, params byte[][] parts)
        {
            byte[] body = parts.SelectMany(p => p).ToArray();
            return Be32((uint)body.Length + 8).Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
        }

        /// <summary>
        /// An MP4 with headers only: one 640x360 video track turned 90 degrees, 2 s, 50 samples,
        /// codec fourcc as given.
        /// </summary>
        private static string Mp4(string codec)
        {
            byte[] matrix = Be32(0, 0x10000, 0, 0xFFFF0000, 0, 0, 0, 0, 0x40000000);
            byte[] file = Box("ftyp", Encoding.ASCII.GetBytes("isom"), Be32(512), Encoding.ASCII.GetBytes("isommp41")).Concat(
                Box("moov",
                    Box("mvhd", Be32(0, 0, 0, 1000, 2000, 0x10000), new byte[] { 1, 0 }, new byte[10], matrix, new byte[24], Be32(2)),
                    Box("trak",
                        Box("tkhd", Be32(3, 0, 0, 1, 0, 2000), new byte[16], matrix, Be32(640 << 16, 360 << 16)),
                        Box("mdia",
                            Box("mdhd", Be32(0, 0, 0, 600, 1200), new byte[4]),
                            Box("hdlr", Be32(0, 0), Encoding.ASCII.GetBytes("vide"), new byte[13]),
                            Box("minf", Box("stbl",
                                Box("stsd", Be32(0, 1), Box(codec, new byte[8])),
                                Box("stts", Be32(0, 1, 50, 24)))))))).ToArray();
            string path = Path.Combine(TestEnvironment.AppData, Guid.NewGuid().ToString("N") + ".mp4");
            File.WriteAllBytes(path, file);
            return path;
        }

        [Fact]
        public void VideoInfoComesFromTheFileAndThumbnailsFailSoftly()
        {
            string hevc = Mp4("hvc1");
            VideoHelper.GetVideoInfoByMediaFile(hevc, out int width, out int height, out int rot, out double duration, out float fps, out bool isH265);
            Assert.Equal((640, 360, 90, 2.0, 25f, true), (width, height, rot, duration, fps, isH265));
            Assert.False(VideoHelper.CheckVideoIsH265(Mp4("avc1")));

            // ffmpeg can't decode this file (or is absent): sizes come from the file, no thumbnail.
            VideoHelper.GetVideoInfoByFFmpeg(hevc, out width, out height, out duration, out rot);
            Assert.Equal((640, 360, 2.0, 90), (width, height, duration, rot));
            Assert.Equal(string.Empty, VideoHelper.CreatePicFromVideo(hevc, width, height, rot));
            Assert.Equal(string.Empty, VideoHelper.CreatePicFromVideoV2(hevc));

            // Not a video: everything stays zero.
            string text = Path.Combine(TestEnvironment.AppData, "note.txt");
            File.WriteAllText(text, "hello");
            VideoHelper.GetVideoInfoByMediaFile(text, out width, out height, out rot, out duration, out fps, out isH265);
            Assert.Equal((0, 0, 0, 0.0, 0f, false), (width, height, rot, duration, fps, isH265));
        }
    }
}
