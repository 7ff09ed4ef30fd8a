/*
 * Counts the threads running inside a service, and lets Stop refuse new entries and wait for the
 * running ones to leave. Enter succeeds only between Start and Stop, and each successful Enter
 * must be matched by exactly one Exit.
 */
using System.Threading;

namespace GlobalIndex.Library.Threading
{
    public class IndexServiceMonitor
    {
        #region Private Static Data Members
        /// <summary>
        /// Static, so all instances share one lock. An Exit in any instance wakes the Stop waiters
        /// of all instances, and each rechecks its own count.
        /// </summary>
        private static readonly object lockObject = new object();
        #endregion Private Static Data Members

        #region Private Data Members
        private int _numberRunningThreads;
        private volatile bool _running;
        #endregion Private Data Members

        #region Public Methods
        public void Start()
        {
            _running = true;
        }

        public bool Enter()
        {
            bool ret = false;
            lock (lockObject)
            {
                if (_running)
                {
                    _numberRunningThreads++;
                    ret = true;
                }
            }
            return ret;
        }

        public void Exit()
        {
            lock (lockObject)
            {
                _numberRunningThreads--;
                Monitor.PulseAll(lockObject);
            }
        }

        public bool Stop(int p_timeout)
        {
            bool ret = true;

            lock (lockObject)
            {
                _running = false;
                while (_numberRunningThreads > 0)
                {
                    // The timeout restarts with every wake-up, so false comes back only when a
                    // single wait passes with no pulse while threads remain.
                    ret = Monitor.Wait(lockObject, p_timeout);
                    if (ret == false)
                    {
                        break;
                    }
                }
            }

            return ret;
        }
        #endregion Public Methods
    }
}
