/*
 * Message model for a group invite card. The constructor sets the content type, and Init reads the
 * group fields from the inherited imdata JSON. Init also builds the GroupTags summary line.
 * GroupIconUrl and HasGroupSignature are worked out from the parsed values for display.
 */
using System.Text;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    [DBIgnore]
    [DBTypeName("MessageModel")]
    public class BigGroupInviteMessage : MessageModel
    {
        public BigGroupInviteMessage(MessageOrigin origin) : base(origin)
        {
            this.MessageContentType = MessageContentType.BigGroupInvite;
        }



        public string GroupName { get; private set; }

        public string GroupIcon { get; private set; }

        public string GroupLink { get; private set; }

        public string GroupTags { get; private set; }

        public string GroupCity { get; private set; }

        public string GroupLanguage { get; private set; }

        public string GroupSignature { get; private set; }

        public int GroupMemberCount { get; private set; }



        /// <summary>
        /// Falls back to the packaged default group image when FileHelper gives no URL for the icon
        /// id.
        /// </summary>
        public string GroupIconUrl
        {
            get
            {
                string url = FileHelper.GetPhotoUrlFromId(GroupIcon, PictureSize.NewSize);
                if (!string.IsNullOrEmpty(url))
                    return url;
                return "pack://application:,,,/Zaldato.CommonAssets;component/Images/defaultGroup.png";
            }
        }

        public bool HasGroupSignature
        {
            get
            {
                return !string.IsNullOrEmpty(GroupSignature);
            }
        }


        protected override void Init()
        {
            GroupName = imdata.Value<string>("group_name");
            GroupIcon = imdata.Value<string>("group_icon");
            GroupLink = imdata.Value<string>("group_link");
            GroupCity = imdata.Value<string>("group_city");
            // The signature is read from the group_desc key.
            GroupSignature = imdata.Value<string>("group_desc");
            GroupLanguage = imdata.Value<string>("group_language");
            // The member count becomes the first segment of the tag line built below.
            GroupMemberCount = imdata.Value<int>("group_member_size");


            // Segments are joined with " · "; e.g. 120 members, city Paris, no language and one
            // tag music give "120 people · Paris · music".
            StringBuilder tagBuilder = new StringBuilder();
            tagBuilder.Append(string.Format("{0} people · ", GroupMemberCount));
            if (!string.IsNullOrWhiteSpace(GroupCity))
            {
                tagBuilder.Append(GroupCity + " · ");
            }
            if (!string.IsNullOrWhiteSpace(GroupLanguage))
            {
                tagBuilder.Append(GroupLanguage + " · ");
            }


            // Each group_tags element is an object whose tag field is read, and blank tags are
            // skipped.
            JArray jTags = imdata.Value<JArray>("group_tags");
            if (jTags != null)
            {
                foreach (JToken jToken in jTags)
                {
                    string tag = jToken.Value<string>("tag");
                    if (!string.IsNullOrWhiteSpace(tag))
                    {
                        tagBuilder.Append(tag + " · ");
                    }
                }
            }

            // Drops the trailing three-character separator; the member-count segment means the
            // builder always ends with one.
            if (tagBuilder.Length > 3)
            {
                tagBuilder.Remove(tagBuilder.Length - 3, 3);
            }

            GroupTags = tagBuilder.ToString();
        }
    }
}
