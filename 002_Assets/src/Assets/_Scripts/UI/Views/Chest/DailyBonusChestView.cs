/*
 * Switches a daily bonus chest between its enabled and disabled objects, keeping exactly one of
 * the two active.
 */
using UnityEngine;
using Logger = NorleTia.Log;

namespace UI.Chest
{
	public class DailyBonusChestView : MonoBehaviour
    {
        [SerializeField] protected GameObject _enabled;
        [SerializeField] protected GameObject _disabled;

        public void SetVisibiliy(bool isEnabled)
            {
            _enabled.SetActive(isEnabled);
            _disabled.SetActive(!isEnabled);
            }
        }
}
