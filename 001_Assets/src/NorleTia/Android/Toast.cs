using System;
using UnityEngine;

namespace NorleTia.Android {
    public static class Toast {
        private interface IToast {
            void Show(string text);
        }

        private static IToast mHandler;

        static Toast() {
            // Defaults
            mHandler = new GenericToast();
#if UNITY_ANDROID && !UNITY_EDITOR
            try {
				mHandler = new AndroidToast();
			} catch (Exception e) {
				Log.WriteException(e);
			}
#endif
        }

        private class GenericToast : IToast {
            public void Show(string text) {
                Log.Error("[Toast] {0}", text);
            }
        }

        private class AndroidToast : IToast {
            private const int LENGTH_SHORT = 0;
            private const int LENGTH_LONG = 1;

            private AndroidJavaClass mUnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            private AndroidJavaClass mToastClass = new AndroidJavaClass("android.widget.Toast");

            private AndroidJavaObject currentActivity {
                get { return mUnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"); }
            }

            public void Show(string text) {
                if (currentActivity == null) {
                    Log.Error("Current activity == null");
                    return;
                }
                currentActivity
                    .Call("runOnUiThread", new AndroidJavaRunnable(() => CreateAndShowToast(text)));
            }

            private void CreateAndShowToast(string text) {
                AndroidJavaObject toastInstance =
                    mToastClass.CallStatic<AndroidJavaObject>("makeText", new object[] {currentActivity, text, LENGTH_LONG});
                if (toastInstance == null) {
                    Log.Error("Toast Instance == null");
                    return;
                }
                toastInstance.Call("show");
            }
        }

        public static void Show(string text) {
            try {
                mHandler.Show(text);
            } catch (Exception e) {
                Log.WriteException(e);
            }
        }
    }
} //namespace
