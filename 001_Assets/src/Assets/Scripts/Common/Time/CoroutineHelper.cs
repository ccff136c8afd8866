/*
 * Gives code that is not a MonoBehaviour one shared MonoBehaviour for starting and stopping
 * coroutines. It is created lazily on PersistentGameObject's object the first time instance is
 * read, and the nested Holder keeps the reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NorleTia
{
    public class CoroutineHelper : MonoBehaviour
	{
		private static class Holder
		{
			private static CoroutineHelper _instance = null;

			public static CoroutineHelper instance {
				get {
					if (_instance == null)
					{
						// Unity's == null also reports a destroyed component as null, so a
						// destroyed helper is found and reused or added again here.
						_instance = PersistentGameObject.GetOrAddComponent<CoroutineHelper>().DontDestroyOnLoad().Enable(false);
					}

					return _instance;
				}
			}
		}

        public static CoroutineHelper instance {
            get { return Holder.instance; }
        }

        public static Coroutine Start(IEnumerator coroutine)
		{
			return instance.StartCoroutine(coroutine);
		}

        public static void Stop(Coroutine coroutine)
		{
			instance.StopCoroutine(coroutine);
		}
    }
}
