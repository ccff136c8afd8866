/*
 * Forwards assertions, with or without a message, and log messages straight to Unity's Debug
 * class.
 */
using UnityEngine;

public static class DebugUtils
{
    public static void Assert(bool condition)
    {
        Debug.Assert(condition);
    }

    public static void Assert(bool condition, string message)
    {
        Debug.Assert(condition, message);
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
