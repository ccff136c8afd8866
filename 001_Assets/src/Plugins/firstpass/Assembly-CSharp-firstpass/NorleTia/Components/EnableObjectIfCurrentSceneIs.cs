using UnityEngine;

namespace NorleTia.Components
{
  /// <summary>
  /// Enables object if current scene name same or not same as specified.
  /// </summary>
  public class EnableObjectIfCurrentSceneIs : MonoBehaviour
  {
    public string[] CurrentSceneNames;
    public GameObject ObjectToControl;
    /// <summary>
    /// If CurrentSceneNameIsOneOf, ObjectToControl will be enabled if scene name same as on item.
    /// Otherwise, ObjectToControl will be enabled if scene name not the same as one of items.
    /// </summary>
    public bool CurrentSceneNameIsOneOff = true;

    void Start()
    {
      if (ObjectToControl == null)
        return;

      // The check uses ObjectToControl's own scene, not the active scene.
      var currentSceneName = ObjectToControl.scene.name;
      /* if flag CurrentSceneNameIsOneOff == false
               * and there is no same item in array, enable object
               */
      var enableObjectFlag = !CurrentSceneNameIsOneOff;
      // With a null or empty list the default stands: the object is enabled only when
      // CurrentSceneNameIsOneOff is false. Matching is exact and case-sensitive, and the first
      // match decides.
      if (CurrentSceneNames != null)
        for (var i = 0; i < CurrentSceneNames.Length; ++i)
        {
          var startsWithCurrentSceneName = string.Equals(currentSceneName, CurrentSceneNames[i]);
          if (startsWithCurrentSceneName && CurrentSceneNameIsOneOff)
          {
            enableObjectFlag = true;
            break;
          }

          if (startsWithCurrentSceneName && !CurrentSceneNameIsOneOff)
          {
            enableObjectFlag = false;
            break;
          }
        }

      ObjectToControl.SetActive(enableObjectFlag);
    }
  }
}
