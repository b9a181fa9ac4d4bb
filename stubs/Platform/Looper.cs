// Stand-in for Android's main thread (Looper.MainLooper) and the MAUI dispatcher that runs on it,
// plus the device log: every stand-in writes one line here for each thing the app asks of the
// device, and the host runner and the tests read it.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace Android.OS
{
    /// <summary>
    /// One line for each thing the app asks of the device or shows in the page; printed and kept.
    /// </summary>
    public static class DeviceLog
    {
        public static readonly List<string> Lines = new();

        public static void Write(string line)
        {
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
        }
    }

    /// <summary>
    /// The main thread's message queue. Work posted from any thread, delayed work and async
    /// continuations run one at a time on the thread that calls Run or RunUntilIdle.
    /// </summary>
    public class Looper : SynchronizationContext
    {
        public static Looper MainLooper { get; } = new();

        readonly BlockingCollection<Action> _queue = new();
        int _pendingDelayed;

        public override void Post(SendOrPostCallback d, object? state) => _queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object? state) => d(state);

        public void Post(Action action) => _queue.Add(action);

        public void PostDelayed(TimeSpan delay, Action action)
        {
            Interlocked.Increment(ref _pendingDelayed);
            _ = Task.Delay(delay).ContinueWith(_ => _queue.Add(() =>
            {
                Interlocked.Decrement(ref _pendingDelayed);
                action();
            }));
        }

        public bool HasDelayedWork => Volatile.Read(ref _pendingDelayed) > 0;

        /// <summary>Raised on the main thread whenever the queue runs empty.</summary>
        public event Action? Idle;

        /// <summary>
        /// Runs queued work until the queue is empty (and, when asked, no delayed work is waiting).
        /// An exception that escapes the app's code ends the loop, as an uncaught exception ends
        /// an Android app.
        /// </summary>
        public void RunUntilIdle(bool waitForDelayed = false) => Run(() => !waitForDelayed || !HasDelayedWork);

        /// <summary>Runs queued and delayed work as it comes, until done() holds with the queue empty.</summary>
        public void Run(Func<bool> done)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                while (true)
                {
                    if (!_queue.TryTake(out var action))
                    {
                        if (done()) return;
                        if (!_queue.TryTake(out action, 50)) continue;
                    }
                    action();
                    if (_queue.Count == 0) Idle?.Invoke();
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }

    /// <summary>
    /// The MAUI dispatcher of the main thread; the host runner hands it to DispatcherProvider.SetCurrent.
    /// </summary>
    public class LooperDispatcher : IDispatcher, IDispatcherProvider
    {
        readonly Looper _looper;

        public LooperDispatcher(Looper looper) => _looper = looper;

        public bool IsDispatchRequired => SynchronizationContext.Current != _looper;

        public bool Dispatch(Action action)
        {
            _looper.Post(action);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            _looper.PostDelayed(delay, action);
            return true;
        }

        public IDispatcherTimer CreateTimer() => throw new NotSupportedException("No timer is used by the app.");

        public IDispatcher? GetForCurrentThread() => this;
    }
}
