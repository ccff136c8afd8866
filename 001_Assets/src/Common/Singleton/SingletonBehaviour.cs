/*
 * Gives each MonoBehaviour type T one reachable instance. The first access looks for an existing T
 * and only creates a persistent GameObject named after T if none is found.
 */
using UnityEngine;

namespace NorleTia
{
    public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed instance as null, so it is
                // looked up or recreated.
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();
                }
                if (s_instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<T>();
                }
                return s_instance;
            }
        }
    }
}
