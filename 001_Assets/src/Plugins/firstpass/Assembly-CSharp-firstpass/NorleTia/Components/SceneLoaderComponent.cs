/*
 * Base for components that start loading a scene; each subclass decides how.
 */
using UnityEngine;

namespace NorleTia.Components
{
  public abstract class SceneLoaderComponent : MonoBehaviour
  {
    public abstract void StartLoadScene();
  }
}
