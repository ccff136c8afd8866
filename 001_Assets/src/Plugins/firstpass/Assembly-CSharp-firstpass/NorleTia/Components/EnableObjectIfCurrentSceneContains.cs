/*
 * At Start, activates ObjectToControl when its scene name contains any listed name as a substring,
 * and deactivates it otherwise.
 */
using UnityEngine;

namespace NorleTia.Components
{
  public class EnableObjectIfCurrentSceneContains : MonoBehaviour
  {
    public string[] CurrentSceneNames;
    public GameObject ObjectToControl;

    void Start()
    {
      if(ObjectToControl == null)
        return;

      var theScene = ObjectToControl.scene.name;
      var enableObject = false;
      for (var i = 0; i < CurrentSceneNames.Length; ++i)
      {
        var currentSceneName = CurrentSceneNames[i];
        // A substring test: a scene named "Level_01" matches the entry "Level". An empty list
        // leaves the object inactive.
        var startsWithCurrentSceneName = theScene.Contains(currentSceneName);
        if (startsWithCurrentSceneName)
        {
          enableObject = true;
          break;
        }
      }

      ObjectToControl.SetActive(enableObject);
    }
  }
}
