// Stand-in for Cysharp UniTask (Cysharp.Threading.Tasks): the method builder that lets `async UniTask` methods compile.
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks.CompilerServices
{
    public struct AsyncUniTaskMethodBuilder
    {
        // Shared by the state machine and its boxed copy; created at the first real await.
        sealed class Runner : UniTaskPromise
        {
            public Action moveNext;
        }

        Runner runner;
        Exception syncError;

        public static AsyncUniTaskMethodBuilder Create() => default;

        public UniTask Task
        {
            get
            {
                if (runner != null) return new UniTask(runner);
                if (syncError == null) return default; // finished without awaiting anything pending
                runner = new Runner();
                runner.TrySetException(syncError);
                return new UniTask(runner);
            }
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult()
        {
            runner?.TrySetResult();
        }

        public void SetException(Exception exception)
        {
            if (runner != null) runner.TrySetException(exception);
            else syncError = exception;
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(GetMoveNext(ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(GetMoveNext(ref stateMachine));
        }

        Action GetMoveNext<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            UniTaskRunner.Touch();
            // Each async call that really awaits gets a new Runner that is never reused. UniTask
            // instead takes its runner objects from a pool and returns them once the result has
            // been read.
            if (runner == null) runner = new Runner(); // set before boxing, so the boxed copy shares it
            if (runner.moveNext == null)
            {
                IAsyncStateMachine boxed = stateMachine;
                runner.moveNext = boxed.MoveNext;
            }
            return runner.moveNext;
        }
    }
}
