/*
 * Models a universal card chat message whose JSON card is read from the "data" entry of imdata in
 * Init and deserialized into the nested CardInfo types for title, body, tail, config and business
 * data. The outer properties are read-only views that are recomputed on every access from
 * Card_Info. They guard each null level and fall back to empty strings, false, default_card or
 * image. Title and tail visibility come from config flags. Image addresses follow one order
 * everywhere: object_id turned into a photo URL by FileHelper, then zensalio_url, then http_url.
 * Init must run, or Card_Info be set, before any view returns more than its default.
 */
using Zaldato.CommonHelper;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models.ResponseModel;
using Newtonsoft.Json;
using System;


namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 万能卡片
    /// </summary>
    [DBIgnore]
    [DBTypeName("MessageModel")]
    public class UniversalCardmMessage : MessageModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="origin"></param>
        public UniversalCardmMessage(MessageOrigin origin) : base(origin)
        {
            // The content type is always UniversalCard, whatever origin is passed.
            this.MessageContentType = MessageContentType.UniversalCard;
        }
        /// <summary>
        /// 卡片信息
        /// </summary>
        public CardInfo Card_Info { get; set; }

        /// <summary>
        /// Reads the "data" entry and deserializes its text form into CardInfo; TryGetValue turns a
        /// missing key into a no-op, so Card_Info stays null.
        /// </summary>
        protected override void Init()
        {
            // Any exception from the lookup or the JSON parse is caught and ignored, so a
            // malformed card leaves Card_Info null and every view below returns its fallback
            // value.
            try
            {
                if (this.imdata.TryGetValue("data", out var data))
                {
                    // data.ToString() must yield JSON text; keys map through the JsonProperty
                    // names on the nested types, for example "title" to Card_Title and "config" to
                    // Card_Config.
                    this.Card_Info = JsonConvert.DeserializeObject<CardInfo>(data.ToString());
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// 仅通过是否右 card_config-has_title 来判断是否拥有title
        /// </summary>
        public bool HasTitle
        {
            get
            {
                // A title counts only when the title object and the config both exist and
                // has_title is given explicitly; a missing has_title, a missing config or a null
                // Card_Info all give false.
                if (Card_Info?.Card_Title != null && Card_Info?.Card_Config != null)
                {
                    if (Card_Info.Card_Config.HasTitle.HasValue)
                    {
                        return Card_Info.Card_Config.HasTitle.Value;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 卡片标题的HeadURl
        /// </summary>
        public string TitleHeadUrl
        {
            get
            {

                // HasTitle guarantees Card_Title is non-null, so the address comes from
                // CardTitle.CardUrl, or from a pack URI to a bundled default image when CardUrl is
                // null or empty, for example when the title has no image object.
                if (HasTitle)
                {
                    if (Card_Info.Card_Title != null)
                    {
                        if (!string.IsNullOrEmpty(Card_Info.Card_Title.CardUrl))
                        {
                            return Card_Info.Card_Title.CardUrl;
                        }
                        else
                        {
                            return "pack://application:,,,/Zaldato.CommonAssets;component/Images/defaultProfileimo.png";
                        }
                    }
                    else
                    {
                        return "pack://application:,,,/Zaldato.CommonAssets;component/Images/defaultProfileimo.png";
                    }
                }
                // When no title is shown the result is an empty string, not the default image.
                return string.Empty;
            }
        }

        /// <summary>
        /// 卡片标题的HeadName
        /// </summary>
        public string TitleHeadName
        {
            get
            {
                // HasTitle is checked first, so Card_Title is known to be non-null before CardText
                // is read.
                if (HasTitle && Card_Info.Card_Title.CardText != null)
                {
                    // Content wins over Header. When Content is null or empty, Header is returned
                    // even if it is also null.
                    if (!string.IsNullOrEmpty(Card_Info.Card_Title.CardText.Content))
                    {
                        return Card_Info.Card_Title.CardText.Content;
                    }

                    return Card_Info.Card_Title.CardText.Header;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 判断 title 中的image 是否是http链接，否则客户端应该使用object_id 通过api转获取；
        /// </summary>
        public bool TitleHeadUrlIsHttp
        {
            get
            {
                // IsHttp only checks that http_url is filled in. TitleHeadUrl can still resolve to
                // the object_id or zensalio_url address, because those come first in CardUrl.
                return HasTitle && Card_Info.Card_Title != null && Card_Info.Card_Title.IsHttp;
            }
        }

        /// <summary>
        /// 卡片显示类型
        /// </summary>
        public CardBodyStyle BodyStyle
        {
            get
            {
                // A missing body gives default_card. So does a body whose "style" is absent,
                // because default_card is the zero value of CardBodyStyle.
                if (Card_Info != null && Card_Info.Card_Body != null)
                {
                    return Card_Info.Card_Body.BodyStyle;
                }
                return CardBodyStyle.default_card;
            }
        }

        /// <summary>
        /// 获取bodu媒体类型（图片、视频、链接……）决定右侧的显示
        /// </summary>
        public CardBodyMediaType BodyMediaType
        {
            get
            {
                // A missing body or media object falls back to image, the first CardBodyMediaType
                // value.
                if (Card_Info != null && Card_Info.Card_Body != null && Card_Info.Card_Body.CardMedia != null)
                {
                    return Card_Info.Card_Body.CardMedia.MediaType;
                }
                return CardBodyMediaType.image;
            }
        }

        /// <summary>
        /// body中的Content 和 Header是同结构同用途的，无需区别对待,避免客户端需要判断空，故提供次字段，当Content不存在时优先返回Header
        /// </summary>
        public string BodyContentOrHeader
        {
            get
            {
                // Example: Content "" and Header "Sale" give "Sale"; Content "Hi" gives "Hi"
                // whatever Header holds. Both getters below return string.Empty when a level is
                // missing, so the result is null only when the text object exists with neither
                // key.
                if (string.IsNullOrEmpty(BodyContent))
                {
                    return BodyHeader;
                }
                return BodyContent;
            }
        }

        /// <summary>
        /// 卡片body 的标题
        /// </summary>
        public string BodyHeader
        {
            get
            {
                // Returns the raw Header, which can be null when the text object exists without
                // "header"; string.Empty comes back only when Card_Info, the body or its text is
                // missing.
                if (Card_Info != null && Card_Info.Card_Body != null && Card_Info.Card_Body.CardText != null)
                {
                    return Card_Info.Card_Body.CardText.Header;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 卡片body 的正文
        /// </summary>
        public string BodyContent
        {
            get
            {
                // Same guards as BodyHeader, returning the raw Content string.
                if (Card_Info != null && Card_Info.Card_Body != null && Card_Info.Card_Body.CardText != null)
                {
                    return Card_Info.Card_Body.CardText.Content;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// card的Image（包含http链接和保存在云的OID）
        /// </summary>
        public string BodyImageUrl
        {
            get
            {
                if (Card_Info != null && Card_Info.Card_Body != null && Card_Info.Card_Body.CardMedia != null)
                {
                    // Delegates to CardMediaModel.ImageUrl, the HD-size address when object_id is
                    // set.
                    return Card_Info.Card_Body.CardMedia.ImageUrl;
                }
                // Empty when Card_Info, the body or the media object is missing.
                return string.Empty;
            }
        }

        /// <summary>
        /// 小图的Url
        /// </summary>
        public string BodySmallImageUrl
        {
            get
            {
                if (Card_Info != null && Card_Info.Card_Body != null && Card_Info.Card_Body.CardMedia != null)
                {
                    // Delegates to CardMediaModel.SmallImageUrl, which differs from ImageUrl only
                    // in asking FileHelper for a thumbnail when object_id is set.
                    return Card_Info.Card_Body.CardMedia.SmallImageUrl;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 对body中标题存在性的快捷判定
        /// </summary>
        public bool HasBodyHeader
        {
            get
            {
                // Null and empty headers both count as absent.
                return !string.IsNullOrEmpty(BodyHeader);
            }
        }

        /// <summary>
        /// 对body中内容存在性的快捷判定
        /// </summary>
        public bool HasBodyContent
        {
            get
            {
                // Checks Content only. A body with just a header gives false here but true for
                // HasBodyHeaderOrContent.
                return !string.IsNullOrEmpty(BodyContent);
            }
        }

        /// <summary>
        /// 对Body中标题 或 内容是否存在的判定
        /// </summary>
        public bool HasBodyHeaderOrContent
        {
            get
            {
                // True when either Content or Header is non-empty, because BodyContentOrHeader
                // falls back to Header only when Content is empty.
                return !string.IsNullOrEmpty(BodyContentOrHeader);
            }
        }


        /// <summary>
        /// 判断 body中的image 是否是http链接，否则客户端应该使用object_id 通过api转获取；
        /// </summary>
        public bool BodyImageUrlIsHttp
        {
            get
            {
                // True only when the body image has a non-empty http_url. BodyImageUrl can still
                // resolve to the object_id or zensalio_url address, because those take priority.
                return Card_Info != null && Card_Info.Card_Body != null && Card_Info.Card_Body.CardMedia != null && Card_Info.Card_Body.CardMedia.IsHttp;
            }
        }

        /// <summary>
        /// 判断 body中的小图image 是否是http链接，否则客户端应该使用object_id 通过api转获取；
        /// </summary>
        public bool BodySmallImageUrlIsHttp
        {
            get
            {
                // Reads the same CardMedia.IsHttp flag as BodyImageUrlIsHttp, because both image
                // sizes come from the one CardImage, so the two properties always agree.
                return Card_Info != null && Card_Info.Card_Body != null && Card_Info.Card_Body.CardMedia != null && Card_Info.Card_Body.CardMedia.IsHttp;
            }
        }

        /// <summary>
        /// 是否显示按钮（小图文样式不显示）
        /// </summary>
        public bool HasButton
        {
            get
            {
                // The small_image_text style never shows a button, whatever the button data says;
                // every other style, including small_image_with_button, goes on to the button
                // checks.
                if (this.BodyStyle == CardBodyStyle.small_image_text)
                {
                    return false;
                }

                if (Card_Info != null && Card_Info.Card_Body != null && Card_Info.Card_Body.CardButton != null)
                {
                    // The button shows only when isHide is present and false; a missing isHide, a
                    // null button or a missing body hides it. Example: {"text":"Go"} without
                    // isHide gives false.
                    if (Card_Info.Card_Body.CardButton.ButtonIsHide.HasValue)
                    {
                        return !Card_Info.Card_Body.CardButton.ButtonIsHide.Value;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 按钮上面的文字
        /// </summary>
        public string ButtonContent
        {
            get
            {
                // HasButton guarantees Card_Info, Card_Body and CardButton are non-null here, so
                // the chain below cannot throw.
                if (HasButton)
                {
                    if (!string.IsNullOrEmpty(Card_Info.Card_Body.CardButton.ButtonContent))
                    {
                        return Card_Info.Card_Body.CardButton.ButtonContent;
                    }
                    else
                    {
                        // A visible button whose text is null or empty is labelled "View".
                        return "View";
                    }
                }
                // A hidden button gives an empty label, not "View".
                return string.Empty;
            }
        }


        /// <summary>
        /// 大图样式下是否只有图片，没有文字和按钮
        /// </summary>
        public bool ImageWithoutContentAndButton
        {
            get
            {
                // Only the four big-image styles qualify. Default, small-image and text-only
                // styles always give false.
                if (this.BodyStyle == CardBodyStyle.big_image_text_16w9h
                    || this.BodyStyle == CardBodyStyle.big_image_text_1w1h
                    || this.BodyStyle == CardBodyStyle.text_big_image_16w9h
                    || this.BodyStyle == CardBodyStyle.text_big_image_1w1h)
                {
                    // Example: style big_image_text_1w1h, no header or content, an image with
                    // object_id set, and isHide true gives true; adding a header, or a button with
                    // isHide false, gives false.
                    if (!(this.HasBodyHeaderOrContent) && !string.IsNullOrEmpty(this.BodyImageUrl) && !this.HasButton)
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// 仅通过是否右 card_config-has_tail 来判断是否拥有tail
        /// </summary>
        public bool HasTail
        {
            get
            {
                // Mirrors HasTitle: the tail object and the config must both exist, and has_tail
                // must be given explicitly; otherwise the result is false.
                if (Card_Info != null && Card_Info.Card_Tail != null && Card_Info.Card_Config != null)
                {
                    if (Card_Info.Card_Config.HasTail.HasValue)
                    {
                        return Card_Info.Card_Config.HasTail.Value;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Tail image address from CardTail.CardUrl. Unlike TitleHeadUrl, no default image is put
        /// in its place, and the result can be null when only an empty or missing http_url is left.
        /// </summary>
        public string TailUrl
        {
            get
            {


                if (HasTail && Card_Info.Card_Tail != null)
                {
                    return Card_Info.Card_Tail.CardUrl;

                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Tail text with the same Content-before-Header choice as TitleHeadName; HasTail
        /// guarantees Card_Tail is non-null before CardText is read.
        /// </summary>
        public string TailContent
        {
            get
            {
                if (HasTail && Card_Info.Card_Tail.CardText != null)
                {
                    if (!string.IsNullOrEmpty(Card_Info.Card_Tail.CardText.Content))
                    {
                        return Card_Info.Card_Tail.CardText.Content;
                    }

                    // Header can itself be null when the tail text has neither key.
                    return Card_Info.Card_Tail.CardText.Header;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// 判断 tail 中的image 是否是http链接，否则客户端应该使用object_id 通过api转获取；
        /// </summary>
        public bool TailUrlIsHttp
        {
            get
            {
                // True only for a non-empty http_url on the tail image, even when TailUrl would
                // pick object_id or zensalio_url first.
                return HasTail && Card_Info.Card_Tail != null && Card_Info.Card_Tail.IsHttp;
            }
        }

        /// <summary>
        /// card标题模型
        /// </summary>
        public class CardTitle
        {
            /// <summary>
            /// 文本集
            /// </summary>
            [JsonProperty(PropertyName = "text")]
            public CardTextModel CardText { get; set; }

            /// <summary>
            /// 图片
            /// </summary>
            [JsonProperty(PropertyName = "image")]
            public CardMediaInofModel CardImage { get; set; }

            /// <summary>
            /// 动作
            /// </summary>
            [JsonProperty(PropertyName = "action")]
            public CardActionModel CardAction { get; set; }


            /// <summary>
            /// 是否使用http，否则使用api转换oid
            /// </summary>
            public bool IsHttp
            {
                get
                {
                    // Looks at http_url only, so an image with object_id and http_url both set
                    // still reports true.
                    return this.CardImage != null && !string.IsNullOrEmpty(this.CardImage.HttpUrl);
                }
            }

            /// <summary>
            /// 获取图片地址的优先顺序为， oid 》 zensalio_url 》 http_url
            /// </summary>
            public string CardUrl
            {
                get
                {
                    // The object_id wins and is turned into a thumbnail URL. Without it,
                    // zensalio_url is used, and then http_url, which may be null.
                    if (this.CardImage != null)
                    {
                        if (string.IsNullOrEmpty(this.CardImage.ObjectId))
                        {
                            if (!string.IsNullOrEmpty(this.CardImage.ZensalioUrl))
                            {
                                return this.CardImage.ZensalioUrl;
                            }
                            return this.CardImage.HttpUrl;
                        }
                        // Title images always ask FileHelper for the Thumbnail size, unlike the HD
                        // body image.
                        return FileHelper.GetPhotoUrlFromId(this.CardImage.ObjectId, PictureSize.Thumbnail);
                    }
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// card尾部模型
        /// </summary>
        public class CardTail
        {

            /// <summary>
            /// 尾部的样式
            /// </summary>
            [JsonProperty(PropertyName = "style")]
            [JsonConverter(typeof(LowercaseEnumConverter))]
            public CardTailStyle TailStyle { get; set; }

            /// <summary>
            ///  文本集
            /// </summary>
            [JsonProperty(PropertyName = "text")]
            public CardTextModel CardText { get; set; }

            /// <summary>
            /// 图片
            /// </summary>
            [JsonProperty(PropertyName = "image")]
            public CardMediaInofModel CardImage { get; set; }

            /// <summary>
            /// 动作
            /// </summary>
            [JsonProperty(PropertyName = "action")]
            public CardActionModel CardAction { get; set; }


            /// <summary>
            /// 是否使用http，否则使用api转换oid
            /// </summary>
            public bool IsHttp
            {
                get
                {
                    return CardImage != null && !string.IsNullOrEmpty(CardImage.HttpUrl);
                }
            }


            /// <summary>
            /// 获取图片地址的优先顺序为， oid 》 zensalio_url 》 http_url
            /// </summary>
            public string CardUrl
            {
                get
                {
                    // This uses the same order as CardTitle.CardUrl: object_id as a thumbnail,
                    // then zensalio_url, then http_url.
                    if (this.CardImage != null)
                    {
                        if (string.IsNullOrEmpty(this.CardImage.ObjectId))
                        {
                            if (!string.IsNullOrEmpty(this.CardImage.ZensalioUrl))
                            {
                                return this.CardImage.ZensalioUrl;
                            }
                            return CardImage.HttpUrl;
                        }
                        // Tail images also ask for the Thumbnail size.
                        return FileHelper.GetPhotoUrlFromId(this.CardImage.ObjectId, PictureSize.Thumbnail);
                    }
                    return string.Empty;
                }
            }

        }

        /// <summary>
        /// CardBody model
        /// </summary>
        public class CardBody
        {
            /// <summary>
            /// 卡片body显示样式
            /// </summary>
            [JsonProperty(PropertyName = "style")]
            [JsonConverter(typeof(LowercaseEnumConverter))]
            public CardBodyStyle BodyStyle { get; set; }

            /// <summary>
            ///  文本集
            /// </summary>
            [JsonProperty(PropertyName = "text")]
            public CardTextModel CardText { get; set; }

            /// <summary>
            /// 动作
            /// </summary>
            [JsonProperty(PropertyName = "action")]
            public CardActionModel CardAction { get; set; }

            /// <summary>
            /// 媒体
            /// </summary>
            [JsonProperty(PropertyName = "media")]
            public CardMediaModel CardMedia { get; set; }

            /// <summary>
            /// 按钮
            /// </summary>
            [JsonProperty(PropertyName = "button")]
            public CardButtonModel CardButton { get; set; }
        }

        /// <summary>
        /// card body中的媒体model
        /// </summary>
        public class CardMediaModel
        {
            /// <summary>
            /// 媒体类型
            /// </summary>
            [JsonProperty(PropertyName = "type")]
            [JsonConverter(typeof(LowercaseEnumConverter))]
            public CardBodyMediaType MediaType { get; set; }

            /// <summary>
            /// 图片
            /// </summary>
            [JsonProperty(PropertyName = "image")]
            public CardMediaInofModel CardImage { get; set; }

            /// <summary>
            /// 是否使用http，否则使用api转换oid
            /// </summary>
            public bool IsHttp
            {
                get
                {
                    // Same http_url-only test as CardTitle.IsHttp, shared by both body image
                    // sizes.
                    return CardImage != null && !string.IsNullOrEmpty(CardImage.HttpUrl);
                }
            }

            /// <summary>
            /// 大图地址，优先顺序为 oid 》 zensalio_url 》 http_url
            /// </summary>
            public string ImageUrl
            {
                get
                {
                    // A missing image object gives an empty string, not null.
                    if (this.CardImage == null)
                    {
                        return string.Empty;
                    }
                    if (string.IsNullOrEmpty(this.CardImage.ObjectId))
                    {
                        if (!string.IsNullOrEmpty(this.CardImage.ZensalioUrl))
                        {
                            return this.CardImage.ZensalioUrl;
                        }
                        // Can return null when neither zensalio_url nor http_url is set.
                        return this.CardImage.HttpUrl;
                    }
                    // object_id becomes an HD-size photo URL through FileHelper; SmallImageUrl
                    // below asks for Thumbnail instead.
                    return FileHelper.GetPhotoUrlFromId(this.CardImage.ObjectId, PictureSize.HD);
                }
            }

            /// <summary>
            /// 小图地址，优先顺序为 oid 》 zensalio_url 》 http_url
            /// </summary>
            public string SmallImageUrl
            {
                get
                {
                    // Same null handling and source order as ImageUrl; only the requested size
                    // differs.
                    if (this.CardImage == null)
                    {
                        return string.Empty;
                    }
                    if (string.IsNullOrEmpty(this.CardImage.ObjectId))
                    {
                        if (!string.IsNullOrEmpty(this.CardImage.ZensalioUrl))
                        {
                            return this.CardImage.ZensalioUrl;
                        }
                        return this.CardImage.HttpUrl;
                    }
                    return FileHelper.GetPhotoUrlFromId(this.CardImage.ObjectId, PictureSize.Thumbnail);
                }
            }
        }

        /// <summary>
        /// 卡片中媒体类型
        /// </summary>
        public enum CardBodyMediaType
        {
            /// <summary>
            /// 图片
            /// </summary>
            image,
            /// <summary>
            /// 视频
            /// </summary>
            video,
        }

        /// <summary>
        /// 卡片body的展示样式
        /// </summary>
        public enum CardBodyStyle
        {
            /// <summary>
            /// 默认展示样式

            /// </summary>
            default_card,
            /// <summary>
            /// 左侧大图16?9 ,右侧文字，可能存在按钮
            /// </summary>
            big_image_text_16w9h,
            /// <summary>
            /// 左侧大图1?1 ,右侧文字，可能存在按钮
            /// </summary>
            big_image_text_1w1h,

            /// <summary>
            /// 左侧文字，右侧大图16?9 ，可能存在按钮
            /// </summary>
            text_big_image_16w9h,
            /// <summary>
            /// 左侧文字，右侧大图1?1 ，可能存在按钮
            /// </summary>
            text_big_image_1w1h,

            /// <summary>
            /// 左侧小图，右侧文字
            /// </summary>
            small_image_text,

            /// <summary>
            /// 左侧小图，右侧文字，底部按钮i
            /// </summary>
            small_image_with_button,

            /// <summary>
            /// 无图片，仅文字
            /// </summary>
            no_image_only_text,
        }

        /// <summary>
        /// 尾部的样式
        /// </summary>
        public enum CardTailStyle
        {
            /// <summary>
            /// 跟随body，用于跟body显示风格一致的贴纸
            /// </summary>
            follow_body,

            /// <summary>
            /// 不跟随body，用于铺满整个card的贴纸
            /// </summary>
            not_follow_body,
        }

        /// <summary>
        /// card按钮model
        /// </summary>
        public class CardButtonModel
        {
            /// <summary>
            /// 按钮上显示的文字
            /// </summary>
            [JsonProperty(PropertyName = "text")]
            public string ButtonContent { get; set; }

            /// <summary>
            /// 是否隐藏此按钮
            /// </summary>
            [JsonProperty(PropertyName = "isHide")]
            public bool? ButtonIsHide { get; set; }

            /// <summary>
            /// 按钮事件
            /// </summary>
            [JsonProperty(PropertyName = "action")]
            public CardActionModel CardAction { get; set; }
        }

        /// <summary>
        /// 卡片的配置
        /// </summary>
        public class CardConfig
        {
            /// <summary>
            /// 是否显示标题
            /// </summary>
            [JsonProperty(PropertyName = "has_title")]
            public bool? HasTitle { get; set; }

            /// <summary>
            /// 是否显示底部
            /// </summary>
            [JsonProperty(PropertyName = "has_tail")]
            public bool? HasTail { get; set; }

            /// <summary>
            /// 是否支持长按
            /// </summary>
            [JsonProperty(PropertyName = "longclickable")]
            public bool? LongClickable { get; set; }
            /// <summary>
            /// 
            /// 是否支持转发
            /// </summary>
            [JsonProperty(PropertyName = "shareable")]
            public bool? Shareable { get; set; }
            /// <summary>
            /// 是否支持删除
            /// </summary>
            [JsonProperty(PropertyName = "deleteable")]
            public bool? Deleteable { get; set; }
        }

        /// <summary>
        /// Business data
        /// </summary>
        public class CardBusinessData
        {
            /// <summary>
            /// 通过此type的不同，做不同的处理，具体参考wiki
            /// </summary>
            [JsonProperty(PropertyName = "type")]
            public string BusinessType { get; set; }

            /// <summary>
            /// 通过此字段调整为内置浏览器页，具体参考wiki
            /// </summary>
            [JsonProperty(PropertyName = "fallback_link")]
            public string BusinessFallback { get; set; }

            /// <summary>
            /// 如果business_data这个字段存在，imo的客户端不在显示 有title层及其以下层的数据，整个卡片的数据将发生变化；
            /// 主要用于告活动等，卡片布局类似于深圳转帖（活动报名时间，人数，学校等；
            /// 
            /// </summary>
            [JsonProperty(PropertyName = "description")]
            public string BusinessDescription { get; set; }
        }

        /// <summary>
        /// 卡片模型
        /// </summary>
        public class CardInfo
        {
            /// <summary>
            /// 标题
            /// </summary>
            [JsonProperty(PropertyName = "title")]
            public CardTitle Card_Title { get; set; }

            /// <summary>
            /// body
            /// </summary>
            [JsonProperty(PropertyName = "body")]
            public CardBody Card_Body { get; set; }

            /// <summary>
            /// 尾部
            /// </summary>
            [JsonProperty(PropertyName = "tail")]
            public CardTail Card_Tail { get; set; }

            /// <summary>
            /// 配置
            /// </summary>
            [JsonProperty(PropertyName = "config")]
            public CardConfig Card_Config { get; set; }

            /// <summary>
            /// 业务数据
            /// </summary>
            [JsonProperty(PropertyName = "business_data")]
            public CardBusinessData Card_BusinessData { get; set; }

        }

        /// <summary>
        /// 卡片媒体model，图片
        /// </summary>
        public class CardMediaInofModel
        {
            /// <summary>
            /// 若有这个值，则走imo图片通道，使用oid进行读取sendround图片
            /// </summary>
            [JsonProperty(PropertyName = "object_id")]
            public string ObjectId { get; set; }

            /// <summary>
            /// 非oid情况，先读取dead_link
            /// </summary>
            [JsonProperty(PropertyName = "zensalio_url")]
            public string ZensalioUrl { get; set; }


            /// <summary>
            /// 非oid情况,若有这个值，使用http请求图片的地址，此领域的开发使用CachedCloudManager进行图片加载
            /// </summary>
            [JsonProperty(PropertyName = "http_url")]
            public string HttpUrl { get; set; }


            /// <summary>
            /// 媒体面的高度
            /// </summary>
            [JsonProperty(PropertyName = "height")]
            public int? Height { get; set; }


            /// <summary>
            /// 媒体面的宽度
            /// </summary>
            [JsonProperty(PropertyName = "width")]
            public int? Width { get; set; }

        }

        /// <summary>
        /// card文字模型 按照ui的结构示意进行区分；用content代替原来的text，两个字段取其一；
        /// </summary>
        public class CardTextModel
        {
            /// <summary>
            /// 卡片中的title
            /// </summary>
            [JsonProperty(PropertyName = "content")]
            public string Content { get; set; }


            /// <summary>
            /// 卡片中的body
            /// </summary>
            [JsonProperty(PropertyName = "header")]
            public string Header { get; set; }
        }

        /// <summary>
        /// 动作卡片
        /// </summary>
        public class CardActionModel
        {
            /// <summary>
            /// 活动Url
            /// </summary>
            public string ActionTargetUrl
            {
                get
                {
                    // Only the type "deep_link" selects deep_link_url. "web_url", any other type
                    // and a null type all use url, because a switch on a null string falls to
                    // default.
                    switch (this.Action_Type)
                    {
                        case "deep_link":
                            return this.Action_DeepUrl;
                        case "web_url":
                            return this.Action_Url;
                        default:
                            return this.Action_Url;
                    }
                }
            }

            /// <summary>
            /// 点击动作所需要的值!*重要！客户端需判断，优恤不支持的类型走web_url!
            /// </summary>
            [JsonProperty(PropertyName = "url")]
            public string Action_Url { get; set; }

            /// <summary>
            /// deep_link_url　点击动作所需要的值!*重要！客户端需判断，优恤不支持的类型走web_url!
            /// </summary>
            [JsonProperty(PropertyName = "deep_link_url")]
            public string Action_DeepUrl { get; set; }

            /// <summary>
            /// 点击动作的类型
            /// </summary>
            [JsonProperty(PropertyName = "type")]
            public string Action_Type { get; set; }

            /// <summary>
            /// 通知中心显示的一句话
            /// </summary>
            [JsonProperty(PropertyName = "description")]
            public string Action_Description { get; set; }
        }
    }
}
