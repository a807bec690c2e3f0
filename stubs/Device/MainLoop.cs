// The phone's main loop: one thread runs what is posted to it, as Android's main looper does.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Device
{
    public class MainLoop : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback Callback, object State)> _queue = new Queue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_queue)
            {
                _queue.Enqueue((d, state));
                Monitor.PulseAll(_queue);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Current == this)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            Post(s =>
            {
                d(s);
                done.Set();
            }, state);
            done.Wait();
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Runs one posted item, or waits up to the timeout for one to come; false when none ran.
        /// </summary>
        public bool RunOne(TimeSpan wait)
        {
            (SendOrPostCallback Callback, object State) item;
            lock (_queue)
            {
                if (_queue.Count == 0 && (wait <= TimeSpan.Zero || !Monitor.Wait(_queue, wait) || _queue.Count == 0))
                {
                    return false;
                }
                item = _queue.Dequeue();
            }
            item.Callback(item.State);
            return true;
        }
    }
}
