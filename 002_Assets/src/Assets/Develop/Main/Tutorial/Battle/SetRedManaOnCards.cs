/*
 * Tutorial step that waits one frame, then reads our player's current mana and passes it to the
 * unit card selector so it can show red mana where needed.
 */
using System.Collections;
using Tutorial.Base;
using UI.Battle;

namespace Tutorial.Battle
{
    public class SetRedManaOnCards : StepWithBattleSceneDriver
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            yield return null;

            UserUnitCardSelectorController selector = battleSceneDriver.smallCardsStateDriver.GetUnitCardSelectorController();
            int mana = battleSceneDriver.smallCardsStateDriver.ourPlayer.GetMana();
            selector.ShowRedManaIfNeeded(mana);
        }
    }
}
