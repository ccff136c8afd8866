/*
 * Coroutine run from Start that exercises the sibling IBattleTimer. With 2-second pauses between
 * steps, it shows the Units timer, fills it one step per frame, hides it, shows it again, feeds
 * 100 random values, and hides it.
 */
using System.Collections;
using Model;
using UI.Battle.Timer;
using UnityEngine;

namespace UI.Battle.Test
{
    [RequireComponent(typeof(IBattleTimer))]
    public class TestTimer : MonoBehaviour
    {
        private IEnumerator Start()
        {
            IBattleTimer drv = GetComponent<IBattleTimer>(); 
            yield return new WaitForSeconds(2);
            drv.Show(TimerState.Units);
            yield return new WaitForSeconds(2);
            for (int i = 1; i <= 100; i++)
            {
                // Float division: i from 1 to 100 gives values from 0.01 up to 1.0.
                drv.SetValue(i/100.0f);
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(2);
            drv.Hide();
            yield return new WaitForSeconds(2);
            drv.Show(TimerState.Units);
            yield return new WaitForSeconds(2);
            for (int i = 0; i < 100; i++)
            {
                drv.SetValue(UnityEngine.Random.Range(0.0f,1.0f));
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(2);
            drv.Hide();
        }
    }
}
