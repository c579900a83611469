/*
 * Parses a GIF message from imdata. Init takes the thumbnail link and then the first entry of the
 * objects array, which supplies the full link, file size, id and original dimensions. It finishes
 * by notifying listeners that the parsed values changed. The properties only expose what Init
 * stored.
 */
using System.Collections.Generic;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    [DBIgnore, DBTypeName("MessageModel")]
    public class GifMessage : MessageModel
    {
        //è§£æimage
        private int width;
        private int height;
        private string thumb_url;
        private long gifsize;
        private string gifid;

        public GifMessage(MessageOrigin origin) : base(origin)
        {
            MessageContentType = MessageContentType.Gif;
        }

        public override string ForCopyMessage
        {
            get { return "sent a gif"; }
        }

        public int Height
        {
            get { return height; }
        }

        public int Width
        {
            get { return width; }
        }

        public string Thumb_url
        {
            get { return thumb_url; }
        }

        public long GifSize
        {
            get { return gifsize; }
        }

        public string GifId
        {
            get { return gifid; }
        }

        protected override void Init()
        {
            //thumb_url:string
            thumb_url = imdata.Value<string>("thumb_url");

            //objects:List<GifMessageObject>
            JArray objects = imdata.Value<JArray>("objects");
            if (objects != null) {
                // Only the first entry is read, and an empty array makes the indexer throw.
                JObject gif = (JObject)objects[0];
                //http_url:string
                HttpUrl = gif.Value<string>("http_url");
                //filesize:long
                gifsize = gif.Value<long>("filesize");
                //gif_id:string
                gifid = gif.Value<string>("gif_id");

                JObject type_specific_params = gif.Value<JObject>("type_specific_params");
                // Without type_specific_params, Width and Height stay 0.
                if (type_specific_params != null)
                {
                    width = type_specific_params.Value<int>("original_width");
                    height = type_specific_params.Value<int>("original_height");
                }

                // An empty thumbnail falls back to the full GIF link, but only when objects was
                // present to supply one.
                if (string.IsNullOrEmpty(thumb_url))
                {
                    thumb_url = this.HttpUrl;
                }
            }

            // Passes an empty property name, which under the INotifyPropertyChanged convention
            // means all properties may have changed.
            OnPropertyChanged(string.Empty);
        }
    }
}
