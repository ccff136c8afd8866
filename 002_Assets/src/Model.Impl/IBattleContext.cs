/*
 * The client's handle on one battle: its active info, its events and a settable state. Calls cover
 * Match3 partial and final moves, spell, hero and unit choices, unit moves, giving up, skipping
 * and querying state. Others start timers and report that the user is active and which card in
 * hand is viewed.
 */
namespace Model
{
	using System.Diagnostics;

	public interface IBattleContext
	{
		IActiveBattleInfo activeBattleInfo { get; }

		IBattleEvents events { get; }

		IBattleState state { get; set; }

		void Match3FinalMove(M3.PointsPath move);

		void Match3PartialMove(M3.PointsPath move);

		void UserGiveUp();

		void SpellChoose(int unitId, SpellInfo spellInfo);

		void HeroAbilityChoose(int? targetId);

		void UnitChoose(IUnit unit, M3.Point position);

		void UnitMove(UnitMoveResult[] moveInfo);

		void SkipAction();

		void QueryBattleState();

		void StartMatch3Timer();

		void StartTurnTimer(BattleAction current, BattleAction previous, Stopwatch timeInQueue, Stopwatch timeFromLastTimerAction);

		void SendUserIsActive();

		void SendUserCardView(int indexInHand);
	}
}
