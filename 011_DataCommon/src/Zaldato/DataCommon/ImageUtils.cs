using static FontTableLayouts;

using Zaldato.CommonHelper;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Exif.Makernotes;
using MetadataExtractor.Formats.Jpeg;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;

using System;
using System.Drawing.Imaging;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using Zaldato.CommonLog;
using System.Windows;
using System.Windows.Interop;

namespace Zaldato.DataCommon
{
    public static class ImageUtils
    {
		/// <summary>
		/// Target image dimension in pixels.
		/// </summary>
		private const int TARGET_IMAGE_SIZE = 1024;

		/// <summary>
		/// Image cache limit in bytes: 50 × 1024 × 1024 = 52,428,800.
		/// </summary>
		private const int IMAGES_CACHE_MAX_SIZE = 52428800;

		private static int currentId;

		private const string DEFAULT_IMAGE_EXTENSION = "jpg";

		/// <summary>
		/// A GDI handle, such as one from Bitmap.GetHbitmap, must be freed with DeleteObject or the
		/// process leaks GDI objects.
		/// </summary>
		[DllImport("gdi32", EntryPoint = "DeleteObject")]
		private static extern int DeleteObject(IntPtr o);

		/// <summary>
		/// Reads the picture size from the image's headers (JPEG, PNG, GIF, BMP, WebP) without
		/// decoding it; an EXIF orientation that turns the picture by 90 degrees swaps the two. Leaves
		/// width and height as they are when the size can't be read.
		/// </summary>
		public static void GetImageSizeFromMetaData(Stream stream, ref double width, ref double height)
		{
			try
			{
				var directories = ImageMetadataReader.ReadMetadata(stream);
				foreach (var directory in directories.Where(d => !(d is ExifDirectoryBase)))
				{
					var widthTag = directory.Tags.FirstOrDefault(t => t.Name == "Image Width");
					var heightTag = directory.Tags.FirstOrDefault(t => t.Name == "Image Height");
					int w, h;
					if (widthTag == null || heightTag == null
						|| !directory.TryGetInt32(widthTag.Type, out w) || !directory.TryGetInt32(heightTag.Type, out h) || w <= 0 || h <= 0)
					{
						continue;
					}
					int orientation = 0;
					directories.OfType<ExifIfd0Directory>().FirstOrDefault()?.TryGetInt32(ExifDirectoryBase.TagOrientation, out orientation);
					// Orientations 5 to 8 are turned by 90 or 270 degrees.
					bool turned = orientation >= 5 && orientation <= 8;
					width = turned ? h : w;
					height = turned ? w : h;
					return;
				}
			}
			catch (Exception ex)
			{
				LogHelper.Warn("GetImageSizeFromMetaData failed: " + ex.Message);
			}
		}
    }
}
