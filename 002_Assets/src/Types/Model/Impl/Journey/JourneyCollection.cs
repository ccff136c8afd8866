/*
 * Holds the journey step catalog, which arrives from the server asynchronously. The constructor
 * subscribes to the "client.dictionary.journey" notification, and RequestData asks the server for
 * it. When the notification arrives, ParseJourney replaces the whole step list and sets isReady.
 * Each step is built from its id, order, tag, completion type and actions, and JourneyAcionFactory
 * parses the actions. Lookups are linear scans over the parsed list.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Networking;
using NorleTia;
using Model.Journey;

namespace Model.Impl.Journey
{
    public class JourneyCollection : IJourneyCollection
    {
        private ICommunicator _communicator;

        /// <summary>
        /// Stays null until the first journey notification is parsed, so the lookup methods must
        /// only be called once isReady is true.
        /// </summary>
        private List<IJourneyStep> _journeySteps;

        public bool isReady { get; private set; }

        public JourneyCollection([NotNull] ICommunicator communicator)
        {
            if (communicator == null) throw new System.ArgumentNullException("communicator");
            isReady = false;

            JsonRpcNotificationsHandler notifHandler = new JsonRpcNotificationsHandler();
            notifHandler.On("client.dictionary.journey", ParseJourney);

            _communicator = communicator;
            _communicator.Subscribe(notifHandler);
        }

        public void RequestData()
        {
            // The reply comes back as a notification handled by ParseJourney, not as a return
            // value here.
            _communicator.Send("dictionary.journey", null);
        }

        public IJourneyStep GetJourneyStepById(int id)
        {
            foreach (var step in _journeySteps)
            {
                if (step.id == id)
                {
                    return step;
                }
            }
            return null;
        }

        public IJourneyStep GetBattleDialogueByStepId(int journeyStepId)
        {
            foreach (var step in _journeySteps)
            {
                // Only the first action of each step is checked, so every step is expected to have
                // at least one action. The type check just before the cast guards it.
                if (step.actionsList[0].type == JourneyActionType.BattleDialogue && (step.actionsList[0] as JourneyBattleDialogueAction).stepId == journeyStepId)
                { 
                    return step;
                }
            }
            return null;
        }

        public IJourneyStep[] GetJourneySteps()
        {
            // Returns a new array, so callers can't change the stored list through it.
            return _journeySteps.ToArray();
        }

        private void ParseJourney(NorleTia.ObjectOrArray obj)
        {
            IArray list = obj.GetArray("list");
            // A later notification replaces the list wholesale rather than merging into it.
            _journeySteps = list.ParseAsList(ParseJourneyStep);
            isReady = true;
        }

        private IJourneyStep ParseJourneyStep(IObject obj)
        {
            int id = obj.GetInt("id");
            int order = obj.GetInt("order");
            string tag = obj.GetString("tag");
            IObject data = obj.GetObject("data");
            IArray actions = data.GetArray("actions");
            // An unrecognised completion type falls back to None.
            JourneyActionCompletionType completionType = data.GetString("completionType").GetValueByLowerCaseString(JourneyActionCompletionType.None);

            List<IJourneyAction> actionsList = new List<IJourneyAction>();
            for (int i = 0; i < actions.Count; i++)
            {
                IObject actionObject = actions.GetObject(i);
                actionsList.Add(JourneyAcionFactory.ParseAction(actionObject));
            }

            return new JourneyStep(
                id,
                tag,
                order,
                completionType,
                actionsList
            );
        }
    }
}
