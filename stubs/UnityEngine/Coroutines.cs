// Stand-in for Unity's coroutines and yield instructions: run from the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>
    /// Unlike Unity's, this class does not implement IEnumerator, so Ready reads keepWaiting
    /// directly instead of stepping it as a nested routine.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float seconds;
        private float until = -1;

        public WaitForSecondsRealtime(float time) { seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0)
                    until = Time.realtimeSinceStartup + seconds;
                bool wait = Time.realtimeSinceStartup < until;
                if (!wait)
                    until = -1;
                return wait;
            }
        }
    }

    /// <summary>
    /// Resumes in the second Run pass, after Update and the ordinary coroutine pass, because there
    /// is no rendering step here for Unity's end of frame to follow.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Has no case in Ready, so it resumes on the next frame like a null yield, because this player
    /// has no FixedUpdate step for Unity's resume point.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
    }

    internal static class Coroutines
    {
        internal static List<Coroutine> All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            All.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in All)
            {
                if (co.owner == (object)owner)
                    co.done = true;
            }
        }

        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine co in All.ToArray())
            {
                if (!co.done && (co.waitFor is WaitForEndOfFrame) == endOfFrame && Ready(co))
                    Advance(co);
            }
            All.RemoveAll(co => co.done);
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case WaitForEndOfFrame _:
                    return true;
                case WaitForSeconds _:
                    return Engine.Frame > co.waitFrame && Time.time >= co.waitUntil;
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                default:
                    return Engine.Frame > co.waitFrame;
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                    return;
                if (!moved)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = y;
                co.waitFrame = Engine.Frame;
                if (y is WaitForSeconds w)
                    co.waitUntil = Time.time + w.seconds;
                return;
            }
        }
    }
}
