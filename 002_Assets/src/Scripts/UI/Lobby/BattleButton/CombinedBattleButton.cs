/*
 * Drives the lobby battle button. Once the game reports it is initialized, it builds a controller
 * and a data object from the game model and pushes the data into its element group. The data
 * object reads deck state from the model on each access. The controller listens for deck info
 * updates, deck creation and profile updates, and answers each one by running Setup on the
 * elements again. Element presses reach the controller through the data object. After Dispose,
 * every controller handler and action throws ObjectDisposedException.
 */
using System;
using NorleTia.WinSystem;
using Components.StartBattle;
using JetBrains.Annotations;
using M3;
using Model;
using Model.Profile;
using UI.Common;
using UI.Windows.Match3.Deck;
using UI.Windows.Match3.Wnd.DeckSelection;
using User;
using UnityEngine;

namespace UI.Lobby.BattleButton
{
	public class CombinedBattleButton : MonoBehaviour
	{
		[SerializeField] protected BattleButtonElementsGroup _elements;
		[SerializeField] protected StartBattleProcess _startBattleProcess;

		/// <summary>
		/// Stays null until initialization, which is why OnDestroy checks it before disposing.
		/// </summary>
		private Controller _ctl;
		private BattleButtonData _data;
		private bool _isInitialized;

		/// <summary>
		/// The controller is built first because the data object wraps it; the closing Setup gives
		/// the elements their first state before any event arrives.
		/// </summary>
		private void InitButton()
		{
			IGameModel model = Main.Game.GetModel();
			_ctl = new Controller(model, _startBattleProcess, UpdateElements);
			_data = new BattleButtonData(model, _ctl);
			_elements.Setup(_data);
			_isInitialized = true;
		}

		[UsedImplicitly]
		private void Update()
		{
			// Polls every frame until the game is ready; the flag makes initialization run only
			// once.
			if (!_isInitialized && Main.Game.IsInitialized() )
			{
				InitButton();
			}
		}

		public void OnDestroy()
		{
			if (_ctl != null)
			{
				_ctl.Dispose();
			}
		}

		private void UpdateElements()
		{
			_elements.Setup(_data);
		}

		private class BattleButtonData : IBattleButtonData
		{
			private readonly Controller _controller;
			private readonly IGameModel _model;

			public BattleButtonData([NotNull] IGameModel model, [NotNull] Controller controller)
			{
				if (model == null)
				{
					throw new ArgumentNullException("model");
				}
				if (controller == null)
				{
					throw new ArgumentNullException("controller");
				}
				_model = model;
				_controller = controller;
			}

			public IBattleButtonController controller
			{
				get
				{
					return _controller;
				}
			}

			public IUserDeck currentDeck
			{
				get
				{
					if (!hasDecks)
					{
						throw new InvalidOperationException("No decks");
					}
					IUserDeckController deckCtl = _model.profileController.deckController;
					IUserDeck currentDeck = deckCtl.GetCurrentDeck(_model.profileController);
					// Falls back to the only deck when none is marked current; with two or more
					// decks and none current, the getter throws.
					if (currentDeck == null && deckCtl.decks.Length == 1)
					{
						currentDeck = deckCtl.decks[0];
					}
					if (currentDeck == null)
					{
						throw new InvalidOperationException("No current deck!");
					}
					return currentDeck;
				}
			}

			public bool hasDecks
			{
				get
				{
					IUserDeckController deckCtl = _model.profileController.deckController;
					// A null array and an empty one both count as having no decks.
					return deckCtl.decks != null && deckCtl.decks.Length > 0;
				}
			}
		}

		private class Controller : IBattleButtonController, IDisposable
		{
			private Action _onDataUpdated;
			private readonly StartBattleProcess _startBattleProcess;
			private readonly UserDeckInfo _userDeckInfo;
			private readonly IUserProfile _profile;
			private bool _isDisposed;

			public Controller(IGameModel model, StartBattleProcess startBattleProcess, Action onDataUpdated)
			{
				_startBattleProcess = startBattleProcess;
				_onDataUpdated = onDataUpdated;
				_userDeckInfo = new UserDeckInfo(model);
				_userDeckInfo.OnUpdate += OnUpdate;
				_userDeckInfo.OnCreate += OnCreate;
				_profile = model.profileController.profile;
				// This subscription lasts until Dispose, so the owner must dispose the controller.
				_profile.OnUserProfileUpdate += OnProfileUpdated;
			}

			private void OnProfileUpdated(IUserProfile obj)
			{
				CheckDisposed();
				_onDataUpdated.Fire();
			}

			public void StartBattle()
			{
				CheckDisposed();
				// Unity's object truth test skips the request when the reference is unassigned or
				// destroyed.
				if (_startBattleProcess)
				{
					_startBattleProcess.StartBattleRequest();
				}
			}

			public void ChangeDeck()
			{
				CheckDisposed();
				var deckSelectionWindowInfo = new DeckSelectionWindowInfo(_userDeckInfo, false);
				WinManager.instance.ShowWindow(deckSelectionWindowInfo);
			}

			public void CreateDeck()
			{
				CheckDisposed();
				var deckEditionWindowInfo = new DeckEditionWindowInfo(_userDeckInfo, true);
				WinManager.instance.ShowWindow(deckEditionWindowInfo);
			}

			private void OnCreate(int obj)
			{
				CheckDisposed();
				_onDataUpdated.Fire();
			}

			private void OnUpdate()
			{
				CheckDisposed();
				_onDataUpdated.Fire();
			}
			
			private void CheckDisposed()
			{
				if (_isDisposed)
				{
					throw new ObjectDisposedException("CombinedBattleButton.Controller");
				}
			}

			public void Dispose()
			{
				if (_userDeckInfo != null)
				{
					_userDeckInfo.Dispose();
				}
				if (_profile != null)
				{
					_profile.OnUserProfileUpdate -= OnProfileUpdated;
				}
				_isDisposed = true;
			}
		}
	}
}
