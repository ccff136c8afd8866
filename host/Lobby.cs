// The host (see Program.cs): the MainMenu's lobby, as the scene holds it, blank of art; its windows; the Loading scene's
// mandatory-update controller.
using System;
using System.Collections.Generic;
using System.Linq;
using Components;
using Components.StartBattle;
using Main.UI.UserProfile;
using Model.Bank;
using Notifications.Emitters;
using NorleTia.WinSystem;
using UI.Bank;
using UI.BackButton;
using UI.Battle;
using UI.Battle.UnitCard;
using UI.Chest;
using UI.Collection;
using UI.Common;
using UI.Components;
using UI.Helpers;
using UI.Lobby;
using UI.Lobby.BattleButton;
using UI.Lobby.BattleButton.Elements;
using UI.Lobby.Controls;
using UI.Lobby.PVE;
using UI.Lobby.PVE.ButtonElement;
using UI.Windows;
using UI.Windows.Common;
using UI.Windows.Match3.Wnd.ArenasInfo;
using UI.Windows.Match3.Wnd.ChooseLocale;
using UI.Windows.Match3.Wnd.InGameMenu;
using UI.Windows.Match3.Wnd.MandatoryUpdate;
using UI.Windows.Match3.Wnd.NewArena;
using UI.Windows.Match3.Wnd.OpenChest;
using UI.Windows.Match3.Wnd.RateUs;
using UnityEngine;

public static partial class Program
{
	/// <summary>The arenas of the stand-in's data set (data/arenas.json): views indexed by arena id.</summary>
	const int LobbyArenas = 3;

	/// <summary>The Loading scene's controller that stops the game and asks for the update when the server announces one.</summary>
	static void CreateMandatoryUpdate()
	{
		// The controller lives on its own object at the scene's root. Nothing here keeps a
		// reference to it.
		new GameObject("MandatoryUpdateController").AddComponent<MandatoryUpdateController>();
	}

	/// <summary>
	/// The lobby: its screen (a horizontal scroll of the bank, PVP, PVE and collection pages, centred on one), the
	/// profile widgets (cups bar, arena name and picture, PVP tab and locks), the chest slots with their hint, the bank,
	/// the PVE tab's opponents, the PVP and PVE tabs' battle buttons (their processes <paramref name="battle"/> and
	/// <paramref name="pveBattle"/>), the lobby's buttons (training, arenas, menu), money labels, free chests' marker and
	/// events, the result of a battle left untaken, the back button; then its windows (the battle's result windows too).
	/// </summary>
	static void CreateLobby(GameModelProvider model, StartBattleProcess battle, StartBattleProcess pveBattle)
	{
		var root = new GameObject("Lobby");
		// The root stays inactive while it is built, so Unity defers the Awake and OnEnable of
		// every component added below until the root is activated. By then all their fields are
		// already set. Activating it earlier would run them against unset references.
		root.SetActive(false);
		var placeholders = Placeholders(root);
		// One blank factory is shared by the collection page and the PVE tab. The chest reward
		// view and the arena windows make their own.
		var factory = BlankUnitFactory(root);

		var scroll = ScrollView(root, "MainScroll", UIScrollView.Movement.Horizontal);
		// The centring chooses among this object's children, so the four pages are made its
		// children.
		var pages = Add<UICenterOnChild>(scroll.gameObject, "Pages");
		var bankPage = LobbyPage(pages, "Bank", 0);
		var pvpPage = LobbyPage(pages, "PVP", 1);
		var pvePage = LobbyPage(pages, "PVE", 2);
		var collectionPage = LobbyPage(pages, "Collection", 3);

		// After the scroll, whose centring starts first: the screen's first centring (its tab) needs the scroll found.
		var screen = Add<LobbyScreen>(root, "LobbyScreen");
		screen.modelProvider = model;
		screen.centerComponent = pages;
		screen.bankTransform = bankPage.transform;
		screen.pvpTabTransform = pvpPage.transform;
		screen.pveTabTransform = pvePage.transform;
		screen.collectionsTransform = collectionPage.transform;
		screen.mainScrollDragger = root.AddComponent<CGDragScrollView>();
		screen.mainScrollDragger.horizontalScroll = scroll;
		var bottom = Add<LobbyBottomPanel>(root, "BottomPanel");
		bottom.collectionNewCardsContainer = Child(bottom.gameObject, "NewCards");
		bottom.collectionnewCardsValue = Add<UILabel>(bottom.collectionNewCardsContainer, "Value");
		screen.bottomPanel = bottom;
		// The collections tab's button, where the craft and disenchant tutorials point, and their hint's place.
		var collectionsTab = Child(bottom.gameObject, "CollectionsTab");
		Tag(collectionsTab, "lobby.tab.collections.btn");
		Tag(Child(collectionsTab, "ArrowPlace"), "lobby.tab.collections.arrow");
		Tag(Child(collectionsTab, "HintPlace"), "tutor.disenchant.hint");
		Tag(Child(root, "HintPlace"), "tutor.battle.hint");
		// The prefabs the lobby's views make: cards' colour demands, hints.
		CreateCardPrefabs(root);
		CreateLobbyCollection(screen, collectionPage, factory);

		CreateLobbyProfileWidgets(root, screen, pvpPage);
		// One hint prefab serves both the chest slots and the bank's cards.
		var hint = CreateLobbyChestHint(placeholders);
		CreateLobbyChests(root, hint);
		CreateLobbyBank(bankPage, hint, placeholders);
		CreateLobbyPve(pvePage, model, factory);
		CreateBattleButton(pvpPage, battle);
		// Both tabs get the same button layout and differ only in their page and their battle
		// process.
		CreateBattleButton(pvePage, pveBattle);
		Add<LobbyGoToTrainingButton>(root, "TrainingButton");
		// One view for each of the two money kinds, its object named after the kind.
		foreach (var kind in new[] { UserProfileValueView.UserProfileValue.MoneySoft, UserProfileValueView.UserProfileValue.MoneyHard })
		{
			var money = Add<UserProfileValueView>(root, kind.ToString());
			money.ValueKind = kind;
			money.Label = money.gameObject.AddComponent<UILabel>();
			money.ModelProvider = model;
		}
		var marker = Add<LobbyChestMarker>(root, "ChestMarker");
		marker.markerContainer = Child(marker.gameObject, "Container");
		marker.markerValue = Add<UILabel>(marker.markerContainer, "Value");
		Add<LobbyShowArenaInfo>(root, "ArenasButton");
		Add<LobbyShowInGameMenu>(root, "MenuButton");
		Add<LobbyGameEventsProcessing>(root, "GameEvents");
		// A battle's result left untaken (the game closed before its OK) shows here, in the battle scene's windows.
		Add<FinishBattleLobbyController>(root, "FinishBattle").Model = model;
		Add<BackButtonService>(root, "BackButton");
		// Activation runs the deferred Awake and OnEnable of the whole hierarchy at once.
		// Everything the lobby's components read must be wired above this line.
		root.SetActive(true);

		// The windows are registered only after the lobby is active. Each creator gets the
		// placeholders object it builds its window under.
		CreateWindowRegistrator(CreateOpenChestWindow, CreateArenasWindow, CreateNewArenaWindow, CreateRateUsWindow,
			CreateInGameMenuWindow, CreateWindow<WndChooseLocale>, CreateWinLooseBattleWindow, CreateWinLoosePVEBattleWindow);
	}

	/// <summary>
	/// A tab's battle button and its elements: the press, the change or create deck button, the current deck's
	/// title and faction, the mark of a deck that is not correct.
	/// </summary>
	static void CreateBattleButton(GameObject page, StartBattleProcess process)
	{
		var button = Add<CombinedBattleButton>(page, "BattleButton");
		var o = button.gameObject;
		var deckButton = Add<BBEDeckButtonState>(o, "DeckButton");
		var change = Add<BBEChangeDeck>(deckButton.gameObject, "Change");
		var create = Add<BBECreateDeck>(deckButton.gameObject, "Create");
		SetField(deckButton, "_buttonChange", change);
		SetField(deckButton, "_buttonCreate", create);
		var deckName = Add<BBEDeckName>(o, "DeckName");
		SetField(deckName, "_label", Add<UILabel>(deckName.gameObject, "Label"));
		var faction = Add<BBEFactionItem>(o, "Faction");
		SetField(faction, "_factionIcon", faction.gameObject.AddComponent<UISprite>());
		var incomplete = Add<BBEIncompleteDeckMark>(o, "IncompleteDeck");
		SetField(incomplete, "_mark", Child(incomplete.gameObject, "Mark"));
		var elements = o.AddComponent<BattleButtonElementsGroup>();
		// BBEStartBattle sits on the button's own object, not on a child. The array lists every
		// element once, in the order the group receives them.
		SetField(elements, "_elements", new BattleButtonElement[]
			{ o.AddComponent<BBEStartBattle>(), deckButton, change, create, deckName, faction, incomplete });
		SetField(button, "_elements", elements);
		SetField(button, "_startBattleProcess", process);
	}

	/// <summary>A unit factory that holds no images (they are art).</summary>
	static UnitFactory BlankUnitFactory(GameObject parent)
	{
		var factory = Add<UnitFactory>(parent, "UnitFactory");
		// The settings list is empty, not null.
		factory.SpriteSettings = new List<UnitFactory.UnitSpriteSetting>();
		return factory;
	}

	/// <summary>
	/// NGUI's scroll view moves and clips through the UIPanel on its own object, so the panel is
	/// added alongside it.
	/// </summary>
	static UIScrollView ScrollView(GameObject parent, string name, UIScrollView.Movement movement)
	{
		var o = Child(parent, name);
		o.AddComponent<UIPanel>();
		var scroll = o.AddComponent<UIScrollView>();
		scroll.movement = movement;
		return scroll;
	}

	/// <summary>A page of the lobby's scroll, a screen wide.</summary>
	static GameObject LobbyPage(UICenterOnChild pages, string name, int index)
	{
		var page = Child(pages.gameObject, name);
		// Pages sit one screen width apart along x. With a 1080-pixel-wide screen, Bank is at 0,
		// PVP at 1080, PVE at 2160 and Collection at 3240. Screen.width is read once, when the
		// page is made.
		page.transform.localPosition = new Vector3(index * Screen.width, 0f, 0f);
		return page;
	}

	/// <summary>The collection page (see Collection.cs) as the lobby screen reaches it, with its faction buttons.</summary>
	static void CreateLobbyCollection(LobbyScreen screen, GameObject page, UnitFactory factory)
	{
		var window = CreateCollectionPage(page, factory);
		screen.collectionWindow = window;
		screen.collectionsController = window.PagesItemsControl;

		var select = Add<CollectionSelectButtons>(page, "FactionButtons");
		SetField(select, "animator", select.gameObject.AddComponent<Animator>());
		SetField(select, "selectedFactionName", Add<UILabel>(select.gameObject, "FactionName"));
		SetField(select, "selectedFactionLogo", Add<UISprite>(select.gameObject, "FactionLogo"));
		SetField(select, "buttonSelection", Child(select.gameObject, "Selection"));
		// One button for each of the two factions, Knights and Academy, each object named after
		// its faction.
		SetField(select, "buttons", new[] { EFaction.Knights, EFaction.Academy }.Select(faction =>
		{
			var button = Add<CollectionFactionButton>(select.gameObject, faction.ToString());
			button.factionId = faction;
			button.newMarkerContainer = Child(button.gameObject, "New");
			button.newMarkerCountValue = Add<UILabel>(button.newMarkerContainer, "Count");
			return button;
		}).ToArray());
		var newMarker = Child(select.gameObject, "New");
		SetField(select, "currentFactionNewContainer", newMarker);
		SetField(select, "currentFactionNewCount", Add<UILabel>(newMarker, "Count"));
		SetField(screen, "collectionSelectButtons", select);
	}

	/// <summary>The profile's widgets: cups and their bar, arena name and picture, the PVP tab's header and locks.</summary>
	static void CreateLobbyProfileWidgets(GameObject root, LobbyScreen screen, GameObject pvpPage)
	{
		var cups = Add<CupsProgressView>(root, "Cups");
		SetField(cups, "cupsIcon", Child(cups.gameObject, "Icon"));
		SetField(cups, "progress", Add<UILabel>(cups.gameObject, "Progress"));
		SetField(cups, "progressBar", Add<UIProgressBar>(cups.gameObject, "Bar"));
		SetField(cups, "progressTable", Add<UITable>(cups.gameObject, "Table"));
		SetField(Add<ArenaNameLabel>(root, "ArenaName"), "_label", Add<UILabel>(root, "ArenaNameLabel"));
		CreateArenaPicture(root);

		var status = Add<LobbyPVPStatusListener>(root, "PvpStatus");
		var header = Add<LobbyPVPTabHeader>(root, "PvpTabHeader");
		SetField(header, "_buttonCollider", header.gameObject.AddComponent<BoxCollider>());
		SetField(header, "_lobbyScreen", screen);
		SetField(header, "_hintOrigin", Child(header.gameObject, "HintOrigin").transform);
		var pvpLock = Add<PvpButtonLock>(pvpPage, "PvpLock");
		SetField(pvpLock, "_animator", pvpLock.gameObject.AddComponent<Animator>());
		SetField(status, "_pvpTab", pvpPage.transform);
		SetField(status, "_pvpTabHeader", header);
		// The status listener gets a list holding this one lock.
		SetField(status, "_pvpLocks", new List<PvpButtonLock> { pvpLock });
	}

	/// <summary>The arena's picture: one view an arena (its back, icon and shadow are art).</summary>
	static ArenaViewInitializer CreateArenaPicture(GameObject parent)
	{
		var picture = Add<ArenaViewInitializer>(parent, "ArenaView");
		// One view for each of the LobbyArenas arenas, at indexes 0 to 2. The views start empty.
		SetField(picture, "views", Enumerable.Range(0, LobbyArenas).Select(i => new ArenaViewInitializer.ArenaView()).ToList());
		return picture;
	}

	/// <summary>The chest hint's prefab: its content (arena, title, cards, buy and open buttons) on a side of the slot.</summary>
	static LobbyChestHint CreateLobbyChestHint(GameObject placeholders)
	{
		var hint = Add<LobbyChestHint>(placeholders, "ChestHint");
		hint.textValue = Add<UILabel>(hint.gameObject, "Text");
		// One parent for each HintDirection value, with each child named after its value. A value
		// added to the enum gets its parent here with no change to this code.
		hint.parents = Enum.GetValues(typeof(LobbyChestHint.HintDirection)).Cast<LobbyChestHint.HintDirection>()
			.Select(direction => new LobbyChestHint.HintParentWithDirection { direction = direction, parentTransform = Child(hint.gameObject, direction.ToString()).transform })
			.ToArray();
		hint.topArrow = Child(hint.gameObject, "TopArrow");
		hint.bottomArrow = Child(hint.gameObject, "BottomArrow");
		var content = Add<LobbyChestHintContent>(hint.gameObject, "Content");
		var o = content.gameObject;
		content.arenaTitleLabel = Add<UILabel>(o, "Arena");
		content.chestTitleLabel = Add<UILabel>(o, "Title");
		content.cardsLabelTitle = Add<UILabel>(o, "Cards");
		content.grantedCardsTitle = Child(o, "Granted");
		content.cardsTable = Add<UITable>(o, "CardsTable");
		content.commonCardsContainer = Child(content.cardsTable.gameObject, "Common");
		content.commonCardsCountLabel = Add<UILabel>(content.commonCardsContainer, "Count");
		content.rareCardsContainer = Child(content.cardsTable.gameObject, "Rare");
		content.rareCardsCountLabel = Add<UILabel>(content.rareCardsContainer, "Count");
		content.epicCardsContainer = Child(content.cardsTable.gameObject, "Epic");
		content.epicCardsValueLabel = Add<UILabel>(content.epicCardsContainer, "Count");
		content.openPayButton = Child(o, "OpenPay");
		content.openPayTable = content.openPayButton.AddComponent<UITable>();
		content.openPayValue = Add<UILabel>(content.openPayButton, "Price");
		content.openFreeButton = Child(o, "OpenFree");
		content.buyButton = Child(o, "Buy");
		content.buyButtonTable = content.buyButton.AddComponent<UITable>();
		content.btnBuyValue = Add<UILabel>(content.buyButton, "Price");
		content.buyButtonCoin = Child(content.buyButton, "Coin");
		hint.hintContent = content;
		return hint;
	}

	/// <summary>The chest slots 1 to 4 (battle chests) and the free chests' slot (5 and 6), under their controller.</summary>
	static void CreateLobbyChests(GameObject root, LobbyChestHint hint)
	{
		var controller = Add<LobbyChestController>(root, "Chests");
		SetField(controller, "animator", controller.gameObject.AddComponent<Animator>());
		var slots = new List<LobbyChestSlotBase>();
		// Slots are numbered from 1 but tagged from 0. Slot1 is "chests.slot0" and Slot4 is
		// "chests.slot3", so the tutorial's names are zero-based while SlotIndex is not.
		for (var index = 1; index <= 4; index++)
		{
			var slot = Add<LobbyChestSlot>(controller.gameObject, "Slot" + index);
			slot.SlotIndex = index;
			slot.hintPrefab = hint;
			slot.hintPlaceholder = Child(slot.gameObject, "HintPlace").transform;
			SetField(slot, "_chestContainer", Child(slot.gameObject, "Chest").transform);
			SetChestSlotViews(slot);
			// What the chest tutorial points at.
			Tag(slot.gameObject, "chests.slot" + (index - 1));
			Tag(Child(slot.gameObject, "HintPlace"), "chests.slot" + (index - 1) + ".hint");
			Tag(Child(slot.gameObject, "ArrowPlace"), "chests.slot" + (index - 1) + ".arrow");
			slots.Add(slot);
		}
		// The timed slot goes last, so the controller's list holds five slots: the four battle
		// slots in order, then the free chests' slot.
		slots.Add(CreateTimedChestSlot(controller.gameObject));
		SetField(controller, "chests", slots);
	}

	/// <summary>The free chests' slot: the chests of slots 5 and 6, the one ready or due first.</summary>
	static LobbyChestTimedSlot CreateTimedChestSlot(GameObject parent)
	{
		var slot = Add<LobbyChestTimedSlot>(parent, "TimedSlot");
		slot.Slots = FreeChestNotifEmitter.FreeChestSlots.ToArray();
		// Each name is both the child object's name and the field name passed to SetField, so it
		// has to match the field of LobbyChestTimedSlot exactly.
		foreach (var chest in new[] { "_firstChest", "_secondChest" })
		{
			var view = Add<DailyBonusChestView>(slot.gameObject, chest);
			SetField(view, "_enabled", Child(view.gameObject, "Enabled"));
			SetField(view, "_disabled", Child(view.gameObject, "Disabled"));
			SetField(slot, chest, view);
		}
		SetChestSlotViews(slot);
		return slot;
	}

	/// <summary>A slot's views: the chest (its pictures are art), waiting, remaining time, open and ready states, arena.</summary>
	static void SetChestSlotViews(LobbyChestSlotBase slot)
	{
		var o = slot.gameObject;
		var visual = Add<LobbyChestVisualSetUp>(o, "Visual");
		visual.config = new List<LobbyChestVisualSetUp.ChestVisualConfig>();
		visual.notEmptyContainer = Child(visual.gameObject, "NotEmpty");
		visual.emptyContainer = Child(visual.gameObject, "Empty");
		slot.chestVisual = visual;
		slot.WaitGameObject = Child(o, "Wait");
		slot.WaitLabel = Add<UILabel>(slot.WaitGameObject, "Label");
		slot.RemainingGameObject = Child(o, "Remaining");
		slot.RemainingLabel = Add<UILabel>(slot.RemainingGameObject, "Label");
		slot.OpenGameObject = Child(o, "Open");
		slot.ReadyToOpenState = Child(o, "ReadyToOpen");
		slot.ArenaLabel = Add<UILabel>(o, "Arena");
	}

	/// <summary>The bank page: the table of card groups (chests, hard money) with the free chests' slot on top.</summary>
	static void CreateLobbyBank(GameObject page, LobbyChestHint hint, GameObject placeholders)
	{
		var bank = page.AddComponent<LobbyBankItem>();
		bank.groupOfCardsTable = Add<UITable>(page, "Groups");
		// The bank gets its own timed-slot instance under the placeholders, not the one on the
		// chests controller. Both are built alike by CreateTimedChestSlot.
		bank.timedChestsInstance = CreateTimedChestSlot(placeholders);
		var group = Add<BankGroupOfCards>(placeholders, "BankGroup");
		group.title = Add<UILabel>(group.gameObject, "Title");
		group.cardsGrid = Add<UIGrid>(group.gameObject, "Cards");
		bank.groupOfCardsInstance = group;
		// One card prefab for each currency type the bank shows, Chest and HardCurrency, each
		// named "BankCard" plus the type.
		bank.cardInstances = new[] { CurrencyType.Chest, CurrencyType.HardCurrency }.Select(type =>
		{
			var card = Add<UIBankCard>(placeholders, "BankCard" + type);
			var o = card.gameObject;
			card.arenaName = Add<UILabel>(o, "Arena");
			card.TitleTable = Add<UITable>(o, "Title");
			card.titleLabel = Add<UILabel>(card.TitleTable.gameObject, "Label");
			card.titleHardIcon = Child(card.TitleTable.gameObject, "HardIcon");
			card.priceTable = Add<UITable>(o, "Price");
			card.priceLabel = Add<UILabel>(card.priceTable.gameObject, "Label");
			card.priceHardIcon = Child(card.priceTable.gameObject, "HardIcon");
			card.iconPlaceholder = Child(o, "Icon").transform;
			card.hintPlaceholder = Child(o, "HintPlace").transform;
			card.hintInstance = hint;
			card.iconPrefabs = new List<BankCardIconByCode>();
			return new LobbyBankItem.BankCardPrefabConfig { type = type, cardPrefab = card };
		}).ToList();
	}

	/// <summary>The PVE tab: a button an opponent (state, avatar, change), the stars, the prize chest, the arena.</summary>
	static void CreateLobbyPve(GameObject page, GameModelProvider model, UnitFactory factory)
	{
		var tab = page.AddComponent<PVETabController>();
		SetField(tab, "_modelProvider", model);
		var elements = new List<PVETabElement>();
		// Three opponent buttons, given indexes 0 to 2 as their _opponentIndex. The stars below
		// are three as well.
		for (var index = 0; index < 3; index++)
		{
			var toButton = Add<PVETabElementToButton>(page, "Opponent" + index);
			var o = toButton.gameObject;
			var state = o.AddComponent<PVEButtonStateController>();
			SetField(state, "_defeated", new[] { Child(o, "Defeated") });
			SetField(state, "_notSelected", new[] { Child(o, "NotSelected") });
			SetField(state, "_selected", new[] { Child(o, "Selected") });
			SetField(state, "_grayscaleHelper", o.AddComponent<ColoredAndGrayscaleHelper>());
			SetField(state, "_uiToggle", o.AddComponent<UIToggle>());
			var avatarObject = Child(o, "Avatar");
			avatarObject.AddComponent<ColoredAndGrayscaleHelper>();
			var avatar = avatarObject.AddComponent<UnitAvatarController>();
			SetField(avatar, "_factory", factory);
			var avatarElement = avatarObject.AddComponent<PVEOpponentButtonAvatar>();
			SetField(avatarElement, "_avatarController", avatar);
			var change = Add<PVEOpponentButtonChange>(o, "Change");
			SetField(change, "_changeCost", Add<UILabel>(change.gameObject, "Cost"));
			var button = o.AddComponent<PVEOpponentButtonGroup>();
			SetField(button, "_buttonElements", new PVEOpponentButton[] { state, avatarElement, change });
			SetField(toButton, "_opponentButton", button);
			SetField(toButton, "_opponentIndex", index);
			elements.Add(toButton);
		}
		var stars = Add<PVEStars>(page, "Stars");
		SetField(stars, "Stars", Enumerable.Range(0, 3).Select(i => Child(stars.gameObject, "Star" + i)).ToArray());
		var chest = Add<PVEChestNoAnimator>(page, "PrizeChest");
		SetField(chest, "_chest", Add<UISprite>(chest.gameObject, "Chest"));
		SetField(chest, "_unknownChest", Child(chest.gameObject, "Unknown"));
		var arena = Add<PVEArenaInfo>(page, "Arena");
		var arenaLabel = Child(arena.gameObject, "Container");
		SetField(arena, "_arenaLabelContainer", arenaLabel);
		SetField(arena, "_arenaLabel", Add<UILabel>(arenaLabel, "Label"));
		var group = Add<PVETabElementsGroup>(page, "Elements");
		// The group's order is the three opponent buttons first, then the stars, the prize chest
		// and the arena.
		SetField(group, "_tabElements", elements.Concat(new PVETabElement[] { stars, chest, arena }).ToArray());
		SetField(tab, "_elementsGroup", group);
	}

	/// <summary>The chest's opening: its animator (the chest shown: ChestShowHandler), counter, reward view, prize grid.</summary>
	static BaseWindow CreateOpenChestWindow(GameObject placeholders)
	{
		var window = CreateWindow<OpenChestWindow>(placeholders);
		var o = window.gameObject;
		SetField(window, "_animator", Animated(o, ("chestType", "ChestShowHandler")));
		SetField(window, "_counterLabel", Add<UILabel>(o, "Counter"));
		SetField(window, "_rewardPlaceholder", Child(o, "Reward").transform);
		var rewardPrefabs = Placeholders(o);
		// The reward view's prefabs get their own blank factory under the window's placeholders.
		SetField(window, "_rewardView", CreateChestRewardView(rewardPrefabs, BlankUnitFactory(rewardPrefabs)));
		// The prize grid: for n rewards, the n-th placeholder with n places (a chest gives at most its cards and two moneys).
		SetField(window, "_placeholdersList", Enumerable.Range(1, 12).Select(count =>
		{
			var places = Child(o, "Prizes" + count);
			for (var i = 0; i < count; i++) Child(places, "Place" + i);
			return places;
		}).ToList());
		return window;
	}

	/// <summary>A reward of a chest: its card (its elements) or coins.</summary>
	static ChestRewardView CreateChestRewardView(GameObject parent, UnitFactory factory)
	{
		var reward = Add<ChestRewardView>(parent, "RewardView");
		SetField(reward, "_animator", reward.gameObject.AddComponent<Animator>());
		SetField(reward, "_coinsCounter", Add<UILabel>(reward.gameObject, "Coins"));
		SetField(reward, "_buttonCollider", reward.gameObject.AddComponent<BoxCollider>());
		var card = CreateCard(reward.gameObject, "Card", factory);
		var elements = card.gameObject.AddComponent<UnitCardGroupOfElements>();
		elements.Elements = card.CardElements;
		SetField(reward, "_cardElements", elements);
		return reward;
	}

	/// <summary>The arenas' window: a centred scroll of arena views (cups, name, field, gems, cards), next and previous buttons.</summary>
	static BaseWindow CreateArenasWindow(GameObject placeholders)
	{
		var window = CreateWindow<ArenasWindow>(placeholders);
		var o = window.gameObject;
		var scroll = ScrollView(o, "Scroll", UIScrollView.Movement.Horizontal);
		var grid = Add<UIGrid>(scroll.gameObject, "Slots");
		// One cell per screen width, so each arena view spans the scroll's width, the same spacing
		// the lobby's pages use.
		grid.cellWidth = Screen.width;
		SetField(window, "_scrollView", scroll);
		SetField(window, "_slotsGrid", grid);
		SetField(window, "_centerOnChild", grid.gameObject.AddComponent<UICenterOnChild>());
		var drag = o.AddComponent<CGDragScrollView>();
		drag.horizontalScroll = scroll;
		SetField(window, "_dragScroll", drag);
		var prefabs = Placeholders(o);
		var factory = BlankUnitFactory(prefabs);
		SetField(window, "_unitFactory", factory);
		// One colour for each arena, all white, so the list's length matches the arena count.
		SetField(window, "_arenaColors", Enumerable.Range(0, LobbyArenas).Select(i => Color.white).ToList());
		SetField(window, "_arenaBack", Add<UISprite>(o, "Back"));
		SetField(window, "_nextButton", Child(o, "Next"));
		SetField(window, "_prevButton", Child(o, "Prev"));

		var view = Add<ArenaInfoView>(prefabs, "ArenaInfoView");
		var v = view.gameObject;
		SetField(view, "_cupsTable", Add<UITable>(v, "Cups"));
		SetField(view, "_arenaCups", Add<UILabel>(v, "CupsLabel"));
		SetField(view, "_arenaId", Add<UILabel>(v, "Id"));
		SetField(view, "_arenaName", Add<UILabel>(v, "Name"));
		SetField(view, "_fieldSize", Add<UILabel>(v, "FieldSize"));
		// Icon objects are named from 1 while the list is indexed from 0: "ArenaIcon1" is item 0
		// and "ArenaIcon3" is item 2.
		SetField(view, "_arenaIcons", Enumerable.Range(1, LobbyArenas).Select(id => Add<UISprite>(prefabs, "ArenaIcon" + id)).ToList());
		SetField(view, "_arenaIconPlaceholder", Child(v, "Icon").transform);
		SetField(view, "_gemsGrid", Add<UIGrid>(v, "Gems"));
		SetField(view, "_gemSpritePrefab", CreateGemSprite(prefabs));
		SetField(view, "_factionPrefab", CreateArenaFactionCards(prefabs, factory));
		var cards = ScrollView(v, "Cards", UIScrollView.Movement.Vertical);
		SetField(view, "_scroll", cards);
		SetField(view, "_factionsTable", Add<UITable>(cards.gameObject, "Factions"));
		SetField(view, "_scrollRetranslator", v.AddComponent<CGDragScrollRetranslator>());
		SetField(window, "_arenaSlotPrefab", view);
		return window;
	}

	static GemSprite CreateGemSprite(GameObject parent)
	{
		var gem = Add<GemSprite>(parent, "Gem");
		SetField(gem, "_sprite", gem.gameObject.AddComponent<UISprite>());
		SetField(gem, "_newLabel", Child(gem.gameObject, "New"));
		return gem;
	}

	/// <summary>A faction's cards of an arena: its name and a grid of unit and spell cards.</summary>
	static ArenaFactionCardsComponent CreateArenaFactionCards(GameObject parent, UnitFactory factory)
	{
		var faction = Add<ArenaFactionCardsComponent>(parent, "FactionCards");
		var o = faction.gameObject;
		SetField(faction, "factionName", Add<UILabel>(o, "Name"));
		SetField(faction, "cardsGrid", Add<UIGrid>(o, "Cards"));
		SetField(faction, "factionCardsTable", o.AddComponent<UITable>());
		var cards = Placeholders(o);
		SetField(faction, "unitCardPrefab", CreateCard(cards, "UnitCard", factory));
		SetField(faction, "spellCardPrefab", CreateCard(cards, "SpellCard", factory));
		return faction;
	}

	/// <summary>The new arena's window: its number, name, field size, gems (the new ones marked), cards, picture.</summary>
	static BaseWindow CreateNewArenaWindow(GameObject placeholders)
	{
		var window = CreateWindow<NewArenaWindow>(placeholders);
		var o = window.gameObject;
		var prefabs = Placeholders(o);
		var factory = BlankUnitFactory(prefabs);
		SetField(window, "_arenaId", Add<UILabel>(o, "Id"));
		SetField(window, "_arenaName", Add<UILabel>(o, "Name"));
		SetField(window, "_fieldSize", Add<UILabel>(o, "FieldSize"));
		SetField(window, "_gemsGrid", Add<UIGrid>(o, "Gems"));
		SetField(window, "_gemSpritePrefab", CreateGemSprite(prefabs));
		SetField(window, "_factionPrefab", CreateArenaFactionCards(prefabs, factory));
		var scroll = ScrollView(o, "Cards", UIScrollView.Movement.Vertical);
		SetField(window, "_scroll", scroll);
		SetField(window, "_factionsTable", Add<UITable>(scroll.gameObject, "Factions"));
		SetField(window, "_arenaViewInitializer", CreateArenaPicture(o));
		return window;
	}

	/// <summary>The rate-us window: its like, rating and support views, the five-stars question, the close button.</summary>
	static BaseWindow CreateRateUsWindow(GameObject placeholders)
	{
		var window = CreateWindow<RateUsWindow>(placeholders);
		var o = window.gameObject;
		SetField(window, "_rateUsMainView", Child(o, "Like"));
		SetField(window, "_setRatingView", Child(o, "Rate"));
		SetField(window, "_supportView", Child(o, "Support"));
		// Resources.Load returns null when no asset named OptionsMenuSettings lies under a
		// Resources folder, and the field is then null.
		SetField(window, "_supportSettings", Resources.Load<OptionsMenuSettings>("OptionsMenuSettings"));
		SetField(window, "_fiveStarsQuestionLabel", Add<UILabel>(o, "FiveStars"));
		SetField(window, "_closeButton", Child(o, "Close"));
		return window;
	}

	/// <summary>The in-game menu: its buttons (group, FAQ, contact, language), music and sound toggles, user id, open/close animator.</summary>
	static BaseWindow CreateInGameMenuWindow(GameObject placeholders)
	{
		var window = CreateWindow<InGameMenuWindow>(placeholders);
		var o = window.gameObject;
		window.FBGroupButton = Add<InGameMenuButton>(o, "FBGroup");
		window.FAQButton = Add<InGameMenuButton>(o, "FAQ");
		window.contactUsButton = Add<InGameMenuButton>(o, "ContactUs");
		window.chooseLocaleButton = Add<InGameMenuButton>(o, "ChooseLocale");
		window.musicOnButton = Add<InGameMenuButtonToggle>(o, "Music");
		window.musicOnButton.onStateContainer = Child(window.musicOnButton.gameObject, "On");
		window.soundOnButton = Add<InGameMenuButtonToggle>(o, "Sound");
		window.soundOnButton.onStateContainer = Child(window.soundOnButton.gameObject, "On");
		window.userIdLabel = Add<UILabel>(o, "UserId");
		window.openCloseAnimation = o.AddComponent<OpenCloseAnimator>();
		// These trigger names must equal the ones passed to Animated below, where both lead to
		// OnAnimationComplete.
		SetField(window.openCloseAnimation, "_openTrigger", "open");
		SetField(window.openCloseAnimation, "_closeTrigger", "close");
		SetField(window.openCloseAnimation, "_animator", Animated(o, ("open", "OnAnimationComplete"), ("close", "OnAnimationComplete")));
		return window;
	}
}
