/*
 * Copies a parent progress bar's value into a child bar, held at limitValue on one side, whenever
 * ProgressBarReposition is called. ExecuteInEditMode lets this run in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProgressBarLimiter : MonoBehaviour
{
        public enum LimitMode
        {
            whenLower,
            whenHiger
        }
        
		public UIProgressBar progressBarParent;
        public UIProgressBar progressBarChild;
		[Range(0.0f, 1.0f)] public float limitValue;
        public LimitMode limit;

        
        
		public void ProgressBarReposition()
        {
	        // With whenLower the child gets the larger of the parent value and the limit; with
	        // whenHiger it gets the smaller. Example: limit 0.3 and parent 0.1 gives 0.3 with
	        // whenLower and 0.1 with whenHiger.
	        if (limit == LimitMode.whenHiger ? limitValue > progressBarParent.value : limitValue < progressBarParent.value)
            {
                progressBarChild.value = progressBarParent.value;
            }
            else
            {
                progressBarChild.value = limitValue;
            }
        }
}
