/*
 * Base for Unity progress-bar components: subclasses must implement SetProgress, and cancellation
 * reads false unless overridden.
 */
using UnityEngine;

namespace NorleTia.Interface
{
    public abstract class AbstractProgressBar : MonoBehaviour, IProgressBar
    {
        public virtual bool isOperationCancelled
        {
            get { return false; }
        }

        public abstract void SetProgress(float progress, long count, long amount, string operationName = null);
    }
}
