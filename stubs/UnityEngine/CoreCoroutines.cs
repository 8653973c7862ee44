// Stand-in for the game engine's coroutine and yield types (UnityEngine): Coroutine, WaitForSeconds, AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal double resumeAt = -1;
        internal int resumeFrame;
        internal Coroutine waitFor;
        internal AsyncOperation waitOp;
        internal void ClearWait() { resumeAt = -1; resumeFrame = 0; waitFor = null; waitOp = null; }
        internal void Stop() { done = true; stack.Clear(); }
    }

    // The wait lives in the coroutine, so one instance may be yielded many times.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }


    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal int frames;
        internal bool loading;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
