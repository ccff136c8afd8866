/*
 * Looks up a journey step by id and never returns null. Ids of zero or less, and ids the
 * collection does not know, both log the id at trace level and throw ArgumentOutOfRangeException.
 */
using NorleTia;
using JetBrains.Annotations;

namespace Model.Journey
{
    public static class JourneyCollectionExtension
    {
        [NotNull]
        public static IJourneyStep GetJourneyStep(this IJourneyCollection collection, int id)
        {
            if (id <= 0)
            {
                Log.Trace("JourneyStep id: {0}", id);
                throw new System.ArgumentOutOfRangeException("id", "Trying to get journey step with id equal or less than zero");
            }

            var step = collection.GetJourneyStepById(id);
            if (step != null) return step;

            Log.Trace("JourneyStep id: {0}", id);
            throw new System.ArgumentOutOfRangeException("id", "JourneyStep not found");
        }
    }
}
