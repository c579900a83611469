/*
 * A second chat event record with its own id. It holds a group flag, a start time as a long, a
 * Type string starting as "success" and an optional buddy-online flag.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic(EventId = "01008001")]
    public class ChatAndMessageV2Module : BaseModule
    {
        public ChatAndMessageV2Module()
        {
        }

        [ZensalioDataStatistic(Key = "is_group")]
        public bool Is_Group { get; set; }

        [ZensalioDataStatistic(Key = "start_time")]
        public long Start_Time { get; set; }

        [ZensalioDataStatistic(Key = "type")]
        public string Type { get; set; } = "success";

        [ZensalioDataStatistic(Key = "is_buddy_online")]
        public bool? Is_Buddy_Online { get; set; }
    }
}
