using UnityEngine;

namespace NorleTia.WinSystem
{
    /// <summary>
    /// Registers the windows of its scene in WinManager while it lives.
    /// </summary>
    public class WindowRegistrator : MonoBehaviour
    {
        public BaseWindowToRegister[] windows;

        private void Awake()
        {
            foreach (var window in windows)
            {
                WinManager.instance.RegisterWindow(window);
            }
        }

        private void OnDestroy()
        {
            foreach (var window in windows)
            {
                WinManager.instance.UnregisterWindow(window);
            }
        }
    }
}
