namespace UI.Battle.CardAnimations
{
    /// <summary>
    /// Delay values for scheduling batches; the inline notes name each gap.
    /// </summary>
    public class BatchAnimationsSettings
    {
        public float DelayBeforeFirstBatch = 0.2f; //время до первой атаки

        public float DelayAfterLastBatch = 1.5f; //время после последней атаки

        public float DelayBetweenBatches = 1.3f; //время между атаками
    }
}
