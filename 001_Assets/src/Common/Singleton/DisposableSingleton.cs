/*
 * A Singleton whose Dispose clears the shared s_instance field of Singleton<T>.
 */
using System;

public class DisposableSingleton<T> : Singleton<T>, IDisposable where T : class, new()
{
    public void Dispose()
    {
        Singleton<T>.s_instance = null;
    }
}
