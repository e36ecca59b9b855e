// Part of the phone stand-in: the one UI thread, its SynchronizationContext, the work it started elsewhere, and the count of HTTP requests in flight.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace AndroidStandIn
{
    internal sealed class UiLoop : SynchronizationContext
    {
        /// <summary>Set on the UI thread, so it flows to the work that thread starts (Task.Run, continuations); each thread running such work counts.</summary>
        static readonly AsyncLocal<UiLoop> Origin = new (e => {
            if (!e.ThreadContextChanged) return;
            if (e.PreviousValue is UiLoop p && !p.OnThread) Interlocked.Decrement (ref p._elsewhere);
            if (e.CurrentValue is UiLoop c && !c.OnThread) Interlocked.Increment (ref c._elsewhere);
        });

        readonly Queue<(SendOrPostCallback Callback, object State)> _queue = new ();
        readonly Thread _thread;
        readonly Action<Exception> _crash;
        int _operations, _elsewhere;
        bool _busy, _stopped;

        public UiLoop (Action<Exception> crash)
        {
            _crash = crash;
            _thread = new Thread (Loop) { IsBackground = true, Name = "phone UI thread" };
            _thread.Start ();
        }

        public bool OnThread => Thread.CurrentThread == _thread;

        /// <summary>
        /// No queued work, none running, no async void method still going (beyond <paramref name="waitingOnUser"/> that await a
        /// dialog's answer), no work it started running on another thread, and none queued to start there.
        /// </summary>
        public bool IsIdle (int waitingOnUser) { lock (_queue) return _queue.Count == 0 && !_busy && Volatile.Read (ref _operations) <= waitingOnUser && Volatile.Read (ref _elsewhere) <= 0 && ThreadPool.PendingWorkItemCount == 0; }

        public override void Post (SendOrPostCallback d, object state)
        {
            lock (_queue) {
                if (_stopped) return;
                _queue.Enqueue ((d, state));
                Monitor.Pulse (_queue);
            }
        }

        /// <summary>Runs on the UI thread and waits; an exception thrown there is thrown here.</summary>
        public override void Send (SendOrPostCallback d, object state)
        {
            if (OnThread) { d (state); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim ();
            Post (_ => { try { d (state); } catch (Exception e) { error = e; } finally { done.Set (); } }, null);
            done.Wait ();
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (error).Throw ();
        }

        public override SynchronizationContext CreateCopy () => this;
        public override void OperationStarted () => Interlocked.Increment (ref _operations);
        public override void OperationCompleted () => Interlocked.Decrement (ref _operations);

        /// <summary>Drops queued work and forgets pending async void methods (the app's process ended).</summary>
        public void Clear ()
        {
            lock (_queue) _queue.Clear ();
            Volatile.Write (ref _operations, 0);
        }

        public void Stop ()
        {
            lock (_queue) { _stopped = true; _queue.Clear (); Monitor.Pulse (_queue); }
        }

        void Loop ()
        {
            SetSynchronizationContext (this);
            Origin.Value = this;
            while (true) {
                (SendOrPostCallback Callback, object State) work;
                lock (_queue) {
                    while (_queue.Count == 0 && !_stopped) Monitor.Wait (_queue);
                    if (_stopped) return;
                    work = _queue.Dequeue ();
                    _busy = true;
                }
                try {
                    work.Callback (work.State);
                } catch (Exception e) {
                    _crash (e);
                } finally {
                    lock (_queue) _busy = false;
                }
            }
        }
    }

    /// <summary>Counts HttpClient requests in flight in this process, from the events every HttpClient handler emits.</summary>
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int _inFlight;
        static HttpWatch _instance;

        public static int InFlight => Volatile.Read (ref _inFlight);

        public static void Ensure ()
        {
            lock (typeof (HttpWatch)) {
                if (_instance != null) return;
                _instance = new HttpWatch ();
                DiagnosticListener.AllListeners.Subscribe (_instance);
            }
        }

        public void OnNext (DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe (this);
        }

        public void OnNext (KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Request") Interlocked.Increment (ref _inFlight);
            else if (e.Key == "System.Net.Http.Response") Interlocked.Decrement (ref _inFlight);
        }

        public void OnCompleted () { }
        public void OnError (Exception error) { }
    }
}
