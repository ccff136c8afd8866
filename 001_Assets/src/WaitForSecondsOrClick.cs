/*
 * Coroutine wait that ends when waitSeconds pass or needClickCount clicks have been counted, but
 * never before minWaitSeconds. Clicks count from construction, including those during the minimum
 * period. The click handler is removed the first time keepWaiting returns false.
 */
using UnityEngine;

namespace Utils.Ngui
{
  public class WaitForSecondsOrClick : CustomYieldInstruction {
    readonly float _minFinishTime;
    readonly float _finishTime;
    readonly int _needClickCount;
    int _clickCounter;

    public WaitForSecondsOrClick(float waitSeconds, float minWaitSeconds = 0f, int needClickCount = 1) {
      if (minWaitSeconds >= waitSeconds) {
        Debug.LogWarning("[WaitForSecondsOrClick] clicks will be ignored");
      }
      _finishTime = Time.time + waitSeconds;
      _minFinishTime = Time.time + minWaitSeconds;
      _needClickCount = needClickCount;

      UICamera.onClick += OnGlobalClick;
    }

    public override bool keepWaiting {
      get {
        // Example: wait 5, minimum 1, one click. A click at 0.5 s ends the wait at 1 s; with no
        // click it ends at 5 s.
        bool res = (Time.time < _minFinishTime);
        if (res) return true;

        res = (_clickCounter < _needClickCount && Time.time < _finishTime);
        if (!res) {
          ClearCallback();
        }
        return res;
      }
    }

    void ClearCallback() {
      UICamera.onClick -= OnGlobalClick;
    }

    void OnGlobalClick(GameObject go) {
      ++_clickCounter;
    }
  }
}
