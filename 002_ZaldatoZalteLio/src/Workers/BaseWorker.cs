namespace Zaldato.ZalteLio.Workers
{
    public abstract class BaseWorker
    {
        /// <summary>
        /// This flag is private, so derived workers cannot read it directly.
        /// </summary>
        private bool IsRunning = false;
    }
}
