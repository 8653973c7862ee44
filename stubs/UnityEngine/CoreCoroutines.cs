// Stand-in for the game engine's coroutine and yield types (UnityEngine): Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitUntil, AsyncOperation.
using System;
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
        internal bool done, endOfFrame;
        internal double resumeAt = -1;
        internal int resumeFrame;
        internal Coroutine waitFor;
        internal AsyncOperation waitOp;
        internal void ClearWait() { resumeAt = -1; resumeFrame = 0; endOfFrame = false; waitFor = null; waitOp = null; }
        internal void Stop() { done = true; stack.Clear(); }
    }

    // The wait lives in the coroutine, so one instance may be yielded many times.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal int frames;
        internal bool loading;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
