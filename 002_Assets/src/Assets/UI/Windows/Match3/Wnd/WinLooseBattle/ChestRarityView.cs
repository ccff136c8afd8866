/*
 * Shows a view object only when the current chest rarity matches the view's own type; entries
 * without a view are skipped.
 */
using System;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.WinLooseBattle
{
    [Serializable]
    public class ChestRarityView
    {
        public ChestVisualTypes ChestVisualType;
        public GameObject View;

        public void Setup(ChestVisualTypes currentRarity)
        {
            if (View == null)
                return;
            
            View.SetActive(currentRarity == ChestVisualType);
        }
    }
}
