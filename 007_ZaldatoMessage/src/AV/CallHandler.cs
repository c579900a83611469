// Stand-in for the absent native audio/video engine that the CSharpWrapper callbacks belong to:
// no media passes and no slot is ever filled; it only notes when a call's streams would run.
using Zaldato.CommonLog;

namespace Zaldato.Message.AV
{
    public class CallHandler
    {
        private readonly CallController controller;
        private bool running;

        public CallHandler(CallController controller)
        {
            this.controller = controller;
        }

        public void Start()
        {
            if (running) return;
            running = true;
            LogHelper.Info("[AV] media stand-in: streams of " + controller.Buid + " start; none pass");
        }

        public void OnBuddyAcceptedCall()
        {
            Start();
        }

        public void OnReleaseStream(int streamId)
        {
            LogHelper.Info("[AV] media stand-in: stream " + streamId + " released");
        }

        public void Stop()
        {
            running = false;
        }
    }
}
