/*
 * Picks the user's own player or the opponent from a two-player battle by comparing the first
 * player's id with the user's id.
 */
namespace Model
{
	public static class BattleStateExtension
	{
		public static IPlayer AntagonistPlayerInfo(this IBattleState battleState, IGameModel model)
		{
            var userId = model.userInfo.userId;
			var firstPlayerId = battleState.players[0].playerId;
		    // When the first player is the user the opponent is at index 1, otherwise at index 0;
		    // this needs players to hold at least two entries.
		    return battleState.players[(firstPlayerId == userId ? 1 : 0)];
		}

        public static IPlayer ProtagonistPlayerInfo(this IBattleState battleState, IGameModel model)
        {
			var userId = model.userInfo.userId;
            var firstPlayerId = battleState.players[0].playerId;
            return battleState.players[(firstPlayerId == userId ? 0 : 1)];
        }
    }
}
