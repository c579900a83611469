using System;
using System.Text;
using Newtonsoft.Json.Linq;
using cppcli_titancpp;

namespace Zaldato.DataCore.Downloader.AVSignalingProtoX
{
    /// <summary>
    /// Reads the sequence id of a JSON message, its "seq" member; 0 when it has none.
    /// </summary>
    internal class MediaSeqParseImpl : cppcli_titancpp.MediaSeqParseDelegate
    {
        public override long ParseSeq(string name, byte[] data)
        {
            try
            {
                return JObject.Parse(Encoding.UTF8.GetString(data ?? new byte[0])).Value<long?>("seq") ?? 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
