// The host (see Program.cs): the views and windows of the collection, decks, card craft and disenchant, training puzzles
// and journey, as their scenes hold them, blank of art.
using System.Collections.Generic;
using System.Linq;
using NorleTia.WinSystem;
using UI.Battle;
using UI.Battle.UnitCard;
using UI.Collection;
using UI.Common;
using UI.Components;
using UI.Deck;
using UI.Helpers;
using UI.Journey;
using UI.Lobby;
using UI.Puzzles;
using UI.Windows.Match3.Deck;
using UI.Windows.Match3.Puzzle;
using UI.Windows.Match3.Wnd.CardCraft;
using UI.Windows.Match3.Wnd.DeckSelection;
using UI.Windows.Match3.Wnd.Disenchant;
using UI.Windows.Match3.Wnd.SelectFaction;
using UnityEngine;

public static partial class Program
{
	/// <summary>
	/// The MainMenu's windows of the collection, decks and training: card craft, disenchant, deck selection and edition,
	/// puzzle list (the collection page itself is the lobby's, see CreateCollectionPage).
	/// </summary>
	static void CreateCollectionViews()
	{
		// The root starts inactive so that components added under it by BlankUnitFactory do not
		// get Awake until SetActive(true), after every field is set. Activating it earlier would
		// wake them half-built.
		var root = new GameObject("Collection");
		root.SetActive(false);
		var factory = BlankUnitFactory(root);
		root.SetActive(true);
		// Both the card window and the deck editor capture the same factory, so their cards come
		// from one shared factory under the Collection root.
		CreateWindowRegistrator(p => CreateCardCraftWindow(p, factory), CreateDisenchantWindow, CreateDeckSelectionWindow,
			p => CreateDeckEditionWindow(p, factory), CreatePuzzleListWindow);
	}

	/// <summary>
	/// The journey's windows: the start epic card of each faction to choose from (with the card's window, its info), the
	/// final reward's chest, the journey's end, the journey battle's result; and the prefabs its cards need.
	/// </summary>
	static void CreateJourneyWindows()
	{
		// As in CreateCollectionViews, the root stays inactive until the PrefabsCreator's list and
		// the factory are fully set, so neither wakes with empty fields.
		var root = new GameObject("CardPrefabs");
		root.SetActive(false);
		CreateCardPrefabs(root);
		var factory = BlankUnitFactory(root);
		root.SetActive(true);
		// The card window and the battle result share the factory made under CardPrefabs.
		CreateWindowRegistrator(CreateSelectFactionWindow, p => CreateCardCraftWindow(p, factory), CreateOpenChestWindow,
			CreateWindow<JourneyFinishedWindow>, p => CreateJourneyBattleFinishedWindow(p, factory));
	}

	/// <summary>The journey battle's result: the win (its character, line, reward card) or the loss (character, line), the button's label.</summary>
	static BaseWindow CreateJourneyBattleFinishedWindow(GameObject placeholders, UnitFactory factory)
	{
		var window = CreateWindow<JourneyBattleFinishedWindow>(placeholders);
		var o = window.gameObject;
		foreach (var side in new[] { "win", "lose" })
		{
			var container = Child(o, side);
			// The field names are built from the side and must match the window's own fields
			// exactly: "win" gives "_winContainer", "_winCharacterParent" and "_winText", and
			// "lose" gives the "_lose..." trio. Renaming a side string breaks all three.
			SetField(window, "_" + side + "Container", container);
			SetField(window, "_" + side + "CharacterParent", Child(container, "Character").transform);
			SetField(window, "_" + side + "Text", Add<UILabel>(container, "Text"));
		}
		var reward = Child(o, "Reward");
		SetField(window, "_rewardContainer", reward);
		// The reward view takes the factory, so the win's reward card is built with the same
		// factory as the other journey cards.
		SetField(window, "_rewardView", CreateChestRewardView(reward, factory));
		SetField(window, "_buttonText", Add<UILabel>(o, "ButtonText"));
		// The avatar prefab sits under the window's placeholders, not among its visible children.
		SetField(window, "_avatarPrefab", CreateJourneyAvatar(Placeholders(o), factory));
		return window;
	}

	/// <summary>The scene's PrefabsCreator with the prefabs that cards (colour demands) and hints instantiate.</summary>
	static void CreateCardPrefabs(GameObject root)
	{
		var prefabs = Add<PrefabsCreator>(root, "PrefabsCreator");
		var placeholders = Placeholders(root);
		var hint = Add<HintView>(placeholders, "Hint");
		hint.textValue = Add<UILabel>(hint.gameObject, "Text");
		prefabs.prefabsList = new List<PrefabsCreator.PrefabData>
		{
			Prefab(PrefabsCreator.Prefabs.ItemCardPrice, CreateColorDemands(placeholders, "ItemCardPrice")),
			Prefab(PrefabsCreator.Prefabs.Hint, hint),
		};
	}

	/// <summary>The journey map's step buttons, one a stage of the journey (orders 1..3), each with its animator.</summary>
	static List<JourneyStepButton> CreateJourneyStepButtons(GameObject map)
	{
		// Range(1, 3) yields 1, 2 and 3, so the step orders start at 1, and "Step1" is order 1.
		return Enumerable.Range(1, 3).Select(order =>
		{
			var button = Add<JourneyStepButton>(map, "Step" + order);
			SetField(button, "_orderId", order);
			SetField(button, "_animator", button.gameObject.AddComponent<Animator>());
			return button;
		}).ToList();
	}

	static SetActiveById IdSwitch(GameObject parent, string name)
	{
		var icons = Add<SetActiveById>(parent, name);
		// The switch starts with an empty list rather than none, so it maps no id to any object.
		icons.containers = new List<SetActiveById.GameObjectById>();
		return icons;
	}

	/// <summary>A card of the collection or deck views: the unit card with its amount and new-card marks.</summary>
	static UnitCardVisual CreateCollectionCard(GameObject parent, string name, UnitFactory factory)
	{
		var card = CreateCard(parent, name, factory);
		var amount = Add<UnitCardAmountValue>(card.gameObject, "Amount");
		amount.amountValue = MultiLabel(amount.gameObject, "Value");
		amount.container = amount.gameObject;
		var marker = Add<UnitCardNewMarker>(card.gameObject, "New");
		marker.container = Child(marker.gameObject, "Mark");
		// The amount and new-mark elements go after the card's own ones, as a new array.
		// CreateCardCraftWindow later copies CardElements, so its list includes these two only
		// because they are appended here first.
		card.CardElements = card.CardElements.Concat(new UnitCardElement[] { amount, marker }).ToArray();
		return card;
	}

	static CollectionWindow CreateCollectionPage(GameObject parent, UnitFactory factory)
	{
		var page = Add<CollectionWindow>(parent, "CollectionWindow");
		var o = page.gameObject;

		var gui = Add<CollectionWindowGUI>(o, "GUI");
		gui.dropDownTweener = Add<TweenPosition>(gui.gameObject, "DropDown");
		gui.textSearchContainer = Child(gui.gameObject, "Search");
		gui.searchInput = Add<UIInput>(gui.textSearchContainer, "Input");
		gui.rarityContainer = Child(gui.gameObject, "Rarity");
		// There are five rarity toggles and seven mana toggles, in the order Places returns them.
		gui.rarityCheckBoxes = Places(gui.rarityContainer, "Rarity", 5).Select(t => t.gameObject.AddComponent<UIToggle>()).ToList();
		gui.manaContainer = Child(gui.gameObject, "Mana");
		gui.manaCheckBoxes = Places(gui.manaContainer, "Mana", 7).Select(t => t.gameObject.AddComponent<UIToggle>()).ToList();
		// This runs after both lists are built, so every rarity and mana toggle starts on.
		foreach (var toggle in gui.rarityCheckBoxes.Concat(gui.manaCheckBoxes)) toggle.startsActive = true;
		gui.dropDownTable = Add<UIGrid>(gui.gameObject, "DropDownTable");
		gui.craftMarkerContainer = Child(gui.gameObject, "CraftMarker");
		gui.craftMarkerValue = Add<UILabel>(gui.craftMarkerContainer, "Value");
		page.gui = gui;

		var pages = Add<CollectionItemsPagesController>(o, "Pages");
		pages.scrollItemsContainer = Child(pages.gameObject, "Container").transform;
		// The grid goes on the container itself, so the pages are laid out directly under it.
		pages.scrollItemsGrid = pages.scrollItemsContainer.gameObject.AddComponent<UIGrid>();
		var items = Add<CollectionWindowItems>(pages.scrollItemsContainer.gameObject, "Page");
		var placeholders = Placeholders(items.gameObject);
		items.cardInstance = CreateCollectionCard(placeholders, "Card", factory);
		items.spellCardInstance = CreateCollectionCard(placeholders, "SpellCard", factory);
		items.titleInstance = Add<UILabel>(placeholders, "Title");
		items.dustAmountLabel = Add<UILabel>(items.gameObject, "Dust");
		items.dustButtonIconEnabled = IdSwitch(items.gameObject, "DustButtonEnabled");
		// What the disenchant tutorial points at: the page's disenchant-all button (shown while it has excess cards).
		var disenchantAll = items.dustButtonIconEnabled.gameObject;
		// The tag strings are the keys the tutorials look up and must stay exactly as written,
		// spelling included.
		Tag(disenchantAll, "collection.desinchantAll");
		Tag(Child(disenchantAll, "HintPlace"), "collection.desinchantAll.hint");
		Tag(Child(disenchantAll, "ArrowPlace"), "collection.desinchantAll.arrow");
		items.dustButtonIconDisabled = IdSwitch(items.gameObject, "DustButtonDisabled");
		items.dustValueIcon = IdSwitch(items.gameObject, "DustIcon");
		var scroll = Child(items.gameObject, "Scroll");
		scroll.AddComponent<UIPanel>();
		items.scrollView = scroll.AddComponent<UIScrollView>();
		items.gridCG = Add<CGGridWTitles>(scroll, "Grid");
		// Four 200-wide cells make a row 800 wide, which is the title's width, so a title spans
		// the whole row. Changing columns or cellSize without titleSize breaks that match.
		items.gridCG.cellSize = new Vector2(200, 300);
		items.gridCG.columns = 4;
		items.gridCG.titleSize = new Vector2(800, 60);
		// The pool sits on the grid's object, beside the grid that lays out its cards.
		items.pool = items.gridCG.gameObject.AddComponent<CardsPool>();
		pages.scrollItem = items;
		page.PagesItemsControl = pages;

		// The craft tutorial's hint place, off the cards' scroll.
		Tag(Child(o, "CraftHintPlace"), "collection.canCraft.hintAvoidScroll");
		page.deckButton = Add<EditOrCreateDeckButton>(o, "DeckButton");
		page.deckButton.editDeckButton = Child(page.deckButton.gameObject, "Edit");
		page.deckButton.createDeckButton = Child(page.deckButton.gameObject, "Create");
		return page;
	}

	/// <summary>The card's window: the card, its hints, placement, dust block with the craft and disenchant buttons.</summary>
	static BaseWindow CreateCardCraftWindow(GameObject placeholders, UnitFactory factory)
	{
		var window = CreateWindow<WndCardCraft>(placeholders);
		var o = window.gameObject;
		window.avialableOnArena = Add<UILabel>(o, "AvailableOnArena");
		window.dustAmountContainer = Child(o, "DustAmount");
		window.dustCount = Add<UILabel>(window.dustAmountContainer, "Count");
		window.sideBlocksTable = Add<UITable>(o, "SideBlocks");

		var info = Add<WndCardCraftInfoBlock>(window.sideBlocksTable.gameObject, "InfoBlock");
		info.placementHint = Add<HintView>(info.gameObject, "PlacementHint");
		info.placementHint.textValue = Add<UILabel>(info.placementHint.gameObject, "Text");
		// The placement hint starts hidden.
		info.placementHint.gameObject.SetActive(false);
		info.placeLineFrontEnabled = Child(info.gameObject, "FrontEnabled");
		info.placeLineFrontDisabled = Child(info.gameObject, "FrontDisabled");
		info.placeLineBackEnabled = Child(info.gameObject, "BackEnabled");
		info.placeLineBackDisabled = Child(info.gameObject, "BackDisabled");
		info.infoAvailIndicator = Child(info.gameObject, "InfoIndicator");
		window.infoBlock = info;

		var dust = Add<WndCardCraftDustBlock>(window.sideBlocksTable.gameObject, "DustBlock");
		var d = dust.gameObject;
		dust.btnDisenchantDisabled = Child(d, "DisenchantDisabled");
		dust.btnDisenchantEnabled = Child(d, "DisenchantEnabled");
		dust.btnDisenchantAllDisabled = Child(d, "DisenchantAllDisabled");
		dust.btnDisenchantAllEnabled = Child(d, "DisenchantAllEnabled");
		dust.btnDisenchantHalfEnabled = Child(d, "DisenchantHalfEnabled");
		dust.btnCreateDisabled = Child(d, "CreateDisabled");
		dust.btnCreateEnabled = Child(d, "CreateEnabled");
		dust.sellPrice = MultiLabel(d, "SellPrice");
		dust.buyPrice = MultiLabel(d, "BuyPrice");
		// Each list holds a single entry: one dust icon switch and one button table.
		dust.dustFactionIcons = new List<SetActiveById> { IdSwitch(d, "DustIcon") };
		dust.buttonTables = new List<UITable> { Add<UITable>(d, "Buttons") };
		dust.dustCount = Add<UILabel>(d, "DustCount");
		window.dustBlock = dust;

		window.dustForBasicCardBlock = Child(o, "BasicCardDust");
		window.elementsNotVisibleInBattle = new[] { Child(o, "NotInBattle") };
		window.effectsContainer = Child(o, "Effects");
		window.effectsDescription = Add<UILabel>(window.effectsContainer, "Description");
		window.coinsPanel = Child(o, "Coins");
		window.backButton = Child(o, "Back");
		// Its top panel, whose bank button takes the lobby to its bank page.
		Add<WndCardCraftTopPanel>(o, "TopPanel").craftWindow = window;
		// What the deck editor's tutorial points at in this window.
		Tag(Child(o, "InfoArrowPlace"), "tutor.deckEdit.cardWindowArrow");
		Tag(Child(o, "HintPlace"), "tutor.deckEdit.cardWindowHint");
		Tag(Child(o, "CloseArrowPlace"), "tutor.deckEdit.cardWindowCloseArrow");
		// And the craft tutorial.
		Tag(Child(o, "CraftHintPlace"), "craftWnd.hint");
		Tag(dust.btnCreateEnabled, "craftWnd.btnCreate");
		Tag(Child(dust.btnCreateEnabled, "ArrowPlace"), "craftWnd.btnCreate.arrow");
		var card = CreateCollectionCard(o, "Card", factory);
		// This runs after CreateCollectionCard, so the list already holds the amount and new-mark
		// elements.
		window.cardElements = card.CardElements.ToList();
		window.colorDemands = card.ColorDemands;

		var hints = Add<CardHintContainer>(o, "Hints");
		SetField(hints, "_grid", Add<UIGrid>(hints.gameObject, "Grid"));
		var hint = Add<CardHint>(Placeholders(hints.gameObject), "Hint");
		SetField(hint, "_animator", hint.gameObject.AddComponent<Animator>());
		SetField(hint, "_label", Add<UILabel>(hint.gameObject, "Label"));
		SetField(hints, "_cardHintPrefab", hint);
		window.hintContainer = hints;
		return window;
	}

	/// <summary>Disenchant all: a row of excess cards for each rarity from uncommon up, the total dust, the OK button's table.</summary>
	static BaseWindow CreateDisenchantWindow(GameObject placeholders)
	{
		var window = CreateWindow<DisenchantWindow>(placeholders);
		var o = window.gameObject;
		window.btnOkTable = Add<UITable>(o, "Ok");
		window.dustIcon = IdSwitch(o, "DustIcon");
		window.itemsGrid = Add<UIGrid>(o, "Items");
		// Range(2, 4) yields the rarities 2, 3, 4 and 5, giving four rows named Rarity2 to
		// Rarity5. Index 0 of itemsByRarity is rarity 2, not rarity 0.
		window.itemsByRarity = Enumerable.Range(2, 4).Select(rarity =>
		{
			var item = Add<DisenchantWindowItem>(window.itemsGrid.gameObject, "Rarity" + rarity);
			item.cardsCount = Add<UILabel>(item.gameObject, "Count");
			item.dustAmount = Add<UILabel>(item.gameObject, "Dust");
			item.factionDustIcon = IdSwitch(item.gameObject, "DustIcon");
			return item;
		}).ToList();
		window.totalDust = Add<UILabel>(o, "TotalDust");
		// What the disenchant tutorial points at.
		Tag(window.btnOkTable.gameObject, "disenchantWnd.btn");
		Tag(Child(o, "ArrowPlace"), "disenchantWnd.btn.arrow");
		Tag(Child(o, "HintPlace"), "disenchantWnd.hint");
		return window;
	}

	/// <summary>The decks to choose from: a button a deck (name, faction icon, current and invalid marks, edit and choose).</summary>
	static BaseWindow CreateDeckSelectionWindow(GameObject placeholders)
	{
		var window = CreateWindow<DeckSelectionWindow>(placeholders);
		var o = window.gameObject;
		var scroll = Child(o, "Scroll");
		scroll.AddComponent<UIPanel>();
		scroll.AddComponent<UIScrollView>();
		window.buttonsGrid = Add<UIGrid>(scroll, "Buttons");
		window.centerComponent = window.buttonsGrid.gameObject.AddComponent<CGCenterOnChild>();
		var button = Add<DeckSelectionButton>(Placeholders(o), "DeckButton");
		button.deckName = Add<UILabel>(button.gameObject, "Name");
		button.factionIcon = Add<UISprite>(button.gameObject, "FactionIcon");
		button.deckInvalidSign = Child(button.gameObject, "Invalid");
		button.currentDeckGlow = Child(button.gameObject, "Current");
		button.editButton = Child(button.gameObject, "Edit");
		button.chooseButton = Child(button.gameObject, "Choose");
		button.backSprites = new[] { Add<ExtShaderUISprite>(button.gameObject, "Back") };
		window.buttonPrefab = button;
		window.scrollElems = Child(o, "ScrollElements");
		window.scaleElems = Child(o, "Scale");
		window.scaleTable = Add<UITable>(window.scaleElems, "Table");
		window.buttonsCountToScroll = 4;
		return window;
	}

	/// <summary>
	/// The deck editor: the faction choice for a new deck; the deck's cards (top) and the faction's cards (bottom), each
	/// a scroll of cards from a pool, the deck's name and count, the hint, save and the bottom buttons (delete, back).
	/// </summary>
	static BaseWindow CreateDeckEditionWindow(GameObject placeholders, UnitFactory factory)
	{
		var window = CreateWindow<DeckEditionWindow>(placeholders);
		var o = window.gameObject;
		var bottom = Add<DeckGUIBottom>(o, "Bottom");
		bottom.deleteDeckButtonContainer = Child(bottom.gameObject, "Delete");
		bottom.backButton = Child(bottom.gameObject, "Back");
		bottom.confirmButton = Child(bottom.gameObject, "Confirm");
		window.guiBottom = bottom;

		var factions = Add<SelectFractionUIView>(o, "SelectFaction");
		factions.itemsGrid = Add<UIGrid>(factions.gameObject, "Items");
		factions.factory = factory;
		var item = Add<SelectFractionItem>(Placeholders(factions.gameObject), "Faction");
		item.icon = Child(item.gameObject, "Icon").transform;
		item.title = Add<UILabel>(item.gameObject, "Title");
		factions.fractionItemInstance = item;
		window.selectFraction = factions;

		var top = Child(o, "TopGUI");
		window.editDeckTopGUI = top;
		var gui = Add<EditDeckWindowGUI>(top, "Save");
		gui.saveButton = Child(gui.gameObject, "Enabled");
		gui.saveButtonShaded = Child(gui.gameObject, "Shaded");
		// What the deck editor's tutorial points at.
		Tag(gui.saveButton, "tutor.deckEdit.deckSaveButton");
		Tag(Child(gui.gameObject, "ArrowPlace"), "tutor.deckEdit.deckSaveArrow");
		Tag(Child(top, "InfoHintPlace"), "tutor.deckEdit.deckInfoHint");

		// The editor's scrolls: it runs only once a deck is set (its Start waits for the collection it sets).
		var scrolls = Child(o, "EditDeck");
		// The object starts inactive, so this scroll part stays off until a deck is set.
		scrolls.SetActive(false);
		window.editDeckScrollWindow = scrolls;
		// scrolls is already inactive here, so EditDeckState's Awake and Start do not run when it
		// is added; they wait until the window activates the object. Moving SetActive(false) below
		// this line would run them at once, before the deck and the fields below are set.
		var edit = scrolls.AddComponent<EditDeckState>();
		window.editDeck = edit;
		edit.editDeckGUI = gui;
		edit.deckNameLabel = Add<UILabel>(top, "DeckName");
		edit.deckCountHint = MultiLabel(top, "DeckCount");
		edit.noCardsInDeckTitle = Child(scrolls, "NoCards");
		edit.mainAnimator = scrolls.AddComponent<Animator>();
		var hint = Add<HintViewAnimator>(scrolls, "Hint");
		hint.animator = hint.gameObject.AddComponent<Animator>();
		hint.textValue = Add<UILabel>(hint.gameObject, "Text");
		edit.hint = hint;

		var deckScroll = Child(scrolls, "DeckScroll");
		deckScroll.AddComponent<UIPanel>();
		edit.topScroll = deckScroll.AddComponent<UIScrollView>();
		edit.gridUserDeck = Add<UIGrid>(deckScroll, "Deck");
		// The deck's pool and centring sit on the deck grid's object, like the all-cards pool on
		// its own grid.
		edit.userCardsPool = edit.gridUserDeck.gameObject.AddComponent<CardsPool>();
		edit.centerComponent = edit.gridUserDeck.gameObject.AddComponent<CGCenterOnChild>();
		// The deck scroll shows eight empty slots.
		edit.emptyPlaces = Places(deckScroll, "Empty", 8).Select(t => t.gameObject).ToArray();
		Tag(Child(deckScroll, "ArrowPlace"), "tutor.deckEdit.deckCardArrow");
		Tag(Child(deckScroll, "HintPlace"), "tutor.deckEdit.deckCardHint");

		var allScroll = Child(scrolls, "AllCardsScroll");
		allScroll.AddComponent<UIPanel>();
		edit.bottomScroll = allScroll.AddComponent<UIScrollView>();
		edit.allCardsPoolTable = Add<UITable>(allScroll, "Table");
		edit.gridAllDeck = Add<CGGridWTitles>(edit.allCardsPoolTable.gameObject, "Cards");
		// Same layout as the collection page's grid: 4 columns of 200 match the 800-wide title
		// row.
		edit.gridAllDeck.cellSize = new Vector2(200, 300);
		edit.gridAllDeck.columns = 4;
		edit.gridAllDeck.titleSize = new Vector2(800, 60);
		edit.allCardsPool = edit.gridAllDeck.gameObject.AddComponent<CardsPool>();
		Tag(Child(allScroll, "ArrowPlace"), "tutor.deckEdit.cardToAddArrow");

		var cards = Placeholders(scrolls);
		edit.notFoundCardsTitle = Add<UILabel>(cards, "NotFoundTitle");
		// There are four card prefabs, small and big, each for units and for spells, all
		// collection cards with amount and new marks.
		edit.deckSmallCardUnit = CreateCollectionCard(cards, "SmallCard", factory);
		edit.deckSmallCardSpell = CreateCollectionCard(cards, "SmallSpell", factory);
		edit.deckBigCardUnit = CreateCollectionCard(cards, "BigCard", factory);
		edit.deckBigCardSpell = CreateCollectionCard(cards, "BigSpell", factory);
		return window;
	}

	/// <summary>The goal colour of a puzzle: its counter and gem.</summary>
	static ColorToCollect CreateColorToCollect(GameObject parent)
	{
		var color = Add<ColorToCollect>(parent, "ColorToCollect");
		SetField(color, "_counter", Add<UILabel>(color.gameObject, "Counter"));
		var gem = Add<GemSprite>(color.gameObject, "Gem");
		SetField(gem, "_sprite", gem.gameObject.AddComponent<UISprite>());
		SetField(color, "_gem", gem);
		return color;
	}

	static ChestView CreateChestView(GameObject parent, string name)
	{
		var chest = Add<ChestView>(parent, name);
		SetField(chest, "_name", Add<UILabel>(chest.gameObject, "Name"));
		SetField(chest, "_icon", Add<UISprite>(chest.gameObject, "Icon"));
		return chest;
	}

	/// <summary>
	/// The training puzzles: a button a puzzle in a scroll (number, stars, goal colours, reward chest; locked, enabled and
	/// done states), over the player's arena (its pictures are art).
	/// </summary>
	static BaseWindow CreatePuzzleListWindow(GameObject placeholders)
	{
		var window = CreateWindow<PuzzleListWindow>(placeholders);
		var o = window.gameObject;
		var arena = Add<ArenaViewInitializer>(o, "Arena");
		// There is one empty ArenaView for each lobby arena, so the list's length is LobbyArenas.
		SetField(arena, "views", Enumerable.Range(0, LobbyArenas).Select(i => new ArenaViewInitializer.ArenaView()).ToList());
		SetField(window, "_arenaView", arena);
		var scroll = Child(o, "Scroll");
		scroll.AddComponent<UIPanel>();
		SetField(window, "_scrollView", scroll.AddComponent<UIScrollView>());
		var grid = Add<UIGrid>(scroll, "Puzzles");
		SetField(window, "_tutorialsGrid", grid);
		SetField(window, "_centerOnChild", grid.gameObject.AddComponent<UICenterOnChild>());
		SetField(window, "_desiredScrollBounds", Add<UIWidget>(o, "ScrollBounds"));
		// What the training's tutorial points at.
		Tag(Child(o, "HintPlace"), "tutor.puzzleList.hint");
		Tag(Child(o, "ArrowPlace"), "tutor.puzzleList.arrow");

		var button = Add<PuzzleButton>(Placeholders(o), "PuzzleButton");
		var b = button.gameObject;
		SetField(button, "_levelLabel", CreateLevelLabel(b));
		var stars = Child(b, "Stars");
		SetField(button, "_starsContainer", stars);
		SetField(button, "_stars", CreateStars(stars).ToList());
		SetField(button, "_rewardContainer", Child(b, "Reward"));
		SetField(button, "_contentGrid", b.AddComponent<UIGrid>());
		var locked = Child(b, "Locked");
		SetField(button, "_lockedState", locked);
		SetField(button, "_lockedWithReward", Child(locked, "WithReward"));
		SetField(button, "_lockedRewardChest", CreateChestView(locked, "Chest"));
		SetField(button, "_lockedWithoutReward", Child(locked, "WithoutReward"));
		var enabled = Child(b, "Enabled");
		SetField(button, "_enabledState", enabled);
		SetField(button, "_colorsToCollect", Add<UIGrid>(enabled, "Colors"));
		SetField(button, "_colorPrefab", CreateColorToCollect(Placeholders(b)));
		SetField(button, "_enabledStateChestView", CreateChestView(enabled, "Chest"));
		SetField(button, "_doneState", Child(b, "Done"));
		button.timerContainer = Child(b, "Timer");
		button.timerValueLbl = Add<UILabel>(button.timerContainer, "Value");
		SetField(button, "_playButton", Child(b, "Play"));
		SetField(window, "_puzzleButtonPrefab", button);
		return window;
	}

	/// <summary>A puzzle's number: a sprite a digit.</summary>
	static LevelLabel CreateLevelLabel(GameObject parent)
	{
		var level = Add<LevelLabel>(parent, "Level");
		SetField(level, "_table", level.gameObject.AddComponent<UITable>());
		// Two digit sprites, so a puzzle's number shows at most two digits.
		SetField(level, "_sprites", Places(level.gameObject, "Digit", 2).Select(t => t.gameObject.AddComponent<UISprite>()).ToList());
		return level;
	}

	/// <summary>A puzzle's three stars, each on or off.</summary>
	static ProgressStar[] CreateStars(GameObject parent)
	{
		// Exactly three stars, each switching between its On and Off child.
		return Places(parent, "Star", 3).Select(t =>
		{
			var star = t.gameObject.AddComponent<ProgressStar>();
			SetField(star, "_enabledView", Child(t.gameObject, "On"));
			SetField(star, "_disabledView", Child(t.gameObject, "Off"));
			return star;
		}).ToArray();
	}

	/// <summary>
	/// A training puzzle's result: the goal met (steps made and for the reward, the reward's chest or none) or not
	/// (number, stars, chest, steps); its buttons are TryAgain and ReturnToList.
	/// </summary>
	static BaseWindow CreatePuzzleCompleteWindow(GameObject placeholders)
	{
		var window = CreateWindow<PuzzleCompleteWindow>(placeholders);
		var complete = Child(window.gameObject, "Complete");
		SetField(window, "_completeContainer", complete);
		var reward = Child(complete, "Reward");
		SetField(window, "_completeRewardContainer", reward);
		SetField(window, "_completeWithoutRewardContainer", Child(complete, "NoReward"));
		SetField(window, "_completeChestView", CreateChestView(reward, "Chest"));
		SetField(window, "_completeStepsForReward", MultiLabel(complete, "StepsForReward"));
		SetField(window, "_completeYourStepsCounter", MultiLabel(complete, "StepsMade"));
		SetField(window, "_completeContentGrid", complete.AddComponent<UIGrid>());
		var incomplete = Child(window.gameObject, "Incomplete");
		SetField(window, "_notCompleteContainer", incomplete);
		SetField(window, "_levelLabel", CreateLevelLabel(incomplete));
		SetField(window, "_stars", CreateStars(Child(incomplete, "Stars")));
		var chest = Child(incomplete, "Chest");
		SetField(window, "_chestContainer", chest);
		SetField(window, "_chestView", CreateChestView(chest, "View"));
		SetField(window, "_stepsForReward", Add<UILabel>(incomplete, "StepsForReward"));
		SetField(window, "_yourStepsCounter", Add<UILabel>(incomplete, "StepsMade"));
		return window;
	}

	/// <summary>The choice of the start epic card: each side's card (its elements).</summary>
	static BaseWindow CreateSelectFactionWindow(GameObject placeholders)
	{
		var window = CreateWindow<WndSelectFaction>(placeholders);
		// This window builds its own factory under its own object, rather than taking the one
		// CreateJourneyWindows passes to the other windows.
		var factory = BlankUnitFactory(window.gameObject);
		foreach (var side in new[] { "left", "right" })
		{
			var card = CreateCard(window.gameObject, side + "Card", factory);
			var elements = card.gameObject.AddComponent<UnitCardGroupOfElements>();
			elements.Elements = card.CardElements;
			// The field name is built from the side, "leftCardElements" or "rightCardElements", so
			// the side strings must keep matching the window's fields.
			SetField(window, side + "CardElements", elements);
		}
		return window;
	}
}
