/*
 * Runs one loader at a time, together with a load view and a fade animation. StartLoading shows
 * progress, fades in, subscribes to the loader and starts it. The loader's OnLoaded starts a
 * fade-out, and when the fade-out completes the view is hidden. Reset drops the current loader's
 * subscription, stops the fade and hides the view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace NorleTia.Loading
{
	public class LoadController
	{
		private readonly IFadeAnimation _fadeAnimation;
		private readonly ILoadView _loadView;

		public LoadController(IFadeAnimation fadeAnimation, ILoadView loadView)
		{
			_fadeAnimation = fadeAnimation;
			_fadeAnimation.OnFadeIn += FadeInHandler;
			_fadeAnimation.OnFadeOut += FadeOutHandler;
			_loadView = loadView;
		}

		public void Reset()
		{
			if (_curLoader != null)
			{
				_curLoader.OnLoaded -= AllObjectLoadHandler;
				_curLoader = null;
			}
			_fadeAnimation.Terminate();
			_loadView.Hide();
		}

		public void StartLoading(ILoader loader)
		{
			if (_curLoader != null) Reset();
			_curLoader = loader;
			_loadView.ShowProgress(_curLoader);
			_fadeAnimation.FadeIn();
			// Subscribing before StartLoad means a loader that finishes during StartLoad still
			// triggers the fade-out.
			_curLoader.OnLoaded += AllObjectLoadHandler;
			_curLoader.StartLoad();
		}

		private void FadeInHandler()
		{
		}

		private void AllObjectLoadHandler(ILoader loader)
		{
			// Completions from any loader other than the current one are ignored.
			if (_curLoader != loader) return;
			_fadeAnimation.FadeOut();
		}

		private void FadeOutHandler()
		{
			_loadView.Hide();
		}

		private ILoader _curLoader;
	}
}
