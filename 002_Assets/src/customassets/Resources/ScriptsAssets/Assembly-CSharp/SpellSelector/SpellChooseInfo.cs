/*
 * Turns one UnitChooseInfo for a spell card into a description of how it can be aimed, and builds
 * the SpellInfo payload for each kind of tap. The constructor reads the confirm type once and
 * fills only the target data that type needs: row indexes, column indexes, target unit ids, or
 * targets with allowed cells. The flags and Can* checks tell the selector which controls to show,
 * and the Get*Spell methods write the matching keys (idTarget, typeTarget, positionX, positionY,
 * idUnit) into a fresh SpellInfo.
 */
using System.Linq;
using M3;
using M3.AI;
using Model;
using UI.Battle.VisualModel;
using NorleTia;

namespace UI.Battle.SpellSelector
{
    public class SpellChooseInfo
    {
        /// <summary>
        /// _rows and _columns stay null unless the confirm type is a row or column kind, which is
        /// why every row and column check tests for null.
        /// </summary>
        private ConfirmType _confirmType;
        private readonly long _heroId;
        private readonly int[] _rows;
        private readonly int[] _columns;

        public SpellChooseInfo(UnitChooseInfo info)
        {
            _confirmType = info.GetConfirmType();
            id = info.id;
            canChoose = info.canBeApplied == UnitApplyInfos.Yes;
            _heroId = info.GetHeroId();
            if (_confirmType == ConfirmType.boardRowChooseEnemy || _confirmType == ConfirmType.boardRowChooseMy)
            {
                _rows = info.GetRowsOrColumns();
            }
            if (_confirmType == ConfirmType.columnChooseEnemy || _confirmType == ConfirmType.columnChooseMy)
            {
                _columns = info.GetRowsOrColumns();
            }
            if (_confirmType == ConfirmType.unitChooseMy 
                || _confirmType == ConfirmType.unitChooseAll 
                || _confirmType == ConfirmType.unitChooseEnemy 
                || _confirmType == ConfirmType.unitChooseEnemyOrHero
            )
            {
                targets = info.GetTargetUnits();
            }
            if (_confirmType == ConfirmType.unitChooseMyAdd)
            {
                targetsWPoints = info.GetTargetsWithPoints();
                // The ids of the targets with points, used to mark which own units can be picked
                // before a cell is chosen.
                targetWPointsIds = targetsWPoints.Select(x => x.id).toArray();
            }
            if (_confirmType == ConfirmType.unitAdd)
            {
                // unitAdd has one fixed target; it is wrapped in a one-element array so callers
                // read targetsWPoints[0].
                targetsWPoints = new []{info.GetSingleTargetWithPoint()};
            }
        }

        /// <summary>
        /// Only the None confirm type targets the whole field.
        /// </summary>
        public bool canSelectAllField => _confirmType == ConfirmType.None;
        public bool canSelectEnemyHero => _confirmType == ConfirmType.unitChooseEnemyOrHero;
        public bool canAddUnit => _confirmType == ConfirmType.unitAdd;
        public bool canCloneMyItem => _confirmType == ConfirmType.unitChooseMyAdd;

        public int[] targets { get; private set; }

        public UnitChooseTargetWithPoints[] targetsWPoints { get; private set; }

        public int[] targetWPointsIds { get; private set; }

        public int id { get; private set; }
        public bool canChoose { get; private set; }

        /// <summary>
        /// Each row and column check needs both the matching confirm type and the index in the
        /// allowed list; e.g. with boardRowChooseMy and rows [0,2], CanSelectOurRow(2) is true
        /// while CanSelectEenmyRow(2) is false.
        /// </summary>
        public bool CanSelectOurRow(int index)
        {
            return _confirmType == ConfirmType.boardRowChooseMy && _rows != null && _rows.Contains(index);
        }

        public bool CanSelectEenmyRow(int index)
        {
            return _confirmType == ConfirmType.boardRowChooseEnemy && _rows != null && _rows.Contains(index);
        }

        public bool CanSelectOurColumn(int index)
        {
            return _confirmType == ConfirmType.columnChooseMy && _columns != null && _columns.Contains(index);
        }

        public bool CanSelectEnemyColumn(int index)
        {
            return _confirmType == ConfirmType.columnChooseEnemy && _columns != null && _columns.Contains(index);
        }

        /// <summary>
        /// Targets the hero id read at construction, with typeTarget "hero", the counterpart of the
        /// "unit" tag written for unit picks.
        /// </summary>
        public SpellInfo GetEnemyHeroTapSpell()
        {        
            var spell = new SpellInfo();
            spell.GetData().SetInt64("idTarget", _heroId);
            spell.GetData().SetString("typeTarget", "hero");
            return spell;
        }

        /// <summary>
        /// Rows are sent as positionY and columns as positionX.
        /// </summary>
        public SpellInfo GetRowTapSpell(int rowIndex)
        {
            var spell = new SpellInfo();
            spell.GetData().SetInt64("positionY", rowIndex);
            return spell;
        }

        public SpellInfo GetColumnTapSpell(int columnIndex)
        {
            var spell = new SpellInfo();
            spell.GetData().SetInt64("positionX", columnIndex);
            return spell;
        }
        /// <summary>
        /// For unitChooseMy the unit id is sent with its board position; other confirm types that
        /// set targets send only idTarget, plus typeTarget "unit" for unitChooseEnemyOrHero. Any
        /// other case returns an empty SpellInfo.
        /// </summary>
        public SpellInfo GetUnitSelectSpell(UIBoardItem item)
        {
            var spell = new SpellInfo();
            IObject data = spell.GetData();
            int unitId = item.GetUnitId();
            Point position = item.position;
            if (targets != null && _confirmType != ConfirmType.unitChooseMy)
            {
                data.SetInt64("idTarget", unitId);
                if (_confirmType == ConfirmType.unitChooseEnemyOrHero)
                {
                    data.SetString("typeTarget", "unit");
                }
            }
            else if (_confirmType == ConfirmType.unitChooseMy)
            {
                data.SetInt64("idTarget", unitId);
                data.SetInt64("positionX", position.x);
                data.SetInt64("positionY", position.y);
            }
            
            return spell;
        }
        /// <summary>
        /// unitId is written as idUnit for unitAdd and as idTarget for unitChooseMyAdd, both with
        /// the tapped cell. For unitChooseEnemyOrHero the item's position is ignored, and other
        /// types give an empty payload.
        /// </summary>
        public SpellInfo GetPlaceTapSpell(int unitId, UIBoardItem item)
        {
            var spell = new SpellInfo();
            Point position = item.position;
            IObject data = spell.GetData();
            if (_confirmType == ConfirmType.unitAdd)
            {
                data.SetInt64("idUnit", unitId);
                data.SetInt64("positionX", position.x);
                data.SetInt64("positionY", position.y);
            }
            else if (_confirmType == ConfirmType.unitChooseMyAdd)
            {
                data.SetInt64("idTarget", unitId);
                data.SetInt64("positionX", position.x);
                data.SetInt64("positionY", position.y);
            }
            else if (_confirmType == ConfirmType.unitChooseEnemyOrHero)
            {
                data.SetInt64("idTarget", unitId);
                data.SetString("typeTarget", "unit");
            }

            return spell;
        }
    }
}
