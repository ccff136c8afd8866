/*
 * Hands the opponent's avatar and defeated flag to the avatar controller and uses nothing else
 * from the data.
 */
using Model;
using UI.Components;
using UnityEngine;

namespace UI.Lobby.PVE.ButtonElement
{
    public class PVEOpponentButtonAvatar : PVEOpponentButton
    {
        [SerializeField] protected UnitAvatarController _avatarController;

        public override void Setup(PVEOpponentButtonData data)
        {
            IPVEOpponent opponent = data.opponent;
            _avatarController.Setup(opponent.avatar, opponent.isDefeated);
        }
    }
}
