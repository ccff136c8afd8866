/*
 * Static entry point that owns the single GameModel. InitializeIfNeeded creates the model once,
 * StartGame and RestartGame dispose any current model and build a new one from the stored
 * settings, and the other members forward to the model or report its readiness. Quit and resume
 * events are hooked only once and are forwarded to whichever model is current, and a locale change
 * restarts the whole game. Shutdown disposes the model, and IsInitialized reports false from then
 * on.
 */
using System;
using System.Collections;
using NorleTia;
using NorleTia.AssetsManager;
using JetBrains.Annotations;
using Model;
using Model.Impl;
using Networking;
using UnityEngine;

namespace Main {
	

	public static class Game {

		[CanBeNull] static GameModel _gameModel;
		static GameSettingsInfo _settings;
		internal static GameSettingsInfo settings { get { return _settings; } }
		static IAssetBundleManager _mockBundleManager;
		static bool _systemIsShutdowned;

		/// <summary>
		/// Does nothing while a model exists, so new settings are ignored until ClearModel runs.
		/// </summary>
		public static void InitializeIfNeeded(GameSettingsInfo settings) {
			if (_gameModel != null) {
				return;
			}

			_gameModel = new GameModel(settings);
			_gameModel.StartInitialization();
			_settings = settings;

			InitAppQuitEvents();
			_gameModel.localizationController.OnLocaleChanged += OnLocaleChangedDuringRuntime;
		}

		static void OnLocaleChangedDuringRuntime() {
			RestartGame();
		}

		static bool appQuitEventsInitited { get; set; }

		static void InitAppQuitEvents() {
			// Guards against adding duplicate handlers when models are rebuilt; the handlers look
			// up the current model each time they fire.
			if (appQuitEventsInitited) {
				return;
			}

			appQuitEventsInitited = true;
			NetworkApplicationDelegates.instance.ApplicationQuitting += OnApplicationQuitting;
			NetworkApplicationDelegates.instance.ApplicationResumed += OnApplicationResumed;
		}

		static void OnApplicationResumed() {
			if (_gameModel != null) _gameModel.ApplicationResumed();
		}

		[NotNull]
		public static IAssetBundleManager assetBundleManager {
			get {
				// Falls back to the mock only when no model exists, and throws when there is
				// neither.
				if (_gameModel != null) return _gameModel.assetBundleManager;
				if (_mockBundleManager != null) return _mockBundleManager;
				throw new System.InvalidOperationException("Not initialized.");
			}
		}
		
		/// <summary>
		/// The Conditional attribute removes calls outside the editor, and the mock is ignored once
		/// a model already has a manager.
		/// </summary>
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		public static void SetupMockAssetBundleManager([NotNull] IAssetBundleManager mockBundleManager)
		{
			if (_gameModel != null && _gameModel.assetBundleManager != null)
			{
				return;
			}
			_mockBundleManager = mockBundleManager;
		}

		static void OnApplicationQuitting() {
			if (_gameModel != null) _gameModel.ApplicationQuitting();
		}

		static void Initialize(GameSettingsInfo settings) {
			ClearModel();
			InitializeIfNeeded(settings);
		}

		static void ClearModel() {
			if (_gameModel != null) {
				// Unsubscribed before Dispose, so a locale change on the disposed model no longer
				// restarts the game.
				_gameModel.localizationController.OnLocaleChanged -= OnLocaleChangedDuringRuntime;
				_gameModel.Dispose();
				Log.WarningWitoutStack("Model is disposed.");
			}

			_gameModel = null;
		}

		[NotNull]
		internal static IGameModel GetModel() {
			if (_gameModel != null) {
				return _gameModel;
			}

			throw new InvalidOperationException("Call Initialize first");
		}

		[CanBeNull]
		internal static IGameModel GetModelUnsafe() {
			return _gameModel;
		}

		public static void ShutdownTutorial() {
			GetModelUnsafe()?.tutorialSystem?.Shutdown();
		}

		[NotNull]
		public static string GetVersion() {
			return _settings.version;
		}

		public static int GetVersionInt() {
			Version version = new Version(GetVersion());
			return version.ToInt32();
		}

		public static string GetPlatform() {
			return "android";
		}

		/// <summary>
		/// Seven checks must all pass: not shut down, model present, model initialized, connected,
		/// user created, catalog ready and profile ready.
		/// </summary>
		public static bool IsInitialized() {
			if (_systemIsShutdowned) {
				return false;
			}
			if (_gameModel == null) {
				return false;
			}
			if (_gameModel.isInitialized == false) {
				return false;
			}
			if (_gameModel.communicator.isConnected == false) {
				return false;
			}
			if (_gameModel.userInfo.isUserCreated == false) {
				return false;
			}
			if (_gameModel.catalog.isReady == false) {
				return false;
			}
			if (_gameModel.profileController.isReady == false) {
				return false;
			}

			return true;
		}

		public static IEnumerator WaitForInitialization() {
			while (IsInitialized() == false) {
				yield return null;
			}
		}

		public static void StartGame(GameSettingsInfo settings) {		
			
			// Initialize disposes any existing model first, so calling StartGame twice rebuilds
			// the model instead of doing nothing.
			Initialize(settings);
			GetModel().viewController.SetView(GameViews.Loading);
		}

		public static void RestartGame() {
			if (_settings == null) {
				throw new InvalidOperationException("Game not started");
			}			
			ClearModel();
			StartGame(_settings);
		}

		public static void DisconnectCurrentModelFromServer() {
			if (_gameModel == null) return;
			
			_gameModel.DisconnectFromServer();
		}

		public static void RestartWithError(string error) {
			IGameModel model = GetModelUnsafe();
			// The error is logged before the null check, so it is recorded even when this method
			// throws.
			Log.Error(error);
			if (model == null) {
				throw new InvalidOperationException("Model not initialized while restart. " + error);
			}
			model.RestartWithError(error);
		}

		public static void TriggerTutorialEvent(string eventName) {
			GetModel().tutorialSystem.TriggerEvent(eventName);
		}

		public static void SyncWithTutorial([NotNull] Action action) {
			if (action == null) {
				throw new ArgumentNullException("action");
			}
			GetModel().tutorialSystem.SyncWithTutorial(action);
		}

		public static void Shutdown() {
			if (_systemIsShutdowned) {
				return;
			}
			// The flag is set before Dispose, so a second call returns at once. _gameModel is not
			// cleared, so GetModel still returns the disposed model.
			_systemIsShutdowned = true;
			
			(GetModelUnsafe() as IDisposable)?.Dispose();
		}
	}
}
