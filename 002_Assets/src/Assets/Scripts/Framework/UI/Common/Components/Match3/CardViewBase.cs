/*
 * Fills a card's labels, price view and rarity marker from a unit's visual info. It also loads the
 * unit image through a factory, but only when the unit code differs from the last image that
 * finished loading. Set stores a tap callback, and OnTap forwards taps to it. CreateImage keeps
 * the loading object visible until the factory reports success or failure. The price view is
 * created on the first Set and reused after that.
 */
using System;
using JetBrains.Annotations;
using Model;
using UI.Windows.Match3.Wnd;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UI.Components
{
    public class CardViewBase : MonoBehaviour
    {
        public Transform iconPlace;
        public UILabel lblAttack;
        public UILabel lblHealth;
        public UILabel lblMana;
        public Transform pricePlace;
        public GameObject[] rarity;
        public GameObject loading;

        [CanBeNull]
        protected ColorDemandsView _price;

        public string code { get; private set; }

        [CanBeNull]
        private Action _onTap;

        private GameObject unitImage;


        [CanBeNull]
        private string _lastCreatedImageCode;

        protected void Set<T>(T info, Action<T> onTap = null) where T : class, IUnitVisualInfo
        {
            // The closure captures info, so a tap reports the unit passed to the most recent Set
            // call, and onTap receives it typed as T.
            _onTap = () => onTap.Fire(info);
            code = info.code;

            lblAttack.text = info.attack.ToString();
            lblHealth.text = info.health.ToString();
            lblMana.text = info.mana.ToString();

            // The price view is instantiated under pricePlace only once; later Set calls just
            // refill it.
            if (_price == null)
                _price = PrefabsCreator.CreatePrefab<ColorDemandsView>(
                    PrefabsCreator.Prefabs.ItemCardPrice, pricePlace.transform);
            _price.Setup(info.colorDemands);

            for (var i = 0; i < rarity.Length; i++)
            {
                // Rarity is 1-based here: rarity 1 turns on rarity[0], rarity 3 turns on
                // rarity[2]; a rarity of 0 or beyond the array length leaves every marker off.
                rarity[i].SetActive(i == info.rarity - 1);
            }
        }


        protected void CreateImage(IUnitVisualInfo info, UnitFactory factory, [CanBeNull] Action onComplete, int? backDepth = null)
        {            
            loading.SetActive(true);
            // _lastCreatedImageCode is written only in SetupEverything, after a successful load,
            // so a failed or still pending load of the same code sends another factory request.
            if (string.IsNullOrEmpty(_lastCreatedImageCode) || _lastCreatedImageCode != info.code)
            {
                factory.CreateImage(iconPlace, info, (unitInfo, back) =>
                {
                    SetupEverything(unitInfo, back, onComplete, backDepth);
                }, () =>
                {
                    // Failure path: hides the spinner and any previously loaded image, and does
                    // not call onComplete.
                    loading.SetActive(false);
                    if (unitImage != null)
                        unitImage.SetActive(false);
                });
            }
            else
            {
                loading.SetActive(false);
                onComplete.Fire();
            }
        }

        private void SetupEverything(IUnitVisualInfo unitInfo, UnitCardBack back, Action onComplete, int? backDepth)
        {
            // Recording the code here is what lets the next CreateImage call with the same unit
            // skip the factory.
            _lastCreatedImageCode = unitInfo.code;
            loading.SetActive(false);
            onComplete.Fire();
            // A null backDepth keeps whatever depth the factory gave the card back.
            if (backDepth != null)
                back.SetDepth(backDepth.Value);
            unitImage = back.gameObject;
        }

        [UsedImplicitly]
        public void OnTap()
        {
            _onTap.Fire();
        }
    }
}
