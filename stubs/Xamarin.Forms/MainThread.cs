// Stands in for the Android UI thread under Xamarin.Forms: one "main" thread with a message queue and a
// SynchronizationContext, so awaits in event handlers come back to it as on a phone. It also counts running
// async-void handlers, which lets the console tell when a command has settled.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Xamarin.Forms
{
    internal static class MainThread
    {
        sealed class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref running);
            public override void OperationCompleted() { Interlocked.Decrement(ref running); Wake(); }
            public override SynchronizationContext CreateCopy() => this;
        }

        static readonly object gate = new object();
        static readonly Queue<Action> queue = new Queue<Action>();
        static Thread thread;
        static bool busy;
        static int running;              // async-void handlers started and not yet finished
        static long lastActivity;        // Environment.TickCount64 of the last queued or finished item
        internal static readonly SynchronizationContext SyncContext = new Context();

        /// <summary>Unhandled exceptions from the main thread (the console shows them).</summary>
        internal static event Action<Exception> UnhandledException;

        public static bool IsMainThread => Thread.CurrentThread == thread;
        public static int RunningHandlers => Volatile.Read(ref running);

        /// <summary>A new app's start: handlers of an app left while they waited (e.g. on a dialog it never got an answer to)
        /// will not finish, and must not keep the new app from settling.</summary>
        internal static void ForgetRunningHandlers() => Interlocked.Exchange(ref running, 0);

        static void EnsureStarted()
        {
            lock (gate)
            {
                if (thread != null) return;
                thread = new Thread(Loop) { IsBackground = true, Name = "Xamarin.Forms main" };
                thread.Start();
            }
        }

        public static void Enqueue(Action action)
        {
            EnsureStarted();
            lock (gate) { queue.Enqueue(action); lastActivity = Environment.TickCount64; Monitor.PulseAll(gate); }
        }

        static void Wake() { lock (gate) { lastActivity = Environment.TickCount64; Monitor.PulseAll(gate); } }

        /// <summary>Runs the action now when on the main thread (or when no main thread runs yet), else queues it.</summary>
        public static void RunOrPost(Action action)
        {
            if (IsMainThread || thread == null) action(); else Enqueue(action);
        }

        /// <summary>Runs the action on the main thread and waits for it (inline when already there).</summary>
        public static void Invoke(Action action)
        {
            if (IsMainThread) { action(); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Invoke<T>(Func<T> func) { T r = default; Invoke(() => { r = func(); }); return r; }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(SyncContext);
            while (true)
            {
                Action next;
                lock (gate)
                {
                    while (queue.Count == 0) { busy = false; Monitor.PulseAll(gate); Monitor.Wait(gate); }
                    next = queue.Dequeue();
                    busy = true;
                }
                try { next(); }
                catch (Exception e)
                {
                    if (UnhandledException != null) UnhandledException(e);
                    else Console.Error.WriteLine("Unhandled exception on the main thread: " + e);
                }
                finally { lock (gate) lastActivity = Environment.TickCount64; }
            }
        }

        /// <summary>
        /// Waits until the main thread has settled: nothing queued, nothing running, and either no async handler still
        /// running or the ones left wait for the user (<paramref name="waitingForUser"/>), with <paramref name="quietMs"/>
        /// of calm for work coming back from other threads. Gives up after <paramref name="timeoutMs"/>.
        /// </summary>
        public static bool WaitIdle(Func<bool> waitingForUser, int quietMs, int timeoutMs)
        {
            EnsureStarted();
            if (IsMainThread) return false;
            long deadline = Environment.TickCount64 + timeoutMs;
            lock (gate)
            {
                while (true)
                {
                    long now = Environment.TickCount64;
                    bool calm = queue.Count == 0 && !busy && now - lastActivity >= quietMs;
                    if (calm && (RunningHandlers <= 0 || waitingForUser())) return true;
                    if (now >= deadline) return false;
                    Monitor.Wait(gate, (int)Math.Max(1, Math.Min(quietMs, deadline - now)));
                }
            }
        }
    }
}
