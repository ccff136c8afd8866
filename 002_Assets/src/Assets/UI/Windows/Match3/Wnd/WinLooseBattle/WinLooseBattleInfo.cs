/*
 * Serializable battle result data: arena names, cups, experience, chest slot state and chest look.
 */
using System;
using Components;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.WinLooseBattle
{
    [Serializable]
    public sealed class WinLooseBattleInfo
    {
        public string CurrentArenaName;
        public string NextArenaName;
        public int CupsEarned;
        public int Cups;
        public int cupsCurrentArena;
        public int CupsNeededToNextArena;
        public float CupsProgressBar;
        public bool IsVictory;
        public bool IsLastArena;
        
        public int ExpEarned;

        public bool IsChestSlotsNotAvailable;

        public ChestVisualTypes ChestVisualType;
        public string chestTitle;

        public void Validate()
        {
            // The chest-slots-full warning applies only to victories, so a defeat clears it.
            if (IsChestSlotsNotAvailable && IsVictory == false)
                IsChestSlotsNotAvailable = false;

            // Both arena names are required, and an empty or missing name throws.
            if (CurrentArenaName.IsNullOrEmpty())
                throw new Exception("Current Arena Name is not set.");
            
            if (NextArenaName.IsNullOrEmpty())
                throw new Exception("Next Arena Name is not set.");
            
            // Clamps the bar into 0..1; for example, 1.4 becomes 1 and -0.2 becomes 0.
            CupsProgressBar = Mathf.Clamp(CupsProgressBar, 0, 1);
        }
    }
}
