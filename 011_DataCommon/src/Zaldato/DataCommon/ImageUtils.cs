using static FontTableLayouts;

using Zaldato.CommonHelper;
using Zaldato.CommonHelper.CommonHelpers;
using Zaldato.DataModel.NetModel.HttpRequest;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Exif.Makernotes;
using MetadataExtractor.Formats.Jpeg;
using System;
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
    }
}
