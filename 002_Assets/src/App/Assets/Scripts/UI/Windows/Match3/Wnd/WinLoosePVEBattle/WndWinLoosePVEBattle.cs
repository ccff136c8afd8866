/*
 * Shows the PVE battle result: the win or lose block, the opponent button, the chest sprite, the
 * star count and the arena label, with the rest driven by Animator parameters. Show wraps the data
 * and the accept callback in WndWinLoosePVEBattleWindowInfo for WinManager. onShow casts the info
 * back and calls Setup, which resets the animator. The public hooks FireShowButton,
 * FireChestReadyFromAnim and FireButtonFromAnim then set further animator parameters.
 */
using System;
using NorleTia.Audio;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model;
using Model.Impl.PVE;
using UI.Common;
using UI.Helpers;
using UI.Lobby.PVE;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;
using AudioController = Audio.M3AudioController;

namespace UI.Windows.Match3.Wnd.WinLoosePVEBattle
{
    public class WndWinLoosePVEBattle : Window
    {
        [SerializeField] protected Animator _mainAnimator;
        [SerializeField] protected PVEOpponentButton _opponentButton;
        [SerializeField] protected GameObject _winBlock;
        [SerializeField] protected GameObject _looseBlock;
        [SerializeField] protected UISprite _chestSprite;
        [SerializeField] protected UILabel _arenaInfo;
        [SerializeField] protected GameObject _arenaInfoContainer;
        
        private WinLoosePVEBattleInfo _data;
        private WndWinLoosePVEBattleWindowInfo _info;

        protected override EWindowType WindowType => EWindowType.WinLoosePVEBattle;

        public static void Show([NotNull] WinLoosePVEBattleInfo windowInfo, Action onAccept)
        {
            if (windowInfo == null) throw new ArgumentNullException($"{nameof(windowInfo)}");

            WinManager.instance.ShowWindow(new WndWinLoosePVEBattleWindowInfo(windowInfo, onAccept));
        }
        
        [UsedImplicitly]
        public void OnOkButtonPressed()
        {
            // Accept runs right after Close is requested, not after the close animation finishes.
            Close();
            _info.OnAccept();
        }
        
        [UsedImplicitly]
        public void OnOkButtonPressedWhenLoose()
        {
            Close();
            _info.OnAccept();
        }

        [UsedImplicitly]
        public void FireShowButton()
        {
            // On a win this flags the animated sequence; on a loss it fires the button trigger
            // directly.
            if (_data.IsVictory)
            {
                _mainAnimator.SetBool("withAnimation", true);
            }
            else
            {
                _mainAnimator.SetTrigger("button");
            }
        }
        
        [UsedImplicitly]
        public void FireChestReadyFromAnim()
        {
            _mainAnimator.SetBool("chestReady", true);
        }
        
        [UsedImplicitly]
        public void FireButtonFromAnim()
        {
            _mainAnimator.SetTrigger("button");
        }

        // Internal
        protected override void onShow(BaseWindowInfo info)
        {
            base.onShow(info);
            AudioController.musicChannel.FadeToVolume(0.3f, 0f);

            // Direct cast: info must be a WndWinLoosePVEBattleWindowInfo, as Show creates.
            _info = (WndWinLoosePVEBattleWindowInfo) info;
            Setup(_info.info);
        }

        protected override void OnClose()
        {
            base.OnClose();
            
            AudioController.musicChannel.FadeToVolume(0.3f, 0.25f);
        }

        internal void Setup(WinLoosePVEBattleInfo info)
        {
            _data = info;

            // Builds a one-opponent PVEState from the avatar and the victory flag so the opponent
            // button can be set up from it. PVENullControler makes the button's controller calls
            // do nothing.
            var testPVEOpponent = new PVEOpponent(0, info.OpponentAvatar, info.IsVictory);
            var testState = new PVEState(new IPVEOpponent[] {testPVEOpponent}, testPVEOpponent, false, 0, 0);
            var buttonData = new PVEOpponentButtonData(testPVEOpponent, true, testState, 0, new PVENullControler());
            SetupChest(info.ChestRarity);

            _winBlock.SetActive(info.IsVictory);
            _looseBlock.SetActive(!info.IsVictory);
            
            _opponentButton.Setup(buttonData);

            // The animator is reset on every Setup. The star index is Stars - 1, so 3 stars give 2
            // and 0 stars give -1. withAnimation stays false until FireShowButton sets it on a
            // win.
            _mainAnimator.SetTrigger("reset");
            _mainAnimator.SetInteger("star", info.Stars - 1);
            _mainAnimator.SetBool("win", info.IsVictory);
            _mainAnimator.SetBool("withAnimation", false);

            // The label text is always formatted, but its container shows only when ArenaId is
            // above zero.
            _arenaInfoContainer.SetActive(info.ArenaId > 0);
            _arenaInfo.text = string.Format(Locale.GetText("ET_ARENA_ID"), info.ArenaId);
            _mainAnimator.SetBool("chestIsKnown", info.IsBattleApplicants);
        }

        private void SetupChest(ChestVisualTypes chestRarity)
        {
            // None leaves the previous sprite in place.
            if (chestRarity == ChestVisualTypes.None)
                return;

            _chestSprite.spriteName = ViewConstants.GetChestSpriteName(chestRarity);
        }
    }

    /// <summary>
    /// Window-system info for the PVE result window; it is urgent and single, and holds the data
    /// and the accept callback.
    /// </summary>
    internal class WndWinLoosePVEBattleWindowInfo : BaseWindowInfo
    {
        private readonly Action _onAccept;

        public WinLoosePVEBattleInfo info { get; private set; }
        
        public override WindowType windowType => (M3WindowType)EWindowType.WinLoosePVEBattle;
        public override bool isUrgent => true;
        protected override bool isSingle => true;

        public WndWinLoosePVEBattleWindowInfo(WinLoosePVEBattleInfo info, Action onAccept)
        {
            this.info = info;
            _onAccept = onAccept;
        }
        
        public void OnAccept()
        {
            _onAccept.Fire();
        }
    }
}
