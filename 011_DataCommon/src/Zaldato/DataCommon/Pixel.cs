using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using System;
using System.Collections.Concurrent;
using Zaldato.DataModel;
using Zaldato.CommonLog;
using Zaldato.CommonHelper;

namespace Zaldato.DataCommon
{
	/// <summary>
	/// The concurrent dictionary lets photo streams be added and read from several threads without
	/// extra locking.
	/// </summary>
	public class Pixel
	{
		private static ConcurrentDictionary<string, PhotoStream> photoStreams = new ConcurrentDictionary<string, PhotoStream>();

		/// <summary>
		/// The photo stream of buid, one shared object per buid; null for no buid.
		/// </summary>
		public static PhotoStream GetOrCreatePhotoStream(string buid)
		{
			if (string.IsNullOrEmpty(buid))
			{
				return null;
			}
			return photoStreams.GetOrAdd(buid, key => new PhotoStream(key));
		}

		/// <summary>
		/// The object id a photo-store address points at (its last path part, without the size
		/// query), so every size of one object gives the same key; anything else comes back as is.
		/// </summary>
		public static string FixPixelId(string url)
		{
			Uri uri;
			if (!FileHelper.CheckIdIsHttp(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				return url;
			}
			return Uri.UnescapeDataString(uri.Segments[uri.Segments.Length - 1].TrimEnd('/'));
		}
	}
}
