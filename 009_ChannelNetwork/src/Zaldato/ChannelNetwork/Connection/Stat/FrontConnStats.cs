namespace Zaldato.ChannelNetwork.Connection.Stat
{
    /// <summary>
    /// Names what started a front connection attempt: coming to the foreground, app launch, or the
    /// network coming back.
    /// </summary>
    public enum ZALDATOFrontConnStatScene
    {
        Front,
        Launch,
        ConnectNet
    }

    /// <summary>
    /// Holds one front connection result, including attempt count and elapsed cost.
    /// </summary>
    public class ZALDATOFrontConnUnit
    {
        private string networkType;
        private int connectCount;
        private long costTime;
        private string result;
        private string reason;
    }
}
