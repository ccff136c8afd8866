/*
 * A journey step: id, order id, a List of its actions, and how it completes.
 */
using System.Collections.Generic;

namespace Model.Journey
{
    public interface IJourneyStep
    {
        int id { get; }
        int orderId { get; }
        List<IJourneyAction> actionsList { get; }

        JourneyActionCompletionType completionType { get; }
    }
}
