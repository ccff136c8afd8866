/*
 * Tutorial start condition that holds only when the finished PVE battle count, read from
 * DeckSelectTutorial, exactly equals the configured number.
 */
using Tutorial.Base;


namespace Tutorial.Battle
{
	public class CountFinishedPVEBattlesEq : ITutorialCondition
	{
		private readonly int _count;

		public CountFinishedPVEBattlesEq(int count)
		{
			_count = count;
		}

		public bool canStarted
		{
			get { return _count == Tutorial.Deck.DeckSelectTutorial.countFinishedPVEBattles; }
		}
	}
}
