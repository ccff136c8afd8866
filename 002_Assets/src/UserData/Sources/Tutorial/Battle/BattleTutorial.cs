/*
 * Static hooks that battle code calls to raise named tutorial events through the model's tutorial
 * system, before and after a big-screen attack and after a match-3 collapse. They also set or
 * clear that system's animationPlayerOvveride with a composite of animations supplied by the
 * caller.
 */
namespace Tutorial.Battle
{
	public class BattleTutorial
	{
		public const string BIG_SCREEN_BEFORE_ATTACK_EVENT = "battle.big.screen.beforeAttack";
		public const string BIG_SCREEN_AFTER_ATTACK_EVENT = "battle.big.screen.afterAttack";

		public const string AFTER_MATCH3_COLLAPSE = "match3.afterCollapse";


		public static void BattleBigScreenBeforeAttack()
		{
			Main.Game.GetModel().tutorialSystem.TriggerEvent(BIG_SCREEN_BEFORE_ATTACK_EVENT);
		}

		public static void AfterMatch3Collapse()
		{
			Main.Game.GetModel().tutorialSystem.TriggerEvent(AFTER_MATCH3_COLLAPSE);
		}

		public static void BattleBigScreenAfterAttack()
		{
			Main.Game.GetModel().tutorialSystem.TriggerEvent(BIG_SCREEN_AFTER_ATTACK_EVENT);
		}

		public static void SetAnimationPlayerForTutorial(M3.Animations.ICompositeOfAnimations composite)
		{
			Main.Game.GetModel().tutorialSystem.animationPlayerOvveride = composite;
		}

		public static void ResetAnimationPlayerForTutorial()
		{
			Main.Game.GetModel().tutorialSystem.animationPlayerOvveride = null;
		}
	}
}
