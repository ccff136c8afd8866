/*
 * Switches listed GameObjects to a desired active state while this component is enabled, and
 * restores their remembered state when it is disabled. Awake wraps each object in a
 * GameObjectActiveState, with true for the enable list and false for the disable list. The options
 * decide whether the state is captured once or before every switch.
 */
using System;
using System.Collections.Generic;
using NorleTia.ObjectState;
using UnityEngine;

namespace NorleTia.Components
{
  public class GameObjectActiveStateController : MonoBehaviour
  {
    public List<GameObject> ObjectsToEnable;
    public List<GameObject> ObjectsToDisable;
    public RememberStateOptions Options;

    [Serializable]
    public enum RememberStateOptions
    {
      RememberStateOnStart,
      RememberStateBeforeSwitch
    };

    /// <summary>
    /// Set once any state has been captured; OnDisable restores only after that.
    /// </summary>
    protected bool _stateRemembered;

    private List<EntityState> _objectStates = new List<EntityState>();

    void Awake()
    {
      ObjectsToEnable.ForEach(obj => _objectStates.Add(new GameObjectActiveState(obj, true)));
      ObjectsToDisable.ForEach(obj => _objectStates.Add(new GameObjectActiveState(obj, false)));
    }

    void Start()
    {
      // Unity calls OnEnable before Start, and OnEnable captures whenever nothing has been
      // captured yet, so this branch normally finds _stateRemembered already set.
      if (Options == RememberStateOptions.RememberStateOnStart && !_stateRemembered)
      {
        _stateRemembered = true;
        _objectStates.ForEach(state => state.RememberState());
      }
    }

    [InspectorButton]
    private void OnEnable()
    {
      // RememberStateBeforeSwitch captures on every enable; otherwise only the first enable
      // captures.
      if (Options == RememberStateOptions.RememberStateBeforeSwitch || !_stateRemembered)
      {
        _stateRemembered = true;
        _objectStates.ForEach(state => state.RememberState());
      }

      _objectStates.ForEach(x => x.SetToDesiredState());
    }

    [InspectorButton]
    private void OnDisable()
    {
      if (_stateRemembered)
        _objectStates.ForEach(x => x.RestoreState());
    }
  }
}
