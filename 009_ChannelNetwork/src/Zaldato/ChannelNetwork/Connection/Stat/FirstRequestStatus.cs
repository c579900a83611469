/*
 * Lifecycle of a one-off measure: not started, waiting, or reported.
 */
namespace Zaldato.ChannelNetwork.Connection.Stat
{
    public enum FirstRequestStatus
    {
        NotBegin,
        Requesting,
        Done
    }
}
