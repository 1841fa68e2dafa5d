// Stand-in for Android.OS.Looper, MessageQueue and Handler (Mono.Android): the main thread's
// queue of actions, with idle handlers that run each time it runs dry. The main thread gets a
// SynchronizationContext posting to its looper, so await continuations of UI code come back to it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic]
        static Looper t_Looper;

        readonly Thread _Thread;

        Looper()
        {
            _Thread = Thread.CurrentThread;
            Queue = new MessageQueue();
        }

        public static Looper MainLooper { get; private set; }

        public MessageQueue Queue { get; }

        public bool IsCurrentThread => Thread.CurrentThread == _Thread;

        public static Looper MyLooper() => t_Looper;

        public static void PrepareMainLooper()
        {
            t_Looper = MainLooper = new Looper();
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(MainLooper));
        }

        /// <summary>Runs the queued actions of this thread's looper.</summary>
        public static void Loop()
        {
            var looper = t_Looper;
            while (true)
            {
                var action = looper.Queue.Next();
                if (action == null)
                    continue;
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    // An uncaught exception would end the app's process on a phone; here it is
                    // reported on the screen and the loop goes on.
                    Console.Error.WriteLine(exception);
                    Emulator.Phone.Show("crash: " + exception.GetType().Name + ": " + exception.Message);
                }
                finally
                {
                    looper.Queue.Done();
                }
            }
        }
    }

    public sealed class MessageQueue : Java.Lang.Object
    {
        readonly Queue<Action> _Actions = new Queue<Action>();
        readonly List<IIdleHandler> _IdleHandlers = new List<IIdleHandler>();
        bool _Running;
        bool _IdlePending;

        /// <summary>True when no action waits and none runs.</summary>
        public bool IsIdle
        {
            get
            {
                lock (_Actions)
                    return _Actions.Count == 0 && !_Running;
            }
        }

        /// <summary>Each time the queue runs dry, its idle handlers run once; one that returns
        /// false is removed.</summary>
        public void AddIdleHandler(IIdleHandler handler)
        {
            lock (_Actions)
                _IdleHandlers.Add(handler);
        }

        internal void Enqueue(Action action)
        {
            lock (_Actions)
            {
                _Actions.Enqueue(action);
                Monitor.Pulse(_Actions);
            }
        }

        internal Action Next()
        {
            lock (_Actions)
            {
                while (_Actions.Count == 0)
                {
                    if (_IdlePending && _IdleHandlers.Count > 0)
                    {
                        _IdlePending = false;
                        _Running = true;
                        var handlers = _IdleHandlers.ToArray();
                        return () =>
                        {
                            foreach (var handler in handlers)
                            {
                                if (!handler.QueueIdle())
                                    lock (_Actions)
                                        _IdleHandlers.Remove(handler);
                            }
                        };
                    }
                    Monitor.Wait(_Actions);
                }
                _Running = true;
                _IdlePending = true;
                return _Actions.Dequeue();
            }
        }

        internal void Done()
        {
            lock (_Actions)
                _Running = false;
        }

        public interface IIdleHandler
        {
            bool QueueIdle();
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper _Looper;

        public Handler(Looper looper)
        {
            _Looper = looper;
        }

        public bool Post(Action action)
        {
            _Looper.Queue.Enqueue(action);
            return true;
        }
    }

    sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper _Looper;

        public LooperSynchronizationContext(Looper looper)
        {
            _Looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state) => _Looper.Queue.Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (_Looper.IsCurrentThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                _Looper.Queue.Enqueue(() =>
                {
                    try { d(state); } finally { done.Set(); }
                });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }
}
