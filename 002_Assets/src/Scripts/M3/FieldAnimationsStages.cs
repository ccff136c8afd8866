/*
 * Abstract component that subclasses implement to create an ITurnsAnimationStages instance.
 */
using UnityEngine;

namespace M3.Components
{
    public abstract class FieldAnimationsStages : MonoBehaviour
    {
        public abstract ITurnsAnimationStages CreateAnimationStagesHandler();
    }
}
