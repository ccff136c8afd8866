/*
 * A settings asset, creatable from the asset menu, that stores two server URLs and returns one
 * based on the build type.
 */
using UnityEngine;

namespace NorleTia.Components
{
  [CreateAssetMenu(fileName = "Network Settings", menuName = "IxveVik/Network Settings")]
  public class NetworkServiceSettings : ScriptableObject
  {
    [SerializeField]
    protected string _debugServerUrl;

    [SerializeField]
  protected string _releaseServerUrl;

    public string serverUrl
    {
      get
      {
        // Same selection as NetworkServiceInit: the debug URL in debug builds, the release URL
        // otherwise.
        return Debug.isDebugBuild ? _debugServerUrl : _releaseServerUrl;
      }
    }
  }
}
