/*
 * Serializable data for the PVE result window. Stars reaches the animator as Stars - 1, and an
 * ArenaId above zero shows the arena label.
 */
using System;
using UI.Windows.Match3.Wnd.WinLooseBattle;

namespace UI.Windows.Match3.Wnd.WinLoosePVEBattle
{
    [Serializable]
    public sealed class WinLoosePVEBattleInfo
    {
        public bool IsVictory;
        public string OpponentAvatar;
        public int Stars;
        public int ArenaId;
        public ChestVisualTypes ChestRarity;
        public bool IsBattleApplicants;
    }
}
