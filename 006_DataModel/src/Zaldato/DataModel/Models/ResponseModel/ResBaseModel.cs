/*
 * Json.NET mappings for server replies. A common envelope holds status, message, error code and a
 * numeric code, and two replies extend it, each with its own nested result shape.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zaldato.DataModel.Models.ResponseModel
{
    public class ResBaseModel
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }

        [JsonProperty("code")]
        public int Code { get; set; }
    }

    public class ResRequestQRcode : ResBaseModel
    {
        [JsonProperty("result")]
        public ResResult Result { get; set; }



        /// <summary>
        /// Result of a QR code request: the qr_link value and its code_ttl number.
        /// </summary>
        public class ResResult
        {
            [JsonProperty("qr_link")]
            public string QrLink { get; set; }

            [JsonProperty("code_ttl")]
            public int CodeTtl { get; set; }
        }
    }


    public class ResUserStatusV2 : ResBaseModel
    {
        [JsonProperty("result")]
        public ResResult Result { get; set; }



        /// <summary>
        /// Result holding an anon_id and a list of pixel HTTP hosts.
        /// </summary>
        public class ResResult
        {
            [JsonProperty("anon_id")]
            public string AnonId { get; set; }

            [JsonProperty("pixel_http_host")]
            public List<string> PixelHttpHost { get; set; }
        }
    }
}
