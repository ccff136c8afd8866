/*
 * A full-screen, unblurred window that lists the arenas as slots in a scrollable grid. onShow
 * takes an ArenasWindowInfo, builds one ArenaInfoView per catalog arena keyed by arena id, and
 * tints the background with the player's arena color. A single call on the next frame then lays
 * out the grid and centers it on that arena. After that, the next/prev buttons or dragging page
 * through the arenas, and the UICenterOnChild callback keeps _visibleArenaId, the buttons and the
 * background color in step. Arena ids are treated as consecutive integers, and colors are found at
 * index id - 1.
 */
namespace UI.Windows.Match3.Wnd.ArenasInfo
{
    using System.Collections.Generic;
    using BestHTTP.Extensions;
    using Model;
    using NorleTia;
    using UI.Components;
    using UI.Helpers;
    using UnityEngine;

    /// <summary> Окно со списком арен </summary>
    public class ArenasWindow : Window
    {
        [SerializeField] protected UIGrid           _slotsGrid;
        [SerializeField] protected ArenaInfoView    _arenaSlotPrefab;
        [SerializeField] protected UIScrollView     _scrollView;
        [SerializeField] protected UnitFactory      _unitFactory;
        /// <summary>
        /// Background colors indexed by arena id minus one, so arena 1 uses element 0 and arena 4
        /// uses element 3.
        /// </summary>
        [SerializeField] protected List<Color>      _arenaColors;
        [SerializeField] protected UISprite         _arenaBack;
        [SerializeField] protected GameObject       _nextButton;
        [SerializeField] protected GameObject       _prevButton;
        [SerializeField] protected UICenterOnChild  _centerOnChild;
        [SerializeField] protected CGDragScrollView _dragScroll;

        private int                                 _visibleArenaId;
        private Color                               _currentBackColor;
        private Color                               _previousBackColor;
        private ArenasWindowInfo                    _windowInfo;
        private ArenaInfoView                       _currentArenaSlot;
        private UnitFactory                         _unitFactoryInstance;
        /// <summary>
        /// Slots keyed by arena id, rebuilt on every open and dropped on close; its keys decide
        /// which navigation buttons are shown.
        /// </summary>
        private Dictionary<int, ArenaInfoView>      _arenaViews;

        /// <summary> Тип окна </summary>
        protected override EWindowType WindowType
        {
            get
            {
                return EWindowType.ArenasInfo;
            }
        }

        /// <summary> Блюрить ли окно </summary>
        public override bool isNeedToUseBlur
        {
            get
            {
                return false;
            }
        }

        /// <summary> Во весь экран ли окно </summary>
        public override bool isWholeScreenWindow
        {
            get
            {
                return true;
            }
        }

        /// <summary> Переключиться на следующую арену </summary>
        public void ShowNextArena()
        {
            // UpdateButtons only activates the next button when _arenaViews holds the id one
            // higher, so the dictionary lookup in ScrollToArena finds a slot.
            ScrollToArena(_visibleArenaId + 1);
            UpdateButtons();
        }

        /// <summary> Переключиться на предыдущую арену </summary>
        public void ShowPrevArena()
        {
            ScrollToArena(_visibleArenaId - 1);
            UpdateButtons();
        }

        /// <summary> Окно открывается </summary>
        protected override void onShow(NorleTia.WinSystem.BaseWindowInfo info)
        {
            base.onShow(info);

            _windowInfo = info as ArenasWindowInfo;

            if (_unitFactoryInstance == null)
            {
                _unitFactoryInstance = GameObjectUtils.AddChildSimple<UnitFactory>(this.transform, _unitFactory);
            }

            SetData();

            // SetData set _currentArenaSlot to the slot matching the profile's arena, so that
            // arena must be in the catalog list; this first color is set directly, without the
            // tween used by ChangeColor.
            _currentBackColor = _arenaColors[_currentArenaSlot.arenaId - 1];
            _arenaBack.color = _currentBackColor;

            // Надо масштабировать по первому кадру, так как иначе visibleAlpha всех префабов будет равен 0.
            SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(OnFirstFrame);
            _centerOnChild.onCenter = OnDragUpdate;
        }

        private void OnDragUpdate(GameObject centeredObject)
        {
            // The arena id is read back from the centered slot's name, with 0 as the default.
            var arenaId = centeredObject.name.ToInt32(0);
            _visibleArenaId = arenaId;
            UpdateButtons();
            ChangeColor();
        }

        /// <summary> Окно закрывается </summary>
        protected override void OnClose()
        {
            _arenaViews = null;
            _centerOnChild.onFinished = null;
            GameObjectUtils.ClearChildren(_slotsGrid.transform);
            _slotsGrid.Reposition();
        }

        private void SetData()
        {
            _arenaViews = new Dictionary<int, ArenaInfoView>();
            var usedColors = new List<M3.Colors>();

            // Each slot receives only the field colors that no earlier arena in catalog order
            // used: if arena 1 has colors A and B and arena 2 has B and C, arena 2 is given only
            // C.
            foreach (var arena in _windowInfo.arenas)
            {
                // находим уникальные цвета
                var arenaColors = new List<M3.Colors>();

                foreach (var color in arena.fieldColors)
                {
                    if (!usedColors.Contains(color))
                    {
                        arenaColors.Add(color);
                        usedColors.Add(color);
                    }
                }

                var arenaSlot = GameObjectUtils.AddChildSimple<ArenaInfoView>(_slotsGrid.transform, _arenaSlotPrefab);
                arenaSlot.SetData(arena, arenaColors.ToArray(), _windowInfo.catalog.GetUnitsByArenaId(arena.id), _windowInfo.catalog, _dragScroll);
                _arenaViews.Add(arena.id, arenaSlot);
                if (arena.id == _windowInfo.userProfile.arenaId)
                {
                    _currentArenaSlot = arenaSlot;
                }
            }

            _slotsGrid.Reposition();
        }

        /// <summary>
        /// Scale всегда равен 1 больше 1 кадра, поэтому выставлем по 1 кадру.
        /// </summary>
        private void OnFirstFrame()
        {
            UpdateAndSortPanels(true);
            _slotsGrid.Reposition();
            ScrollToArena(_currentArenaSlot.arenaId);
            UpdateButtons();
        }

        private void ScrollToArena(int arenaId)
        {
            _visibleArenaId = arenaId;
            _centerOnChild.CenterOn(_arenaViews[_visibleArenaId].gameObject.transform);
        }

        private void UpdateButtons()
        {
            // Example: with arenas 1 to 5 and arena 5 visible, prev is shown and next is hidden.
            _prevButton.SetActive(_arenaViews.ContainsKey(_visibleArenaId - 1));
            _nextButton.SetActive(_arenaViews.ContainsKey(_visibleArenaId + 1));
        }

        private void ChangeColor()
        {
            // The fade starts only when the new arena's color differs, so moving between arenas of
            // the same color leaves the background alone.
            if (_arenaColors[_visibleArenaId - 1] != _currentBackColor)
            {
                _previousBackColor = _currentBackColor;
                _currentBackColor = _arenaColors[_visibleArenaId - 1];

                DG.Tweening.DOTween.Kill(this);
                // Drives ColorSetter from 0 to 1 over half a second.
                DG.Tweening.DOTween.To(ColorSetter, 0f, 1f, 0.5f);
            }
        }

        private void ColorSetter(float value)
        {
            // A value of 0 gives the previous color, 1 the new one, and 0.5 the halfway mix.
            _arenaBack.color = Color.Lerp(_previousBackColor, _currentBackColor, value);
        }
    }
}
