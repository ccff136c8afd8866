/*
 * Opens a URL through Unity and ignores null or empty input.
 */
using UnityEngine;

namespace NorleTia.Utils
{
    public static class URLUtil
    {
        public static void OpenURL(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            Application.OpenURL(url);
        }
    }
}
