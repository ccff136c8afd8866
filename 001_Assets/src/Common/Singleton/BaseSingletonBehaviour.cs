/*
 * A MonoBehaviour singleton whose instance is whichever T ran Awake last. It never searches for or
 * creates one, so GetInstance is null until then.
 */
using UnityEngine;

public class BaseSingletonBehaviour<T> : MonoBehaviour where T : BaseSingletonBehaviour<T>
{
    private static T s_instance;
    private static bool s_destroyed;

    public static T GetInstance()
    {
        return s_instance;
    }

    public static bool IsDestroyed()
    {
        return s_destroyed;
    }

    protected virtual void init()
    {
    }

    protected void Awake()
    {
        s_instance = (T)this;
        s_destroyed = false;
        init();
    }

    protected void OnDestroy()
    {
        // Only the current instance clears the slot, so destroying a replaced duplicate keeps the
        // newer one.
        if (s_instance == this)
        {
            s_instance = null;
            s_destroyed = true;
        }
    }
}
