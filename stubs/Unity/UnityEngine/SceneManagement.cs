// Stand-in for UnityEngine.SceneManagement (Unity engine): SceneManager.LoadSceneAsync and GetActiveScene, plus an awaitable AsyncOperation.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The load happens at the head of the next frame: every root not kept by DontDestroyOnLoad is destroyed and Scenes/&lt;name&gt; is built.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.pendingLoads.Add((sceneName, op));
            return op;
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        List<Action> continuations = new List<Action>();

        public bool isDone { get; private set; }

        internal void Complete()
        {
            isDone = true;
            foreach (Action c in continuations) Engine.Post(c);
            continuations.Clear();
        }

        public Awaiter GetAwaiter() => new Awaiter(this);

        public readonly struct Awaiter : INotifyCompletion
        {
            readonly AsyncOperation op;
            internal Awaiter(AsyncOperation op) { this.op = op; }
            public bool IsCompleted => op.isDone;
            public void OnCompleted(Action continuation)
            {
                if (op.isDone) Engine.Post(continuation);
                else op.continuations.Add(continuation);
            }
            public void GetResult() { }
        }
    }
}
