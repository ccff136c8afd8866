/*
 * Maps game views to Unity scenes and switches between them. SetView closes every window that is
 * not cross-scene and pushes the view onto the front of a stack. It then loads the scene, either
 * additively at once or as a single scene inside a crossfade. Back pops the stack and reloads the
 * new top without pushing it again. The loaded and unloaded handlers are one-shot: each
 * unsubscribes itself and then fires the stored callback. Active-scene changes are turned into
 * OnCurrentViewChanged events.
 */
using NorleTia;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Model.Impl
{
	internal class ViewController : IViewController, IDisposable
	{
		private static readonly Dictionary<GameViews, string> ViewToSceneMap = new Dictionary<GameViews, string>
		{
			{GameViews.Loading,  "Loading"},
			{GameViews.Journey, "Journey"},
			{GameViews.MainMenu, "MainMenu"},
			{GameViews.Battle, "BattleScene"}
		};

		/// <summary>
		/// The reverse of ViewToSceneMap; both maps must be edited together or lookups stop
		/// round-tripping.
		/// </summary>
		private static readonly Dictionary<string, GameViews> SceneToViewMap = new Dictionary<string, GameViews>
		{
			{"Loading", GameViews.Loading},
			{"Journey", GameViews.Journey},
			{"MainMenu", GameViews.MainMenu},
			{"BattleScene", GameViews.Battle}
		};

		private Action _sceneLoadedCallback;
		private Action _sceneUnloadedCallback;
		/// <summary>
		/// Index 0 is the current view, and the stack starts with MainMenu.
		/// </summary>
		private readonly List<GameViews> _viewsStack = new List<GameViews> { GameViews.MainMenu };

		public ViewController()
		{
			SceneManager.activeSceneChanged += SceneManagerActiveSceneChanged;
		}

		public event ViewControllerSceneChanged OnCurrentViewChanged;

		private void SceneManagerActiveSceneChanged(Scene oldScene, Scene newScene)
		{
			// Empty or unmapped scene names become GameViews.Undefined.
			var oldView = oldScene.name.IsNullOrEmpty() ? GameViews.Undefined : SceneToViewMap.GetValue(oldScene.name, GameViews.Undefined);
			var newView = newScene.name.IsNullOrEmpty() ? GameViews.Undefined : SceneToViewMap.GetValue(newScene.name, GameViews.Undefined);

			if (OnCurrentViewChanged != null)
				OnCurrentViewChanged(oldView, newView);

            Log.Trace("[ViewController] View change: {0} to {1} at {2}", oldView, newView, UnityEngine.Time.realtimeSinceStartup);
        }

		public void SetSceneAndUnloadUnused(GameViews newScene, GameViews oldScene, Action sceneUnloadedCallback)
		{
			_sceneUnloadedCallback = sceneUnloadedCallback;
			SceneManager.sceneUnloaded += SceneUnloadedHandler;
			// The new scene is made active before the old one starts unloading; the stored
			// callback runs on the next sceneUnloaded event.
			SceneManager.SetActiveScene(SceneManager.GetSceneByName(ViewToSceneMap.GetValue(newScene)));
			SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName(ViewToSceneMap.GetValue(oldScene)));
		}

		public GameViews current
		{
			get { return SceneToViewMap.GetValue(SceneManager.GetActiveScene().name, GameViews.Undefined); }
		}

		public void SetView(GameViews view, bool toStack = true, bool isAdditive = false,
			Action sceneLoadedCallback = null)
		{
            Log.Trace("[ViewManager] Set new view at: {0}", UnityEngine.Time.realtimeSinceStartup);
            var sceneName = ViewToSceneMap.GetValue(view);
			// A null scene name is treated as a view with no scene and rejected.
			if (sceneName == null)
				throw new ArgumentOutOfRangeException("view");

			// Back passes false so the view it returns to is not pushed again.
			if (toStack)
				_viewsStack.Insert(0, view);

			foreach (var window in Singleton<NorleTia.WinSystem.WinManager>.instance.allShowingWindows)
			{
				// The cast requires every showing window to be a UI.Windows.Window.
				if (!((UI.Windows.Window)window).crossSceneWindow)
				{
					window.Close();
				}
			}

			if (isAdditive)
			{
				if (sceneLoadedCallback != null)
				{
					_sceneLoadedCallback = sceneLoadedCallback;
					// Subscribing before LoadScene makes sure the loaded event for this scene
					// reaches the callback.
					SceneManager.sceneLoaded += SceneLoadedHandler;
				}

				SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
			}
			else
			{
				// Single-scene loads wait until the crossfade calls back, and the callback is
				// registered only at that point.
				CrossfadeEffect.BeginEffect(() =>
				{
					if (sceneLoadedCallback != null)
					{
						_sceneLoadedCallback = sceneLoadedCallback;
						SceneManager.sceneLoaded += SceneLoadedHandler;
					}

					SceneManager.LoadScene(sceneName);
				});
			}
		}

		public void Back()
		{
			// With a stack of [Battle, MainMenu], Back removes Battle and loads MainMenu; from a
			// single entry the stack empties and nothing loads.
			if (_viewsStack.Count > 0)
				_viewsStack.RemoveAt(0);

			if (_viewsStack.Count > 0)
				SetView(_viewsStack[0], false);
		}

		public void Dispose()
		{
			SceneManager.sceneLoaded -= SceneLoadedHandler;
			SceneManager.sceneUnloaded -= SceneUnloadedHandler;
			SceneManager.activeSceneChanged -= SceneManagerActiveSceneChanged;
		}

		private void SceneLoadedHandler(Scene scene, LoadSceneMode loadSceneMode)
		{
			// Unsubscribing first keeps each callback to one run, even when further scenes load.
			SceneManager.sceneLoaded -= SceneLoadedHandler;
			_sceneLoadedCallback.Fire();
		}

		private void SceneUnloadedHandler(Scene scene)
		{
			SceneManager.sceneUnloaded -= SceneUnloadedHandler;
			_sceneUnloadedCallback.Fire();
		}
	}
}
