/*
 * Supplies each plugin's JSON configuration, which ApmSettings.getDynamicConfig returns to its
 * callers.
 */
using Newtonsoft.Json.Linq;

namespace apm_win.src.coreBase
{
    public interface IDynamicConfigProvider
    {
        /**
         * 你需要提供plugin的动态配置
         *
         * @param plugin 需要拉取的插件
         */
        JObject provide(string plugin);
    }
}
