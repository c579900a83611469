using Newtonsoft.Json.Linq;

namespace Zaldato.Message.AV
{
    /// <summary>
    /// What the media engine needs of a call: the server's pipes and keys, my stream and the
    /// bitrate and error-correction parameters.
    /// </summary>
    public class EncryConfig
    {
        public JArray Pipes { get; set; }
        public string ConvId { get; set; }
        public byte[] SharedKey { get; set; }
        public byte[] ServerKey { get; set; }
        public byte[] ServerCbcKey { get; set; }
        public ushort StreamId { get; set; }
        public int[] MaxVideoBitratesKbps { get; set; }
        public byte[] AbVector { get; set; }
        public double[] BitrateParams { get; set; }
        public int[] VideoERBVParams { get; set; }
        public int[] MaxGroupVideoBitrates { get; set; }
        public bool ErrorCorrectionAllowed { get; set; }
        public double[] ErrorCorrectionParams { get; set; }
        public double[] AudioRetransmitParams { get; set; }
        public double[] AudioHarqParams { get; set; }
        public double[][] QualityConfigParams { get; set; }
    }
}
