/*
 * Data behind the battle button: a controller, the current deck (both marked never null), and
 * whether any decks exist.
 */
using JetBrains.Annotations;
using User;
namespace UI.Lobby.BattleButton
{
    public interface IBattleButtonData
    {
        [NotNull] IBattleButtonController controller { get; }
        [NotNull] IUserDeck currentDeck { get; }
        bool hasDecks { get; }
    }
}
