// Stand-in for the photo stream service: each account's stream lists the profile pictures it
// uploaded, newest first; the pictures are kept in the file store (served by object id).
//   UploadOwnProfile {obj0 the picture's bytes, Str0 file name} -> {object_id}
//   GetObjects {Str0 buid} -> {objects: [{object_id, timestamp, filename, uploader, type}]}
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class PhotoStreams
    {
        private readonly Dictionary<string, List<JObject>> streams = new Dictionary<string, List<JObject>>();

        internal void Register(StandInServer server)
        {
            server.Connection.Verb("UploadOwnProfile", (session, data) =>
            {
                var uid = Groups.SignedIn(session);
                var bytes = data["obj0"]?.ToObject<byte[]>();
                if (bytes == null || bytes.Length == 0) throw new VerbException(400, "no picture");
                var info = new JObject
                {
                    ["object_id"] = server.Files.Add(bytes),
                    ["timestamp"] = (DateTime.UtcNow - DateTime.UnixEpoch).Ticks * 100,
                    ["filename"] = data.Value<string>("Str0") ?? "profile.jpg",
                    ["uploader"] = uid,
                    ["type"] = "photo"
                };
                lock (streams)
                {
                    if (!streams.TryGetValue(uid, out var stream)) streams[uid] = stream = new List<JObject>();
                    stream.Insert(0, info);
                }
                return new JObject { ["object_id"] = info["object_id"] };
            });
            server.Connection.Verb("GetObjects", (session, data) =>
            {
                Groups.SignedIn(session);
                lock (streams)
                    return new JObject { ["objects"] = new JArray(streams.GetValueOrDefault(data.Value<string>("Str0") ?? "")?.Select(p => p.DeepClone()) ?? Enumerable.Empty<JToken>()) };
            });
        }
    }
}
