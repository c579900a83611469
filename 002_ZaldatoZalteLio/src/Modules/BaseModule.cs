namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// Base of every statistics event. The class's ZensalioDataStatistic gives the event id and
    /// the marked properties its fields; ZalteLioManager.ReadyReport turns it into a report.
    /// </summary>
    public abstract class BaseModule
    {
    }
}
