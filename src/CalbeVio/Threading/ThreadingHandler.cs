/*
 * Delays actions until a later Update of its singleton component. QueueOnMainThread stores each
 * action with its due time, Time.time plus the delay. Update takes the due entries out under the
 * lock and runs them after releasing it, so an action may queue another one, as PubNativeAd's
 * retries do. An action queued while others run waits at least for the next Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalbeVio.Threading
{
    /// <summary>
    /// Runs queued actions on the main thread, each in the first Update after its delay.
    /// </summary>
    public class ThreadingHandler : Singleton.Singleton<ThreadingHandler>
    {
        private readonly List<KeyValuePair<float, Action>> _queue = new List<KeyValuePair<float, Action>>();

        public void QueueOnMainThread(Action action, float seconds)
        {
            lock (_queue)
            {
                _queue.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
            }
        }

        void Update()
        {
            List<KeyValuePair<float, Action>> due;
            lock (_queue)
            {
                // Both calls test the same condition inside one lock, and Time.time holds still
                // within a frame, so exactly the entries copied out are removed.
                due = _queue.FindAll(entry => entry.Key <= Time.time);
                _queue.RemoveAll(entry => entry.Key <= Time.time);
            }
            foreach (KeyValuePair<float, Action> entry in due)
            {
                entry.Value();
            }
        }
    }
}
