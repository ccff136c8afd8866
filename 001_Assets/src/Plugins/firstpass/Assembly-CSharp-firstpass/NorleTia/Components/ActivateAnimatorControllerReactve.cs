/*
 * When enabled, waits one frame and then asks the referenced ActivateAnimatorController to
 * resynchronize its Animator.
 */
using UnityEngine;
using System.Collections;

namespace NorleTia.Components
{
  public class ActivateAnimatorControllerReactve : MonoBehaviour
  {
    public ActivateAnimatorController ActivateAnimatorController;

    void OnEnable()
    {
      if (ActivateAnimatorController != null)
        StartCoroutine(WaitAndReactive());
    }

    System.Collections.IEnumerator WaitAndReactive()
    {
      // yield return null resumes on the next frame, so AnimatorReactve runs after this frame's
      // enable handling.
      yield return null;
      ActivateAnimatorController.AnimatorReactve();
    }
  }
}
