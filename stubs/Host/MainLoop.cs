// Stands in for the phone platform: its UI thread loop (a single-thread SynchronizationContext).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace NorvoNo.Host
{
    // Runs posted work on the thread that pumps it; that thread is the app's "main thread".
    public sealed class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue =
            new BlockingCollection<(SendOrPostCallback, object)>();
        private int _pendingOperations;
        private volatile int _mainThreadId = -1;

        // No async void operation is pending and no work is queued.
        public bool IsIdle => Volatile.Read(ref _pendingOperations) == 0 && _queue.Count == 0;

        public bool IsMainThread => Environment.CurrentManagedThreadId == _mainThreadId;

        // Makes the calling thread the main thread and installs the loop on it.
        public void Attach()
        {
            _mainThreadId = Environment.CurrentManagedThreadId;
            SetSynchronizationContext(this);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                Post(_ =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                done.Wait();
                if (error != null)
                {
                    throw new InvalidOperationException("Work sent to the main loop failed.", error);
                }
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        // Async void methods report here (the compiler's builder calls these).
        public override void OperationStarted() => Interlocked.Increment(ref _pendingOperations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _pendingOperations);

        // Runs posted work until `until` holds. The timeout only guards against a hang: it throws.
        // Exceptions thrown by posted work (for example from async void handlers) surface here.
        private static readonly TimeSpan _slice = TimeSpan.FromMilliseconds(10);

        public void Pump(Func<bool> until, TimeSpan timeout)
        {
            Attach();
            var clock = Stopwatch.StartNew();
            while (true)
            {
                while (_queue.TryTake(out var work))
                {
                    work.Callback(work.State);
                    if (until())
                    {
                        return;
                    }
                }
                if (until())
                {
                    return;
                }
                var left = timeout - clock.Elapsed;
                if (left <= TimeSpan.Zero)
                {
                    throw new TimeoutException($"The main loop did not reach the expected state within {timeout}.");
                }
                // Waits in short slices: `until` may also turn true off the loop (a task finishing on the pool).
                if (_queue.TryTake(out var next, left < _slice ? left : _slice))
                {
                    next.Callback(next.State);
                }
            }
        }

        // Runs the work queued so far (and what it queues) without waiting for anything else.
        public void RunQueued()
        {
            Attach();
            while (_queue.TryTake(out var work))
            {
                work.Callback(work.State);
            }
        }
    }
}
