/*
 * Fills one arena's info panel from SetData: cups, name, number, icon and field size, then gem
 * sprites for the arena's colors and card groups by faction. Faction groups are created on demand
 * when a visible card of that faction first appears. After building, a single-call dispatcher
 * callback repositions the faction table again and queues one more call that scrolls to the
 * beginning.
 */
using System.Collections.Generic;
using System.Linq;
using M3;
using Model;
using NorleTia;
using UI.Common;
using UI.Helpers;
using UnityEngine;
using Utils.Ngui;

namespace UI.Windows.Match3.Wnd.ArenasInfo
{
    public class ArenaInfoView : MonoBehaviour
    {
        private const string ARENA_ID_KEY = "ET_ARENA_ID";
        private const string FIELD_SIZE_TEMPLATE = "{0}x{1}";

        [SerializeField]
        protected UILabel _arenaCups;

        [SerializeField]
        protected UITable _cupsTable;

        [SerializeField]
        protected UILabel _arenaId; // текстовое поле в котором отображается номер арены

        [SerializeField]
        protected UILabel _arenaName;

        [SerializeField]
        protected UILabel _fieldSize; // текстовое поле в котором описывается размер игрового поля

        [SerializeField]
        protected List<UISprite> _arenaIcons;
        
        [SerializeField]
        protected Transform _arenaIconPlaceholder;

        [SerializeField]
        protected UIGrid _gemsGrid; // контейнер куда добавляются изображения камней арены

        [SerializeField]
        protected GemSprite _gemSpritePrefab; // префаб камня арены

        [SerializeField]
        protected ArenaFactionCardsComponent _factionPrefab; // префаб компонента, который описывает карты одной фракции

        [SerializeField]
        protected UITable _factionsTable; // таблица, в которую добавляются карты, доступные на арене

        [SerializeField]
        protected CGDragScrollRetranslator _scrollRetranslator;

        [SerializeField]
        protected UIScrollView _scroll;

        /// <summary>
        /// These fields are stored by SetData before InitGems and InitCards run, and both methods
        /// read them.
        /// </summary>
        private IArena _arena;
        private ICatalog _catalog;
        private Colors[] _newColors;
        private List<IUnitInfo> _units;
        /// <summary>
        /// Created on first use, so each view holds at most one group per faction.
        /// </summary>
        private ArenaFactionCardsComponent _academyFaction;
        private ArenaFactionCardsComponent _knightsFaction;

        public int arenaId => _arena.id;
        public Transform scrollTarget => _arenaIconPlaceholder;

        public void SetData(IArena arena, Colors[] newColors, List<IUnitInfo> units, ICatalog catalog,
            CGDragScrollView scroll)
        {
            _arena = arena;
            _units = units;
            _catalog = catalog;
            _newColors = newColors;
            
            _arenaCups.text = arena.cups + "+";
            _cupsTable.Reposition();

            _arenaName.text = arena.title;
            name = arenaId.ToString();
            _scrollRetranslator.dragScroll = scroll;
            _arenaId.text = string.Format(Locale.GetText(ARENA_ID_KEY), arena.id);
            // Icons are indexed from zero by arena id, so arena 1 uses the first sprite; an id
            // beyond the list count would throw.
            _arenaIconPlaceholder.AddChildSimple(_arenaIcons[arena.id - 1]);

            _fieldSize.text = string.Format(FIELD_SIZE_TEMPLATE, arena.fieldWidth, arena.fieldHeight);


            InitGems();
            InitCards();

            EventDispatcher.instance.AddSingleCall(OnFirstFrame);
        }

        /// <summary>
        ///  инициализация камней арены
        /// </summary>
        private void InitGems()
        {
            // Colors in _newColors get the highlight flag except on arena 1, and every other color
            // is moved to the front as it is added. Example: colors A, B, C with B new end as C,
            // A, B, so the old colors sit reversed at the front and the new ones follow.
            foreach (var color in _arena.fieldColors)
            {
                var gemSprite = _gemsGrid.transform.AddChildSimple(_gemSpritePrefab,
                    setLayerRecursive: false);
                
                gemSprite.SetData(color, _arena.id != 1 && _newColors.Contains(color));
                if (!_newColors.Contains(color))
                {
                    gemSprite.transform.SetAsFirstSibling();
                }
            }

            _gemsGrid.Reposition();
        }

        /// <summary>
        /// инициализация карт арены
        /// </summary>
        private void InitCards()
        {
            // Hidden units are skipped, faction 1 goes to _knightsFaction, faction 2 goes to
            // _academyFaction, and other ids are dropped. Each new group is moved to the front, so
            // the group created later is listed first; its title comes from the catalog by the
            // same id.
            foreach (var unit in _units)
            {
                if (unit.isVisible)
                {
                    switch (unit.factionId)
                    {
                        case 1:

                            if (_knightsFaction == null)
                            {
                                _knightsFaction =
                                    _factionsTable.transform.AddChildSimple(_factionPrefab);
                                _knightsFaction.transform.SetAsFirstSibling();
                                _knightsFaction.SetName(_catalog.GetFactionById(1).title);
                            }

                            _knightsFaction.AddCard(unit);
                            break;

                        case 2:

                            if (_academyFaction == null)
                            {
                                _academyFaction =
                                    _factionsTable.transform.AddChildSimple(_factionPrefab);
                                _academyFaction.transform.SetAsFirstSibling();
                                _academyFaction.SetName(_catalog.GetFactionById(2).title);
                            }

                            _academyFaction.AddCard(unit);
                            break;
                    }
                }
            }

            _factionsTable.Reposition();
        }

        private void OnFirstFrame()
        {
            // The table is repositioned again on top of the call in InitCards, and the scroll
            // reset goes through one more single call.
            _factionsTable.Reposition();

            EventDispatcher.instance.AddSingleCall(() => { NGUIUtils.ScrollToBegining(_scroll); });
        }
    }
}
