/*
 * Reads the end-of-battle record: the winner id, the id of the player who gave up, and the
 * duration, all as 64-bit integers.
 */
namespace Model.Impl.BattleEventArgs {

    using NorleTia;

    public class BattleFinish : IBattleFinish {
		public BattleFinish(IObject obj) {
			idWinner = obj.GetInt64("idWinner");
			idPlayerGiveup = obj.GetInt64("idPlayerGiveup");
			duration = obj.GetInt64("duration");
		}

		public long idWinner { get; private set; }

		public long idPlayerGiveup { get; private set; }

		public long duration { get; private set; }
	}
}
