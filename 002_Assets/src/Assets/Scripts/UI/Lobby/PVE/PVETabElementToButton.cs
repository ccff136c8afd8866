/*
 * Binds one opponent slot to a button. It builds button data for the opponent at the configured
 * index and marks it selected when it is the same reference as the current opponent.
 */
using Model;
using UnityEngine;

namespace UI.Lobby.PVE
{
    public class PVETabElementToButton : PVETabElement
    {
        [SerializeField] protected PVEOpponentButton _opponentButton;
        [SerializeField] protected int _opponentIndex;

        public override void Setup(PVETabElementData tabElementData)
        {
            var state = tabElementData.state;
            // The index must lie within the opponents array, or indexing throws.
            var opponent = state.opponents[_opponentIndex];
            var data = new PVEOpponentButtonData(opponent, state.currentOpponent == opponent, state, _opponentIndex,
                tabElementData.controller);

            _opponentButton.Setup(data);
        }
    }
}
