/*
 * Fires whenever Unity's active scene changes between scenes whose names match the optional from
 * and to filters. It subscribes to SceneManager.activeSceneChanged only while listening.
 */
using System;
using NorleTia;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Tutorial.Base.Triggers {

public class WhenActiveSceneChanged : IGameEventTriger {
    readonly string _fromScene;
    readonly string _toScene;
    
    public WhenActiveSceneChanged(string fromScene = null, string toScene = null) {
        _fromScene = fromScene;
        _toScene = toScene;
    }

    public Action OnTrigger { get; set; }

    public void StartListenGameEvents() {
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    public void StopListenGameEvents() {
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    /// <summary>
    /// No state is kept, so Reset has nothing to clear.
    /// </summary>
    public void Reset() { }
    
    void OnActiveSceneChanged(Scene fromScene, Scene toScene) {
        // A null or empty filter matches any scene. With only toScene set to "Map", any switch
        // into Map fires, whatever the previous scene was.
        bool fromSceneIsValid = _fromScene.IsNullOrEmpty() || fromScene.name==_fromScene;
        bool toSceneIsValid = _toScene.IsNullOrEmpty() || toScene.name==_toScene;
        if (fromSceneIsValid && toSceneIsValid) {
            OnTrigger.Fire();
        }
    }
}
}
