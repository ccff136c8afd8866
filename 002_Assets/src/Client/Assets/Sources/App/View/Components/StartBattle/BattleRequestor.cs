/*
 * Starts and cancels a battle request for the game model and opens the looking-for-opponent
 * window. MakeRequest first checks that no request is active and that the player has a valid
 * current deck. When these checks fail, it offers default deck creation or deck editing through
 * message boxes instead. Otherwise it creates the request, subscribes to its accept and cancel
 * events, starts it through the overridable PostStartRequest and shows the window. The window gets
 * LoadBattleScene as its callback; that method checks that the battle view is due, loads it and
 * raises OnBattleSceneReady. The handlers are removed when the request is accepted, cancelled or
 * stopped.
 */
using System;
using Model.Profile;
using NorleTia;
using UI.Windows.Match3.Deck;
using UI.Windows.Match3.Wnd.LookingForOpp;
using UI.Windows.Match3.Wnd.MessageBox;
using UI.Windows.Match3.Wnd.Wait;
using NorleTia.WinSystem;
using Model;
using User;
using Components.Loading;
using UI.Common;

namespace Components.StartBattle
{
	public class BattleRequestor
	{
		private readonly IGameModel _model;
		/// <summary>
		/// Closes the wait window opened by TryFixBrokenDeck; it is set there and fired in
		/// EditDeckHandler.
		/// </summary>
		private Action _decksLoadedCallback;
		private UserDeckInfo _userDeckInfo;

		/// <summary>
		/// Raised once the battle view has loaded through LoadBattleScene.
		/// </summary>
		public event Action OnBattleSceneReady;
		public BattleRequestor(IGameModel model)
		{
			_model = model;
			// Cancelling is allowed by default; StopBattleRequest throws once this is turned off.
			canCancel = true;
		}

		public bool canCancel { get; set; } //Возможность отменить запрос - должно быть включено только на экране подбора

		public IGameModel model { get { return _model; } }

		public void MakeRequest()
		{
			// Only one request may exist on the model at a time.
			if(model.activeBattleRequest != null)
			{
				throw new InvalidOperationException("Battle in progress");
			}

			IUserDeckController deckController = model.profileController.deckController;
			// With no decks, the Yes button creates a default deck; either way this call ends
			// without starting a request.
			if(deckController.decks == null || deckController.decks.Length <= 0)
			{
				WndMessageBox.ShowLocalized("ET_NO_USER_DECKS",
					                      new[]
					                      {
												new MessageBoxButtonInfo {type = MessageBoxButtonType.Yes, onPressButton = deckController.CreateDefaultDeck},
												new MessageBoxButtonInfo {type = MessageBoxButtonType.No}
					                      },
					                      null);
				return;
			}
			IUserDeck currentDeck = deckController.GetCurrentDeck(model.profileController);
			// A missing or incorrect current deck leads toward the deck editor instead of a
			// request.
			if(currentDeck == null || !currentDeck.isCorrect)
			{
				WndMessageBox.ShowLocalized("ET_BROKEN_DECK_WARNING",
												new[]
												{
													new MessageBoxButtonInfo { type = MessageBoxButtonType.CustomGreen, customButtonTitle = "ET_TO_DECK_EDIT", onPressButton = TryFixBrokenDeck },
													new MessageBoxButtonInfo { type = MessageBoxButtonType.Close }
												},
												null);
				return;
			}

			// Subscribing before starting means an accept or cancel raised during the start
			// reaches the handlers.
			IBattleRequest request = model.CreateBattleRequest();
			SubscribeOnEvents(request);
			PostStartRequest(request);
			ShowLookingForOpponentWindowInfo(model);
		}

		/// <summary>
		/// Starts the request; subclasses override this to start a different kind, as
		/// PVEBattleRequestor does.
		/// </summary>
		protected virtual void PostStartRequest(IBattleRequest context)
		{
			context.StartRequest();
		}

		/// <summary>
		/// Handlers are removed from the active request before ClearBattleRequest, while the model
		/// still refers to that request.
		/// </summary>
		public void StopBattleRequest()
		{
			if (!canCancel)
			{
				throw new InvalidOperationException("This request cant be cancelled.");
			}
			if(model.activeBattleRequest == null)
			{
				throw new InvalidOperationException("Request not started.");
			}

			model.activeBattleRequest.CancelRequest();
			UnsubscribeFromEvents(model.activeBattleRequest);
			model.ClearBattleRequest();
		}

		private void ShowLookingForOpponentWindowInfo(IGameModel modelLocal)
		{
			// The faction comes from the current deck and stays Unknown when there is no deck.
			IUserDeck deck = modelLocal.profileController.deckController.GetCurrentDeck(modelLocal.profileController);
			EFaction faction = EFaction.Unknown;
			if(deck != null)
			{
				faction = ViewConstants.GetFactionById(deck.factionId);
			}

			WinManager.instance.ShowWindow(new LookingForOpponentWindowInfo(faction, modelLocal.activeBattleRequest, this, LoadBattleScene));
		}

		/// <summary>
		/// Shows a wait window, then opens the deck editor once a new UserDeckInfo reports its
		/// first update.
		/// </summary>
		private void TryFixBrokenDeck()
		{
			_decksLoadedCallback = WaitWindow.Show();

			_userDeckInfo = new UserDeckInfo();
			_userDeckInfo.OnUpdate += EditDeckHandler;
		}

		private void EditDeckHandler()
		{
			// Unsubscribes first, so later updates do not open the editor again.
			_userDeckInfo.OnUpdate -= EditDeckHandler;

			// A current deck id of 0 opens the editor for a new deck; any other id edits that
			// deck.
			DeckEditionWindowInfo windowInfo = model.profileController.profile.currentDeckId == 0
				? new DeckEditionWindowInfo(_userDeckInfo, isNewDeck: true) : new DeckEditionWindowInfo(_userDeckInfo, isNewDeck: false, deckEditId: model.profileController.profile.currentDeckId);

			// Closes the wait window before the editor is shown.
			_decksLoadedCallback.Fire();
			WinManager.instance.ShowWindow(windowInfo);
		}

		private void SubscribeOnEvents(IBattleRequest request)
		{
			request.RequestAccepted += OnBattleRequestAccepted;
			request.RequestCancelled += OnBattleRequestCancelled;
		}

		private void UnsubscribeFromEvents(IBattleRequest request)
		{
			request.RequestAccepted -= OnBattleRequestAccepted;
			request.RequestCancelled -= OnBattleRequestCancelled;
			model.profileController.deckController.OnDecksUpdate -= StartBattleRequestAfterDeckCreation;

		}

		private void StartBattleRequestAfterDeckCreation()
		{
			model.profileController.deckController.OnDecksUpdate -= StartBattleRequestAfterDeckCreation;
			MakeRequest();
		}

		private void OnBattleRequestCancelled()
		{
			// Both handlers unsubscribe through model.activeBattleRequest, so they rely on it
			// still being the request this requestor subscribed to.
			UnsubscribeFromEvents(model.activeBattleRequest);
		}

		private void OnBattleRequestAccepted(IActiveBattleInfo activeBattleInfo)
		{
			UnsubscribeFromEvents(model.activeBattleRequest);
		}

		private void LoadBattleScene()
		{
			// Throws unless the model now calls for the battle view, that is, unless it holds
			// active battle info.
			ViewLoader.AreNextViewIs(GameViews.Battle);
			ViewLoader.LoadNeededView(SceneReadyHandler);
		}

		private void SceneReadyHandler()
		{
			OnBattleSceneReady.Fire();
		}
	}
}
