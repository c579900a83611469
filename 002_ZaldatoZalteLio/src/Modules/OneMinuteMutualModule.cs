/*
 * Reports a fixed count of active seconds; the value is set once in the constructor and read
 * through MutualValue, which has no setter.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic(eventName: "01000100")]
    public class OneMinuteMutualModule : BaseModule
    {
        #region Message fields
        private readonly int mutualValue;
        #endregion

        /// <param name="mutualValue">seconds the app was active</param>
        public OneMinuteMutualModule(int mutualValue)
        {
            // OneMinuteMutualWorker passes 15 here, the whole seconds of its report interval.
            this.mutualValue = mutualValue;
        }

        [ZensalioDataStatistic(null, "mutual_value")]
        public int MutualValue
        {
            get { return mutualValue; }
        }
    }
}
