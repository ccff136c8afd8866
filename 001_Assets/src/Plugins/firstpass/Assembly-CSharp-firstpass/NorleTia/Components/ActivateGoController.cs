/*
 * Toggles two lists of GameObjects in opposite directions as this component is enabled and
 * disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorleTia.Components
{
  public class ActivateGoController : MonoBehaviour
  {
    public List<GameObject> ObjectsToEnable;
    public List<GameObject> ObjectsToDisable;

    [InspectorButton]
    private void OnEnable()
    {
      ObjectsToEnable.ForEach(x => x.SetActive(true));
      // The disable list is processed second, so an object in both lists ends inactive on enable
      // and active on disable.
      ObjectsToDisable.ForEach(x => x.SetActive(false));
    }

    [InspectorButton]
    private void OnDisable()
    {
      ObjectsToEnable.ForEach(x => x.SetActive(false));
      ObjectsToDisable.ForEach(x => x.SetActive(true));
    }
  }
}
