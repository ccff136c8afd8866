/*
 * Chooses and loads the next game view from the model's state. The battle view is chosen whenever
 * the active request has battle info. Otherwise Journey is chosen once the profile's journey step
 * is non-zero, and MainMenu before that. WaitForInitializationAndLoadNeededView first waits for an
 * internet connection, game initialization and the end of any crossfade.
 */
using System;
using System.Collections;
using NorleTia;
using JetBrains.Annotations;
using Main;
using Model;

namespace Components.Loading
{
	public static class ViewLoader
	{
		public static IEnumerator WaitForInitializationAndLoadNeededView()
		{
			yield return WaitForInitialization();
			LoadNeededView();
		}

		/// <summary>
		/// Guard that logs the expected and detected views and throws when the model's state does
		/// not call for the given view.
		/// </summary>
		public static void AreNextViewIs(GameViews validNextView)
		{
			var expectedView = DetectNeededView(Game.GetModel());

			if(expectedView == validNextView)
			{
				return;
			}

			Log.Trace($"Expected: {validNextView}");
			Log.Trace($"Detected: {expectedView}");

			throw new InvalidOperationException("Unexpected next view!");
		}

		public static void LoadNeededView(Action onSceneLoaded = null)
		{
			LoadView(DetectNeededView(Game.GetModel()), onSceneLoaded);
		}

		private static GameViews DetectNeededView([NotNull] IGameModel model)
		{
			if (model == null) throw new ArgumentNullException(nameof(model));

			var battle = model.activeBattleRequest?.activeBattleInfo;

			if(battle != null)
			{
				return GameViews.Battle;
			}

			// A journey step id of 0 sends the player to the main menu; any other value goes to
			// the journey.
			bool passedChooseDeckTutorial = model.profileController.profile.journeyStepId != 0;
			return passedChooseDeckTutorial ? GameViews.Journey : GameViews.MainMenu;
		}

		private static IEnumerator WaitForInitialization()
		{
			yield return Platform.WaitForInternetConnection();
			yield return Game.WaitForInitialization();

			// The crossfade is faded out and awaited before any view loads.
			yield return CrossfadeEffect.EndEffectAndWaitWhileActive(0.5f);
		}

		private static void LoadView(GameViews view, Action onSceneLoaded)
		{
			Game.GetModel().viewController.SetView(view, isFirstView: false, onSceneLoaded: onSceneLoaded);
		}
	}
}
