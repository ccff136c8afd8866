/*
 * Unity-side bridge that hands the tutorial system its view, animation player and object lookup.
 * Start waits for the game model to initialise, registers this object as the system's execution
 * context and starts event tracking. Update then ticks the system every frame. OnDestroy reverses
 * the setup in order: stop tracking, drop pending tutorials, clear the context.
 */
using System.Collections;
using Components;
using JetBrains.Annotations;
using M3;
using M3.Components;
using Tutorial.Base;
using M3.Animations;
using Model;
using UnityEngine;
using Log = NorleTia.Log;

namespace Tutorial
{
	public class TutorialExecutionContext : MonoBehaviour, ITutorialExecutionContext
	{
		public TutorialView View;
		public AnimationPlayer Player;
		public GameModelProvider Model;

		private TutorialSystem<IGameModel> _tutorialSystem;

		[UsedImplicitly]
		private IEnumerator Start()
		{
			// If any reference is missing, _tutorialSystem stays null, so Update and OnDestroy do
			// nothing.
			if (Model == null) yield break;
			if (Player == null) yield break;
			if (View == null) yield break;

			yield return Model.WaitForInitialization();
			var model = Model.GetModel();
			_tutorialSystem = model.tutorialSystem;
			_tutorialSystem.SetupExecutionContext(this);
			_tutorialSystem.StartTrackEvents();
		}

		public void OnDestroy()
		{
			if (_tutorialSystem == null) return;
			_tutorialSystem.StopTrackEvents();
			_tutorialSystem.DropPendedTutorials();
			_tutorialSystem.SetupExecutionContext(null);
		}

		[UsedImplicitly]
		private void Update()
		{
			if (_tutorialSystem != null) _tutorialSystem.Update();
		}

		#region ITutorialExecutionContext

		ITutorialView ITutorialExecutionContext.view { get { return View; } }
		ICompositeOfAnimations ITutorialExecutionContext.actionPlayer { get { return Player; } }
		TutorialObject ITutorialExecutionContext.GetTutorialObject(string objectName) { return TutorialObject.GetTutorialObject(objectName); }
		public System.Collections.Generic.IEnumerable<TutorialObject> GetTutorialObjects(string objectName) { return TutorialObject.GetTutorialObjects(objectName); }
		public ITutorialSystem tutorialSystemData { get { return _tutorialSystem; } }

		public void Shutdown()
		{
			View.Shutdown();
		}

		/// <summary>
		/// A tutorial counts as running while the view still shows anything or the animation player
		/// is still playing.
		/// </summary>
		public bool isRunning
		{
			get
			{
				if (View.isWorking) return true;
				if (Player.isRunning) return true;
				return false;
			}
		}

		#endregion
	}
}
