/*
 * Reference-style lock keyed by strings: the lock holds while any key is present. OnLocked fires
 * only when the first key arrives and OnUnlocked only when the last one leaves, and a repeated key
 * counts once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultipleLock
{
    public event Action OnLocked;
    public event Action OnUnlocked;

    public bool isLocked => mLockObjects.Count > 0;

    private HashSet<string> mLockObjects;

    public MultipleLock()
    {
        mLockObjects = new HashSet<string>();
    }
   
    /// <summary>
    /// Clears all keys without firing OnUnlocked.
    /// </summary>
    public void Reset()
    {
        mLockObjects.Clear();
    }

    public void Lock(string key, bool strict)
    {
        var added = mLockObjects.Add(key);
        if (added && mLockObjects.Count == 1)
            OnLocked.Fire();
        if (strict && !added)
            Debug.LogException(new Exception("[MultipleLock] key not added: " + key));
    }

    public void Unlock(string key, bool strict)
    {
        var removed = mLockObjects.Remove(key);
        if (removed && mLockObjects.Count == 0)
            OnUnlocked.Fire();
        if (strict && !removed)
            Debug.LogException(new Exception("[MultipleLock] key not removed: " + key));
    }

}
