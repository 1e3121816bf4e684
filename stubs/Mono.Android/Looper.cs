// Stand-in for Android's main looper: one thread that runs the device's UI work in order, with a
// SynchronizationContext so that awaits started on it come back to it.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        private static readonly Lazy<Looper> _mainLooper = new Lazy<Looper>(() => new Looper());
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Stopwatch _sinceLastWork = Stopwatch.StartNew();
        private int _busy;
        private int _operations;

        private Looper()
        {
            Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        public static Looper MainLooper => _mainLooper.Value;

        public Thread Thread { get; }

        public bool IsCurrentThread => Thread.CurrentThread == Thread;

        /// <summary>
        /// Queues the action behind the work already waiting on the main thread.
        /// </summary>
        public void Post(Action action)
        {
            Interlocked.Increment(ref _busy);
            _queue.Add(action);
        }

        /// <summary>
        /// True when nothing is queued or running and the thread has been quiet for the given time.
        /// </summary>
        public bool IsIdleFor(TimeSpan quiet)
        {
            lock (_sinceLastWork)
            {
                return Volatile.Read(ref _busy) == 0 && _sinceLastWork.Elapsed >= quiet;
            }
        }

        /// <summary>
        /// Async void methods started on the main thread that have not finished yet.
        /// </summary>
        public int PendingOperations => Volatile.Read(ref _operations);

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                // An exception on the main thread ends the app, as on a device.
                action();
                lock (_sinceLastWork)
                {
                    Interlocked.Decrement(ref _busy);
                    _sinceLastWork.Restart();
                }
            }
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    _looper.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                }
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref _looper._operations);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref _looper._operations);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    public class Bundle : Java.Lang.Object
    {
    }
}
