/*
 * Sink supplied by the host that receives file and network statistics records.
 */
namespace setting
{
    public interface SettingStatics
    {
        void doStat(StatData data);
    }
}
