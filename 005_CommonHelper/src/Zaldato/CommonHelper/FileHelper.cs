using System;

namespace Zaldato.CommonHelper
{
    public static class FileHelper
    {
        /// <summary>
        /// Base address of the server's photo store; ApplicationSettings sets it from the backend
        /// host setting.
        /// </summary>
        public static string PhotoServerUrl { get; set; }

        /// <summary>
        /// The address of a stored photo in the given size, e.g. "{PhotoServerUrl}/photo/abc?size=hd";
        /// null when there is no id.
        /// </summary>
        public static string GetPhotoUrlFromId(string id, PictureSize size)
        {
            if (string.IsNullOrEmpty(id))
                return null;
            return (PhotoServerUrl ?? "").TrimEnd('/') + "/photo/" + Uri.EscapeDataString(id)
                + "?size=" + size.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// True when the "id" is already a web address.
        /// </summary>
        public static bool CheckIdIsHttp(string id)
        {
            return id != null && (id.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || id.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
        }
    }
}
