/*
 * Trigger that listens for client.battle.tutorialHints JSON-RPC notifications. It fires whenever a
 * notification's data object has an entry under the configured hint name, with no once-only flag.
 * Before firing it passes that entry to the tutorial system and, for the two known battle hint
 * names, records the tutorial battle number on BattleSystemEvents.
 */
using System;
using Networking;

namespace Tutorial.EventTriggers
{
    public class WhenBattleTutorialHint : TriggerWithModel
    {
        private readonly string _hintName;
        private readonly JsonRpcNotificationsHandler _notificationsHandler = new JsonRpcNotificationsHandler();

        public WhenBattleTutorialHint(string hintName)
        {
            _hintName = hintName;
            // The handler is registered once here. Starting and stopping only attach the whole
            // handler to the communicator and detach it.
            _notificationsHandler.On("client.battle.tutorialHints", OnTutorialHint);
        }

        private void OnTutorialHint(NorleTia.ObjectOrArray obj)
        {
            var data = obj.GetObject("data", null);
            var hint = data.GetObjectOrArray(_hintName);
            // Notifications without this hint name return without firing.
            if (hint == null)
            {
                return;
            }
            // The hint data and battle number are stored before firing, so they are already set
            // when OnTrigger handlers run.
            model.tutorialSystem.SetupDataHint(_hintName, hint);
            TrySolveBattleNumber(_hintName);
            OnTrigger.Fire();
        }

        private static void TrySolveBattleNumber(string hintName)
        {
            // Only tutorialBattle1 and tutorialBattle2 set a number. Any other name leaves
            // currentTutorialBattleNumber as it was.
            switch (hintName)
            {
                case "tutorialBattle2":
                    global::Battle.BattleSystemEvents.currentTutorialBattleNumber = 2;
                    break;
                case "tutorialBattle1":
                    global::Battle.BattleSystemEvents.currentTutorialBattleNumber = 1;
                    break;
                default:
                    break;
            }
        }

        public override void StartListenGameEvents()
        {
            model.communicator.Subscribe(_notificationsHandler);
        }

        public override void StopListenGameEvents()
        {
            model.communicator.Unsubscribe(_notificationsHandler);
        }
    }
}
