/*
 * Records an action on a call-log card. It reuses AvCallModuleBase's ActionEnum and ChatTypeEnum
 * without inheriting from it, so it has none of the base call fields. Its other fields are plain
 * strings.
 */
using Zaldato.ZalteLio.Attributes;
using System;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic(EventId = "01000127")]
    public class AudioVideoCallLogCardModule : BaseModule
    {
        [ZensalioDataStatistic(Key = "action")]
        public AvCallModuleBase.ActionEnum Action { get; set; }
        [ZensalioDataStatistic(Key = "zaldato_uid")]
        public string ZaldatoUid { get; set; }
        [ZensalioDataStatistic(Key = "im_type")]
        public string ZaldatoType { get; set; }
        [ZensalioDataStatistic(Key = "im_from")]
        public string ZaldatoFrom { get; set; }
        /// <summary>
        /// This property is typed ChatTypeEnum, so its values carry audio_chat or video_chat rather
        /// than AnswerCallModule's audio_call or video_call.
        /// </summary>
        [ZensalioDataStatistic(Key = "call_type")]
        public AvCallModuleBase.ChatTypeEnum CallType { get; set; }
        [ZensalioDataStatistic(Key = "card_type")]
        public string CardType { get; set; }
        [ZensalioDataStatistic(Key = "card_conv_id")]
        public string ConvId { get; set; }
    }
}
