/*
 * Shared data for debug menu entries: an optional hot key, a caption and a color.
 */
using UnityEngine;

namespace NorleTia.DebugMenu
{
    public interface IDebugMenuItem
    {
        KeyCode? hotKey { get; }
        string caption { get; }
        Color color { get; }
    }
}
