/*
 * Null-safe invoke helpers for Action delegates with zero to four arguments. Each Fire checks for
 * null, so an event with no subscribers can be raised without a guard at the call site. Exceptions
 * thrown by a handler still reach the caller.
 */
using System;
using System.Diagnostics;

public static class ActionExtension
{
	[DebuggerHidden]
	[DebuggerStepThrough]
	public static void Fire(this Action d)
	{
		if (d != null)
		{
			d();
		}
	}

	[DebuggerHidden]
	[DebuggerStepThrough]
	public static void Fire<T1>(this Action<T1> d, T1 a1)
	{
		if (d != null)
		{
			d(a1);
		}
	}

	[DebuggerHidden]
	[DebuggerStepThrough]
	public static void Fire<T1, T2>(this Action<T1, T2> d, T1 a1, T2 a2)
	{
		if (d != null)
		{
			d(a1, a2);
		}
	}

	[DebuggerHidden]
	[DebuggerStepThrough]
	public static void Fire<T1, T2, T3>(this Action<T1, T2, T3> d, T1 a1, T2 a2, T3 a3)
	{
		if (d != null)
		{
			d(a1, a2, a3);
		}
	}

	[DebuggerHidden]
	[DebuggerStepThrough]
	public static void Fire<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> d, T1 a1, T2 a2, T3 a3, T4 a4)
	{
		if (d != null)
		{
			d(a1, a2, a3, a4);
		}
	}
}
