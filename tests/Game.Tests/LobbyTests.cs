using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Audio;
using Model.Chest;
using Model.Events;
using Model.Impl.EventSystemEvents;
using NorleTia.WinSystem;
using UI.Bank;
using UI.Chest;
using UI.Lobby;
using UI.Lobby.Controls;
using UI.Lobby.PVE;
using UI.Lobby.PVE.ButtonElement;
using UI.Windows.Common;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd.ArenasInfo;
using UI.Windows.Match3.Wnd.ChooseLocale;
using UI.Windows.Match3.Wnd.InGameMenu;
using UI.Windows.Match3.Wnd.MessageBox;
using UI.Windows.Match3.Wnd.NewArena;
using UI.Windows.Match3.Wnd.OpenChest;
using UI.Windows.Match3.Wnd.RateUs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The lobby and its windows from the program's start, each job from the method its button or the scene calls.</summary>
	public class LobbyTests : StartedGameTest
	{
		/// <summary>
		/// The window type goes through EWindowType to get the M3WindowType that WinManager takes.
		/// </summary>
		static readonly M3WindowType MessageBox = (M3WindowType)EWindowType.MessageBox;

		public override void Dispose()
		{
			// The mandatory update shuts the game down for good, its model disposed: the game's statics, gone with the process.
			var shutDown = typeof(Main.Game).GetField("_systemIsShutdowned", BindingFlags.NonPublic | BindingFlags.Static);
			// The flag and the model are reset only after a shutdown, and before base.Dispose, so
			// a following start does not find the game shut down.
			if ((bool)shutDown.GetValue(null))
			{
				shutDown.SetValue(null, false);
				typeof(Main.Game).GetField("_gameModel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			}
			base.Dispose();
		}

		/// <summary>
		/// The first component of the type whose object is active in the hierarchy, or null when
		/// there is none.
		/// </summary>
		static T Shown<T>() where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.activeInHierarchy);

		/// <summary>
		/// First throws when no component has the name.
		/// </summary>
		static T Named<T>(string name) where T : Component => Object.FindObjectsOfType<T>().First(c => c.name == name);

		/// <summary>A new user's boot, then the lobby until its screen has started (centred on a tab).</summary>
		LobbyScreen EnterLobby()
		{
			BootNewUser();
			EnterTheLobby();
			return StartedLobbyScreen();
		}

		[Fact]
		public void LobbyStartsOnThePvpTabWithTheProfilesCupsArenaAndPvpUnlocked()
		{
			var screen = EnterLobby();
			Assert.Equal(LobbyScreen.CurrentScreenState.PVPTab, screen.currentScreenState);
			var cups = Object.FindObjectOfType<CupsProgressView>().transform;
			// A new user has 0 cups, so the bar is empty against the 200 shown.
			Assert.Equal("0/200", cups.Find("Progress").GetComponent<UILabel>().text);
			Assert.Equal(0f, cups.Find("Bar").GetComponent<UIProgressBar>().value);
			Assert.Equal("Arena 1", Named<UILabel>("ArenaNameLabel").text);
			Assert.True(screen.pvpTabTransform.gameObject.activeSelf);
			// The collection page set up with the user's cards and deck.
			Assert.True(RunUntil(() => screen.collectionWindow.deckButton.editDeckButton.activeSelf));
			// The PVP lock opens a while after the start, and is kept open for the next start.
			Assert.False(PlayerPrefs.HasKey("pvpLockState"));
			// A longer limit than the other waits, since the lock opens some time after the start.
			Assert.True(RunUntil(() => PlayerPrefs.GetInt("pvpLockState", 0) == 1, 10));
		}

		[Fact]
		public void ChestSlotIsActivatedItsSpeedUpAsksForGoldAndAReadyChestIsOpenedAndTaken()
		{
			var screen = EnterLobby();
			var events = Model().eventManager;
			var slot = Named<LobbyChestSlot>("Slot2");
			var chest = events.GetEvent<IChestInSlot>(c => c.slotIndex == 2);
			// Slot 2 starts idle, so the first click offers the activation.
			Assert.Equal(ChestInSlotState.Idle, chest.state);

			// The slot's button shows its hint; the hint's button starts the unlocking.
			slot.OnButtonClick();
			slot.hintPlaceholder.GetComponentsInChildren<LobbyChestHint>().Last().Tap();
			Assert.True(RunUntil(() => server.Received("user.chest.activate").Count == 1));
			Assert.Equal(chest.id, (int)server.Received("user.chest.activate").Single()["id"]);
			Assert.True(RunUntil(() => events.GetEvent<IChestInSlot>(c => c.slotIndex == 2).state == ChestInSlotState.Active));
			Assert.True(RunUntil(() => slot.RemainingGameObject.activeSelf));

			// Speeding it up costs a hard money a minute left: an hour's is more than the new user's 50. The box's
			// button goes to the bank.
			slot.OnButtonClick();
			var hint = slot.hintPlaceholder.GetComponentsInChildren<LobbyChestHint>().Last();
			// One frame lets the hint fill its price before it is read.
			EngineLoop.Step();
			// One hard money a minute: 60 minutes give 60, more than the 50 a new user has.
			Assert.Equal("60", hint.hintContent.openPayValue.text);
			hint.Tap();
			Assert.Equal("Not enough gold", ShownMessageBox());
			PressMessageBox(MessageBoxButtonType.CustomGreen);
			// The bank tab is open and the message box closed.
			Assert.True(RunUntil(() => screen.currentScreenState == LobbyScreen.CurrentScreenState.Bank && !WinManager.instance.IsWindowOpened(MessageBox)));
			// Without enough money, no speed-up is sent.
			Assert.Empty(server.Received("user.chest.speedUp"));

			// A free chest is ready (the lobby's marker counts it): opened, its content shown in the chest's window, taken
			// with its button; the next one is not ready yet.
			var marker = Object.FindObjectOfType<LobbyChestMarker>();
			Assert.True(marker.markerContainer.activeSelf);
			// One ready free chest, shown on the marker.
			Assert.Equal("1", marker.markerValue.text);
			Named<LobbyChestTimedSlot>("TimedSlot").OnButtonClick();
			Assert.True(RunUntil(() => server.Received("user.chest.open").Count == 1));
			OpenChestWindow window = null;
			Assert.True(RunUntil(() => (window = Shown<OpenChestWindow>()) != null && window.transform.Find("Reward").childCount > 0));
			var content = events.GetEvent<ChestContentEvent>();
			Assert.Equal("Free Chest", content.chestInfo.title);
			window.GetReward();
			// Taking the reward sends one content request and clears the chest's content event.
			Assert.True(RunUntil(() => server.Received("user.chest.content").Count == 1 && events.GetEvent<ChestContentEvent>() == null));
			Assert.Equal(content.id, (int)server.Received("user.chest.content").Single()["id"]);
			Assert.True(RunUntil(() => Shown<OpenChestWindow>() == null));
			// The marker hides since the next chest is not ready.
			Assert.True(RunUntil(() => !marker.markerContainer.activeSelf));
		}

		[Fact]
		public void BankShowsItsCardsBuysAChestForHardMoneyAndAStoreProductEndsNotPaid()
		{
			EnterLobby();
			// The lobby's money labels show the profile's.
			var gold = Named<UILabel>("MoneySoft");
			var gems = Named<UILabel>("MoneyHard");
			// A new user has 500 soft and 50 hard money.
			Assert.True(RunUntil(() => gold.text == "500" && gems.text == "50"));
			UIBankCard[] cards = null;
			Assert.True(RunUntil(() => (cards = Object.FindObjectsOfType<UIBankCard>().Where(c => c.gameObject.activeInHierarchy).ToArray()).Length == 4));
			Assert.Equal(new[] { "Arena 2", "Arena 2" }, cards.Where(c => c.name.Contains("Chest")).Select(c => c.arenaName.text));
			// The chest card is picked by its price of 40.
			var golden = cards.First(c => c.priceLabel.text == "40");

			golden.OnTap();
			Assert.True(RunUntil(() => server.Received("purchase.confirm").Count == 1));
			Assert.Equal(4, (int)server.Received("purchase.confirm").Single()["idPurchase"]);
			var profile = Model().profileController.profile;
			// 50 - 40 + 3 = 13: the hard money must fall below 13, and the label must match the
			// profile.
			Assert.True(RunUntil(() => profile.moneyHard < 50 - 40 + 3 && gems.text == profile.moneyHard.ToString()));
			Assert.True(RunUntil(() => Shown<OpenChestWindow>() != null));

			// A card for real money goes to the store, which is not paid: an error, and nothing to confirm.
			cards.First(c => c.name.Contains("HardCurrency")).OnTap();
			ShownMessageBox();
			// Still a single confirm: the store product sent nothing.
			Assert.Single(server.Received("purchase.confirm"));
			// No wait window is left up after the store's error.
			Assert.False(WinManager.instance.IsWindowOpened((M3WindowType)EWindowType.WaitWindow));
		}

		[Fact]
		public void PveOpponentIsChangedThenAnotherChangeIsRefusedWhileNotAllowed()
		{
			EnterLobby();
			var pve = Model().pveSystem;
			// A new user has opponents 1, 2 and 3, with 1 current.
			Assert.Equal(new[] { 1, 2, 3 }, pve.state.opponents.Select(o => (int)o.id));
			var change = Named<PVETabElementToButton>("Opponent1").GetComponentInChildren<PVEOpponentButtonChange>();
			Assert.True(change.gameObject.activeSelf);

			change.ChangeOpponent();
			Assert.True(RunUntil(() => pve.isReady && pve.state.currentOpponent.id == 2));
			Assert.Equal(2, (int)server.Received("user.pve.changeOpponent").Single()["id"]);
			// The change costs 10 hard money: 50 down to 40.
			Assert.True(RunUntil(() => Model().profileController.profile.moneyHard == 40));

			// Now not allowed: the change buttons are hidden, pressed they send nothing, and the tab's controller refuses.
			Assert.False(pve.state.canChangeOpponent);
			// The true argument finds the button while it is hidden.
			var other = Named<PVETabElementToButton>("Opponent2").GetComponentInChildren<PVEOpponentButtonChange>(true);
			Assert.False(other.gameObject.activeSelf);
			other.ChangeOpponent();
			// The controller is called directly, so the refusal comes from it and not from the
			// hidden button.
			new PVERealController(pve).ChangeOpponent(pve.state.opponents[2]);
			Assert.Equal("You can't change the opponent right now.", ShownMessageBox());
			Assert.Single(server.Received("user.pve.changeOpponent"));
			// Neither press nor refusal changes the current opponent.
			Assert.Equal(2, pve.state.currentOpponent.id);
		}

		[Fact]
		public void ArenasWindowOpensOnThePlayersArenaAndPagesToTheNext()
		{
			EnterLobby();
			Object.FindObjectOfType<LobbyShowArenaInfo>().ShowArenasInfo();
			ArenasWindow window = null;
			Assert.True(RunUntil(() => (window = Shown<ArenasWindow>()) != null));
			var next = window.transform.Find("Next").gameObject;
			var prev = window.transform.Find("Prev").gameObject;
			// On the first arena only Next is shown.
			Assert.True(RunUntil(() => next.activeSelf && !prev.activeSelf));
			var names = window.GetComponentsInChildren<ArenaInfoView>().Select(v => v.transform.Find("Name").GetComponent<UILabel>().text);
			Assert.Equal(new[] { "Training Grounds", "Whispering Forest", "Castle Walls" }, names);

			// Three arenas: the first step shows both buttons, the second reaches the last and
			// hides Next.
			window.ShowNextArena();
			Assert.True(next.activeSelf && prev.activeSelf);
			window.ShowNextArena();
			Assert.True(!next.activeSelf && prev.activeSelf);
		}

		[Fact]
		public void NewArenaAndRateUsEventsOpenTheirWindowsAndSendTheirAnswers()
		{
			EnterLobby();
			var userId = Model().userInfo.userId;
			// PushEvent returns the event's id, which the answer must carry.
			var arenaEvent = server.PushEvent(userId, "NewArena", new JsonObject { ["arenaId"] = 2 });
			NewArenaWindow arena = null;
			Assert.True(RunUntil(() => (arena = Shown<NewArenaWindow>()) != null));
			Assert.Equal("Whispering Forest", arena.transform.Find("Name").GetComponent<UILabel>().text);
			// Arena 2 adds the yellow gems to the first arena's: marked new.
			var gems = arena.transform.Find("Gems").GetComponentsInChildren<UI.Common.GemSprite>(true);
			// Six gems in all, and only one marked new.
			Assert.Equal(6, gems.Length);
			Assert.Single(gems, g => g.transform.Find("New").gameObject.activeSelf);
			arena.TryClose(); // the back button
			Assert.True(RunUntil(() => server.Received("user.arena.change").Count == 1));
			// The arena change carries the event id as its data.
			Assert.Equal(arenaEvent, (int)server.Received("user.arena.change").Single()["data"]);
			Assert.True(RunUntil(() => Model().eventManager.GetEvent<NewArena>() == null && Shown<NewArenaWindow>() == null));

			var rateEvent = server.PushEvent(userId, "RateUs", new JsonObject { ["stage"] = 1, ["action"] = "like" });
			RateUsWindow rate = null;
			Assert.True(RunUntil(() => (rate = Shown<RateUsWindow>()) != null));
			rate.OpenRateView(); // "I like it"
			rate.SendFiveStars();
			Assert.Equal("market://details?id=" + Application.identifier, Application.openedUrls.Last());
			Assert.True(RunUntil(() => server.Received("user.rate.complete").Count == 1));
			var result = server.Received("user.rate.complete").Single();
			Assert.Equal((rateEvent, "rate", true, 1), ((int)result["eventId"], (string)result["action"], (bool)result["result"], (int)result["stage"]));
			// The window tracking is sent after the result, so it is waited for on its own.
			Assert.True(RunUntil(() => server.Received("user.rate.windowsTrack").Count == 4)); // sent just after the result
			Assert.Equal(new[] { "LikeGame show", "RateUs show", "LikeGame yes", "RateUs yes" },
				server.Received("user.rate.windowsTrack").Select(t => (string)t["window"] + " " + (string)t["action"]));
			Assert.True(RunUntil(() => Model().eventManager.GetEvent<RateUsEvent>() == null));

			// A bonus of two items is opened with one request.
			var bonusEvent = server.PushEvent(userId, "Bonus", new JsonObject { ["bonuses"] = new JsonArray(
				new JsonObject { ["res"] = "SoftCurrency", ["amount"] = 100 }, new JsonObject { ["res"] = "HardCurrency", ["amount"] = 5 }) });
			Assert.True(RunUntil(() => server.Received("user.bonus.open").Count > 0));
			// A fixed wait whose result is ignored, giving a second open request time to arrive
			// before Single checks there is one.
			RunUntil(() => false, 0.3);
			Assert.Equal(bonusEvent, (int)server.Received("user.bonus.open").Single()["id"]);
		}

		[Fact]
		public void InGameMenuKeepsTheTogglesOpensSupportByLocaleAndSwitchesTheLocale()
		{
			EnterLobby();
			Object.FindObjectOfType<LobbyShowInGameMenu>().ShowInGameMenu();
			InGameMenuWindow menu = null;
			Assert.True(RunUntil(() => (menu = Shown<InGameMenuWindow>()) != null));
			// StartsWith, since the label may hold more after the id.
			Assert.StartsWith("UID: " + Model().userInfo.userId, menu.userIdLabel.text);
			Assert.True(M3AudioController.musicOn && M3AudioController.audioEffectsOn);
			menu.musicOnButton.Toggle();
			menu.soundOnButton.Toggle();
			Assert.False(M3AudioController.musicOn || M3AudioController.audioEffectsOn);
			Assert.False(menu.musicOnButton.onStateContainer.activeSelf);
			menu.contactUsButton.OnTap();
			// The support page follows the locale: en here, ru after the switch.
			Assert.Equal("https://support.example.com/en", Application.openedUrls.Last());

			// The language button: the menu closes, the locale window opens; Russian is asked of the server, then switched to.
			menu.chooseLocaleButton.OnTap();
			WndChooseLocale locales = null;
			Assert.True(RunUntil(() => (locales = Shown<WndChooseLocale>()) != null && Shown<InGameMenuWindow>() == null));
			locales.SetRu();
			Assert.True(RunUntil(() => server.Received("user.setSettings").Count == 1));
			Assert.Equal("ru", (string)server.Received("user.setSettings").Single()["lang"]);
			Assert.True(RunUntil(() => Locale.currentLocale.locale == "ru"));

			// The game starts again in Russian; the menu still has the sounds off, and support is the Russian page.
			Assert.True(RunUntil(() => server.Received("session.start").Count == 1 && ActiveSceneIs("Journey")));
			EnterTheLobby();
			Assert.True(RunUntil(() => ActiveSceneIs("MainMenu") && Object.FindObjectOfType<LobbyShowInGameMenu>() != null));
			// A short wait before the menu button is used in the new lobby.
			RunUntil(() => false, 0.2);
			Object.FindObjectOfType<LobbyShowInGameMenu>().ShowInGameMenu();
			Assert.True(RunUntil(() => (menu = Shown<InGameMenuWindow>()) != null));
			// The toggles survive the restart: both stay off.
			Assert.False(menu.musicOnButton.onStateContainer.activeSelf || menu.soundOnButton.onStateContainer.activeSelf);
			menu.contactUsButton.OnTap();
			Assert.Equal("https://support.example.com/ru", Application.openedUrls.Last());
		}

		[Fact]
		public void MandatoryUpdateStopsTheBootAndAsksForTheUpdate()
		{
			// A "Must" update stops the boot at the news check.
			server.newsUpdate = "Must";
			PressStart("127.0.0.1");
			ShownMessageBox();
			// Its button goes to the store's page and leaves the box up: the game stays stopped.
			PressMessageBox(MessageBoxButtonType.CustomGreen);
			Assert.Equal("market://details?id=" + Application.identifier, Application.openedUrls.Last());
			// A wait to show the box stays up and the game stays stopped.
			RunUntil(() => false, 1);
			Assert.True(WinManager.instance.IsWindowOpened(MessageBox));
			Assert.True(ActiveSceneIs("Loading"));
			// The user was created but no config was asked for: the boot stopped between them.
			Assert.Contains("user.create", server.receivedMethods);
			Assert.DoesNotContain("system.config", server.receivedMethods);
			// The connection indicator never appears while the boot is stopped.
			Assert.Null(Object.FindObjectOfType<UI.Permanent.ConnectionIndicator>());
		}

		/// <summary>In the Journey (the permanent view shows these windows in every scene); the box's button restarts the game.</summary>
		[Fact]
		public void QuietConnectionShowsBadConnectionThenAsksForARestart()
		{
			BootNewUser();
			server.answerPings = false;
			var badConnection = (M3WindowType)EWindowType.BadConnection;
			Assert.True(RunUntil(() => WinManager.instance.IsWindowOpened(badConnection)));
			Assert.NotNull(Shown<BadConnectionWindow>());
			Assert.Equal("Connection lost. Please restart the game.", ShownMessageBox());
			// The bad connection window is replaced by the restart box.
			Assert.False(WinManager.instance.IsWindowOpened(badConnection));

			// Pings are answered again before the restart, so the new session can start.
			server.answerPings = true;
			PressMessageBox(MessageBoxButtonType.CustomGreen);
			Assert.True(RunUntil(() => server.Received("session.start").Count == 1 && ActiveSceneIs("Journey")));
		}

		[Fact]
		public void BackButtonClosesTheTopWindowAndWithNoneAsksBeforeQuitting()
		{
			EnterLobby();
			Assert.False(Model().tutorialSystem.isTutorialRunning); // back does nothing in a tutorial
			Object.FindObjectOfType<LobbyShowArenaInfo>().ShowArenasInfo();
			Object.FindObjectOfType<LobbyShowInGameMenu>().ShowInGameMenu();
			Assert.True(RunUntil(() => Shown<ArenasWindow>() != null && Shown<InGameMenuWindow>() != null));

			// The menu, opened last, is the top window and closes first.
			PressBack();
			Assert.True(RunUntil(() => Shown<InGameMenuWindow>() == null));
			Assert.NotNull(Shown<ArenasWindow>());
			PressBack();
			Assert.True(RunUntil(() => Shown<ArenasWindow>() == null));

			// No window: a press asks for a second one (the toast), and a second press in time quits.
			var calls = AndroidJavaObject.calls.Count;
			PressBack();
			// The toast is shown through runOnUiThread.
			Assert.True(RunUntil(() => AndroidJavaObject.calls.Skip(calls).Any(c => c.member == "runOnUiThread")));
			Assert.False(EngineLoop.quitRequested);
			PressBack();
			PressBack();
			Assert.True(EngineLoop.quitRequested);
			Assert.Empty(server.Received("system.exception.create"));
		}
	}
}
