/*
 * Countdown timer measured in wall-clock seconds, so game time scaling or pausing does not affect
 * it. The constructor stores a finish offset from a shared static start stamp, and isActive and
 * GetTimeToFinishD compare it with the current offset. Once either sees the time has passed,
 * _isReady latches and the mark stays finished.
 */
using System;

namespace Utils
{
    public class TimeMark
    {
        private readonly double _finishTimeMark;

        private bool _isReady;

        public TimeMark(int secondsToFinish)
            : this((double)secondsToFinish)
        {
        }

        public TimeMark(float secondsToFinish)
            : this((double)secondsToFinish)
        {
        }

        public TimeMark(double secondsToFinish)
        {
            // A zero or negative duration is finished at once without reading the clock. This is
            // why empty, built with 0, is never active.
            if (secondsToFinish <= 0.0)
            {
                _isReady = true;
            }
            else
            {
                _finishTimeMark = elapsedSinceStart + secondsToFinish;
            }
        }

        private static double elapsedSinceStart
        {
            get
            {
                return (DateTime.UtcNow - _startStamp).TotalSeconds;
            }
        }

        public bool isActive
        {
            get
            {
                if (_isReady)
                {
                    return false;
                }
                if (_finishTimeMark <= elapsedSinceStart)
                {
                    _isReady = true;
                }
                return !_isReady;
            }
        }

        private static DateTime _startStamp = DateTime.UtcNow;

        public static readonly TimeMark empty = new TimeMark(0);

        public float GetTimeToFinish()
        {
            return (float)GetTimeToFinishD();
        }

        public double GetTimeToFinishD()
        {
            if (_isReady)
            {
                return 0.0;
            }
            double num = _finishTimeMark - elapsedSinceStart;
            if (num < 0.0)
            {
                num = 0.0;
                _isReady = true;
            }
            return num;
        }

        public int GetTimeToFinishAsInt()
        {
            // Math.Round uses banker's rounding by default, so 2.5 seconds remaining gives 2.
            return (int)Math.Round(GetTimeToFinishD());
        }
    }
}
