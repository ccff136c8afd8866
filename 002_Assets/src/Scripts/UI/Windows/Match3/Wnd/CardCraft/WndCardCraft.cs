/*
 * A card detail window used from the collection and from battle. Show wraps a WndCardCraftInfo in
 * the private WindowInfo and passes it to WinManager; onShow unpacks it, subscribes to the
 * collection's update event and calls Set, which fills every block for one unit id. Visibility
 * depends on three modes. In battle (battleUnit set) the effects panel shows; in infoMode the
 * craft, coin and effects panels are hidden; otherwise the collection view shows the dust and
 * craft controls. Create and disenchant requests go through UserCollectionInfo and lock the window
 * until the update event reruns Set, and OnClose unsubscribes.
 */
namespace UI.Windows.Match3.Wnd.CardCraft
{
    using System.Collections.Generic;
    using Battle;
    using Battle.UnitCard;
    using NorleTia.WinSystem;
    using JetBrains.Annotations;
    using Main;
    using Model;
    using Tutorial.Script;
    using UI.Windows.Match3.Wnd.Disenchant;
    using UI.Windows.Match3.Wnd.MessageBox;
    using UnityEngine;
    using User;
    using Audio;

    public class WndCardCraft : Window
    {
        #region Inspector

        // Доступна на арене владельце юнита
        public UILabel avialableOnArena;

        public GameObject dustAmountContainer;

        public UILabel dustCount;

        // таблица для компоновки блоков с кнопками. сюда размещается WndCardCraftInfoBlock и WndCardCraftDustBlock
        public UITable sideBlocksTable;

        // блок подсказками о карте (+ \ - и размещении)
        public WndCardCraftInfoBlock infoBlock;

        // блок с полетом пыли
        public WndCardCraftDustBlock dustBlock;

        // Блок с пылью под кнопками создания / дизенчантить
        public GameObject dustForBasicCardBlock;

        // визуальные объекуты, которые не видны в бою
        public GameObject[] elementsNotVisibleInBattle;

        // ROOT не видимого в бою объекта описания эффектов
        public GameObject effectsContainer;

        // панель эффектов
        public UILabel effectsDescription;

        // остальные панели
        public GameObject coinsPanel;

        public GameObject backButton;

        public List<UnitCardElement> cardElements;

        public CardHintContainer hintContainer;

        public UnitCardColorDemands colorDemands;

        #endregion

        #region Params

        private WndCardCraftInfo _info;

        private UserCollectionInfo _collectionInfo;

        private IUnitInfo _currentUnitInfo;

        /// <summary>
        /// Unit ids the window has displayed, with the last one current; Back pops it, and the back
        /// button shows only while more than one id is stored.
        /// </summary>
        private List<int> _winStack;

        /// <summary>
        /// Set when a create or disenchant request is sent and cleared by Set, which runs again
        /// when the collection update arrives; the tap handlers ignore input while it is true.
        /// </summary>
        private bool _windowIsBusy;

        #endregion

        #region Open

        public static void Show(WndCardCraftInfo windowInfo)
        {
            Singleton<WinManager>.instance.ShowWindow(new WindowInfo(windowInfo));
        }

        protected override EWindowType WindowType
        {
            get
            {
                return EWindowType.CollectionCardCraft;
            }
        }

        #endregion

        protected override void onShow(BaseWindowInfo info)
        {
            // The cast requires info to be the private WindowInfo that Show builds.
            _info = ((WindowInfo)info).info;
            _winStack = new List<int>();
            _collectionInfo = _info.userCollectionInfo;
            // Subscribing before Set means any later collection change redraws the current unit
            // through UpdateWindow.
            _collectionInfo.OnUpdateCollectionInfo += UpdateWindow;
            Set(_info.unitId);
            base.onShow(info);
        }

        private void Set(int unitId, bool toStack = true)
        {
            // Clearing here releases the tap lock once the redraw after a create or disenchant has
            // happened.
            _windowIsBusy = false;
            _currentUnitInfo = _collectionInfo.catalog.GetUnitById(unitId);
            var arena = _collectionInfo.catalog.GetArenaById(_currentUnitInfo.arenaId);
            avialableOnArena.text = GetAvailableOnArenaName(arena);
            // The arena note appears only when the unit is not yet available by arena.
            avialableOnArena.gameObject.SetActive(!_collectionInfo.AvailableByArena(_currentUnitInfo));
            int userCount = _collectionInfo.userUnits.GetItemCount(unitId);
            // UpdateWindow and Back pass false, so redraws and returns do not grow the stack.
            if (toStack)
            {
                _winStack.Add(unitId);
            }

            var dust = _collectionInfo.GetDustAmountForFaction(_currentUnitInfo.factionId);
            dustCount.text = dust.ToString();

            // блок под карточкой
            dustBlock.gameObject.SetActive(_info.battleUnit == null && _currentUnitInfo.isDustable && !_info.infoMode);
            dustForBasicCardBlock.SetActive(_info.battleUnit == null && !_currentUnitInfo.isDustable && !_info.infoMode);
            dustAmountContainer.SetActive(_info.battleUnit == null && _currentUnitInfo.isDustable && !_info.infoMode);

            // dustBlock is filled even when it is hidden.
            dustBlock.Set(_currentUnitInfo, userCount, _collectionInfo);

            // панель монет
            coinsPanel.gameObject.SetActive(_info.battleUnit == null && !_info.infoMode);

            // контейнер, описывающий параметры, не видимы в бою
            foreach (var item in elementsNotVisibleInBattle)
            {
                item.gameObject.SetActive(_info.battleUnit == null && !_info.infoMode);
            }

            // блок эффектов виден в боевом окн
            effectsContainer.SetActive(_info.battleUnit != null && !_info.infoMode);

            // Заполнем параметры из общей части
            var cardInfo = new UnitCardData(_currentUnitInfo, userCount);
            cardElements.ForEach(x => x.Setup(cardInfo));
            
            if (_info.battleUnit != null && !_info.infoMode)
            {
                effectsDescription.text = UnitDescriptionBuilder.GetEffectsDescription(_info.battleUnit);
            }

            // repositionNow asks the table to lay itself out again, since the visibility of its
            // blocks may have just changed.
            sideBlocksTable.repositionNow = true;

            // Кнопка возвращения на прошлое окно
            backButton.SetActive(_winStack.Count > 1);

            var hints = _collectionInfo.catalog.GetHintsForUnit(unitId);
            hintContainer.InitHints(hints);
            // The info indicator shows only when the unit has at least one hint.
            infoBlock.Set(_currentUnitInfo, hints.Count > 0);
        }

        private static string GetAvailableOnArenaName(IArena arena)
        {
            // The localized template receives the arena id, not a name.
            return string.Format(Locale.GetText("ET_AVAILABLE_ON"), arena.id);
        }

        private void UpdateWindow()
        {
            Set(_currentUnitInfo.id, false);
        }

        #region UI Actions

        [UsedImplicitly]
        public void SellUnusedCards()
        {
            var exOfUnitCost = _collectionInfo.GetExcessOfUnitsCost(_currentUnitInfo.factionId);
            // Opens DisenchantWindow with the faction's excess card cost for bulk disenchanting.
            DisenchantWindow.Show(new DisenchantWindowInfo(exOfUnitCost, _collectionInfo));
        }

        [UsedImplicitly]
        public void OnCreateUnitTap()
        {
            // Защита от спама
            if (!_windowIsBusy)
            {
                _windowIsBusy = true;
                // The lock stays on until the collection update event redraws the window.
                _collectionInfo.CreateUnit(_info.unitId);
                Game.TriggerTutorialEvent("dustCraft.craftWnd.craftPressed");
            }
        }

        [UsedImplicitly]
        public void OnDisenchantUnitTap()
        {
            // Защита от спама
            if (!_windowIsBusy)
            {
                TryDisenchantCheckBrokenDecks(_info.unitId, false);
            }
        }

        [UsedImplicitly]
        public void OnDisenchantWithConfirmationTap()
        {
            // Защита от спама
            if (!_windowIsBusy)
            {
                TryDisenchantCheckBrokenDecks(_info.unitId, true);
            }
        }

        private void TryDisenchantCheckBrokenDecks(int unitId, bool askConfirm)
        {
            // Decks that would break take precedence over askConfirm: any such deck forces a
            // dialog listing them, even from the direct disenchant button.
            var brokenDecks = _collectionInfo.GetDecksThatBreaksDownWhenCardWillBeDisenchanted(unitId);

            if (brokenDecks.Count > 0)
            {
                var message = BuildMessageAboutBrokenDecks(brokenDecks);
                // In both dialogs only the green button is given an action, calling
                // DisenchantUnit, so the lock is set only once the player confirms.
                WndMessageBox.ShowMessage(
                    message,
                    new[]
                    {
                        new MessageBoxButtonInfo
                        {
                            type = MessageBoxButtonType.Cancel,
                        },
                        new MessageBoxButtonInfo
                        {
                            type = MessageBoxButtonType.CustomGreen,
                            customButtonTitle = "ET_DISENCHANT",
                            onPressButton = () => DisenchantUnit(unitId)
                        },
                    });
            }
            else if (askConfirm)
            {
                WndMessageBox.ShowLocalized(
                    "ET_DISENCHANT_APPROVE",
                    new[]
                    {
                        new MessageBoxButtonInfo
                        {
                            type = MessageBoxButtonType.Cancel,
                        },
                        new MessageBoxButtonInfo
                        {
                            type = MessageBoxButtonType.CustomGreen,
                            customButtonTitle = "ET_DISENCHANT",
                            onPressButton = () => DisenchantUnit(unitId)
                        },
                    });
            }
            else
            {
                DisenchantUnit(unitId);
            }
        }

        private void DisenchantUnit(int unitId)
        {
            _collectionInfo.DisenchantUnit(unitId);
            _windowIsBusy = true;
            CanDisenchantCard.MarkAsComplete();
            M3AudioController.PlayEvent(EAudioEventTag.BattleCardBurn);
        }

        private static string BuildMessageAboutBrokenDecks(IEnumerable<IUserDeck> brokenDecks)
        {
            var sb = new System.Text.StringBuilder();
            // The message is the localized header followed by one deck title per line.
            sb.AppendLine(Locale.GetText("ET_DISENCHANT_DECK_BROKEN"));

            foreach (var deck in brokenDecks)
            {
                sb.AppendLine(deck.title);
            }

            return sb.ToString();
        }

        [UsedImplicitly]
        public void CloseBtn()
        {
            Close();
            coinsPanel.gameObject.SetActive(false);
        }

        [UsedImplicitly]
        public void Back()
        {
            if (_winStack.Count > 1)
            {
                // Example: the stack [5, 9] becomes [5], and unit 5 is shown without being pushed
                // again.
                _winStack.RemoveAt(_winStack.Count - 1);
                Set(_winStack[_winStack.Count - 1], false);
            }
            else
            {
                Close();
                // With a single entry, Back behaves like CloseBtn.
                coinsPanel.gameObject.SetActive(false);
            }
        }

        #endregion

        protected override void OnClose()
        {
            hintContainer.ResetAnimators();
            // Unsubscribing stops collection updates that arrive after closing from calling Set on
            // this window.
            _collectionInfo.OnUpdateCollectionInfo -= UpdateWindow;
            base.OnClose();
        }

        #region Window Info

        /// <summary>
        /// Wraps WndCardCraftInfo for WinManager, reporting the CollectionCardCraft type, urgent
        /// and single.
        /// </summary>
        private class WindowInfo : BaseWindowInfo
        {
            public WindowInfo(WndCardCraftInfo info)
            {
                this.info = info;
            }

            public WndCardCraftInfo info { get; private set; }

            public override WindowType windowType
            {
                get
                {
                    return (M3WindowType)EWindowType.CollectionCardCraft;
                }
            }

            public override bool isUrgent
            {
                get
                {
                    return true;
                }
            }

            protected override bool isSingle
            {
                get
                {
                    return true;
                }
            }
        }

#endregion
    }
}
