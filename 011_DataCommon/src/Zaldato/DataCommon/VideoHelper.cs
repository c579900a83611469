using MetadataExtractor;
using MetadataExtractor.Formats.QuickTime;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;


using System.Text.RegularExpressions;
using Zaldato.CommonLog;
using Zaldato.CommonHelper;

namespace Zaldato.DataCommon
{
    public class VideoHelper
    {
		/// <summary>
		/// Resolved once, when the class is first used.
		/// </summary>
		private static readonly string ffmpegPath = VideoHelper.GetFFmpegExePath();

		/// <summary>
		/// Captures the word characters after "wh:" and any whitespace.
		/// </summary>
		private static Regex regwh = new Regex("wh:\\s*(\\w*)");

		private static Regex regDigits = new Regex("\\d+", RegexOptions.Compiled);

		private static Regex regDuration = new Regex("Duration:\\s*(\\d+):(\\d+):(\\d+(?:\\.\\d+)?)");

		/// <summary>
		/// The size on the first video stream line, e.g. "Video: h264 ..., 1920x1080 [SAR 1:1]".
		/// </summary>
		private static Regex regSize = new Regex("Video:.*?\\b(\\d{2,5}x\\d{2,5})\\b");

		private static Regex regRotate = new Regex("rotate\\s*:\\s*(-?\\d+)");

		/// <summary>
		/// Newer ffmpeg prints the display matrix instead, counter-clockwise: -90 means rotate 90.
		/// </summary>
		private static Regex regRotation = new Regex("rotation of (-?\\d+(?:\\.\\d+)?) degrees");

		private const int FFMPEG_TIMEOUT_MS = 20000;

		/// <summary>
		/// ffmpeg beside the program, else on the PATH; null when there is none.
		/// </summary>
		public static string GetFFmpegExePath()
		{
			string name = OperatingSystem.IsWindows() ? "ffmpeg.exe" : "ffmpeg";
			var dirs = new[] { AppContext.BaseDirectory }.Concat((Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator));
			return dirs.Where(d => !string.IsNullOrWhiteSpace(d)).Select(d => Path.Combine(d.Trim(), name)).FirstOrDefault(File.Exists);
		}

		/// <summary>
		/// Size, rotation (degrees clockwise), duration (seconds), frame rate and H.265 flag of an
		/// MP4/MOV file: the first three through MediaInfoDotNet's MediaFile, the rest from its atoms;
		/// zeros where the file gives nothing.
		/// </summary>
		public static void GetVideoInfoByMediaFile(string path, out int width, out int height, out int rot, out double duration, out float fps, out bool isH265)
		{
			width = height = rot = 0;
			duration = 0;
			fps = 0;
			isH265 = false;
			try
			{
				var video = new MediaInfoDotNet.MediaFile(path).Video.FirstOrDefault();
				if (video != null)
				{
					width = video.Width;
					height = video.Height;
					rot = video.Rotation;
					duration = video.Duration / 1000.0;
				}
				string codec;
				ReadVideoSampleInfo(path, out codec, out fps);
				isH265 = codec == "hvc1" || codec == "hev1";
			}
			catch (Exception ex)
			{
				LogHelper.Error("GetVideoInfoByMediaFile failed: " + path, ex);
			}
		}

		/// <summary>
		/// Walks moov/trak/mdia/minf/stbl for the video track's codec (stsd) and frame rate (stts
		/// sample count over the mdhd duration).
		/// </summary>
		private static void ReadVideoSampleInfo(string path, out string codec, out float fps)
		{
			string foundCodec = null, handler = null;
			float foundFps = 0;
			long timescale = 0, trackDuration = 0;
			Action<AtomCallbackArgs> walk = null;
			walk = atom =>
			{
				switch (atom.TypeString)
				{
					case "moov":
					case "trak":
					case "mdia":
					case "minf":
					case "stbl":
						QuickTimeReader.ProcessAtoms(atom.Stream, walk, atom.BytesLeft);
						break;
					case "mdhd":
						byte version = atom.Reader.GetByte();
						atom.Reader.Skip(3 + (version == 1 ? 16 : 8));
						timescale = atom.Reader.GetUInt32();
						trackDuration = version == 1 ? (long)atom.Reader.GetUInt64() : atom.Reader.GetUInt32();
						break;
					case "hdlr":
						atom.Reader.Skip(8);
						handler = atom.Reader.GetString(4, Encoding.ASCII);
						break;
					case "stsd":
						if (handler == "vide" && foundCodec == null)
						{
							atom.Reader.Skip(12);
							foundCodec = atom.Reader.GetString(4, Encoding.ASCII);
						}
						break;
					case "stts":
						if (handler == "vide" && foundFps == 0 && trackDuration > 0)
						{
							atom.Reader.Skip(4);
							uint entries = atom.Reader.GetUInt32();
							long samples = 0;
							for (uint i = 0; i < entries; i++)
							{
								samples += atom.Reader.GetUInt32();
								atom.Reader.Skip(4);
							}
							foundFps = (float)(samples * (double)timescale / trackDuration);
						}
						break;
				}
			};
			using (FileStream stream = File.OpenRead(path))
			{
				QuickTimeReader.ProcessAtoms(stream, walk);
			}
			codec = foundCodec;
			fps = foundFps;
		}

		/// <summary>
		/// Size, duration and rotation as ffmpeg reads them; without ffmpeg, or when its output
		/// names no size, as GetVideoInfoByMediaFile reads them.
		/// </summary>
		public static void GetVideoInfoByFFmpeg(string path, out int width, out int height, out double duration, out int rotate)
		{
			string output = RunFFmpeg("-hide_banner", "-i", path);
			Match size = output == null ? Match.Empty : regSize.Match(output);
			if (!size.Success)
			{
				GetVideoInfoByMediaFile(path, out width, out height, out rotate, out duration, out _, out _);
				return;
			}
			var numbers = regDigits.Matches(size.Groups[1].Value);
			width = int.Parse(numbers[0].Value);
			height = int.Parse(numbers[1].Value);
			Match time = regDuration.Match(output);
			duration = time.Success
				? int.Parse(time.Groups[1].Value) * 3600 + int.Parse(time.Groups[2].Value) * 60 + double.Parse(time.Groups[3].Value, CultureInfo.InvariantCulture)
				: 0;
			Match rotateTag = regRotate.Match(output);
			Match matrix = regRotation.Match(output);
			int degrees = rotateTag.Success ? int.Parse(rotateTag.Groups[1].Value)
				: matrix.Success ? -(int)Math.Round(double.Parse(matrix.Groups[1].Value, CultureInfo.InvariantCulture)) : 0;
			rotate = (degrees % 360 + 360) % 360;
		}

		/// <summary>
		/// The first video stream of the file (null when it has none or can't be read), and whether
		/// it is H.265.
		/// </summary>
		public static MediaInfoDotNet.Models.VideoStream GetVideoInfo(string path, out bool isH265)
		{
			isH265 = CheckVideoIsH265(path);
			try
			{
				return new MediaInfoDotNet.MediaFile(path).Video.FirstOrDefault();
			}
			catch (Exception ex)
			{
				LogHelper.Error("GetVideoInfo failed: " + path, ex);
				return null;
			}
		}

		/// <summary>
		/// True when the file's video is H.265 (HEVC), which the WPF player can't play.
		/// </summary>
		public static bool CheckVideoIsH265(string path)
		{
			GetVideoInfoByMediaFile(path, out _, out _, out _, out _, out _, out bool isH265);
			return isH265;
		}

		/// <summary>
		/// JPEG of the first frame at width x height (the stored size, turned by rot as ffmpeg
		/// turns the picture); its path, or "" when ffmpeg is missing or fails.
		/// </summary>
		public static string CreatePicFromVideo(string path, int width, int height, int rot)
		{
			if (rot == 90 || rot == 270)
			{
				int tmp = width;
				width = height;
				height = tmp;
			}
			string target = NewThumbnailPath();
			if (width > 0 && height > 0)
			{
				RunFFmpeg("-y", "-i", path, "-frames:v", "1", "-s", width + "x" + height, target);
			}
			else
			{
				RunFFmpeg("-y", "-i", path, "-frames:v", "1", target);
			}
			return File.Exists(target) ? target : string.Empty;
		}

		/// <summary>
		/// JPEG of a representative frame picked by ffmpeg's thumbnail filter, at the video's own
		/// size; its path, or "" when ffmpeg is missing or fails.
		/// </summary>
		public static string CreatePicFromVideoV2(string path)
		{
			string target = NewThumbnailPath();
			RunFFmpeg("-y", "-i", path, "-vf", "thumbnail", "-frames:v", "1", target);
			return File.Exists(target) ? target : string.Empty;
		}

		private static string NewThumbnailPath()
		{
			string folder = Path.Combine(Path.GetTempPath(), "zaldato", "thumbnails");
			System.IO.Directory.CreateDirectory(folder);
			return Path.Combine(folder, Guid.NewGuid().ToString("N") + ".jpg");
		}

		/// <summary>
		/// Runs ffmpeg and returns what it wrote to stderr (its report); null when there is no
		/// ffmpeg or it can't run.
		/// </summary>
		private static string RunFFmpeg(params string[] args)
		{
			if (ffmpegPath == null)
			{
				return null;
			}
			try
			{
				var info = new ProcessStartInfo(ffmpegPath)
				{
					UseShellExecute = false,
					CreateNoWindow = true,
					RedirectStandardError = true,
					RedirectStandardOutput = true
				};
				foreach (string arg in args)
				{
					info.ArgumentList.Add(arg);
				}
				using (Process process = Process.Start(info))
				{
					var stdout = process.StandardOutput.ReadToEndAsync();
					var stderr = process.StandardError.ReadToEndAsync();
					if (!process.WaitForExit(FFMPEG_TIMEOUT_MS))
					{
						process.Kill(true);
						LogHelper.Warn("ffmpeg timed out: " + string.Join(" ", args));
					}
					return stderr.Result;
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error("ffmpeg failed: " + string.Join(" ", args), ex);
				return null;
			}
		}
    }
}
