using System;
namespace NorleTia.Utils
{
    public static class Snippets
    {
		/// <summary>
		/// Disposes the given disposable wrapper.
		/// </summary>
		/// <typeparam name="T">Managed wrapper type.</typeparam>
		/// <param name="disposable">Managed wrapper item</param>
		public static void Dispose<T>(ref T disposable) where T : class, IDisposable
		{
			// Takes ref so the caller's field is nulled, which makes a second call a no-op.
			if (disposable != null)
			{
				disposable.Dispose();
				disposable = null;
			}
		}
    }
}
