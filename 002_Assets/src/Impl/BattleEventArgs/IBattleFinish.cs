/*
 * The end of a battle, giving only the winner's id as a long.
 */
namespace Model {

    public interface IBattleFinish {
		long idWinner { get; }
	}
}
