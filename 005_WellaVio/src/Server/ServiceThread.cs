/*
 * Starts the assigned IServer on a new thread and passes Stop to the same server. Both calls
 * return at once when Server is null.
 */
namespace WellaVio.Server
{
    public class ServiceThread
    {
        private System.Threading.Thread Thread;

        public IServer Server { get; set; }

        public void Start()
        {
            if (Server == null) return;
            Thread = new System.Threading.Thread(() => Server.Start());
            Thread.Start();
        }
        public void Stop()
        {
            if (Server == null) return;
            // Stop only calls Server.Stop; it neither waits for the thread nor clears it.
            Server.Stop();
        }
    }
}
