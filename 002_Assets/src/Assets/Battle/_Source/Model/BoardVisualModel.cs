/*
 * Keeps the battle board's on-screen cells in step with unit state and animates changes to it.
 * Each UIBoardItem is one cell. It owns a fixed UnitCardVisual and an optional IUnit, and the cell
 * counts as occupied exactly when that unit is set. MoveUnitWithAnimation first changes which cell
 * holds a unit through UIBoardItem.MoveUnitTo or SwapUnits, then tweens the cell views with
 * DOTween so the change looks like motion. PlaceUnit lives for one placement request: its
 * constructor asks BoardVisualModel to show hints on the allowed cells, and a tap on one of those
 * cells places a new unit, reports the choice and hides the hints.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using NorleTia;
using DG.Tweening;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Model;
using M3;
using UI.Battle.UnitCard;
using UnityEngine;

#endregion

namespace UI.Battle.VisualModel {
    /// <summary>
    ///     Анимированные перемещения юнита на игровом поле.
    /// </summary>
    public class MoveUnitWithAnimation {
        #region Constructors and Destructors

        public MoveUnitWithAnimation() {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Переставить юнита с одной ячейки на другую, учитывая, что там может находиться какой-либо юнит.
        /// </summary>
        public static void Move([NotNull] UIBoardItem current, [NotNull] UIBoardItem targetPlace) {
            if (current == null)
                throw new ArgumentNullException("current");
            if (targetPlace == null)
                throw new ArgumentNullException("targetPlace");
            // The same cell is rejected, since moving a unit onto its own cell would leave nothing
            // to change or animate.
            if (current == targetPlace)
                throw new ArgumentException("Nothing to do");

            // The cell state changes first, so a failure here, such as an occupied target, throws
            // before any tween starts.
            current.MoveUnitTo(targetPlace);

            // Both Move and Swap use a 0.2 second OutCubic tween.
            AnimateMoveUnitTo(current, targetPlace, 0.2f, Ease.OutCubic);
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Анимация перемещения юнита на игровом поле.
        /// </summary>
        private static void AnimateMoveUnitTo(UIBoardItem itemFrom, UIBoardItem itemTarget, float duration, Ease easing) {
            // Views stay fixed to their cells, so after the logical move the unit is drawn by the
            // target's view; the animation makes that view appear to come from the source cell.
            var start = itemFrom.view.transform.position;
            // Both positions are read before anything moves; reading end after the reposition
            // below would make it equal start, and the tween would go nowhere.
            var end = itemTarget.view.transform.position;

            // последовательность:
            // - переместить в начало
            // - анимировать
            itemTarget.view.transform.position = start;

            // Example: with the source at (0,0,0) and the target at (2,0,0), the target view jumps
            // to (0,0,0) and slides back to (2,0,0) over the duration.
            itemTarget.view.transform
                .DOMove(end, duration)
                .SetEase(easing);
        }

        /// <summary>
        ///     Анимация свапания юнитов на игровом поле.
        /// </summary>
        private static void AnimateSwapUnits(UIBoardItem item1, UIBoardItem item2, float duration, Ease easing) {
            // Each view is sent to the other cell's position and tweened back to its own, so the
            // two units appear to trade places.
            var start = item1.view.transform.position;
            var end = item2.view.transform.position;

            // Vector3 is a struct, so these hold copies of the positions as they were before
            // either view moved.
            var reverseEnd = end;
            var reverseStart = start;

            // последовательность:
            // - переместить в начало
            // - анимировать
            item2.view.transform.position = start;

            item2.view.transform
                .DOMove(end, duration)
                .SetEase(easing);

            // The first view starts at the second cell's old position and returns to its own.
            item1.view.transform.position = reverseEnd;

            item1.view.transform
                .DOMove(reverseStart, duration)
                .SetEase(easing);
        }

        /// <summary>
        ///     Переставить юнита с одной ячейки на другую, учитывая, что там может находиться какой-либо юнит.
        /// </summary>
        public static void Swap([NotNull] UIBoardItem current, [NotNull] UIBoardItem targetPlace) {
            if (current == null)
                throw new ArgumentNullException("current");
            if (targetPlace == null)
                throw new ArgumentNullException("targetPlace");
            if (current == targetPlace)
                throw new ArgumentException("Nothing to do");

            // If either cell is empty, one of the SetUnit calls inside SwapUnits receives null and
            // throws before the tween starts.
            current.SwapUnits(targetPlace);

            AnimateSwapUnits(current, targetPlace, 0.2f, Ease.OutCubic);
        }

        #endregion
    }

    /// <summary>
    /// Handles one unit placement: the allowed cells are fixed at construction, and taps outside
    /// them are ignored.
    /// </summary>
    public class PlaceUnit {
        #region Constants and Fields

        /// <summary>
        /// Cells on which the model actually showed a hint; only these accept a tap.
        /// </summary>
        private readonly HashSet<UIBoardItem> _allowedIndices;

        private readonly IUserCardChooseResult _chooseRequest;

        private readonly UnitChooseInfo _info;

        private readonly BoardVisualModel _model;

        #endregion

        #region Constructors and Destructors

        public PlaceUnit(BoardVisualModel model, UnitChooseInfo info, IUserCardChooseResult chooseRequest) {
            _model = model;
            _info = info;
            _chooseRequest = chooseRequest;

            // Showing the hints and capturing the set happen in one call, so the accepted cells
            // are the ones highlighted.
            _allowedIndices = _model.ShowPointHintsAndReturnShowed(_info.allowedCells);
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns false and does nothing for a cell outside the allowed set; otherwise places a
        /// new unit and returns true.
        /// </summary>
        public bool ProcessTap(UIBoardItem target) {
            // Обработка выбора пустой ячейки для размещения юнита
            if (!_allowedIndices.Contains(target))
                return false;

            // A new Unit is built from the choose info on every accepted tap.
            var unit = new UI.Battle.Unit(_info);
            _model.PlaceUnit(target, unit);

            FinishPlace(target.position, unit);
            return true;
        }

        /// <summary>
        /// Reports the chosen unit and cell to the request first, then clears every hint and
        /// selection on the board and plays the card-to-desk sound.
        /// </summary>
        private void FinishPlace(M3.Point point, IUnit info) {
            _chooseRequest.ChooseUnit(info, point);

            _model.HideAllHintsAndSelections();
            Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.CardAddToDesk);
        }

        #endregion
    }

    /// <summary>
    /// One board cell. The view is given once and never replaced, while the unit reference changes
    /// as units are set, moved, swapped or removed; most unit accessors throw on an empty cell.
    /// </summary>
    public sealed class UIBoardItem {
        #region Constants and Fields

        private IUnit _unit;

        private readonly UnitCardVisual _unitView;

        #endregion

        #region Constructors and Destructors

        public UIBoardItem([NotNull] UnitCardVisual unitView, Point position, int boardPlayerId) {
            this.position = position;
            this.playerId = boardPlayerId;

            if (unitView == null) {
                throw new ArgumentNullException("unitView");
            }


            // The view must be assigned before Clean, which resets it; a new cell therefore starts
            // empty, with its card switched off, no selection and no next-turn mark.
            _unitView = unitView;

            Clean();
        }

        #endregion

        #region Public Properties

        public Point position { get; private set; }

        public int playerId { get; private set; }

        /// <summary>
        ///     Представление юнита на поле боя.
        /// </summary>
        [NotNull]
        public UnitCardVisual view {
            get
            {
                return _unitView;
            }
        }

        /// <summary>
        ///     Клетка занята юнитом.
        /// </summary>
        public bool isOccupied {
            get
            {
                return _unit != null;
            }
        }

        /// <summary>
        /// True while the card's price place object is active in the hierarchy, which also requires
        /// all of its parents to be active.
        /// </summary>
        public bool isCorrectlyVisible {
            get
            {
                return _unitView.ColorDemands.PricePlace.gameObject.activeInHierarchy;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Клетка занята юнитом с таким идентификатором.
        /// </summary>
        public bool IsOccupiedByUnitWithId(int id) {
            // An empty cell never matches, so no id is read from a null unit.
            if (!isOccupied)
                return false;

            return _unit.id == id;
        }

        /// <summary>
        ///     Получить идентификатор юнита, стоящего на этой клетке.
        ///     В случае, если юнита не существует - выкинуть исключение.
        /// </summary>
        public int GetUnitId() {
            if (!isOccupied)
                throw new InvalidOperationException("GetUnitId on empty cell");

            return _unit.id;
        }

        /// <summary>
        ///     Установить юнита на клетку.
        /// </summary>
        public void SetUnit([NotNull] IUnit unit) {
            if (unit == null) {
                throw new ArgumentNullException("unit");
            }

            // A cell holds at most one unit; callers must Clean the cell, as SwapUnits does,
            // before setting another.
            if (isOccupied) {
                throw new InvalidOperationException("Current place is occupied");
            }
            _unit = unit;
            // The card is reset and switched on before the unit data is applied to it.
            _unitView.GetActionsPlayer().ResetCardAndSwitchOn();

            _unitView.Set(_unit);
        }

        /// <summary>
        ///     Убрать юнита с клетки
        /// </summary>
        public void Clean() {
            // Clears the visual marks and the unit reference, then switches the card off.
            DeactivateNextTurnMark();
            HideSelection();
            _unit = null;
            _unitView.GetActionsPlayer().ResetCardAndSwitchOff();
        }

        public void MoveUnitTo(UIBoardItem targetBoardItem) {
            if (targetBoardItem == null) {
                throw new ArgumentNullException("targetBoardItem");
            }

            if (targetBoardItem.isOccupied) {
                throw new InvalidOperationException("Target place is occupied");
            }

            // An empty source passes null to SetUnit, which throws. The target is set before this
            // cell is cleared, so an exception from SetUnit leaves the source unchanged.
            var unit = _unit;
            targetBoardItem.SetUnit(unit);
            Clean();
        }

        public void SwapUnits([NotNull] UIBoardItem targetBoardItem) {
            if (targetBoardItem == null) {
                throw new ArgumentNullException("targetBoardItem");
            }

            // The target's unit is saved before Clean drops it. Each cell is cleaned before its
            // SetUnit call because SetUnit refuses an occupied cell.
            var unit = targetBoardItem._unit;

            targetBoardItem.Clean();
            targetBoardItem.SetUnit(_unit);

            Clean();
            SetUnit(unit);
        }

        ///<summary>
        /// Показать выделение вокруг клетки
        ///</summary>
        public void ShowSelection() {
            _unitView.GetActionsPlayer().ShowSelection();
        }

        public void HideSelection() {
            _unitView.GetActionsPlayer().HideSelection();
        }


        public void EngageOn() {
            _unitView.GetActionsPlayer().EngageOn();
        }


        public void EngageOff() {
            _unitView.GetActionsPlayer().EngageOff();
        }

        public void EnableGrayScale(bool enable) {
            _unitView.EnableGrayScale(enable);
        }

        /// <summary>
        ///     Показать окно с информацией о юните с карточки юнита.
        /// </summary>
        public void ShowInfoWindow() {
            if (!isOccupied) {
                throw new InvalidOperationException("Show info on empty cell.");
            }

            // The info window gets the prototype id, the player's collection from the profile
            // controller and the live battle unit.
            var proto = _unit.prototypeUnit;

            var pc = Main.Game.GetModel().profileController;

            var info = new Windows.Match3.Wnd.CardCraft.WndCardCraftInfo {
                                                                              unitId = proto.id, userCollectionInfo = pc.collectionInfo, battleUnit = _unit
                                                                          };

            Windows.Match3.Wnd.CardCraft.WndCardCraft.Show(info);
        }

        /// <summary>
        ///     Доступен для выбора.
        /// </summary>
        public bool canActivateNextTurnMark {
            get
            {
                return _unitView.canActivateTurnMark;
            }
        }

        /// <summary>
        ///     Имя юнита, для отладки.
        /// </summary>
        public string name {
            get
            {
                return _unitView.name;
            }
        }

        /// <summary>
        ///     Проверка, что в ячейке есть юнит и он соответствует предикату
        /// </summary>
        [SuppressMessage("ReSharper", "ExpressionIsAlwaysNull")]
        public bool CheckUnit(Predicate<IUnit> unitPredicate) {
            // Throws on an empty cell instead of passing null to the predicate, so callers check
            // isOccupied first.
            if (!isOccupied)
                throw new InvalidOperationException("Cell is empty.");

            return unitPredicate(_unit);
        }

        /// <summary>
        /// True when any of the unit's effects has the given type; like CheckUnit, it throws on an
        /// empty cell.
        /// </summary>
        public bool IsUnitHasEffect(EffectTypes effect) {
            return CheckUnit(
                unit => unit.effects.Any(
                    e => e.type == effect));
        }

        /// <summary>
        ///     Включить индикатор ячейки на юните, на дубликате включает обычную рамку.
        /// </summary>
        public void ActivateNextTurnMark() {
            _unitView.ActivateNextTurn();
        }

        /// <summary>
        ///     Выключить индикатор.
        ///     Позволяет применить другие визуальные эффекты, но оставить ссылку на юнита.
        /// </summary>
        public void DeactivateNextTurnMark() {
            _unitView.DeactivateNextTurn();
        }

        /// <summary>
        ///     Проигыватель визуальных эффектов, реагирует на команды игрового цикла
        /// </summary>
        public UnitCardEffectsController GetActionsPlayer() {
            return _unitView.GetActionsPlayer();
        }

        /// <summary>
        ///     Обновить 2D-юнита сообразно настоящему состоянию модели.
        ///     Если юнит умер - убираем мертвеца, если переместился - перемещаем и т.д.
        /// </summary>
        public void Update([CanBeNull] IUnit cellUnit) {
            // Reconciles this cell with the model's unit for it; a null model unit empties the
            // cell if it is occupied.
            if (cellUnit == null) {
                if (!isOccupied)
                    return;

                Clean();
                return;
            }

            // An empty cell takes the model unit directly.
            if (_unit == null) {
                SetUnit(cellUnit);
                return;
            }

            // Units are matched by id: an occupied cell may only be refreshed with the same unit.
            // A different id is traced with player, position and both ids, then rejected.
            if (cellUnit.id != _unit.id) {
                Log.Trace(
                    "player: {0}, Position: {1}, Expected id: {2} but got: {3}",
                    playerId,
                    position,
                    _unit.id,
                    cellUnit.id
                    );

                throw new InvalidOperationException("Unexpected unit");
            }

            // Same id: the new object replaces the old reference, and the card is redrawn from it.
            _unit = cellUnit;
            _unitView.Set(_unit);
        }

        public void ShowHint(bool show) {
            GetActionsPlayer().ShowHint(show);
        }

        #endregion
    }
}
