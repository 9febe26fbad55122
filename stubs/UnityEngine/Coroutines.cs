// Stand-in for Unity's yield instructions: Coroutine, WaitForSeconds, WaitForSecondsRealtime, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    // A yielded IEnumerator runs as a nested routine, so a custom instruction waits while keepWaiting.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float time;
        double until = -1;
        public WaitForSecondsRealtime(float time) => this.time = time;

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.unscaledNow + time;
                if (Time.unscaledNow < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        object waitFor;
        int yieldFrame;
        double until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        internal bool Due => Time.frameCount > yieldFrame && waitFor switch
        {
            WaitForSeconds => Time.now >= until,
            Coroutine other => other.done,
            AsyncOperation operation => operation.isDone,
            _ => true,
        };

        // Runs the routine up to its next yield.
        internal void Step()
        {
            while (!done)
            {
                var routine = routines.Peek();
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (!more)
                {
                    routines.Pop();
                    done = routines.Count == 0;
                    continue;
                }
                if (routine.Current is IEnumerator nested) { routines.Push(nested); continue; }
                waitFor = routine.Current;
                yieldFrame = Time.frameCount;
                if (waitFor is WaitForSeconds w) until = Time.now + w.seconds;
                return;
            }
        }
    }
}
