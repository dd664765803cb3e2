// Stand-in for the RSG promise library's PromiseTimer: promises that wait on a condition, checked each time the
// owner calls Update(deltaTime) (AppController does it every frame). Only WaitUntil, the one wait callers use.
using System;
using System.Collections.Generic;

namespace RSG
{
    public struct TimeData
    {
        /// <summary>Seconds since the wait started, summed from the Update calls.</summary>
        public float elapsedTime;
        public float deltaTime;
    }

    public interface IPromiseTimer
    {
        IPromise WaitUntil(Func<TimeData, bool> predicate);
        void Update(float deltaTime);
    }

    public class PromiseTimer : IPromiseTimer
    {
        private readonly List<Wait> _waits = new List<Wait>();

        /// <summary>Resolves in the first Update whose check of the predicate is true; rejects if the predicate throws.</summary>
        public IPromise WaitUntil(Func<TimeData, bool> predicate)
        {
            var wait = new Wait { Predicate = predicate, Promise = new Promise() };
            _waits.Add(wait);
            return wait.Promise;
        }

        public void Update(float deltaTime)
        {
            // A copy: resolving runs handlers that may start new waits.
            foreach (var wait in _waits.ToArray())
            {
                wait.Time.elapsedTime += deltaTime;
                wait.Time.deltaTime = deltaTime;

                bool done;
                try
                {
                    done = wait.Predicate(wait.Time);
                }
                catch (Exception ex)
                {
                    _waits.Remove(wait);
                    wait.Promise.Reject(ex);
                    continue;
                }

                if (done)
                {
                    _waits.Remove(wait);
                    wait.Promise.Resolve();
                }
            }
        }

        private sealed class Wait
        {
            public Func<TimeData, bool> Predicate;
            public Promise Promise;
            public TimeData Time;
        }
    }
}
