using System;
using NorleTia.Messenger;

/// <summary>
/// Provide inter-class communication simplifications.
/// World's smallest publisher with named channels support:
/// Publish message: Messnger.Broadcast ("hello"). 
/// Subscribe: Messenger.AddListener("hello", () => Log.Trace("on 'hello' received message")); 
/// Unsubscribe: Messenger.RemoveListener("hello", handler);
/// Do not forget to unsubscribe with RemoveListener on OnDestroy
///
/// MessengerMode.RequireReceiver - error will be thrown if the reciver doesn't exist.
/// MessengerMode.DontRequireReceiver - no errors will be thrown if the reciver doesn't exist.
/// Mediator pattern implementation.
/// </summary>
public sealed class Messenger : MessengerBase<Action>
{
    /// <summary>
    /// With DontRequireReceiver, a message with no listener is silently dropped. RequireReceiver
    /// throws instead.
    /// </summary>
    public static void Broadcast(string name, MessengerMode mode = MessengerMode.DontRequireReceiver)
    {
        var listener = GetListener(name);
        if (listener == null && mode == MessengerMode.RequireReceiver)
        {
            throw new InvalidOperationException("Receiver for message '" + name + "' not found.");
        }
        if (listener != null)
        {
            listener();
        }
    }
}

/// <summary>
/// Provide inter-class communication simplifications.
/// World's smallest publisher with named channels support:
/// Publish message: Messnger.Broadcast ("hello", param). 
/// Subscribe: Messenger.AddListener("hello", p => Log.Trace("on 'hello' received message")); 
/// Unsubscribe: Messenger.RemoveListener("hello", handler);
/// Do not forget to unsubscribe with RemoveListener on OnDestroy
///
/// MessengerMode.RequireReceiver - error will be thrown if the reciver doesn't exist.
/// MessengerMode.DontRequireReceiver - no errors will be thrown if the reciver doesn't exist.
/// Mediator pattern implementation.
/// </summary>
public sealed class Messenger<T> : MessengerBase<Action<T>>
{
    /// <summary>
    /// Each generic instantiation has its own static holder, so a Messenger&lt;int&gt; listener is
    /// never reached by Messenger&lt;string&gt; or by Messenger under the same name.
    /// </summary>
    public static void Broadcast(string name, T param, MessengerMode mode = MessengerMode.DontRequireReceiver)
    {
        var listener = GetListener(name);
        // With the default mode, a missing listener is not an error.
        if (listener == null && mode == MessengerMode.RequireReceiver)
        {
            throw new InvalidOperationException("Receiver for message '" + name + "' not found.");
        }
        if (listener != null)
        {
            listener(param);
        }
    }
}

/// <summary>
/// Provide inter-class communication simplifications.
/// World's smallest publisher with named channels support:
/// Publish message: Messnger.Broadcast ("hello", param, param1). 
/// Subscribe: Messenger.AddListener("hello", (p, p1) => Log.Trace("on 'hello' received message")); 
/// Unsubscribe: Messenger.RemoveListener("hello", handler);
/// Do not forget to unsubscribe with RemoveListener on OnDestroy
///
/// MessengerMode.RequireReceiver - error will be thrown if the reciver doesn't exist.
/// MessengerMode.DontRequireReceiver - no errors will be thrown if the reciver doesn't exist.
/// Mediator pattern implementation.
/// </summary>
public sealed class Messenger<T, T1> : MessengerBase<Action<T, T1>>
{
    /// <summary>
    /// Listeners are keyed by both type arguments, so Messenger&lt;int, string&gt; and
    /// Messenger&lt;string, int&gt; never share a name.
    /// </summary>
    public static void Broadcast(string name, T param, T1 param1, MessengerMode mode = MessengerMode.DontRequireReceiver)
    {
        var listener = GetListener(name);
        // RequireReceiver throws before anything is invoked.
        if (listener == null && mode == MessengerMode.RequireReceiver)
        {
            throw new InvalidOperationException("Receiver for message '" + name + "' not found.");
        }
        if (listener != null)
        {
            listener(param, param1);
        }
    }
}
