/*
 * Keeps an Animator's parameters in step with this component's enabled state. Enabling and
 * disabling flip an enable and a disable trigger, a bool and an optional int. AnimatorReactve
 * resynchronizes everything from activeInHierarchy and fires the init trigger. Every parameter is
 * touched only when its name passes StringUtils.IsEmptyOrZero and the Animator reports having it,
 * so unused parameters can be left blank.
 */
using UnityEngine;
using NorleTia.ObjectState;

namespace NorleTia.Components
{
  public class ActivateAnimatorController : MonoBehaviour
  {
    public Animator Animator;
    /// <summary>
    /// Parameter names; a name that fails the emptiness check or is absent on the Animator is
    /// skipped.
    /// </summary>
    public string EnableTrigger = "onEnable";
    public string DisableTrigger = "onDisable";
    public string InitTrigger = "init";
    public string SetStateBool = "isEnabled";
    public string SetStateInt = "state";
    public int EnabledInt = 1;
    public int DisabledInt = 2;
    public bool UseEnableInt = true;
    public bool UseDisableInt = true;

    /// <summary>
    /// Starts true, so the first OnEnable after loading changes nothing; OnEnable acts only after
    /// OnDisable has set this to false.
    /// </summary>
    private bool _state = true;

    [InspectorButton]
    private void OnEnable()
    {
      if (Animator == null)
        return;

      if(_state==false)
      {
          _state = true;
          // The opposite trigger is reset first so a pending disable cannot fire after the enable
          // trigger is set.
          if (!StringUtils.IsEmptyOrZero(DisableTrigger) && Animator.HasParameter(DisableTrigger))
              Animator.ResetTrigger(DisableTrigger);

          if (!StringUtils.IsEmptyOrZero(EnableTrigger) && Animator.HasParameter(EnableTrigger))
              Animator.SetTrigger(EnableTrigger);

          if (!StringUtils.IsEmptyOrZero(SetStateBool) && Animator.HasParameter(SetStateBool))
              Animator.SetBool(SetStateBool, _state);

          if (!StringUtils.IsEmptyOrZero(SetStateInt) && UseEnableInt && Animator.HasParameter(SetStateInt))
              Animator.SetInteger(SetStateInt, EnabledInt);

          // The init trigger is cleared on both enable and disable; only AnimatorReactve sets it.
          if (!StringUtils.IsEmptyOrZero(InitTrigger) && Animator.HasParameter(InitTrigger))
              Animator.ResetTrigger(InitTrigger);
      }
    }

    [InspectorButton]
    private void OnDisable()
    {
      if (Animator == null)
         return;

      _state = false;
      if (!StringUtils.IsEmptyOrZero(EnableTrigger) && Animator.HasParameter(EnableTrigger))
        Animator.ResetTrigger(EnableTrigger);

      if (!StringUtils.IsEmptyOrZero(DisableTrigger) && Animator.HasParameter(DisableTrigger))
        Animator.SetTrigger(DisableTrigger);

      if (!StringUtils.IsEmptyOrZero(SetStateBool) && Animator.HasParameter(SetStateBool))
        Animator.SetBool(SetStateBool, _state);

      if (!StringUtils.IsEmptyOrZero(SetStateInt) && UseDisableInt && Animator.HasParameter(SetStateInt))
        Animator.SetInteger(SetStateInt, DisabledInt);

      if (!StringUtils.IsEmptyOrZero(InitTrigger) && Animator.HasParameter(InitTrigger))
        Animator.ResetTrigger(InitTrigger);
    }

    public void AnimatorReactve()
    {
      if (Animator == null)
        return;

      // Takes the state from the hierarchy rather than from the enable and disable history. Both
      // edge triggers are cleared and only the init trigger is set.
      _state = gameObject.activeInHierarchy;

      if (!StringUtils.IsEmptyOrZero(EnableTrigger) && Animator.HasParameter(EnableTrigger))
        Animator.ResetTrigger(EnableTrigger);

      if (!StringUtils.IsEmptyOrZero(DisableTrigger) && Animator.HasParameter(DisableTrigger))
        Animator.ResetTrigger(DisableTrigger);

      if (!StringUtils.IsEmptyOrZero(SetStateBool) && Animator.HasParameter(SetStateBool))
        Animator.SetBool(SetStateBool, _state);

      if (!StringUtils.IsEmptyOrZero(SetStateInt) && Animator.HasParameter(SetStateInt))
      {
        // Example: with the object inactive and UseDisableInt true, the int parameter is set to
        // DisabledInt (2 by default). When the matching Use flag is false, the int is left
        // unchanged.
        if (_state && UseEnableInt)
          Animator.SetInteger(SetStateInt, EnabledInt);
        else if (!_state && UseDisableInt)
          Animator.SetInteger(SetStateInt, DisabledInt);
      }

      if (!StringUtils.IsEmptyOrZero(InitTrigger) && Animator.HasParameter(InitTrigger))
        Animator.SetTrigger(InitTrigger);
    }

  }
}
