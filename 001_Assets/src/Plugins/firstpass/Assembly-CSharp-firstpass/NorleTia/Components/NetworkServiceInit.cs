/*
 * On Awake, initializes NetworkService with a Unity backend provider and a server URL chosen by
 * build type.
 */
using NorleTia.Network;
using UnityEngine;

namespace NorleTia.Components
{
  public class NetworkServiceInit : MonoBehaviour
  {
    [SerializeField]
    protected string _debugServerUrl;

    [SerializeField]
    protected string _releaseServerUrl;

    public string serverUrl
    {
      get
      {
        // Debug.isDebugBuild is true in the editor and development builds, which then use the
        // debug URL.
        if (Debug.isDebugBuild)
          return _debugServerUrl;
        return _releaseServerUrl;
      }
    }

    private void Awake() { NetworkService.Init(new BackendProviderUnityEngine(), serverUrl, 15 * 1000, false); }
  }
}
