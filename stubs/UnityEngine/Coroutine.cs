// Stand-in for the engine's Coroutine: a routine that runs across frames for the behaviour that started it.

using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    ///   A started routine. Nested routines it yields run to their end before it goes on.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        #region Fields

        private readonly Stack<IEnumerator> _routines = new Stack<IEnumerator>();
        private object _wait;
        private long _waitFrame;
        private bool _waitInEndPass;
        private double _waitUntil;

        #endregion Fields

        #region Constructors

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _routines.Push(routine);
        }

        #endregion Constructors

        #region Properties

        internal MonoBehaviour Owner { get; private set; }

        internal bool Done { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        ///   Whether what it waits for has come in this pass (the frame's coroutine pass or its end-of-frame pass):
        ///   null waits for a later frame, WaitForSeconds for the time, WaitForEndOfFrame for the next end-of-frame
        ///   pass, a yielded coroutine for its end.
        /// </summary>
        internal bool Ready(bool endPass)
        {
            if (Done || endPass != (_wait is WaitForEndOfFrame))
            {
                return false;
            }
            if (endPass)
            {
                return Engine.FrameCount > _waitFrame || !_waitInEndPass;
            }
            if (_wait is Coroutine)
            {
                return ((Coroutine)_wait).Done;
            }
            return Engine.FrameCount > _waitFrame && Time.Now + 1e-6 >= _waitUntil;
        }

        /// <summary>
        ///   Runs the routine to its next yield or its end.
        /// </summary>
        internal void Resume()
        {
            while (!Done && _routines.Count > 0)
            {
                var routine = _routines.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    _routines.Pop();
                    continue;
                }
                var yielded = routine.Current;
                if (yielded is IEnumerator)
                {
                    _routines.Push((IEnumerator)yielded);
                    continue;
                }
                _wait = yielded;
                _waitFrame = Engine.FrameCount;
                _waitInEndPass = Engine.InEndPass;
                _waitUntil = yielded is WaitForSeconds ? Time.Now + ((WaitForSeconds)yielded).Seconds : 0;
                return;
            }
            Stop();
        }

        internal void Stop()
        {
            Done = true;
            _routines.Clear();
        }

        #endregion Methods
    }
}
