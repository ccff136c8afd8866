/*
 * Tutorial start condition that holds while the player is in a losing streak.
 */
using Battle;
using Tutorial.Base;


namespace Tutorial.Battle
{
	public class IsInStreakOfLooses : ITutorialCondition
	{
		public bool canStarted
		{
			get { return BattleSystemEvents.isInStreakOfLooses; }
		}
	}
}
