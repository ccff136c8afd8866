/*
 * Actions the lobby battle button can trigger: start a battle, change the deck or create one.
 */
namespace UI.Lobby.BattleButton
{
    public interface IBattleButtonController
    {
        void StartBattle();
        void ChangeDeck();
        void CreateDeck();
    }
}
