/*
 * Represents one faction choice in a list. Set stores the faction's id and tap callback, shows its
 * title and asks the factory to build its logo under icon. OnTap later passes that stored id to
 * the callback.
 */
using System;
using UnityEngine;
using JetBrains.Annotations;
using Model;
using UI.Components;

namespace UI.Deck
{
    public class SelectFractionItem : MonoBehaviour
    {
        public Transform icon;

        public UILabel title;

        private Action<int> _onTap;

        private int _factionId;

        public void Set(IFaction faction, UnitFactory logoFactory, Action<int> onTap)
        {
            _onTap = onTap;
            _factionId = faction.id;
            title.text = faction.title;
            logoFactory.CreateImage(icon, faction.code);
        }

        [UsedImplicitly]
        public void OnTap()
        {
            _onTap.Fire(_factionId);
        }
    }
}
