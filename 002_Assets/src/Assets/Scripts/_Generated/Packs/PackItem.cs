using System;
using NorleTia;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;
namespace UI.Components
{
    /// <summary>
    /// Serializable, so Unity can store it in assets and show it in the inspector. It pairs a pack
    /// GameObject with an integer interval.
    /// </summary>
    [Serializable]
    public struct PackItem
    {
        public GameObject      packGo;
        public IntOpenInterval interval;
    }
}
