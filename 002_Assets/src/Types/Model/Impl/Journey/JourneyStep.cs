/*
 * Record of one journey step: its id, tag, order, completion type and ordered list of actions.
 * Setters are private, but the actions list is kept by reference, so this step and the caller's
 * list share it.
 */
using System.Collections.Generic;
using Model.Journey;

namespace Model.Impl.Journey
{
    public class JourneyStep: IJourneyStep
    {
        public int id { get; private set; }
        public string tag { get; private set; }
        public int orderId { get; private set; }
        public List<IJourneyAction> actionsList { get; private set; }

        public JourneyActionCompletionType completionType { get; private set; }

        public JourneyStep(int id, string tag, int orderId, JourneyActionCompletionType completionType, List<IJourneyAction> actionsList)
        {
            this.id = id;
            this.tag = tag;
            this.orderId = orderId;
            this.actionsList = actionsList;
            this.completionType = completionType;
        }
    }
}
