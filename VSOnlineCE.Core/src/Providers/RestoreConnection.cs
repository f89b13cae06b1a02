// Retries the service in the background until it answers.
using System;
using System.Threading;
using VSOnlineCE.Core.VSOnlineService;
using VSWebService.Core;

namespace VSOnlineCE.Core.Providers
{
    /// <summary>
    /// Start begins the retries (once; again after Stop, also from inside the event handler);
    /// ConnectionRestored is raised from the retry thread when the service answers.
    /// </summary>
    internal sealed class RestoreConnection
    {
        private const int RetryInterval = 2000;
        private readonly object _lock = new object();
        private bool _running;
        /// <summary>
        /// Incremented on every Start. A retry thread keeps the value it started with and quits
        /// once the value moves on, so Stop followed by Start never leaves two threads retrying.
        /// </summary>
        private int _generation;

        public event EventHandler ConnectionRestored;

        public void Start()
        {
            lock (_lock)
            {
                // A second Start while a run is active does nothing. This includes a Start from a
                // ConnectionRestored handler, since _running is still true then.
                if (_running)
                {
                    return;
                }
                _running = true;
                int generation = ++_generation;
                var thread = new Thread(delegate() { Retry(generation); });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                // Only clears the flag. The thread notices at its next wake-up, up to 2000 ms
                // later, and exits without calling the service.
                _running = false;
            }
        }

        private bool IsCurrent(int generation)
        {
            lock (_lock)
            {
                return _running && generation == _generation;
            }
        }

        private void Retry(int generation)
        {
            while (true)
            {
                // Waits 2000 ms before every attempt, including the first.
                Thread.Sleep(RetryInterval);
                if (!IsCurrent(generation))
                {
                    return;
                }
                try
                {
                    Client.GetState(RequestHelper.CreateWithCredentials<Request>());
                }
                catch (IDScan.CE.Net.WebException)
                {
                    // A web failure leads to another wait and another attempt.
                    continue;
                }
                // The event fires on this background thread.
                EventHandler handler = ConnectionRestored;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
                lock (_lock)
                {
                    // If the handler ran Stop and then Start, _generation has moved on and the new
                    // run's _running must stay true, so only the same generation clears it.
                    if (generation == _generation)
                    {
                        _running = false;
                    }
                }
                return;
            }
        }
    }
}
