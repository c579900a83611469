// Stand-in for the absent native titancpp engine's entry point and the host interfaces it calls
// back (logger, environment, statistics). The engine is managed; see Nerv.cs for its transfers.
using System.Collections.Generic;

namespace cppcli_titancpp
{
    /// <summary>
    /// The engine instance. Its members are not abstract because the wrapper's TitancppCppProxy,
    /// which Init hands out, declares none of them.
    /// </summary>
    public abstract class Titancpp
    {
        private Logger logger;
        private NervCppProxy nerv;

        public static Titancpp Init(Logger logger, EnvironmentInfoProvider env, ReportDelegate reporter)
        {
            Titancpp engine = new TitancppCppProxy();
            engine.logger = logger;
            return engine;
        }

        /// <summary>Transfers go to a loopback server, so availability is only logged.</summary>
        public void OnNetworkChanged(bool available)
        {
            logger?.LogI("titancpp", "network available=" + available);
        }

        /// <summary>Only logged: the stand-in runs transfers alike in both states.</summary>
        public void OnForegroundChanged(bool foreground)
        {
            logger?.LogI("titancpp", "foreground=" + foreground);
        }

        public Nerv InitNerv(NervConfig config)
        {
            nerv = new NervCppProxy(config, logger);
            return nerv;
        }

        /// <summary>Stops every transfer still running.</summary>
        public void Destroy()
        {
            nerv?.CancelAll();
        }
    }

    /// <summary>Engine log sink; levels rank D=0, V=1, I=2, W=3, E=4.</summary>
    public abstract class Logger
    {
        public abstract int Level();
        public abstract void LogD(string tag, string msg);
        public abstract void LogV(string tag, string msg);
        public abstract void LogI(string tag, string msg);
        public abstract void LogW(string tag, string msg);
        public abstract void LogE(string tag, string msg);
    }

    public abstract class EnvironmentInfoProvider
    {
        public abstract int Appid();
        public abstract string ConfigDir();
        public abstract string CountryCode();
        public abstract int Uid32();
        public abstract long Uid64();
    }

    public abstract class ReportDelegate
    {
        public abstract void ReportStat(string eventId, Dictionary<string, string> data, bool delay);
        public abstract void ReportStatBaseEvent(byte[] msg, int uri, bool delay);
    }
}
