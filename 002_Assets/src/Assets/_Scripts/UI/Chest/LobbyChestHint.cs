/*
 * Shows a chest hint popup next to a chest, either in the lobby or in the bank. Both show paths
 * create the hint under the given parent, pick one of six placements from the parent's world
 * position, show it with a sound and fill its content. The chest tutorial can refuse the lobby
 * path, which then returns null. In the lobby, the hint may run a countdown set through
 * SetUpTimeLeft, and Update turns the remaining time into a hard-currency speed-up price each
 * frame. Tap fires the caller's action, checking funds first when opening is paid.
 */
#region

using System;
using JetBrains.Annotations;
using Tutorial.Script;
using UI.Components;
using UI.Lobby;
using UI.Windows.Match3.Wnd.MessageBox;
using Model.Bank;
using Model.Impl.Chest;

using M = Model;
using Components;
using Audio;
using System.Linq.Expressions;

#endregion

namespace UI.Chest {
    public class LobbyChestHint : HintView {
        /// <summary>
        /// Everything a caller passes to show a hint; priceFormatted and currencyType are read only
        /// by the bank path.
        /// </summary>
        public class LobbyHintInfo {
            public UnityEngine.Transform parentTransform;

            public LobbyChestHint instancePrefab;

            public M.Chest.IChestPrototype chest;

            public int arenaNumber;

            public Action onTap;

            /// <summary>
            /// Через попап-подтверждение п платную.
            /// </summary>
            public bool openPay;

            public string priceFormatted;
            public CurrencyType currencyType;
        }

        /// <summary>
        /// Pairs a placement with the transform that the hint content is moved under for it.
        /// </summary>
        [Serializable]
        public class HintParentWithDirection {
            public HintDirection direction;
            public UnityEngine.Transform parentTransform;
        }

        public enum HintDirection {
            TopLeft,
            TopCenter,
            TopRight,
            BottomLeft,
            BottomCenter,
            BottomRight
        }

        public HintParentWithDirection[] parents;
        public LobbyChestHintContent hintContent;

        public UnityEngine.GameObject topArrow;
        public UnityEngine.GameObject bottomArrow;

        private Action _onTap;

        private double _timeLeft;
        private M.Chest.IChestPrototype _chest;
        private bool _openPay;
        /// <summary>
        /// Seconds of remaining time covered by one unit of hard currency.
        /// </summary>
        private int _timeForOneHardMoney;
        private int _currentPriceToSpeedUp;

        /// <summary>
        /// Set by the first tap so that repeated taps do nothing; only SetFromLobby clears it.
        /// </summary>
        private bool _lockButtons;

        /// <summary>
        /// Показать подсказку для сундука.
        /// </summary>
        [CanBeNull]
        public static LobbyChestHint ShowFromLobby(LobbyHintInfo info) {

            // The tutorial can veto the hint, so callers must handle a null result.
            if (!ChestTutorial.NeedShowHint(info)) {
                return null;
            }

            var hint = GameObjectUtils.AddChildSimple<LobbyChestHint>(info.parentTransform, info.instancePrefab);

            ChestTutorial.SetupLobbyChestHint(hint);

            hint.SetDirection(info.parentTransform.position);
            ShowHint(hint, soundTag: EAudioEventTag.HintShow);
            hint.SetFromLobby(info);

            return hint;
        }

        public static void ShowFromBank(LobbyHintInfo info) {

            var hint = GameObjectUtils.AddChildSimple<LobbyChestHint>(info.parentTransform, info.instancePrefab);
            hint.SetDirection(info.parentTransform.position);
            ShowHint(hint, soundTag: EAudioEventTag.HintShow);

            hint.SetForBank(info);
        }

        private void SetDirection(UnityEngine.Vector3 dirVector) {

            // Uses 0.1 as the half-width of the centre band on x.
            var dir = GetDirByVector3(dirVector, 0.1f);

            // The content is reparented to the first parent entry matching the direction and
            // centred on it; with no match, it stays where it is.
            foreach (var point in parents) {
                if (dir == point.direction) {
                    hintContent.transform.parent = point.parentTransform;
                    hintContent.transform.localPosition = UnityEngine.Vector3.zero;
                    break;
                }
            }
            
            // Exactly one arrow is shown: the top arrow for the three top placements, the bottom
            // arrow for the rest.
            topArrow.SetActive(dir == HintDirection.TopCenter || dir == HintDirection.TopLeft || dir == HintDirection.TopRight);
            bottomArrow.SetActive(dir == HintDirection.BottomCenter || dir == HintDirection.BottomLeft || dir == HintDirection.BottomRight);
        }

        private void Set(LobbyHintInfo info) {
            _onTap = info.onTap;
            _chest = info.chest;
        }

        private void SetFromLobby(LobbyHintInfo info) {
            _lockButtons = false;
            Set(info);

            // There is no countdown until SetUpTimeLeft is called, so the price stays the chest's
            // hard buy price.
            _timeLeft = 0;
            _openPay = info.openPay;

            _currentPriceToSpeedUp = _chest.GetPriceBuyHard();

            if (hintContent != null) {
                // Paid opening shows the open-now button; otherwise the buy button is shown.
                hintContent.Set(_chest, info.arenaNumber, _openPay ? ButtonMode.OpenNowPay : ButtonMode.Buy);
            }
        }

        private void SetForBank(LobbyHintInfo info) {
            Set(info);
            
            hintContent.Set(info.chest, info.arenaNumber, ButtonMode.Buy);

            // The bank supplies a preformatted price; real-currency prices hide the coin icon.
            hintContent.UpdateSpeedUpPrice(info.priceFormatted, info.currencyType == CurrencyType.Real);
        }

        /// <summary>
        /// Starts the speed-up countdown; timeForOneHardMoney should be positive whenever timeLeft
        /// is.
        /// </summary>
        public void SetUpTimeLeft(double timeLeft, int timeForOneHardMoney) {
            _timeLeft = timeLeft;
            _timeForOneHardMoney = timeForOneHardMoney;
        }

        private void Update() {
            if (_timeLeft > 0) {
                // The price rounds up: 125 seconds left at 60 seconds per unit gives ceil(2.08) =
                // 3. It is computed before time is subtracted, and once time runs out the last
                // shown price stays.
                _currentPriceToSpeedUp = UnityEngine.Mathf.CeilToInt((float)(_timeLeft / _timeForOneHardMoney));
                hintContent.UpdateSpeedUpPrice(_currentPriceToSpeedUp.ToString());
                _timeLeft -= UnityEngine.Time.deltaTime;
            }
        }

        private bool CanBuy() {
            var profile = Main.Game.GetModel().profileController.profile;

            if (_timeLeft > 0) {
                // During a countdown, funds must exceed the current speed-up price; otherwise the
                // chest's own buy check decides.
                return profile.moneyHard > _currentPriceToSpeedUp;
            }
            
            return _chest.CanBuy(profile);
        }

        [UsedImplicitly]
        public void Tap() {

            if (_lockButtons)
            {
                return;
            }
            _lockButtons = true;

            // Only paid opening checks funds; any other tap fires the action directly.
            if (_openPay) {
                if (CanBuy()) {
                    _onTap.Fire();
                } else {
                    // Without enough funds, a localized message offers a close button and a button
                    // that scrolls the lobby to the bank; the tap lock stays set.
                    Windows.Match3.Wnd.MessageBox.WndMessageBox.ShowLocalized(
                        "ET_NO_ENOUGH_GOLD",
                        new[] {
                            new MessageBoxButtonInfo {
                                                         type = MessageBoxButtonType.CustomGreen,
                                                         customButtonTitle = "ET_TO_BANK",
                                                         onPressButton = LobbyScreen.ScrollToBankStatic
                                                     }  ,
                            new MessageBoxButtonInfo {
                                                         type = MessageBoxButtonType.Close
                                                     }
                        }
                    );
                }
            } else {
                _onTap.Fire();
            }
        }

        /// <summary>
        /// Направление подсказки по положению точки привязки.
        /// </summary>
        public static HintDirection GetDirByVector3(UnityEngine.Vector3 dirVector, float centerEpsilon) {
            // Negative y picks a top placement and anything else a bottom one. An x within
            // centerEpsilon of zero picks the centre; positive x picks left and negative x picks
            // right. Example: with epsilon 0.1, (0.5, -0.2) gives TopLeft and (0.05, 0.3) gives
            // BottomCenter.
            if (dirVector.y < 0) {
                if (UnityEngine.Mathf.Abs(dirVector.x) < centerEpsilon) {
                    return HintDirection.TopCenter;
                }
                return dirVector.x > 0 ? HintDirection.TopLeft : HintDirection.TopRight;
            }

            if (UnityEngine.Mathf.Abs(dirVector.x) < centerEpsilon) {
                return HintDirection.BottomCenter;
            }
            return dirVector.x > 0 ? HintDirection.BottomLeft : HintDirection.BottomRight;
        }

    }
}
