/*
 * Extends SendMessageModule with step, timestamp and detail strings for two more stages, create_im
 * and rpc_ack, plus a stat type and a text size, under the code "05802017". ShallowCopy duplicates
 * a filled-in object so that the copy can be changed on its own.
 */
using System;
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic("05802017", null)]
    public class SendCommonMessageModule : SendMessageModule
    {
        //trace
        [ZensalioDataStatistic(null, "step_create_im", null, true)]
        public string StepCreateIm { get; set; }

        [ZensalioDataStatistic(null, "step_rpc_ack", null, true)]
        public string StepRpcAck { get; set; }

        [ZensalioDataStatistic(null, "ts_create_im", null, true)]
        public string TsCreateIm { get; set; }

        [ZensalioDataStatistic(null, "ts_rpc_ack", null, true)]
        public string TsRpcAck { get; set; }

        [ZensalioDataStatistic(null, "detail_create_im", null, true)]
        public string DetailCreateIm { get; set; }

        [ZensalioDataStatistic(null, "detail_rpc_ack", null, true)]
        public string DetailRpcAck { get; set; }

        /// <summary>
        /// Has no initializer, so it keeps StatType's default until set, unlike the preset Type in
        /// SendMediaMessageModule.
        /// </summary>
        [ZensalioDataStatistic(null, "stat_type")]
        public StatType Type { get; set; }

        [ZensalioDataStatistic(null, "text_size", null, true)]
        public string TextSize { get; set; }

        /// <summary>
        /// MemberwiseClone copies every field, inherited ones included, without running
        /// constructors or initializers. The copy therefore keeps the original's TraceId and MsgId
        /// instead of drawing new random ones. The as-cast cannot give null, because the runtime
        /// type is this class or a subclass.
        /// </summary>
        public SendCommonMessageModule ShallowCopy()
        {
            return MemberwiseClone() as SendCommonMessageModule;
        }
    }
}
