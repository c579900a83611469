// Stand-in for the absent native MediaProtoX call-signalling engine behind cppcli_titancpp. The
// media engine is not rebuilt and no media server stands behind it: the link never comes up, so
// requests fail through their delegate and listeners only hear the disconnected state.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cppcli_titancpp
{
    /// <summary>A request body, sent as it is.</summary>
    public class JSONRequest
    {
        public byte[] Data { get; }

        public JSONRequest(byte[] data)
        {
            Data = data;
        }
    }

    public class JSONResponse
    {
        public byte[] Data { get; }

        public JSONResponse(byte[] data)
        {
            Data = data;
        }
    }

    /// <summary>Receives the response or the error code of one request, or a push.</summary>
    public abstract class JSONDelegate
    {
        public abstract int OnResponse(JSONResponse response);
        public abstract void OnError(int errorCode);
    }

    internal partial class MediaProtoXCppProxy
    {
        /// <summary>Error code for a request made while the link is down.</summary>
        internal const int NotConnected = -1;

        private readonly List<MediaStateListener> listeners = new List<MediaStateListener>();

        public override void SendJSONWithParams(JSONRequest request, string resMethod, JSONDelegate @delegate, SendParams @params)
        {
            Task.Run(() => @delegate?.OnError(NotConnected));
        }

        public override void CancelJSONRequest(string resMethod, long seqId) { }

        /// <summary>No push arrives without a link.</summary>
        public override void RegisterPush(string method, JSONDelegate @delegate) { }

        public override void StartAndKeepConnected()
        {
            Disconnect();
        }

        public override void Disconnect()
        {
            MediaStateListener[] current;
            lock (listeners) current = listeners.ToArray();
            foreach (MediaStateListener listener in current) listener.OnStateChange(true, GetState());
        }

        /// <summary>0: disconnected.</summary>
        public override int GetState() { return 0; }

        public override void AddStateListener(MediaStateListener listener)
        {
            lock (listeners) listeners.Add(listener);
        }

        public override void OnForegroundChanged(bool foreground) { }
        public override void OnNetworkChanged(MediaNetworkType network) { }
        public override void OnSettingsChanged(Dictionary<int, string> settings) { }
    }

    // Proxies for listeners that native code would own; the stand-in has none behind them.
    internal partial class MediaEventListenerCppProxy
    {
        public override void OnAddrRequestFail(int errCode) { }
        public override void OnLoginFail(int errCode) { }
    }

    internal partial class MediaStateListenerCppProxy
    {
        public override void OnStateChange(bool isLongLink, int newState) { }
    }
}
