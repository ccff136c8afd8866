/*
 * Returns the install referrer by calling a static Java method through Unity's Android bridge; the
 * Java class handle is created once, when the type is first used.
 */
using UnityEngine;

namespace NorleTia.Marketing
{
	public static class AndroidInstallReferrer
	{
		private const string CLASS = "com.ixvevik.unity.InstallReceiver";
		private const string METHOD = "getInstallReferrer";

		public static string referrer
		{
			get { return _class.CallStatic<string>(METHOD); }
		}

		private static readonly AndroidJavaClass _class = new AndroidJavaClass(CLASS);
	}
}
