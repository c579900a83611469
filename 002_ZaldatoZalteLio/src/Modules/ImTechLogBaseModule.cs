/*
 * Base for tech-log records that adds only an ImTechLogAction field and sets no EventId.
 */
using Zaldato.ZalteLio.Attributes;
using System;

namespace Zaldato.ZalteLio.Modules
{
    public class ImTechLogBaseModule : BaseModule
    {
        [ZensalioDataStatistic(Key = "action")]
        public ImTechLogAction Action { get; set; }
    }
}
