/*
 * Shows the opponent change cost in short number form and hides itself when the state does not
 * allow a change. A click asks the controller to change the opponent, and the controller also
 * checks the player's money.
 */
using Model;
using UnityEngine;

namespace UI.Lobby.PVE.ButtonElement
{
    public class PVEOpponentButtonChange : PVEOpponentButton
    {
        [SerializeField] protected UILabel _changeCost;
        PVEOpponentButtonData _data;
        IPVEState _model;

        public override void Setup(PVEOpponentButtonData data)
        {
            _data = data;
            _model = data.state;
            _changeCost.text = StringUtils.ToShortNumberString(_model.opponentChangeCost);
            gameObject.SetActive(data.state.canChangeOpponent);
        }

        public void ChangeOpponent()
        {
            // Checks again against the state cached by Setup, which must have run before this
            // click.
            if (_model.canChangeOpponent)
            {
                _data.controller.ChangeOpponent(_data.opponent);
            }
        }
    }
}
