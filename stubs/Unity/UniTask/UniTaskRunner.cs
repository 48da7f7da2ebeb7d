// Stand-in for Cysharp UniTask (Cysharp.Threading.Tasks): the promise behind a UniTask and the frame runner for Delay/Yield.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;
using UnityStandIn;

namespace Cysharp.Threading.Tasks
{
    /// <summary>A pending UniTask: completes once, runs its continuations inline on completion.</summary>
    internal class UniTaskPromise
    {
        enum State { Pending, Succeeded, Faulted }

        State state;
        ExceptionDispatchInfo error;
        bool observed;
        List<Action> continuations;

        public bool IsDone => state != State.Pending;

        public void OnCompleted(Action continuation)
        {
            observed = true;
            if (IsDone) { Run(continuation); return; }
            (continuations ??= new List<Action>()).Add(continuation);
        }

        public void GetResult()
        {
            observed = true;
            if (state == State.Pending) throw new InvalidOperationException("UniTask is not completed yet.");
            error?.Throw();
        }

        public bool TrySetResult()
        {
            if (IsDone) return false;
            state = State.Succeeded;
            Finish();
            return true;
        }

        public bool TrySetException(Exception e)
        {
            if (IsDone) return false;
            state = State.Faulted;
            error = ExceptionDispatchInfo.Capture(e);
            // Nobody awaits yet: remember it, it is logged if still unobserved at the next check point.
            if (continuations == null && !observed && !(e is OperationCanceledException))
                UniTaskRunner.unobserved.Add(this);
            Finish();
            return true;
        }

        internal bool LogIfUnobserved()
        {
            if (observed) return false;
            observed = true;
            Debug.LogException(error.SourceException);
            return true;
        }

        void Finish()
        {
            var list = continuations;
            continuations = null;
            if (list == null) return;
            foreach (var c in list) Run(c);
        }

        static void Run(Action continuation)
        {
            try { continuation(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Runs Delay/Yield waits from the engine's task step (head of each frame).</summary>
    internal static class UniTaskRunner
    {
        sealed class Waiter
        {
            public UniTaskPromise promise;
            public double seconds; // < 0: a Yield
            public double elapsed;
            public CancellationToken token;
        }

        static List<Waiter> waiters = new List<Waiter>();
        internal static readonly List<UniTaskPromise> unobserved = new List<UniTaskPromise>();
        static readonly Action step = Step;

        static UniTaskRunner()
        {
            Engine.TaskStep = step;
            Engine.Resetting += () =>
            {
                waiters = new List<Waiter>();
                unobserved.Clear();
            };
        }

        /// <summary>Makes sure the static constructor ran and the hook is in place.</summary>
        internal static void Touch()
        {
            if (Engine.TaskStep != step) Engine.TaskStep = step;
        }

        internal static UniTask Wait(double seconds, CancellationToken token)
        {
            Touch();
            var promise = new UniTaskPromise();
            if (token.IsCancellationRequested)
                promise.TrySetException(new OperationCanceledException(token));
            else
                waiters.Add(new Waiter { promise = promise, seconds = seconds, token = token });
            return new UniTask(promise);
        }

        /// <summary>One frame: waits registered before this step advance by Time.deltaTime.</summary>
        static void Step()
        {
            LogUnobserved();
            var now = waiters;
            var keep = new List<Waiter>();
            waiters = new List<Waiter>();
            double dt = Time.deltaTime;
            for (int i = 0; i < now.Count; i++)
            {
                var w = now[i];
                if (w.token.IsCancellationRequested)
                {
                    w.promise.TrySetException(new OperationCanceledException(w.token));
                    continue;
                }
                w.elapsed += dt;
                if (w.seconds < 0 || w.elapsed >= w.seconds) w.promise.TrySetResult();
                else keep.Add(w);
            }
            keep.AddRange(waiters); // waits started during this step count from the next frame
            waiters = keep;
            LogUnobserved();
        }

        /// <summary>Logs faults of fire-and-forget UniTasks that nobody awaited.</summary>
        internal static void LogUnobserved()
        {
            if (unobserved.Count == 0) return;
            var list = unobserved.ToArray();
            unobserved.Clear();
            foreach (var p in list) p.LogIfUnobserved();
        }
    }
}
