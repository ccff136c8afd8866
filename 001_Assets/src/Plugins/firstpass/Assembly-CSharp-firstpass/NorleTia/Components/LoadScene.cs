using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NorleTia.Components
{
  /// <summary>
  ///
  ///   Событие OnSceneLoadBegin приходит в самом начале, в том числе когда задержка на дату равна нулю.
  ///   Это позволяет использовать его для запруска инициализации в Loader-е.
  ///
  /// </summary>
  public class LoadScene : SceneLoaderComponent
  {
    /// <summary>
    /// Stays false until the Start delay ends, even when _loadImmediately is off.
    /// </summary>
    public bool waitComplete { get; private set; }
    public static event Action OnSceneLoadBegin;

    public void SetNextScene(string value) { _nextSceneName = value; }

    protected enum LoadSceneType
    {
      Blocked,
      Async
    }

    [SerializeField]
    protected LoadSceneMode _loadSceneMode;

    [SerializeField]
    protected LoadSceneType _loadSceneType;

    /// <summary>
    /// Время ожидания перед запуском загрузки следующей сцены.
    /// </summary>
    [SerializeField]
    protected float _waitSeconds;

    /// <summary>
    /// Загружать сцену сразу после отсчета времни в _waitSeconds или ждать тригер (Event On);
    /// </summary>
    [Tooltip("If checked, starts wait and load on Start. If not, wait event 'OnEvent' on current game object.")]
    [SerializeField]
    protected bool _loadImmediately = true;

    [SerializeField]
    protected string _nextSceneName = "Loading";

    /// <summary>
    /// Loads at once and ignores any remaining wait.
    /// </summary>
    public override void StartLoadScene() { OnEvent(); }

    /// <summary>
    /// A positive _waitSeconds delays the load. Zero or a negative value continues in the same
    /// frame.
    /// </summary>
    private IEnumerator Start()
    {
      waitComplete = false;
      if (_waitSeconds > 0) // if wait time > 0 seconds
        yield return new WaitForSeconds(_waitSeconds);

      waitComplete = true;
      if (_loadImmediately)
        OnEvent();
    }

    private void OnEvent()
    {
      // Raised before either load call, including with no delay, so listeners can begin setup
      // ahead of the scene switch.
      OnSceneLoadBegin.Fire();

      switch (_loadSceneType)
      {
      case LoadSceneType.Blocked:
        Log.Trace("[LoadScene] Load Scene {0}", _nextSceneName);
        SceneManager.LoadScene(_nextSceneName, _loadSceneMode);
        break;
      case LoadSceneType.Async:
        Log.Trace("[LoadScene] Load Scene {0}", _nextSceneName);
        // The async operation is not kept, so its progress and activation cannot be observed here.
        SceneManager.LoadSceneAsync(_nextSceneName, _loadSceneMode);
        break;
      }
    }
  }
}
