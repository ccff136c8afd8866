/*
 * On Start, instantiates a prefab under this GameObject through GameObjectUtils.AddChild, passing
 * the transform-reset and layer-override flags.
 */
using UnityEngine;

namespace NorleTia.Components
{
  /// <summary>
  /// Use to attached tutorial pointers and other objects.
  /// </summary>
  public class InstantiatePrefabAsChild : MonoBehaviour
  {
    public bool OverrideLayer;
    public Transform PrefabricatedGameObject;
    public bool ResetTransform;

    protected void Start()
    {
      if (PrefabricatedGameObject == null)
      {
        Log.Error("Prefab not set.");
        return;
      }

      // Objects that belong to a loaded scene have a valid scene, so only assets outside any scene
      // are accepted.
      if (PrefabricatedGameObject.gameObject.scene.IsValid())
      {
        Log.Error("Object is not a prefab.");
        return;
      }

      GameObjectUtils.AddChild(gameObject, PrefabricatedGameObject, ResetTransform, OverrideLayer);
    }
  }
}
