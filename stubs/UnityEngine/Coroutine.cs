// Stand-in for UnityEngine.Coroutine and the yield instructions (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil, WaitWhile, CustomYieldInstruction): EngineLoop resumes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Other }

        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour _owner;
        private object _waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Routine = routine;
            _stack.Push(routine);
        }

        internal IEnumerator Routine { get; private set; }
        internal bool IsFinished { get; private set; }
        internal Wait WaitKind { get; private set; }
        internal int YieldFrame { get; private set; }
        internal double ResumeTime { get; private set; }

        internal void Stop()
        {
            if (IsFinished) return;
            IsFinished = true;
            _stack.Clear();
            _owner.Forget(this);
        }

        // Whether the thing yielded on lets this coroutine go on in the given phase.
        internal bool Ready(Wait phase)
        {
            if (IsFinished) return false;
            switch (WaitKind)
            {
                case Wait.NextFrame:
                    return phase == Wait.NextFrame && Time.frameCount > YieldFrame;
                case Wait.Seconds:
                    return phase == Wait.NextFrame && Time.frameCount > YieldFrame && Time.timeAsDouble >= ResumeTime;
                case Wait.EndOfFrame:
                    return phase == Wait.EndOfFrame;
                case Wait.FixedUpdate:
                    return phase == Wait.FixedUpdate && Time.frameCount > YieldFrame;
                default:
                    if (phase != Wait.NextFrame) return false;
                    var c = _waitingOn as Coroutine;
                    if (c != null) return c.IsFinished;
                    var op = _waitingOn as AsyncOperation;
                    if (op != null) return op.isDone;
                    return true;
            }
        }

        // Runs the routine up to its next yield.
        internal void Step()
        {
            while (_stack.Count > 0 && !IsFinished)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineLoop.ReportException(e);
                    Stop();
                    return;
                }
                if (IsFinished) return;
                if (!more)
                {
                    _stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                YieldFrame = Time.frameCount;
                _waitingOn = null;
                var nested = yielded as IEnumerator;
                if (nested != null)
                {
                    _stack.Push(nested);
                    continue;
                }
                var seconds = yielded as WaitForSeconds;
                if (seconds != null)
                {
                    WaitKind = Wait.Seconds;
                    ResumeTime = Time.timeAsDouble + seconds.Seconds;
                    return;
                }
                if (yielded is WaitForEndOfFrame)
                {
                    WaitKind = Wait.EndOfFrame;
                    return;
                }
                if (yielded is WaitForFixedUpdate)
                {
                    WaitKind = Wait.FixedUpdate;
                    return;
                }
                if (yielded is Coroutine || yielded is AsyncOperation)
                {
                    WaitKind = Wait.Other;
                    _waitingOn = yielded;
                    return;
                }
                WaitKind = Wait.NextFrame;
                return;
            }
            if (!IsFinished) Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _seconds;
        private double _until = -1;

        /// <summary>
        /// The wait is fixed once constructed. Unity's WaitForSecondsRealtime also has a settable
        /// waitTime.
        /// </summary>
        public WaitForSecondsRealtime(float time) { _seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0) _until = Time.realtimeSinceStartupAsDouble + _seconds;
                if (Time.realtimeSinceStartupAsDouble < _until) return true;
                _until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }

        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }

        public override bool keepWaiting { get { return _predicate(); } }
    }
}
