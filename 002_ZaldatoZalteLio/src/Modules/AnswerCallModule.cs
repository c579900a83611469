/*
 * Extends the shared call record with a call-type field and its own event id, where each
 * CallTypeEnum member carries the string value attached to it.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic(EventId = "01000006")]
    public class AnswerCallModule : AvCallModuleBase
    {
        #region enum
        public enum CallTypeEnum
        {
            [ZensalioDataStatistic(Value = "audio_call")]
            AudioCall,
            [ZensalioDataStatistic(Value = "video_call")]
            VideoCall
        }
        #endregion enum

        [ZensalioDataStatistic(Key = "call_type")]
        public CallTypeEnum CallType { get; set; }
    }
}
