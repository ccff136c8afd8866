/*
 * Gives one shared T, created on first use: the T already among loaded objects, else one made from
 * a Resources prefab named after T, else a new empty object named after T; a created object
 * survives scene loads.
 */
using UnityEngine;

public class ResourceSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_instance;

    public static T instance
    {
        get
        {
            // Unity's overloaded equality treats a destroyed instance as null, so the instance is
            // looked up again.
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
            }
            if (s_instance == null)
            {
                var prefab = Resources.Load<GameObject>(typeof(T).Name);
                var go = prefab != null ? Instantiate(prefab) : new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                s_instance = go.GetComponent<T>();
                // A prefab that lacks T still yields an instance, because T is added to it.
                if (s_instance == null)
                {
                    s_instance = go.AddComponent<T>();
                }
            }
            return s_instance;
        }
    }
}
