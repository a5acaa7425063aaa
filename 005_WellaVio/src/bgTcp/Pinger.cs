/*
 * Checks a connection by sending a ping on a timer every interval and counting ticks since the
 * last Reset; once the count passes the limit, the timer is disposed and OnPingFail is raised.
 */
using System.Threading;
using Core.Comunications;
using WellaVio;

namespace bgTcp
{
    /// <summary>
    /// Sends ConnectionFrame.Ping through the client every interval. When more than maxMisses
    /// intervals pass without Reset, it stops and raises OnPingFail.
    /// </summary>
    public class Pinger
    {
        private readonly CTcpClient _client;
        private readonly int _interval;
        private readonly int _maxMisses;
        private int _misses;
        private Timer _timer;
        private readonly object _key = new object();

        public event Sub OnPingFail;

        public Pinger(CTcpClient client, int intervalSec, int maxMisses)
        {
            _client = client;
            _interval = intervalSec * 1000;
            _maxMisses = maxMisses;
        }

        public void Start()
        {
            lock (_key)
            {
                // Restarting zeroes the count but keeps a running timer, whose first tick comes
                // one full interval after it was created.
                _misses = 0;
                if (_timer == null)
                    _timer = new Timer(Tick, null, _interval, _interval);
            }
        }

        public void Stop()
        {
            lock (_key)
            {
                if (_timer != null)
                    _timer.Dispose();
                _timer = null;
            }
        }

        public void Reset() => Interlocked.Exchange(ref _misses, 0);

        private void Tick(object state)
        {
            if (_timer == null)
                return;
            // With maxMisses 3 and no Reset, ticks one to three send pings and the fourth stops
            // the timer; Stop runs before the event, so a handler may call Start again.
            if (Interlocked.Increment(ref _misses) > _maxMisses)
            {
                Stop();
                OnPingFail?.Invoke();
                return;
            }
            _client.Send(ConnectionFrame.Ping);
        }
    }
}
