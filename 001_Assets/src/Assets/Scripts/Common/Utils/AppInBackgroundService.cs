/*
 * Reference-counts requests to keep the app running in the background: Application.runInBackground
 * stays true while at least one Acquire lacks its Release. AppInBackgroundUniqueGuard holds at
 * most one such reference per instance, so repeated calls on it cannot acquire or release twice.
 */
using UnityEngine;

namespace NorleTia.Utils
{
    public static class AppInBackgroundService
    {
		public static int refCount {
			get;
			private set;
		}

        public static void Acquire()
        {
			refCount = checked(refCount + 1);
			Application.runInBackground = refCount > 0;
        }

        public static void Release()
        {
            // An unmatched Release is logged and ignored, which keeps the count from going below
            // zero.
            if (refCount <= 0)
            {
				Log.Error("[AppInBackgroundService] Release() is prior to Acquire() call");
                return;
            }
			
			refCount = checked(refCount - 1);
			Application.runInBackground = refCount > 0;
        }
    }

    public class AppInBackgroundUniqueGuard
    {
		private bool _acquired;

        public void TryToAcquire()
        {
			Debug.Log("[AppInBackgroundUniqueGuard] TryToAcquire(): " + _acquired);
			// Only the first acquire on each guard raises the shared count; later calls just log.
			if (!_acquired)
			{
				_acquired = true;
				AppInBackgroundService.Acquire();
			}
        }

        public void TryToRelease()
        {
			Debug.Log("[AppInBackgroundUniqueGuard] TryToRelease(): " + _acquired);
			if (_acquired)
			{
				_acquired = false;
				AppInBackgroundService.Release();
			}
        }
    }
}
