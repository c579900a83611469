/*
 * Holds the run mode and an optional dynamic-config source, built through the nested Builder,
 * whose mode field defaults to RELEASE. Each mode check compares against a single ApmSettingsMode
 * value, so exactly one returns true. getDynamicConfig passes the plugin name to the provider, or
 * returns an empty JObject when no provider was set.
 */
using Newtonsoft.Json.Linq;

namespace apm_win.src.coreBase
{
    public class ApmSettings
    {
        private ApmSettingsMode mode;
        private IDynamicConfigProvider configProvider;

        public class Builder
        {
            public ApmSettingsMode mode = ApmSettingsMode.RELEASE;
            public IDynamicConfigProvider configProvider;

            public Builder()
            {

            }

            public ApmSettings build()
            {
                return new ApmSettings(this);
            }
        }

        /// <summary>
        /// Values are copied from the builder here; changing the builder afterwards does not affect
        /// this instance.
        /// </summary>
        public ApmSettings(Builder builder)
        {
            mode = builder.mode;
            configProvider = builder.configProvider;
        }

        public JObject getDynamicConfig(string plugin)
        {
            if (configProvider == null)
            {
                return new JObject();
            }
            return configProvider.provide(plugin);
        }

        public bool isDevMode()
        {
            return mode == ApmSettingsMode.DEV;
        }

        public bool isTestMode()
        {
            return mode == ApmSettingsMode.TEST;
        }

        public bool isReleaseMode()
        {
            return mode == ApmSettingsMode.RELEASE;
        }

        public bool isAlphaMode()
        {
            return mode == ApmSettingsMode.ALPHA;
        }
        
    }
}
