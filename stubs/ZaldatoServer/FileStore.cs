// Stand-in for the file store behind the Nerv transfer engine: keeps uploaded files in memory and
// serves them back by id. A batch upload is one object made of files uploaded before; its
// thumbnail becomes the cover of its main file. The photo store serves a file or an object by id
// (GET /photo/{id}?size=, as FileHelper.GetPhotoUrlFromId builds it): a thumbnail size of an
// object with a thumbnail gives the thumbnail, any other size the file itself.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class FileStore
    {
        private readonly ConcurrentDictionary<string, byte[]> files = new ConcurrentDictionary<string, byte[]>();
        /// <summary>Cover url by file url.</summary>
        private readonly ConcurrentDictionary<string, string> covers = new ConcurrentDictionary<string, string>();
        /// <summary>The object file's and thumbnail's file ids by batch object id.</summary>
        private readonly ConcurrentDictionary<string, (string File, string Thumbnail)> objects = new ConcurrentDictionary<string, (string, string)>();

        /// <summary>Told of each batch and its object_data, which it may add to (a message's times).</summary>
        public Action<JObject, JObject> Batched { get; set; }

        /// <summary>Keeps a file uploaded another way (a pixel upload); gives its id.</summary>
        public string Add(byte[] data)
        {
            string id = Guid.NewGuid().ToString("N");
            files[id] = data;
            return id;
        }

        internal void Register(StandInServer server)
        {
            // The body is the file; the reply is {"id", "url", "size"}.
            server.Route("POST", "/nerv/upload", (request, body) =>
            {
                string id = Guid.NewGuid().ToString("N");
                files[id] = body;
                string url = request.Url.GetLeftPart(UriPartial.Authority) + "/nerv/file?id=" + id;
                return new JObject { ["id"] = id, ["url"] = url, ["size"] = body.Length };
            });
            server.Route("GET", "/nerv/file", (request, body) =>
                files.TryGetValue(request.QueryString["id"] ?? "", out byte[] data) ? new JValue(data) : throw new KeyNotFoundException());
            // {"task_id", "type", "ext_info", "files": {key: url}}.
            server.Route("POST", "/nerv/batch", (request, body) =>
            {
                var batch = JObject.Parse(Encoding.UTF8.GetString(body));
                var objectFiles = batch["files"] as JObject ?? new JObject();
                string objectUrl = (string)objectFiles["object_url"], thumbnailUrl = (string)objectFiles["thumbnail_url"];
                if (objectUrl != null && thumbnailUrl != null) covers[objectUrl] = thumbnailUrl;
                var objectData = new JObject { ["object_id"] = Guid.NewGuid().ToString("N") };
                if (objectUrl != null) objects[(string)objectData["object_id"]] = (FileId(objectUrl), FileId(thumbnailUrl));
                Batched?.Invoke(batch, objectData);
                return new JObject { ["status"] = "success", ["result"] = new JObject { ["files"] = objectFiles, ["object_data"] = objectData } };
            });
            server.Route("GET", "/photo/", (request, body) =>
            {
                string id = Uri.UnescapeDataString(request.Url.Segments[request.Url.Segments.Length - 1]);
                if (objects.TryGetValue(id, out var stored))
                    id = (request.QueryString["size"] ?? "").StartsWith("thumbnail") && stored.Thumbnail != null ? stored.Thumbnail : stored.File;
                return files.TryGetValue(id ?? "", out byte[] data) ? new JValue(data) : throw new KeyNotFoundException();
            });
            server.Route("GET", "/nerv/cover", (request, body) =>
                covers.TryGetValue(request.QueryString["url"] ?? "", out string cover) ? new JObject { ["cover_url"] = cover } : throw new KeyNotFoundException());
        }

        /// <summary>The id in a "/nerv/file?id=" url; null for none.</summary>
        private static string FileId(string url)
        {
            return url == null ? null : System.Web.HttpUtility.ParseQueryString(new Uri(url).Query)["id"];
        }
    }
}
