// Stand-in for the Android main thread: one looper thread whose SynchronizationContext runs posted work
// and counts async-void operations, so the host can tell when the app is idle.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.App
{
    /// <summary>
    /// Runs posted work one item at a time on a single background looper thread; RunUntilIdle
    /// blocks until the queue is empty, nothing runs and started operations are all completed, then
    /// rethrows the first exception a work item threw.
    /// </summary>
    internal sealed class SyncContext : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly List<ExceptionDispatchInfo> errors = new List<ExceptionDispatchInfo>();
        readonly Thread thread;
        int outstanding;
        bool running;

        internal static readonly SyncContext Main = new SyncContext();

        SyncContext()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        internal bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue((d, state));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// The base SynchronizationContext runs Send's delegate on the calling thread; here it runs
        /// on the looper, and the caller blocks until it ends.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            Post(_ => { try { d(state); } finally { done.Set(); } }, null);
            done.Wait();
        }

        public override void OperationStarted()
        {
            lock (gate)
                outstanding++;
        }

        public override void OperationCompleted()
        {
            lock (gate)
            {
                outstanding--;
                Monitor.PulseAll(gate);
            }
        }

        internal void Post(Action action) => Post(_ => action(), null);

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback d, object state) item;
                lock (gate)
                {
                    while (queue.Count == 0)
                        Monitor.Wait(gate);
                    item = queue.Dequeue();
                    running = true;
                }
                try
                {
                    item.d(item.state);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("E/main: " + ex);
                    lock (gate)
                        errors.Add(ExceptionDispatchInfo.Capture(ex));
                }
                finally
                {
                    lock (gate)
                    {
                        running = false;
                        Monitor.PulseAll(gate);
                    }
                }
            }
        }

        bool Idle => queue.Count == 0 && !running && outstanding <= 0;

        // Waits until no work is queued and no operation is outstanding, then rethrows the first
        // exception the app code threw on the looper meanwhile.
        internal void RunUntilIdle(int timeoutMs)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (gate)
            {
                while (true)
                {
                    while (!Idle)
                    {
                        var left = deadline - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero)
                            throw new TimeoutException($"The app did not become idle within {timeoutMs} ms ({queue.Count} queued, {outstanding} operations outstanding).");
                        Monitor.Wait(gate, left);
                    }
                    // Let continuations already on their way (un-awaited tasks) arrive before calling it idle.
                    Monitor.Wait(gate, 20);
                    if (Idle)
                        break;
                }
                if (errors.Count > 0)
                {
                    var first = errors[0];
                    errors.Clear();
                    first.Throw();
                }
            }
        }
    }
}
