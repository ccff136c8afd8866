/*
 * Scene component that keeps the shared game model locked until a server is chosen, then starts
 * the player's session. Start first waits for the server-select service, then sets the ready flag
 * and initializes the game with the selected server URL. GetModel runs the same initialization
 * check on every call and throws until that flag is set. If a profile is already loaded, the
 * session is left alone. Otherwise the permanent view manager is set up and either a new user is
 * created or the existing user's session is started.
 */
using System;
using System.Collections;
using NorleTia;
using JetBrains.Annotations;
using Main;
using Model;
using UI.Windows.Match3.Wnd.Wait;
using Model.Impl;
using UI.Permanent;
using UnityEngine;

namespace Components
{
	public class GameModelProvider : MonoBehaviour
	{
		/// <summary>
		/// Set only by Start once server selection has finished; InitializeIfNeeded throws while it
		/// is false.
		/// </summary>
		private bool _readyForInitialize;

		public IGameModel GetModel()
		{
			InitializeIfNeeded();
			return Main.Game.GetModel();
		}

		/// <summary>
		/// Builds settings from the stored game settings, replacing serverUri with the selected URL
		/// when the selection service is initialized, and hands them to
		/// Main.Game.InitializeIfNeeded.
		/// </summary>
		private void InitializeIfNeeded()
		{
			if(!_readyForInitialize)
			{
				throw new InvalidOperationException("Url not initialized");
			}

			var settings = Model.Impl.GameSettings.GetGameSettings();

			if(AnimastersServerSelectService.isInitialized)
			{
				settings.serverUri = AnimastersServerSelectService.serverUrl;
			}

			Main.Game.InitializeIfNeeded(settings);
		}

		public IEnumerator WaitForInitialization()
		{
			return Main.Game.WaitForInitialization();
		}

		[UsedImplicitly]
		IEnumerator Start()
		{
			Log.Trace($"[ModelProvider] Stating at {Time.realtimeSinceStartup}");

			yield return AnimastersServerSelectService.Initialize();

			_readyForInitialize = true;
			InitializeIfNeeded();

			// An existing profile means a session is already running, so the view manager setup
			// and the user creation or session start are not repeated.
			var sessionAlreadyStarted = GetModel().profileController != null && GetModel().profileController.profile != null;

			if(sessionAlreadyStarted)
			{
				yield break;
			}

			ResourceSingletonBehaviour<PermanentViewManager>.instance.Init();

			// A user that has not been created yet gets created; otherwise the existing user's
			// session starts.
			if(!GetModel().userInfo.isUserCreated)
			{
				yield return GetModel().CreateNewUser();
			}
			else
			{
				yield return GetModel().StartSession();
			}
		}
	}
}
