/*
 * Shows the PVE prize chest sprite chosen by the chest's visual type from the catalog. It falls
 * back to the unknown-chest object when there is no model, the catalog is not ready, the prize
 * chest id is zero or less, or the visual type is None. Each path leaves exactly one of the two
 * objects active.
 */
using System.Diagnostics;
using NorleTia;
using JetBrains.Annotations;
using Model;
using Model.Chest;
using UI.Common;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;

namespace UI.Lobby.PVE
{
    public class PVEChestNoAnimator : PVETabElement
    {
        [SerializeField] protected UISprite _chest;
        [SerializeField] protected GameObject _unknownChest;


        public override void Setup(PVETabElementData data)
        {
            // Checked for null before use, so Setup can run before the game model exists.
            var model = Main.Game.GetModelUnsafe();
            if (model == null || !model.catalog.isReady || data.state.prizeChestId <= 0)
            {
                ToUnknownState();
                return;
            }
            var prototype = model.catalog.GetChestById(data.state.prizeChestId);
            var rarity = prototype.chestVisual;
            SetupRarity(rarity);
        }

        void SetupRarity(ChestVisualTypes rarity)
        {
            // A chest with the None visual type has no sprite, so the unknown object is shown
            // instead.
            if (rarity == ChestVisualTypes.None)
            {
                ToUnknownState();
                return;
            }
            _chest.spriteName = ViewConstants.GetChestSpriteName(rarity);
            _chest.gameObject.SetActive(true);
            _unknownChest.SetActive(false);
        }

        [InspectorButton]
        void ToUnknownState()
        {
            _chest.gameObject.SetActive(false);
            _unknownChest.SetActive(true);
        }

        /// <summary>
        /// Conditional removes calls to these helpers from non-editor builds; they exist for
        /// previewing rarities from the inspector.
        /// </summary>
        [UsedImplicitly]
        [Conditional("UNITY_EDITOR")]
        [InspectorButton]
        void DbgSetRarityCommon()
        {
            SetupRarity(ChestVisualTypes.Common);
        }

        [UsedImplicitly]
        [Conditional("UNITY_EDITOR")]
        [InspectorButton]
        void DbgSetRarityLegendary()
        {
            SetupRarity(ChestVisualTypes.Legendary);
        }
    }
}
