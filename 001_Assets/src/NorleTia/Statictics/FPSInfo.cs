/*
 * Measures frame rate from a ring buffer of frame delta times and reports order statistics as
 * frames per second. The static properties lazily create one shared FPSStats and start a loop that
 * adds Time.deltaTime once per end of frame. FPSStats re-sorts a copy of the samples only when new
 * samples have arrived since the last sort.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NorleTia.Statictics
{
	public static class FPSInfo
	{
	    private const float DEFAULT_FPS = 60;
	    private static readonly WaitForEndOfFrame _wait = new WaitForEndOfFrame();

	    public class FPSStats
	    {
	        private readonly int[] _quartiles = new int[5];
	        private float[] _samples;
	        private int _sampleIndex;
	        private List<float> _samplesSorted;
	        /// <summary>
	        /// Sorts descending by delta time, so index 0 holds the slowest frame and min reports
	        /// the lowest FPS.
	        /// </summary>
	        private  Comparison<float> _desc = (x,y) =>
	        {
	        	int f = Math.Sign(y-x);
	        	return f;
	        };
	        private float _defaultFps;

	        private int _version;
	        private int _sortedVersion;

	        public FPSStats(int sampleCount = 31, float defaultFps = DEFAULT_FPS)
	        {
	            _defaultFps = defaultFps;
	            // The & binds before the |, so bit 0 is cleared and then set: the count is always
	            // odd and at least 5, so 30 becomes 31 and 4 becomes 5.
	            sampleCount = Math.Max(sampleCount, 5) & (Int32.MaxValue - 1) | 1;
	            _samples = new float[sampleCount];
	            _samplesSorted = new List<float>(sampleCount);
	            // For 31 samples, last is 30 and the indices are 0, 7, 15, 22 and 30.
	            var last = sampleCount - 1;
	            _quartiles[0] = 0;
	            _quartiles[1] = last >> 2;
	            _quartiles[2] = last >> 1;
	            _quartiles[3] = (last >> 1) + (last >> 2);
	            _quartiles[4] = last;
	        }

	        private float getQuartile(int quartile)
	        {
	            return InvertTime(getSorted()[_quartiles[quartile]], _defaultFps);
	        }

	        public float quartile1
	        {
	            get { return getQuartile(1); }
	        }

	        public float quartile2
	        {
	            get { return getQuartile(2); }
	        }

	        public float quartile3
	        {
	            get { return getQuartile(3); }
	        }

	        public float median
	        {
	            get { return quartile2; }
	        }

	        public float min
	        {
	            get { return getQuartile(0); }
	        }

	        public float max
	        {
	            get { return getQuartile(4); }
	        }

	        public float avg
	        {
	            // Inverts the mean delta time rather than averaging per-frame FPS; slots not yet
	            // written are zero and pull the mean down.
	            get { return InvertTime(_samples.Average(), _defaultFps); }
	        }

	        private List<float> getSorted()
	        {
	            if (_version != _sortedVersion)
	            {
	                // _version counts AddSample calls, so the cached sort is reused until a new
	                // sample arrives.
	                _sortedVersion = _version;
	                _samplesSorted.Clear();
	                _samplesSorted.AddRange(_samples);
	                _samplesSorted.Sort(_desc);
	            }
	            return _samplesSorted;
	        }

	        public void AddSample(float deltaTime)
	        {
	            ++_version;
	            _samples[_sampleIndex] = deltaTime;
	            // Once the buffer has wrapped, each new sample overwrites the oldest one.
	            _sampleIndex = (_sampleIndex + 1) % _samples.Length;
	        }

	        public void AddSample()
	        {
	            AddSample(Time.deltaTime);
	        }

	        public bool isFulfilled
	        {
	            // True once as many samples as slots have been added; before that, unwritten zero
	            // slots sort last and max reads DEFAULT_FPS through InvertTime.
	            get { return _version >= _samples.Length; }
	        }
	    }

	    private static IEnumerator UpdateFPS()
	    {
            while(true)
            {
                _fps.AddSample();
                yield return _wait;
            }
	    }

	    private static FPSStats _fps;

	    private static void EnsureInitialized()
	    {
	        if (_fps != null)
	            return;
	        _fps = new FPSStats(defaultFps: DEFAULT_FPS);
	        CoroutineHelper.Start(UpdateFPS());
	    }

	    private static float InvertTime(float time, float defaultValue)
	    {
	    	// Zero delta times, such as unwritten slots, map to the default rate instead of
	    	// dividing by zero.
	    	if (time <= 0)
	    		return defaultValue;
	    	return 1/time;
	    }

	    public static float median
	    {
	        get { return quartile2; }
	    }

	    public static float quartile1
	    {
	        get
	        {
	            EnsureInitialized();
	            return _fps.quartile1;
	        }
	    }

	    public static float quartile2
	    {
	        get
	        {
	            EnsureInitialized();
	            return _fps.quartile2;
	        }
	    }

	    public static float quartile3
	    {
	        get
	        {
	            EnsureInitialized();
	            return _fps.quartile3;
	        }
	    }

	    public static float min
	    {
	        get
	        {
	            EnsureInitialized();
	            return _fps.min;
	        }
	    }

	    public static float max
	    {
	        get
	        {
	            EnsureInitialized();
	            return _fps.max;
	        }
	    }

	    public static float avg
	    {
	        get
	        {
	            EnsureInitialized();
	            return _fps.avg;
	        }
	    }

	    public static bool isFulfilled
	    {
	        get
	        {
	            EnsureInitialized();
	            return _fps.isFulfilled;
	        }
	    }
	}
}
