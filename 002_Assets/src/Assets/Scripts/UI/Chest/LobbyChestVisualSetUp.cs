/*
 * Switches a slot's chest art. Each config entry's object is active only when its type matches,
 * and None hides the filled container in favour of the empty one; entries sharing a type all turn
 * on together.
 */
using System;
using System.Collections.Generic;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;

namespace UI.Chest
{
    public class LobbyChestVisualSetUp : MonoBehaviour
    {
        [Serializable]
        public class ChestVisualConfig
        {
            public GameObject chest;
            public ChestVisualTypes type;
        }

        public List<ChestVisualConfig> config;
        public GameObject notEmptyContainer;
        public GameObject emptyContainer;

        public void SetChestVisual(ChestVisualTypes type)
        {
            foreach (var item in config)
            {
                item.chest.SetActive(item.type == type);
            }
            notEmptyContainer.SetActive(type != ChestVisualTypes.None);
            emptyContainer.SetActive(type == ChestVisualTypes.None);
        }
    }
}
