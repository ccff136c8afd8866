/*
 * Composite tutorial condition that can start only when every wrapped condition can. With no
 * conditions, All returns true, so it passes; a null array is rejected in the constructor.
 */
using System;
using System.Linq;
using JetBrains.Annotations;

namespace Tutorial.Base.Conditions
{
    public class AllConditionsAreMet : ITutorialCondition
    {
        private readonly ITutorialCondition[] _allConditions;

        public AllConditionsAreMet([NotNull] params ITutorialCondition[] allConditions)
        {
            if (allConditions == null) throw new ArgumentNullException("allConditions");
            _allConditions = allConditions;
        }

        public bool canStarted
        {
            get { return _allConditions.All(x => x.canStarted); }
        }
    }
}
