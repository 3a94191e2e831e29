// Stands in for the phone's main thread: one loop with its SynchronizationContext, where posted
// work, timers and the animation ticker run, and which tells when the app is idle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ObteMex.Phone
{
    public class MainLoop : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<(DateTime due, Action action)> timers = new List<(DateTime, Action)>();
        readonly ManualResetEventSlim idle = new ManualResetEventSlim(false);
        int pendingOperations;

        public Thread Thread { get; private set; }
        /// <summary>Answers whether the app waits for the person (an alert or prompt is open).</summary>
        public Func<bool> WaitingForPerson = () => false;
        /// <summary>Runs after each piece of work, on the loop (the platform's lifecycle pass).</summary>
        public Action AfterWork = () => { };
        Exception lastError;

        /// <summary>The exception that the app left unhandled on the main thread since the last call, if any.</summary>
        public Exception TakeError() => Interlocked.Exchange(ref lastError, null);

        public void Start()
        {
            Thread = new Thread(Run) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim(false))
            {
                Enqueue(() =>
                {
                    try { d(state); } catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) throw error;
        }

        public override SynchronizationContext CreateCopy() => this;
        public override void OperationStarted() => Interlocked.Increment(ref pendingOperations);
        public override void OperationCompleted() => Interlocked.Decrement(ref pendingOperations);

        public void Enqueue(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                idle.Reset();
                Monitor.PulseAll(gate);
            }
        }

        public void AddTimer(TimeSpan after, Action action)
        {
            lock (gate)
            {
                timers.Add((DateTime.UtcNow + after, action));
                idle.Reset();
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Waits until the loop has no work, no timer soon and no request in flight.</summary>
        public bool WaitIdle(TimeSpan timeout)
        {
            lock (gate)
            {
                idle.Reset();
                Monitor.PulseAll(gate);
            }
            return idle.Wait(timeout);
        }

        void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action next = null;
                lock (gate)
                {
                    DateTime now = DateTime.UtcNow;
                    int dueIndex = timers.FindIndex(t => t.due <= now);
                    if (queue.Count > 0)
                        next = queue.Dequeue();
                    else if (dueIndex >= 0)
                    {
                        next = timers[dueIndex].action;
                        timers.RemoveAt(dueIndex);
                    }
                    else
                    {
                        bool timerSoon = timers.Exists(t => t.due <= now.AddMilliseconds(300));
                        if (!timerSoon && (Volatile.Read(ref pendingOperations) <= 0 || WaitingForPerson()))
                            idle.Set();
                        int wait = timers.Count == 0 ? 50 : Math.Max(1, Math.Min(50, (int)(timers.Min(t => t.due) - now).TotalMilliseconds));
                        Monitor.Wait(gate, wait);
                        continue;
                    }
                }
                try
                {
                    next();
                    AfterWork();
                }
                catch (Exception e)
                {
                    lastError = e;
                    Console.Error.WriteLine($"[phone] unhandled exception on the main thread: {e}");
                }
            }
        }
    }
}
