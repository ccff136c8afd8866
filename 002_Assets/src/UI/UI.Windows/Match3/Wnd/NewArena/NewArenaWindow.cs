/*
 * Full-screen, blurred window announcing a newly reached arena, which can be closed with the back
 * button. onShow casts its info to NewArenaWindowInfo and copies the arena, new colors, units and
 * catalog into fields through SetData. SetData then fills the id, name and field-size labels,
 * builds one gem sprite per field color and groups visible unit cards into panels for factions 1
 * and 2. Scrolling back to the start is deferred through two chained single calls on the
 * EventDispatcher. Closing marks the arena event as seen through the info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using NorleTia.WinSystem;
using Model;
using UI.Common;
using UI.Lobby;
using UI.Windows.Match3.Wnd.ArenasInfo;
using Utils.Ngui;
using UnityEngine;
using M3;

namespace UI.Windows.Match3.Wnd.NewArena
{
    public class NewArenaWindow : Window
    {
        /// <summary>
        /// Locale key whose text is used as a format string with the arena id as its argument.
        /// </summary>
        private const string ARENA_ID_KEY = "ET_ARENA_ID";
        /// <summary>
        /// For example, a field 8 wide and 9 high is shown as "8x9".
        /// </summary>
        private const string FIELD_SIZE_TEMPLATE = "{0}x{1}";

        // @formatter:off
        [SerializeField]
        protected UILabel _arenaId;
        [SerializeField]
        protected UILabel _arenaName;
        [SerializeField]
        protected UILabel _fieldSize;

        [SerializeField]
        protected UIGrid _gemsGrid;
        [SerializeField]
        protected GemSprite _gemSpritePrefab;

        [SerializeField]
        protected ArenaFactionCardsComponent _factionPrefab;
        [SerializeField]
        protected UIScrollView _scroll;
        [SerializeField]
        protected UITable _factionsTable;

        [SerializeField] protected ArenaViewInitializer _arenaViewInitializer;
        
        // @formatter:on
        private Model.IArena _arena;
        private ICatalog _catalog;
        /// <summary>
        /// May be null or empty; InitGems checks this before using it.
        /// </summary>
        private Colors[] _newColors;
        private List<IUnitInfo> _units;
        private NewArenaWindowInfo _windowInfo;

        /// <summary>
        /// Faction panels are created on the first visible card of their faction and are null until
        /// then.
        /// </summary>
        private ArenaFactionCardsComponent _academyFaction;
        private ArenaFactionCardsComponent _knightsFaction;

        protected override EWindowType WindowType { get { return EWindowType.NewArena; } }

        #region window options
        public override bool isNeedToUseBlur
        {
            get { return true; }
        }


        public override bool isWholeScreenWindow
        {
            get { return true; }
        }

        public override bool canBeClosedWithBackButton
        {
            get { return true; }
        }
        #endregion

        protected override void onShow(BaseWindowInfo info)
        {
            base.onShow(info);
            // A direct cast, so any other info type throws here.
            _windowInfo = (NewArenaWindowInfo)info;

            SetData(_windowInfo.arena, _windowInfo.newColors, _windowInfo.units, _windowInfo.catalog);
            UpdateAndSortPanels();

            // The first deferred call schedules a second one, so the scroll reset happens only
            // after the panels have been built and laid out.
            SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(OnFirstFrame);
        }


        public void SetData(Model.IArena arena, Colors[] newColors, List<IUnitInfo> units, ICatalog catalog)
        {
            // The fields must be assigned before InitGems and InitCards, which read them rather
            // than their arguments.
            _arena = arena;
            _units = units;
            _catalog = catalog;
            _newColors = newColors;
            _arenaName.text = arena.title;
            _arenaViewInitializer.SetArenaId(arena.id);
            _arenaId.text = string.Format(Locale.GetText(ARENA_ID_KEY), arena.id);
            _fieldSize.text = string.Format(FIELD_SIZE_TEMPLATE,arena.fieldWidth, arena.fieldHeight);
            InitGems();
            InitCards();            
        }

        private void InitGems()
        {
            foreach (Colors item in _arena.fieldColors)
            {
                GemSprite gemSprite = _gemsGrid.transform.AddChildSimple(_gemSpritePrefab, true, false);
                // A gem is marked new only if its color is in _newColors and the arena id is not
                // 1. In arena 1 a new color is still moved to the front below, but it gets no
                // marker.
                gemSprite.SetData(item, ((_arena.id != 1) && (!_newColors.IsNullOrEmpty())) && (_newColors.Contains(item)));
                if ((!_newColors.IsNullOrEmpty()) && (_newColors.Contains(item)))
                {
                    // Each new color is moved to the front as it is met, so new colors end up
                    // first in reverse order. With fieldColors A, B, C and new B, C, the order
                    // becomes C, B, A.
                    gemSprite.transform.SetAsFirstSibling();
                }
            }
            _gemsGrid.Reposition();
        }

        private void InitCards()
        {
            // With no units, no panels are built and the table is not repositioned.
            if(_units.IsNullOrEmpty())
            {
                return;
            }

            foreach (IUnitInfo item in _units)
            {
                if (!item.isVisible)
                {
                    continue;
                }                
                // Only faction ids 1 and 2 have panels; visible units of any other faction are
                // skipped.
                switch (item.factionId)
                {
                    case 1:
                        if (_knightsFaction == null)
                        {                            
                            _knightsFaction = _factionsTable.gameObject.transform.AddChildSimple(_factionPrefab, true, true);                            
                            // Each panel is moved to the front when it is created, so the faction
                            // seen second ends up above the one seen first.
                            _knightsFaction.transform.SetAsFirstSibling();
                            // The panel title comes from the catalog entry for that faction id.
                            _knightsFaction.SetName(_catalog.GetFactionById(1).title);
                        }                        
                        _knightsFaction.AddCard(item);
                        break;
                    case 2:
                        if (_academyFaction == null)
                        {                           
                            _academyFaction = _factionsTable.gameObject.transform.AddChildSimple(_factionPrefab, true, true);                            
                            _academyFaction.transform.SetAsFirstSibling();
                            _academyFaction.SetName(_catalog.GetFactionById(2).title);
                        }                      
                        _academyFaction.AddCard(item);
                        break;                
                }                
            }
            _factionsTable.Reposition();
            // Repositioning first gives the scroll view the new content bounds before its position
            // is reset.
            _scroll.ResetPosition();           
        }

        private void OnFirstFrame()
        {            
            SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(() =>{NGUIUtils.ScrollToBegining(_scroll);});            
        }

        protected override void OnClose()
        {
            // Sends the seen message as soon as the window closes.
            _windowInfo.MarkEventAsSeen();
        }       
    }
}
