using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.ChannelNetwork.Managers;
using Zaldato.CommonLog;

namespace Zaldato.ChannelNetwork.Connection
{
    /// <summary>
    /// Why the logs were sent.
    /// </summary>
    public enum UploadLogSourceEnum
    {
        Feedback
    }

    /// <summary>
    /// Zips the client's log files and sends them to the server's log intake, reporting the upload
    /// to ZalteLio.
    /// </summary>
    public static class LogUpload
    {
        /// <summary>
        /// Starts the upload and returns at once.
        /// </summary>
        public static void UploadLog(UploadLogSourceEnum source)
        {
            Task.Run(() => Upload(source));
        }

        internal static async Task<bool> Upload(UploadLogSourceEnum source)
        {
            var module = new LogUploadModule { XlogDllExist = File.Exists(Path.Combine(AppContext.BaseDirectory, "x86", "XlogWrapper.dll")) ? 1 : 0 };
            try
            {
                // The folder LogHelper (014) writes to, xlog files included.
                var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "zaldato", "logs");
                byte[] zip;
                using (var buffer = new MemoryStream())
                {
                    using (var archive = new ZipArchive(buffer, ZipArchiveMode.Create, true))
                    {
                        foreach (var file in Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories) : new string[0])
                        {
                            using (var input = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                            using (var entry = archive.CreateEntry(Path.GetRelativePath(dir, file)).Open())
                            {
                                module.LogFilesSize += input.Length;
                                input.CopyTo(entry);
                            }
                            module.LogFilesCount++;
                        }
                    }
                    zip = buffer.ToArray();
                }
                module.ZipSize = zip.Length;
                var url = Session.Instance.BaseUrl + "log/upload?uid=" + Uri.EscapeDataString(Session.Instance.Uid ?? "")
                    + "&source=" + source.ToString().ToLower();
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) })
                using (var response = await client.PostAsync(url, new ByteArrayContent(zip)))
                {
                    response.EnsureSuccessStatusCode();
                }
                module.IsUploadSuccess = 1;
            }
            catch (Exception ex)
            {
                module.ErrorMsg = ex.Message;
                LogHelper.Warn("log upload failed: " + ex.Message);
            }
            ZalteLioManager.Instance.ReadyReport(module);
            return module.IsUploadSuccess == 1;
        }
    }
}
