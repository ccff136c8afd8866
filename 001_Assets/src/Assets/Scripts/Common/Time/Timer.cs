/*
 * Countdown built on a Stopwatch: secondsRemaining is the set duration minus the elapsed running
 * time, and it goes negative after expiry. Time only accrues between Start and Stop, and Reset
 * stops the stopwatch and clears the elapsed time.
 */
using System.Diagnostics;
using UnityEngine;

namespace NorleTia
{
    public class Timer
    {
        public Timer(double timeSeconds)
        {
            _timeSeconds = timeSeconds;
        }
        
        public double secondsRemaining => _timeSeconds - _stopwatch.Elapsed.TotalSeconds;
        public bool timeIsUp => secondsRemaining <= 0;

        public void Start()
        {
            _stopwatch.Start();
        }

        public void Stop()
        {
            _stopwatch.Stop();
        }

        public void Reset()
        {
            _stopwatch.Reset();
        }

        /// <summary>
        /// Sets a new duration and clears the elapsed time; Start must be called again before time
        /// accrues.
        /// </summary>
        public void Reset(double timeSeconds)
        {
            _timeSeconds = timeSeconds;
            Reset();
        }

        private double _timeSeconds;
        private Stopwatch _stopwatch = new Stopwatch();
    }
}
