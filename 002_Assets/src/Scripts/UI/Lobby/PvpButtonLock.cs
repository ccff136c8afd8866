/*
 * Animates a PvP button's lock and remembers its state in PlayerPrefs. OnEnable shows the stored
 * state at once and treats a missing key as locked. SetState is a coroutine that waits three
 * seconds before applying and storing the new state.
 */
using System.Collections;
using UnityEngine;

namespace UI.Lobby
{
    public class PvpButtonLock : MonoBehaviour
    {
        const string INIT_TRIGGER = "init";
        const string LOCKED_PARAM = "pvpLocked";
        const string LOCK_STATE_PARAM = "pvpLockState";

        [SerializeField]
        protected Animator _animator;

        private void OnEnable()
        {
            var unlocked = false;
            if (PlayerPrefs.HasKey(LOCK_STATE_PARAM))
                unlocked = PlayerPrefs.GetInt(LOCK_STATE_PARAM) == 1;
            _animator.SetBool(LOCKED_PARAM, !unlocked);
            _animator.SetTrigger(INIT_TRIGGER);
        }

        public IEnumerator SetState(bool pvpModeEnabled)
        {
            yield return new WaitForSeconds(3.0f);
            _animator.SetBool(LOCKED_PARAM, !pvpModeEnabled);
            _animator.SetTrigger(INIT_TRIGGER);
            // Stored as 1 for unlocked and 0 for locked; on read, only 1 counts as unlocked.
            PlayerPrefs.SetInt(LOCK_STATE_PARAM, pvpModeEnabled ? 1 : 0);
        }
    }
}
