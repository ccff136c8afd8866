/*
 * A craft list entry showing a unit or spell icon with an owned/needed count. Set fills it and
 * shows a loading marker until the UnitFactory callback delivers the icon. OnTap passes the stored
 * unit to the callback given through SetCallback, and does nothing before Set has run.
 */
namespace UI.Windows.Match3.Wnd.CardCraft
{
    using System;
    using JetBrains.Annotations;
    using Model;
    using UI.Components;
    using UnityEngine;

#pragma warning disable 0649
    public class CraftItem : MonoBehaviour
    {
        public UILabel countEnough;
        public UILabel countNotEnough;
        public Transform iconPlace;
        public GameObject loading;
        public GameObject frameUnit;
        public GameObject frameSpell;

        private IUnitInfo _info;
        private Action<IUnitInfo> _onTap;

        public void Set(
            [NotNull] IUnitInfo info,
            [NotNull] UnitFactory unitsFactory,
            int userCount,
            int needCount)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (unitsFactory == null)
            {
                throw new ArgumentNullException("unitsFactory");
            }

            loading.SetActive(true);
            _info = info;
            frameSpell.SetActive(_info.type == UnitType.Spell);
            frameUnit.SetActive(_info.type == UnitType.Unit);
            // Both labels get the same text, for example "3 / 5", and only the one matching the
            // case stays visible.
            countEnough.text = countNotEnough.text = userCount + " / " + needCount;
            countEnough.gameObject.SetActive(true);
            countEnough.gameObject.SetActive(userCount >= needCount);
            // With 3 owned and 5 needed, countNotEnough shows; at 5 of 5 or more, countEnough
            // shows.
            countNotEnough.gameObject.SetActive(userCount < needCount);
            // The loading marker stays on until the factory invokes this callback with the
            // finished image.
            unitsFactory.CreateImage<IUnitInfo>(iconPlace, info, (unitInfo, back) => loading.SetActive(false));
        }

        public void SetCallback(Action<IUnitInfo> onTap)
        {
            _onTap = onTap;
        }

        [UsedImplicitly]
        public void OnTap()
        {
            if (_info != null)
            {
                _onTap.Fire(_info);
            }
        }
    }
}
#pragma warning restore 0649
