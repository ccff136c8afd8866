/*
 * Plain settable holders implementing IBoard and IBoardCell, so test code can build a board by
 * hand from cells that each pair a Point with a unit, with no logic of their own.
 */
using M3;
using M3.AI;
using Model;
using Model.Battle;
using UI.Battle.Test;
using UI.Battle.UnitCard;
using UI.Battle.VisualModel;
using UnityEngine;

namespace UI.Battle.Test
{
    public class TestBoard : IBoard
    {
        public int playerId { get; set; }
        public IBoardCell[] cells { get; set; }
    }

    public class TestBoardCell : IBoardCell
    {
        public Point cell { get; set; }
        public IUnit unit { get; set; }
    }
}
