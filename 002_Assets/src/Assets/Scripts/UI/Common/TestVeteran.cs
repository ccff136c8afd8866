/*
 * Scene test harness for the veteran state of a unit card, started from inspector buttons. Each
 * button starts a coroutine that first runs InitializeCard. InitializeCard waits for the game
 * model, looks up the unit by CatalorUnitId, rejects non-veteran units and shows the card with 3
 * veteran charges. The full test then cycles the card through 3, 2, 1 and 0 charges with hit
 * animations in an endless loop. The other test plays one hit at zero and then initializes the
 * card again.
 */
#region

using System.Collections;
using NorleTia;
using Components;
using JetBrains.Annotations;
using M3.Animations;
using Model;
using UI.Battle.UnitCard;
using UnityEngine;

#endregion

namespace UI.Battle.Test
{
    public class TestVeteran : MonoBehaviour
    {
        public UnitCardVisual Visual;
        private IUnitInfo _unitInfo;
        private ICatalog _modelCatalog;

        /// <summary>
        /// Every routine uses this catalog id; setting it to a non-veteran unit makes
        /// InitializeCard throw.
        /// </summary>
        public int CatalorUnitId = 10131;

        private IEnumerator InitializeCard()
        {
            var provider = this.GetOrAddComponent<GameModelProvider>();
            // The catalog is read only after the provider reports that initialization has
            // finished.
            yield return provider.WaitForInitialization();
            var model = provider.GetModel();
            _modelCatalog = model.catalog;

            _unitInfo = _modelCatalog.GetUnitById(CatalorUnitId);
            if (!_unitInfo.isVeteran)
            {
                throw new System.InvalidOperationException("Unit not veteran");
            }

            var data = new UnitCardData(_unitInfo)
            {
                veteranoRemain = 3
            };
            // The card is reset and switched on before Setup, so it starts from a visible state.
            Visual.GetActionsPlayer().ResetCardAndSwitchOn();
            Visual.Setup(data);
        }


        private IEnumerator TestRoutineFull()
        {
            // Yielding the nested coroutine means the loop starts only after initialization has
            // finished and _unitInfo and _modelCatalog are set.
            yield return InitializeCard();

            var data3 = new UnitCardData(_unitInfo)
            {
                veteranoRemain = 3
            };
            var data2 = new UnitCardData(_unitInfo)
            {
                veteranoRemain = 2
            };
            var data1 = new UnitCardData(_unitInfo)
            {
                veteranoRemain = 1
            };
            // At zero charges the card also carries a Veteran effect, so card elements set to that
            // effect type turn on.
            var data0 = new UnitCardData(_unitInfo)
            {
                veteranoRemain = 0,
                effects = new IEffect[]
                {
                    new Model.Impl.BattleEventArgs.Effect(EffectTypes.Veteran, _modelCatalog)
                }
            };
            // The loop never ends by itself; it runs until the coroutine is stopped or this
            // behaviour is disabled or destroyed.
            for (;;)
            {
                Visual.Setup(data3);
                yield return Visual.GetActionsPlayer().Hit(3, 1).PlayAndWaitForCompletion();

                Visual.Setup(data2);
                yield return Visual.GetActionsPlayer().Hit(2, 1).PlayAndWaitForCompletion();

                Visual.Setup(data1);
                yield return Visual.GetActionsPlayer().Hit(1, 1).PlayAndWaitForCompletion();

                Visual.Setup(data0);
                // The one-second pause lets the zero-charge setup appear before the final hit
                // plays.
                yield return new WaitForSeconds(1);
                yield return Visual.GetActionsPlayer().Hit(0, 1).PlayAndWaitForCompletion();
                yield return new WaitForSeconds(5);
                // Turning the card off and on, then resetting it, makes each cycle begin from a
                // freshly switched-on card.
                Visual.gameObject.SetActive(false);
                yield return new WaitForSeconds(1);
                Visual.gameObject.SetActive(true);
                Visual.GetActionsPlayer().ResetCardAndSwitchOn();
            }
        }

        private IEnumerator TestVeteranAndFinalDamage()
        {
            yield return InitializeCard();

            yield return Visual.GetActionsPlayer().Hit(0, 1).PlayAndWaitForCompletion();

            // Off and on happen in the same frame, just before the card is initialized again.
            Visual.gameObject.SetActive(false);
            Visual.gameObject.SetActive(true);

            yield return InitializeCard();
        }

        [InspectorButton, UsedImplicitly]
        public void InitializeVeteran()
        {
            StartCoroutine(InitializeCard());
        }

        [InspectorButton, UsedImplicitly]
        public void VeteranFullTest()
        {
            StartCoroutine(TestRoutineFull());
        }

        [InspectorButton, UsedImplicitly]
        public void VeteranAndFinalDanage()
        {
            StartCoroutine(TestVeteranAndFinalDamage());
        }
    }
}
