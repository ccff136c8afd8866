/*
 * Abstract component exposing a WindowType and the BaseWindow it stands for; BaseWindow returns
 * itself.
 */
using UnityEngine;

namespace NorleTia.WinSystem
{
    public abstract class BaseWindowToRegister : MonoBehaviour
    {
        public abstract WindowType windowType { get; }
        public abstract BaseWindow GetWindowInstance();
    }
}
