// Stand-in for Android's main looper (Looper.MainLooper and the UI thread's SynchronizationContext): one queue of main-thread work and timers, run on the thread that pumps it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class AppLoop : SynchronizationContext
    {
        sealed class LoopTimer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State)> work = new Queue<(SendOrPostCallback, object)>();
        readonly List<LoopTimer> timers = new List<LoopTimer>();
        readonly AutoResetEvent wake = new AutoResetEvent(false);
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly List<Exception> errors = new List<Exception>();
        int pendingAsyncVoids;
        TimeSpan lastWork;

        internal AppLoop()
        {
            Thread = Thread.CurrentThread;
        }

        /// <summary>The thread that runs (or last ran) the loop: Android's main thread.</summary>
        internal Thread Thread { get; private set; }

        /// <summary>Runs after every piece of work, as the platform's chance to catch up with what the app changed.</summary>
        internal Action AfterEachItem { get; set; }

        /// <summary>async void methods started on the loop and not finished yet.</summary>
        internal int PendingAsyncVoids => Volatile.Read(ref pendingAsyncVoids);

        /// <summary>Exceptions nothing in the app caught (on Android these would crash it); taken away by TakeErrors.</summary>
        public IReadOnlyList<Exception> TakeErrors()
        {
            lock (gate)
            {
                var taken = errors.ToArray();
                errors.Clear();
                return taken;
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
                work.Enqueue((d, state));
            wake.Set();
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref pendingAsyncVoids);

        public override void OperationCompleted() => Interlocked.Decrement(ref pendingAsyncVoids);

        internal void BeginInvoke(Action action) => Post(_ => action(), null);

        /// <summary>Device.StartTimer: calls back on the loop every interval while the callback returns true.</summary>
        internal void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
                timers.Add(new LoopTimer { Due = clock.Elapsed + interval, Interval = interval, Callback = callback });
            wake.Set();
        }

        /// <summary>Runs the action at once on the calling thread as a piece of main-thread work (the loop's thread and context while it runs).</summary>
        public void RunNow(Action action)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            Thread = Thread.CurrentThread;
            try
            {
                Execute(action);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        /// <summary>Pumps the loop on the calling thread for the given real time.</summary>
        public void RunFor(TimeSpan span)
        {
            Pump(() => false, clock.Elapsed + span);
        }

        /// <summary>
        /// Pumps until the app has settled: no main-thread work for <paramref name="quiet"/>, and no async void
        /// method still running unless the user is being asked something (<paramref name="waitingForUser"/>) or
        /// the quiet has lasted <paramref name="longQuiet"/> (something waiting for a long time); at most <paramref name="cap"/>.
        /// </summary>
        public void RunUntilSettled(TimeSpan quiet, TimeSpan longQuiet, TimeSpan cap, Func<bool> waitingForUser)
        {
            var start = clock.Elapsed;
            lastWork = start;
            Pump(() =>
            {
                var quietFor = clock.Elapsed - lastWork;
                if (quietFor < quiet)
                    return false;
                return PendingAsyncVoids <= 0 || quietFor >= longQuiet || waitingForUser();
            }, start + cap, () => lastWork + quiet);
        }

        void Pump(Func<bool> done, TimeSpan deadline, Func<TimeSpan> nextCheck = null)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            Thread = Thread.CurrentThread;
            try
            {
                while (true)
                {
                    if (RunOne())
                    {
                        if (clock.Elapsed >= deadline)
                            return;
                        continue;
                    }
                    if (done() || clock.Elapsed >= deadline)
                        return;
                    var until = deadline;
                    if (nextCheck != null && nextCheck() < until)
                        until = nextCheck();
                    lock (gate)
                        foreach (var timer in timers)
                            if (timer.Due < until)
                                until = timer.Due;
                    var wait = until - clock.Elapsed;
                    wake.WaitOne(wait < TimeSpan.FromMilliseconds(1) ? TimeSpan.FromMilliseconds(1) : wait);
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        bool RunOne()
        {
            (SendOrPostCallback Callback, object State) item = default;
            LoopTimer due = null;
            lock (gate)
            {
                if (work.Count > 0)
                {
                    item = work.Dequeue();
                }
                else
                {
                    var now = clock.Elapsed;
                    foreach (var timer in timers)
                        if (timer.Due <= now && (due == null || timer.Due < due.Due))
                            due = timer;
                    if (due == null)
                        return false;
                    timers.Remove(due);
                }
            }
            if (due == null)
            {
                Execute(() => item.Callback(item.State));
                lastWork = clock.Elapsed;
            }
            else
            {
                Execute(() =>
                {
                    if (due.Callback())
                    {
                        due.Due = clock.Elapsed + due.Interval;
                        lock (gate)
                            timers.Add(due);
                    }
                });
            }
            return true;
        }

        void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                lock (gate)
                    errors.Add(e);
            }
            try
            {
                AfterEachItem?.Invoke();
            }
            catch (Exception e)
            {
                lock (gate)
                    errors.Add(e);
            }
        }
    }
}
