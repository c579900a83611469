/*
 * Models a message that carries a new-style sticker. Init deserializes the whole imdata payload
 * into NewStickerModel and must then call JsonParse, because the sticker image URL, the dimensions
 * from the first "objects" entry and the SubStickerModel parsed from the nested "sticker" JSON
 * string are only filled there. NewStickerModel's getters prefer its own top-level values and fall
 * back to SubSticker. The message-level properties turn that into copy and quote text and into the
 * image URL and type string a reply uses.
 */
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages {
    [DBIgnore]
    [DBTypeName("MessageModel")]
    public class NewStikcerMessage : MessageModel {
        /// <summary>
        /// Pack_Type value that switches replies to the thumbnail image and to the photo_uploaded_2
        /// reply type.
        /// </summary>
        private static readonly string NEW_STICKER_PACK = "new_sticker_pack";
        private static readonly string REPLY_STICKER = "reply_sticker";
        /// <summary>
        /// Independent of NewSticker's original width and height; Init does not change these
        /// 128-pixel defaults.
        /// </summary>
        public int Width { get; set; } = 128;
        public int Height { get; set; } = 128;
        public NewStikcerMessage(MessageOrigin origin) : base(origin) {
            MessageContentType = MessageContentType.NewSticker;
        }

        public override string ForCopyMessage {
            get {
                return "sent a sticker";
            }
        }

        public override string ReplyQuoteContent {
            get {
                return "[Sticker]";
            }
        }

        public class NewStickerModel {
            /// <summary>
            /// Private fields are filled by Json.NET through their JsonProperty attributes and
            /// exposed only through the read-only getters below.
            /// </summary>
            [JsonProperty("packId")]
            private string packId;
            [JsonProperty("thumb_url")]
            private string thumb_url;
            [JsonProperty("new_sticker_id")]
            private string new_sticker_id;
            [JsonProperty("pack_type")]
            private string pack_type;
            [JsonProperty("height")]
            private int original_height;
            [JsonProperty("width")]
            private int original_width;
            [JsonProperty("lottie_url")]
            private string lottie_url;
            /// <summary>
            /// Holds JSON text, not an object; JsonParse deserializes it into SubSticker.
            /// </summary>
            [JsonProperty(PropertyName = "sticker")]
            private string sticker_json;
            [JsonProperty("objects")]
            public JArray objects;
            /// <summary>
            /// Not attributed, but as a public field it can be filled from a "sticker_url" key;
            /// JsonParse overwrites it with "zensalio_url" whenever "objects" is present, even with
            /// null.
            /// </summary>
            public string sticker_url;
            public SubStickerModel SubSticker { get; set; }
            public string PackId {
                get {
                    return this.packId;
                }
            }

            /// <summary>
            /// Thumb_url, New_Sticker_Id, Lottie_Url and StickerUrl share one rule: a non-empty
            /// top-level value wins, else the SubSticker value, else null when SubSticker is
            /// missing.
            /// </summary>
            public string Thumb_url {
                get {
                    if (!string.IsNullOrEmpty(thumb_url)) {
                        return this.thumb_url;
                    }
                    return SubSticker?.Thumb_url;
                }
            }

            public string New_Sticker_Id {
                get {
                    if (!string.IsNullOrEmpty(this.new_sticker_id)) {
                        return this.new_sticker_id;
                    }
                    return SubSticker?.New_Sticker_Id;
                }
            }

            public string Pack_Type {
                get {
                    return this.pack_type;
                }
            }

            public int Original_Height {
                get {
                    return this.original_height;
                }
            }

            public int Original_Width {
                get {
                    return this.original_width;
                }
            }

            public string Lottie_Url {
                get {
                    if (!string.IsNullOrEmpty(this.lottie_url)) {
                        return this.lottie_url;
                    }
                    return SubSticker?.Lottie_Url;
                }
            }

            /// <summary>
            /// The two sub lottie URLs exist only in the nested sticker JSON, so without SubSticker
            /// they are null.
            /// </summary>
            public string Lottie_Url_Sub_1 {
                get {
                    return SubSticker?.Lottie_Url_Sub_1;
                }
            }

            public string Lottie_Url_Sub_2 {
                get {
                    return SubSticker?.Lottie_Url_Sub_2;
                }
            }

            public string StickerUrl {
                get {
                    if (!string.IsNullOrEmpty(sticker_url)) {
                        return sticker_url;
                    }
                    return SubSticker?.Img_Url;
                }
            }
            public string StickerJson {
                get {
                    return this.sticker_json;
                }
            }
            /// <summary>
            /// Reads only the first element of "objects"; for example
            /// {"zensalio_url":"u","type_specific_params":{"original_width":240,"original_height":180}}
            /// sets sticker_url to u and the size to 240 by 180, replacing any top-level width and
            /// height.
            /// </summary>
            public void JsonParse() {
                if (objects != null) {
                    var objectJson = (JObject)objects[0];
                    this.sticker_url = objectJson.Value<string>("zensalio_url");
                    var typeParams = objectJson.Value<JObject>("type_specific_params");
                    // Without type_specific_params the sizes keep whatever the top-level "width"
                    // and "height" gave.
                    if (typeParams != null) {
                        this.original_width = typeParams.Value<int>("original_width");
                        this.original_height = typeParams.Value<int>("original_height");
                    }
                }
                if (!string.IsNullOrEmpty(sticker_json)) {
                    SubSticker = JsonConvert.DeserializeObject<SubStickerModel>(sticker_json);
                }
            }
        }

        /// <summary>
        /// Despite its name this returns the full sticker image URL, not NewStickerModel.Thumb_url.
        /// </summary>
        public string Thumb_url {
            get {
                return this.NewSticker?.StickerUrl;
            }
        }

        /// <summary>
        /// Expects NewSticker to be set by Init. Only new_sticker_pack stickers with a non-empty
        /// thumbnail use it; all others reuse the sticker image URL.
        /// </summary>
        public string ReplyPhotoUrl {
            get {
                if (NewSticker.Pack_Type == NEW_STICKER_PACK && !string.IsNullOrEmpty(NewSticker.Thumb_url)) {
                    return NewSticker.Thumb_url;
                }
                return this.Thumb_url;
            }
        }

        /// <summary>
        /// The two strings match QuoteType member names, which MergeQuoteType maps to Photo or Gif
        /// and to Sticker or GifSticker.
        /// </summary>
        public string ReplyType {
            get {
                if (NewSticker.Pack_Type == NEW_STICKER_PACK) {
                    return "photo_uploaded_2";
                }
                return "sticker";
            }
        }

        protected override void Init() {
            this.NewSticker = JsonConvert.DeserializeObject<NewStickerModel>(imdata.ToString());
            NewSticker.JsonParse();
        }

        public NewStickerModel NewSticker {
            get; set;
        }

        public class SubStickerModel {
            [JsonProperty("lottie_url")]
            private string lottie_url;

            [JsonProperty("lottie_url_sub_1")]
            private string lottie_url_sub_1;

            [JsonProperty("lottie_url_sub_2")]
            private string lottie_url_sub_2;

            /// <summary>
            /// The nested JSON names the id "sticker_id", unlike the top-level "new_sticker_id".
            /// </summary>
            [JsonProperty("sticker_id")]
            private string new_sticker_id;

            [JsonProperty("thumb_url")]
            private string thumb_url;

            [JsonProperty("img_url")]
            private string img_url;

            public string Lottie_Url {
                get {
                    return this.lottie_url;
                }
            }

            public string Lottie_Url_Sub_1 {
                get {
                    return this.lottie_url_sub_1;
                }
            }

            public string Lottie_Url_Sub_2 {
                get {
                    return this.lottie_url_sub_2;
                }
            }

            public string New_Sticker_Id {
                get {
                    return new_sticker_id;
                }
            }

            public string Thumb_url {
                get {
                    return thumb_url;
                }
            }

            public string Img_Url {
                get {
                    return img_url;
                }
            }
        }
    }
}
