// Stand-in for Cysharp UniTask (Cysharp.Threading.Tasks): the UniTask type, its awaiter and the static helpers the game calls.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Cysharp.Threading.Tasks.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Only Update exists here. UniTask's PlayerLoopTiming also names the other player loop stages,
    /// such as FixedUpdate and PostLateUpdate.
    /// </summary>
    public enum PlayerLoopTiming { Update }

    public enum DelayType { DeltaTime, UnscaledDeltaTime, Realtime }

    /// <summary>An awaitable without a result. default(UniTask) is already complete.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        internal readonly UniTaskPromise promise;

        internal UniTask(UniTaskPromise promise) { this.promise = promise; }

        /// <summary>
        /// Here the same UniTask can be awaited any number of times, because its promise is never
        /// reused. In UniTask, a task may be awaited only once.
        /// </summary>
        public Awaiter GetAwaiter() => new Awaiter(promise);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTaskPromise promise;
            internal Awaiter(UniTaskPromise promise) { this.promise = promise; }
            public bool IsCompleted => promise == null || promise.IsDone;
            public void GetResult() { promise?.GetResult(); }
            public void OnCompleted(Action continuation)
            {
                if (promise == null) continuation();
                else promise.OnCompleted(continuation);
            }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }

        // ---- Delay: counts game time (Time.deltaTime per frame) whatever the type and timing ----
        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => UniTaskRunner.Wait(millisecondsDelay / 1000.0, cancellationToken);

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => UniTaskRunner.Wait(delayTimeSpan.TotalSeconds, cancellationToken);

        public static UniTask Delay(TimeSpan delayTimeSpan, DelayType delayType,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => UniTaskRunner.Wait(delayTimeSpan.TotalSeconds, cancellationToken);

        // ---- Yield: continue in the next frame's task step ----
        public static UniTask Yield() => UniTaskRunner.Wait(-1, default);

        public static UniTask Yield(CancellationToken cancellationToken) => UniTaskRunner.Wait(-1, cancellationToken);

        public static UniTask Create(Func<CancellationToken, UniTask> factory, CancellationToken cancellationToken)
        {
            UniTaskRunner.Touch();
            return factory(cancellationToken);
        }

        public static UniTask WhenAll(params UniTask[] tasks) => WhenAll((IEnumerable<UniTask>)tasks);

        /// <summary>Completes when every task has completed; fails with the first failure.</summary>
        public static UniTask WhenAll(IEnumerable<UniTask> tasks)
        {
            UniTaskRunner.Touch();
            var list = new List<UniTask>(tasks);
            var all = new UniTaskPromise();
            int left = list.Count;
            if (left == 0) return default;
            foreach (var task in list)
            {
                var awaiter = task.GetAwaiter();
                Action done = () =>
                {
                    try
                    {
                        awaiter.GetResult();
                        if (--left == 0) all.TrySetResult();
                    }
                    catch (Exception e)
                    {
                        all.TrySetException(e);
                    }
                };
                if (awaiter.IsCompleted) done();
                else awaiter.OnCompleted(done);
            }
            return new UniTask(all);
        }
    }
}
