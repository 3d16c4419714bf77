using System;
using System.Collections;
using UnityEngine;

namespace CalsaLio
{
    /// <summary>
    /// A routine run as a job on the behaviour given to Init: it can be started, paused, resumed and
    /// killed. jobComplete is raised once per run, with true when the job was killed.
    /// </summary>
    public class JobCoroutine
    {
        private static MonoBehaviour _runner;

        public event Action<bool> jobComplete;

        public bool running { get; private set; }
        public bool paused { get; private set; }

        private readonly IEnumerator _routine;
        private Coroutine _wrapper;

        public static void Init(MonoBehaviour runner)
        {
            _runner = runner;
        }

        public static JobCoroutine make(IEnumerator routine, bool startNow = true)
        {
            return new JobCoroutine(routine, startNow);
        }

        private JobCoroutine(IEnumerator routine, bool startNow)
        {
            _routine = routine;
            if (startNow)
            {
                start();
            }
        }

        public void start()
        {
            if (running)
                return;
            if (!_runner)
                throw new InvalidOperationException("JobCoroutine.Init was not given a live behaviour");

            running = true;
            paused = false;
            Coroutine wrapper = _runner.StartCoroutine(Run());
            // A routine that ends at its first step has already finished here.
            if (running)
                _wrapper = wrapper;
        }

        public void pause()
        {
            paused = true;
        }

        public void unpause()
        {
            paused = false;
        }

        /// <summary>
        /// Stops a running job at once and raises jobComplete(true); a job not running is left as it is.
        /// </summary>
        public void kill()
        {
            if (!running)
                return;

            if (_wrapper != null && _runner)
                _runner.StopCoroutine(_wrapper);
            Finish(true);
        }

        /// <summary>
        /// Steps the routine, yielding what it yields (WaitForSeconds, WWW, ...), and holds while paused.
        /// </summary>
        private IEnumerator Run()
        {
            while (running)
            {
                if (paused)
                {
                    yield return null;
                }
                else if (_routine.MoveNext())
                {
                    yield return _routine.Current;
                }
                else
                {
                    Finish(false);
                }
            }
        }

        private void Finish(bool killed)
        {
            running = false;
            paused = false;
            _wrapper = null;
            if (jobComplete != null)
                jobComplete(killed);
        }
    }
}
