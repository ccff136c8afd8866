/*
 * Registration component holding a serialized window prefab; windowType is read from that prefab,
 * so the prefab must be set first.
 */
using UnityEngine;

namespace NorleTia.WinSystem
{
    public class WindowInitializer : WindowToRegister
    {
        public BaseWindow windowPrefab;

        protected override BaseWindow GetWindowPrefab()
        {
            return windowPrefab;
        }

        public override WindowType windowType
        {
            get { return windowPrefab.windowType; }
        }
    }
}
