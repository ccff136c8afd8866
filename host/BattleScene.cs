// The host (see Program.cs): the battle scene's views and windows, as the scene holds them, blank of art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Battle;
using Battle.Journey;
using M3.Components;
using Model;
using NorleTia.WinSystem;
using UI.BackButton;
using UI.Battle;
using UI.Battle.CardAnimations;
using UI.Battle.CardAnimations.CardEffects;
using UI.Battle.HeroAbility;
using UI.Battle.SpellSelector;
using UI.Battle.Timer;
using UI.Battle.UnitCard;
using UI.Battle.VisualModel;
using UI.Components;
using UI.Helpers;
using UI.Journey;
using UI.Lobby.PVE;
using UI.TimerView;
using UI.Windows;
using UI.Windows.Match3.Wnd.LookingForOpp;
using UI.Windows.Match3.Wnd.Surrender;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UI.Windows.Match3.Wnd.WinLoosePVEBattle;
using UnityEngine;
using Utils.Ngui;

public static partial class Program
{
	/// <summary>
	/// The battle's views over the driver's match-3 board: BattleModelEventsHandler with its BattleSceneDriver and the
	/// parts it reaches (scene state, big and small boards with both players, hand selector, spell selector, hero ability,
	/// match-3 result, timers, the opponent's hand and cards), TimerController and the journey battle dialogue, added to
	/// the driver's handlers; the prefabs the views instantiate (cards, card backs, colour demands, hints, flying text) are
	/// blank placeholders; the unit images come from a UnitFactory that holds none. The back key's service. Then the
	/// scene's windows.
	/// </summary>
	static void CreateBattleViews(BattleDriver driver, Match3Driver board)
	{
		var root = new GameObject("BattleView");
		// The root stays inactive while it is filled. Components added under an inactive object
		// get no Awake or OnEnable, so none of them starts before its references are set.
		root.SetActive(false);
		// The object Placeholders returns is the parent of the templates built below: cards, card
		// back, hint, flying text and colour demands.
		var placeholders = Placeholders(root);
		// One factory serves every card image, hero panel, ability visual and dialogue avatar.
		var factory = BlankUnitFactory(root);
		// First throws InvalidOperationException when the driver's handlers hold no
		// BattleSystemEvents, so the driver must already carry one before this call.
		var events = driver.Handlers.OfType<BattleSystemEvents>().First();

		// PrefabsCreator finds templates by kind; each entry below pairs a Prefabs value with the
		// GameObject that carries a template component.
		var prefabs = Add<PrefabsCreator>(root, "PrefabsCreator");
		var flyingText = Add<FlyingText>(placeholders, "FlyingText");
		// The label sits on the flying text's own object, not on a child.
		flyingText.textLabel = flyingText.gameObject.AddComponent<UILabel>();
		var hint = Add<HintView>(placeholders, "Hint");
		hint.textValue = Add<UILabel>(hint.gameObject, "Text");
		prefabs.prefabsList = new List<PrefabsCreator.PrefabData>
		{
			Prefab(PrefabsCreator.Prefabs.CardBig, CreateCard(placeholders, "CardBig", factory)),
			Prefab(PrefabsCreator.Prefabs.CardSmall, CreateCard(placeholders, "CardSmall", factory)),
			Prefab(PrefabsCreator.Prefabs.ItemCardPrice, CreateColorDemands(placeholders, "ItemCardPrice")),
			Prefab(PrefabsCreator.Prefabs.FlyingText, flyingText),
			Prefab(PrefabsCreator.Prefabs.Hint, hint),
		};
		// This one card back and one hand card are the templates for the boards' heroes, the hand,
		// the opponent's applied card and the opponent's character select.
		var cardBack = CreateCardBack(placeholders);
		var handCard = CreateCard(placeholders, "HandCard", factory);

		// BattleSceneDriver is the hub: the boards, turn mark, state controller, hero ability,
		// ability and card application, opponent select and timer are all hung on it below, and
		// the model events handler is given it.
		var view = Add<BattleSceneDriver>(root, "BattleSceneDriver");
		view.m3Driver = board;
		view.sessionLabel = Add<UILabel>(root, "SessionLabel");
		view.MoveCardHintLabel = Add<UILabel>(root, "MoveCardHint");
		view.cardAttackAnimPanel = Child(root, "CardAttackAnimPanel").transform;
		// The objects the battle's tutorials point at (the settings button is art; the hint's place is layout).
		Tag(board.gameObject, "battle.m3Field");
		Tag(Child(root, "SettingsButton"), "battle.settings");
		Tag(Child(root, "HintCenter"), "battle.hint.center");

		// The small and big boards are built the same way and differ only in the card kind their
		// players place.
		var small = Add<SmallCardsStateDriver>(root, "SmallCards");
		SetBoards(small, PrefabsCreator.Prefabs.CardSmall, factory, events, cardBack);
		var big = Add<BigCardsStateDriver>(root, "BigCards");
		SetBoards(big, PrefabsCreator.Prefabs.CardBig, factory, events, cardBack);
		view.smallCardsStateDriver = small;
		view.bigCardsStateDriver = big;
		// Only our player's view on the small board gets this tutorial tag; the enemy's view and
		// both big-board views get none.
		Tag(small.ourPlayer.gameObject, "battle.playerField");
		// The turn mark reads the small board, and the result window below is handed the same mark
		// object.
		var turnMark = Add<M3StageCardsNextTurnMark>(root, "M3StageCardsNextTurnMark");
		turnMark.SmallCards = small;
		view.M3StageCardsNextTurnMark = turnMark;

		// The hero ability has two visuals, one under its controller and one inside the result
		// window; abilityVisuals holds both, while abiliyVisual names the controller's own.
		var heroAbility = Add<HeroAbilityController>(root, "HeroAbility");
		heroAbility.abiliyVisual = CreateHeroAbilityVisual(heroAbility.gameObject, factory);
		var result = Add<M3ResultWindow>(root, "M3Result");
		Tag(result.gameObject, "battle.match3Result");
		result.animator = result.gameObject.AddComponent<Animator>();
		result.balls = CreateColorDemands(result.gameObject, "Balls");
		result.heroAbilityInResultWindow = CreateHeroAbilityVisual(result.gameObject, factory);
		result.CardsTurnMarkHandler = turnMark;
		heroAbility.abilityVisuals = new[] { heroAbility.abiliyVisual, result.heroAbilityInResultWindow };
		// The result window goes into the big board's private field only; the small board gets
		// none.
		SetField(big, "_m3Result", result);
		// Not the board's AnimationsStagesHandler: its turns would refresh the hero ability before any doAction set it
		// (the match-3 tests play turns without one).
		view.heroAbility = heroAbility;
		small.heroAbility = heroAbility;

		// One hand selector is shared: the hero ability, the small board and the state controller
		// all get this same instance.
		var selector = CreateCardSelector(root, handCard, small.ourPlayer.player, heroAbility, events);
		SetField(heroAbility, "_cardSelector", selector);
		SetField(small, "_unitCardSelectorController", selector);
		small.spellSelector = CreateSpellSelector(root, small);
		var state = Add<BattleSceneStateController>(root, "BattleSceneState");
		// The state animator gets one clip, named after its Stage parameter, whose event calls
		// OnAnimationComplete.
		state.GameStatesAnimator = Animated(state.gameObject, ("Stage", "OnAnimationComplete"));
		SetField(state, "_unitCardSelectorController", selector);
		view.battleSceneState = state;
		// The state animator's stages show the hero ability in the card selects (the player's, where it is offered, and the
		// opponent's, where the bot's plays) and hide it in the others, as the art's stage clips do.
		heroAbility.gameObject.SetActive(false);
		// For example, a switch to StageSelectCard shows the ability and a later switch to any
		// other stage hides it; since it starts hidden, it stays hidden until the first switch.
		state.OnSwitchComplete += stage => heroAbility.gameObject.SetActive(
			stage == BattleSceneStates.StageSelectCard || stage == BattleSceneStates.StageOpponentCardSelect);

		var abilityApplication = Add<AbilityApplicationComponent>(root, "AbilityApplication");
		// The card shown while an ability is applied is a full card built in place and kept
		// inactive from the start.
		var spellCard = CreateCard(abilityApplication.gameObject, "Card", factory);
		spellCard.gameObject.SetActive(false);
		SetField(abilityApplication, "_card", spellCard);
		view.abilityApplicationComponent = abilityApplication;
		// The opponent's applied card gets a flip clip that calls AnimationCompleteHandler, with
		// separate parents, Back and Visual, for the back and face templates.
		var opponentCard = Add<OpponentApplicationCard>(root, "OpponentApplicationCard");
		SetField(opponentCard, "_animator", Animated(opponentCard.gameObject, ("flip", "AnimationCompleteHandler")));
		SetField(opponentCard, "_cardBackPrefab", cardBack);
		SetField(opponentCard, "_cardBackParent", Child(opponentCard.gameObject, "Back").transform);
		SetField(opponentCard, "_cardVisualPrefab", handCard);
		SetField(opponentCard, "_cardVisualParent", Child(opponentCard.gameObject, "Visual").transform);
		view.cardApplicationComponent = Add<CardApplicationComponent>(root, "CardApplication");
		SetField(view.cardApplicationComponent, "_card", opponentCard);
		view.characterSelectOpponent = Add<CharacterSelectOpponent>(root, "CharacterSelectOpponent");
		SetField(view.characterSelectOpponent, "_cardBackPrefab", cardBack);
		// Three slots, Slot0 to Slot2, for the opponent's character select.
		SetField(view.characterSelectOpponent, "_cardSlots", Places(view.characterSelectOpponent.gameObject, "Slot", 3));

		view.timer = Add<TimerAggregator>(root, "Timer");
		// Its entries are of a protected serializable class: made as the editor makes them.
		var timerEntry = typeof(TimerAggregator).GetNestedType("BattleTimerWState", BindingFlags.NonPublic);
		// The list is made as a List of the nested entry type through MakeGenericType, since that
		// type can't be named here; adding through IList still checks each entry's type.
		var timers = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(timerEntry));
		// There are two timers, one for the units stage and one for the match-3 stage, each a
		// UITimer with its own progress bar on an object named after its state.
		foreach (var timerState in new[] { TimerState.Units, TimerState.Match3 })
		{
			var uiTimer = Add<UITimer>(view.timer.gameObject, timerState.ToString());
			uiTimer.progress = uiTimer.gameObject.AddComponent<UIProgressBar>();
			var entry = Activator.CreateInstance(timerEntry);
			// Each entry pairs a state with the timer that shows it.
			SetField(entry, "state", timerState);
			SetField(entry, "timer", uiTimer);
			timers.Add(entry);
		}
		SetField(view.timer, "_timers", timers);

		// The model events handler is given the view; it, the timer controller and the dialogue
		// become handlers of the driver below.
		var model = Add<BattleModelEventsHandler>(root, "BattleModelEventsHandler");
		model.viewDriver = view;
		var timerController = Add<TimerController>(root, "TimerController");
		timerController._battleComponent = model;
		// First throws when the driver has no match-3 component among its handlers.
		timerController._match3Component = driver.Handlers.OfType<Battle.Match3.BattleMatch3Component>().First();
		timerController._view = view.timer;
		// The board reaches the same timer controller through its timer field.
		board.timer = timerController;
		var dialogue = Add<JourneyBattleDialogueHandler>(root, "JourneyBattleDialogue");
		SetField(dialogue, "_dialogue", CreateBattleDialogue(dialogue.gameObject, factory));
		var clickBlocker = Child(dialogue.gameObject, "ClickBlocker");
		// The dialogue's click blocker starts inactive.
		clickBlocker.SetActive(false);
		SetField(dialogue, "_clickBlocker", clickBlocker);
		// Handlers is replaced by a new array: the existing handlers keep their order and are
		// followed by the model handler, the timer controller and the dialogue, in that order.
		driver.Handlers = driver.Handlers.Concat(new BattleHandler[] { model, timerController, dialogue }).ToArray();
		// The back key: the windows' own back, then the give-up.
		SetField(Add<BackButtonInBattleModeService>(root, "BackButton"), "_battleSceneDriver", view);
		// Activating the root now wakes every component under it with all its fields already set.
		root.SetActive(true);

		// Each window is passed as a builder that takes the placeholder object and returns the
		// built window.
		CreateWindowRegistrator(CreateWinLooseBattleWindow, CreateWinLoosePVEBattleWindow, CreateWindow<WndSurrender>, CreateWindow<WndAreYouHere>);
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		// Adds T to the object that Child gives for this parent and name.
		return Child(parent, name).AddComponent<T>();
	}

	static PrefabsCreator.PrefabData Prefab(PrefabsCreator.Prefabs type, Component prefab)
	{
		// A template entry holds the kind and the GameObject that carries the component.
		return new PrefabsCreator.PrefabData { prefabType = type, prefabRef = prefab.gameObject };
	}

	static Transform[] Places(GameObject parent, string name, int count)
	{
		// Children are named with a zero-based suffix: Places(p, "Slot", 3) gives Slot0, Slot1 and
		// Slot2, in that order.
		return Enumerable.Range(0, count).Select(i => Child(parent, name + i).transform).ToArray();
	}

	static MultiLabelText MultiLabel(GameObject parent, string name)
	{
		// A UILabel on its own child, wrapped by a MultiLabelText on the same object whose only
		// label is that one.
		var label = Add<UILabel>(parent, name);
		var text = label.gameObject.AddComponent<MultiLabelText>();
		text.labels = new[] { label };
		return text;
	}

	/// <summary>Both players of a board: their card places, hero panels and field animations.</summary>
	static void SetBoards(CardsStateDriver cards, PrefabsCreator.Prefabs cardType, UnitFactory factory, BattleSystemEvents events, BattleUnitCardBack cardBack)
	{
		// Both sides are built alike. The side name prefixes each child and picks the fields to
		// fill: "enemy" gives enemyPlayer, enemyFieldAnimations and the private
		// _enemyPlayerFieldAnimations.
		foreach (var side in new[] { "our", "enemy" })
		{
			var playerView = Add<PlayerView>(cards.gameObject, side + "Player");
			playerView.cardType = cardType;
			// Each line has BoardInfo.FIELD_WIDTH places, starting at Line1Place0 or Line2Place0.
			playerView.line1Places = Places(playerView.gameObject, "Line1Place", BoardInfo.FIELD_WIDTH);
			playerView.line2Places = Places(playerView.gameObject, "Line2Place", BoardInfo.FIELD_WIDTH);
			playerView.heroFactory = factory;
			playerView.BattleSystemEvents = events;
			playerView.player = CreateHero(playerView.gameObject, cardBack);
			if (side == "our") cards.ourPlayer = playerView;
			else cards.enemyPlayer = playerView;
			var field = Add<FieldAnimations>(cards.gameObject, side + "FieldAnimations");
			field.MassAttack = Child(field.gameObject, "MassAttack");
			field.MassHeal = Child(field.gameObject, "MassHeal");
			field.SpellEffects = Add<SpellEffectsController>(field.gameObject, "SpellEffects");
			// The field is given an empty array of spell animations.
			field.SpellEffects.SpellAnimations = new SpellAnimationAbstract[0];
			field.AttackPunch = Add<AttackPunchFieldAnimation>(field.gameObject, "AttackPunch");
			// The four punch parts are children named exactly as the private fields they fill.
			foreach (var part in new[] { "_rootObject", "_penetrationLevelOne", "_penetrationLevelTwo", "_penetrationLevelThree" })
				SetField(field.AttackPunch, part, Child(field.AttackPunch.gameObject, part));
			SetField(cards, "_" + side + "PlayerFieldAnimations", field);
		}
	}

	/// <summary>A hero panel: health, mana, ability progress, the deck's card backs, effects.</summary>
	static UI.Battle.Player CreateHero(GameObject parent, BattleUnitCardBack cardBack)
	{
		var hero = Add<UI.Battle.Player>(parent, "Hero");
		hero.healthValue = Add<UnitHealthValue>(hero.gameObject, "Health");
		hero.healthValue.Label = hero.healthValue.gameObject.AddComponent<UILabel>();
		hero.manaValue = MultiLabel(hero.gameObject, "Mana");
		// UnitManaValue is given the MultiLabel's only label, so both write the same UILabel.
		var mana = hero.manaValue.gameObject.AddComponent<UnitManaValue>();
		mana.Label = hero.manaValue.labels[0];
		hero.abilityProgressBar = Add<UIProgressBar>(hero.gameObject, "AbilityProgress");
		hero.abilityProgressValue = Add<UILabel>(hero.gameObject, "AbilityProgressValue");
		hero.iconPlace = Child(hero.gameObject, "Icon").transform;
		hero.infoHintTransform = Child(hero.gameObject, "InfoHint").transform;
		hero.ballsPlace = Child(hero.gameObject, "Balls").transform;
		hero.cardEmpty = Child(hero.gameObject, "CardEmpty");
		hero.unitCardBackPrefab = cardBack;
		// Three deck places, Card0 to Card2, each made into a WidgetGroup.
		hero.cards = Places(hero.gameObject, "Card", 3).Select(place => place.gameObject.AddComponent<WidgetGroup>()).ToArray();
		var effects = CreateEffects(hero.gameObject);
		// A hero's effects get its health and mana values; a card's effects get health and attack
		// instead.
		SetField(effects, "_healthValue", hero.healthValue);
		SetField(effects, "_manaValue", mana);
		SetField(hero, "_effects", effects);
		return hero;
	}

	/// <summary>A unit card (a blank placeholder): title, image, mana, attack, health, colour demands, turn mark, effects.</summary>
	static UnitCardVisual CreateCard(GameObject parent, string name, UnitFactory factory)
	{
		var card = Add<UnitCardVisual>(parent, name);
		card.bwComponent = card.gameObject.AddComponent<ColoredAndGrayscaleHelper>();
		var title = Add<UnitCardTitle>(card.gameObject, "Title");
		title.Label = title.gameObject.AddComponent<UILabel>();
		var image = Add<UnitCardImage>(card.gameObject, "Image");
		image.Factory = factory;
		// The image draws from the shared factory; Owner is the card's object and Where is the
		// image's own transform.
		image.Owner = card.gameObject;
		image.Where = image.transform;
		card.ManaCost = Add<UnitManaCost>(card.gameObject, "Mana");
		card.ManaCost.Label = card.ManaCost.gameObject.AddComponent<UILabel>();
		var attack = Add<UnitMainAbilityValue>(card.gameObject, "Attack");
		attack.Label = attack.gameObject.AddComponent<UILabel>();
		var health = Add<UnitHealthValue>(card.gameObject, "Health");
		health.Label = health.gameObject.AddComponent<UILabel>();
		card.ColorDemands = Add<UnitCardColorDemands>(card.gameObject, "ColorDemands");
		card.ColorDemands.PricePlace = Child(card.ColorDemands.gameObject, "PricePlace");
		card.NextTurnMark = Add<UnitCardNextTurnMark>(card.gameObject, "NextTurnMark");
		card.NextTurnMark.Mark = Child(card.NextTurnMark.gameObject, "Mark");
		var effects = CreateEffects(card.gameObject);
		SetField(effects, "_healthValue", health);
		SetField(effects, "_mainAbilityValue", attack);
		SetField(card, "_cardEffectsController", effects);
		// CardElements lists the card's eight parts, with the effects controller last.
		card.CardElements = new UnitCardElement[] { title, image, card.ManaCost, attack, health, card.ColorDemands, card.NextTurnMark, effects };
		return card;
	}

	/// <summary>A card's or hero's effects: a blank effect (no animation) for each effect type it plays.</summary>
	static UnitCardEffectsController CreateEffects(GameObject parent)
	{
		var effects = Add<UnitCardEffectsController>(parent, "Effects");
		var spellEffects = effects.gameObject.AddComponent<CardSpellEffectsController>();
		var blank = effects.gameObject.AddComponent<CardEffect>();
		// One CardSpellEffect is made for each EffectTypes value other than Undefined and None.
		// Each holds its type and the one shared blank CardEffect, and all sit on the effects
		// object itself rather than on children.
		SetField(spellEffects, "_spellEffects", Enum.GetValues(typeof(EffectTypes)).Cast<EffectTypes>()
			.Where(type => type != EffectTypes.Undefined && type != EffectTypes.None)
			.Select(type =>
			{
				var effect = effects.gameObject.AddComponent<CardSpellEffect>();
				SetField(effect, "_type", type);
				SetField(effect, "_cardEffect", blank);
				return effect;
			}).ToArray());
		SetField(effects, "_spellEffectsController", spellEffects);
		return effects;
	}

	static BattleUnitCardBack CreateCardBack(GameObject parent)
	{
		var back = Add<BattleUnitCardBack>(parent, "CardBack");
		// The three parts are children named after the private fields they fill.
		foreach (var part in new[] { "_knights", "_academy", "_isSelected" })
			SetField(back, part, Child(back.gameObject, part));
		return back;
	}

	static ColorDemandsView CreateColorDemands(GameObject parent, string name)
	{
		var demands = Add<ColorDemandsView>(parent, name);
		var icon = Add<ColorDemandIcon>(demands.gameObject, "Icon");
		icon.icon = Child(icon.gameObject, "Gem");
		icon.label = Add<UILabel>(icon.gameObject, "Count");
		// The view's only icon is its prototype, made of a gem object and a count label.
		demands.prototypeOfColorDemandIcon = icon;
		return demands;
	}

	static HeroAbilityVisual CreateHeroAbilityVisual(GameObject parent, UnitFactory factory)
	{
		var visual = Add<HeroAbilityVisual>(parent, "HeroAbilityVisual");
		visual.unitFactory = factory;
		// The animator gets no controller.
		visual.animator = visual.gameObject.AddComponent<Animator>();
		visual.abilityIcon = Child(visual.gameObject, "Icon").transform;
		visual.fillProgress = Add<UISprite>(visual.gameObject, "Fill");
		visual.abilityProgressValue = Add<UILabel>(visual.gameObject, "Progress");
		visual.abilityDescription = Add<UILabel>(visual.gameObject, "Description");
		return visual;
	}

	/// <summary>The hand: three places for unit and spell cards, the next button's states, the shuffle animation.</summary>
	static UserUnitCardSelectorController CreateCardSelector(GameObject parent, UnitCardVisual handCard, UI.Battle.Player ourPlayer, HeroAbilityController heroAbility, BattleSystemEvents events)
	{
		var controller = Add<UserUnitCardSelectorController>(parent, "UserUnitCardSelector");
		var cards = Add<CardsForSelect>(controller.gameObject, "Cards");
		// Three hand places, Place0 to Place2. The tags number them from 1, so Place0 is
		// battle.characterSelect.1 and its arrow is battle.arrow.selectCard1.
		cards.CardPlaces = Places(cards.gameObject, "Place", 3);
		for (var i = 0; i < cards.CardPlaces.Length; i++)
		{
			Tag(cards.CardPlaces[i].gameObject, "battle.characterSelect." + (i + 1));
			Tag(Child(cards.CardPlaces[i].gameObject, "ArrowPlace"), "battle.arrow.selectCard" + (i + 1));
		}
		// Unit and spell cards in the hand use the same template.
		cards.UnitCardPrefab = handCard;
		cards.SpellCardPrefab = handCard;
		var selector = controller.gameObject.AddComponent<UserUnitCardSelector>();
		selector.BattleSystemEvents = events;
		selector.Cards = cards;
		selector.CardDescription = Add<UILabel>(controller.gameObject, "Description");
		selector.HintPlace = Child(controller.gameObject, "HintPlace").transform;
		// The three next-button states are children named after the selector's private fields.
		foreach (var button in new[] { "btnNextRedState", "btnNextGreenState", "btnNextYelState" })
			SetField(selector, button, Child(controller.gameObject, button));
		var animation = controller.gameObject.AddComponent<UserUnitCardSelectorAnimation>();
		// The shuffle animator sits on the controller's own object, and the deck view below gets
		// an animator of its own.
		animation.ShuffleAnimator = controller.gameObject.AddComponent<Animator>();
		animation.UserCardDeckView = Add<SmallCardDeckView>(controller.gameObject, "Deck");
		SetField(animation.UserCardDeckView, "_animator", animation.UserCardDeckView.gameObject.AddComponent<Animator>());
		SetField(controller, "_unitCardSelector", selector);
		SetField(controller, "_cards", cards);
		SetField(controller, "_heroAbility", heroAbility);
		SetField(controller, "_cardSelectorAnimation", animation);
		// ourPlayer is the hero panel of our side on the small board.
		SetField(controller, "ourPlayer", ourPlayer);
		return controller;
	}

	/// <summary>The spell targets over the small board: columns and rows of each side, the whole field, the enemy hero.</summary>
	static UserSpellSelector CreateSpellSelector(GameObject parent, SmallCardsStateDriver small)
	{
		var spells = Add<UserSpellSelector>(parent, "SpellSelector");
		// Buttons gives the GameObjects of count children named with a zero-based suffix.
		GameObject[] Buttons(string name, int count) => Places(spells.gameObject, name, count).Select(place => place.gameObject).ToArray();
		// There are BoardInfo.FIELD_WIDTH columns and BoardInfo.FIELD_LINES rows per side.
		spells.enemyColums = Buttons("EnemyColumn", BoardInfo.FIELD_WIDTH);
		spells.ourColumns = Buttons("OurColumn", BoardInfo.FIELD_WIDTH);
		spells.enemyRows = Buttons("EnemyRow", BoardInfo.FIELD_LINES);
		spells.ourRows = Buttons("OurRow", BoardInfo.FIELD_LINES);
		spells.totalField = Child(spells.gameObject, "TotalField");
		spells.enemyPlayerSelection = Child(spells.gameObject, "EnemyPlayer");
		// Both paw lists start empty.
		spells.enemyPaws = new List<InstantiateById>();
		spells.ourPaws = new List<InstantiateById>();
		// The targeted players are the small board's own player views.
		spells.enemyPlayer = small.enemyPlayer;
		spells.ourPlayer = small.ourPlayer;
		return spells;
	}

	/// <summary>The journey's dialogue during a battle, as the Journey scene's (its avatars from the factory).</summary>
	static JourneyDialogue CreateBattleDialogue(GameObject parent, UnitFactory factory)
	{
		// The avatar template goes under the dialogue's placeholder object. It carries a
		// ColoredAndGrayscaleHelper, an avatar controller that reads the shared factory, and a
		// name label.
		var avatarObject = Child(Placeholders(parent), "JourneyDialogueCharacter");
		avatarObject.AddComponent<ColoredAndGrayscaleHelper>();
		var unitAvatar = avatarObject.AddComponent<UnitAvatarController>();
		SetField(unitAvatar, "_factory", factory);
		var avatar = avatarObject.AddComponent<JourneyDialogueCharacter>();
		SetField(avatar, "_avatar", unitAvatar);
		SetField(avatar, "_name", Add<UILabel>(avatarObject, "Name"));
		var dialogue = Add<JourneyDialogue>(parent, "Dialogue");
		// The upper and lower halves each get a container animator, an avatar parent animator and
		// a text label, in fields such as _upperContainer and _lowerText.
		foreach (var side in new[] { "_upper", "_lower" })
		{
			SetField(dialogue, side + "Container", Add<Animator>(dialogue.gameObject, side + "Container"));
			SetField(dialogue, side + "AvatarParent", Add<Animator>(dialogue.gameObject, side + "AvatarParent"));
			SetField(dialogue, side + "Text", Add<UILabel>(dialogue.gameObject, side + "Text"));
		}
		SetField(dialogue, "_avatarPrefab", avatar);
		return dialogue;
	}

	/// <summary>A window prefab: its panel and back widget.</summary>
	static T CreateWindow<T>(GameObject placeholders) where T : Window
	{
		// The window's object is a child named after the window type, for example WndSurrender.
		var windowObject = Child(placeholders, typeof(T).Name);
		// The panel goes on before the window, so it is already there if the window's Awake runs
		// inside AddComponent.
		windowObject.AddComponent<UIPanel>();
		var window = windowObject.AddComponent<T>();
		SetField(window, "_backWidget", Add<UIWidget>(windowObject, "Back"));
		return window;
	}

	/// <summary>
	/// An Animator with a blank controller whose clips, one a parameter, only send the animation event that the art's
	/// clip sends at its end.
	/// </summary>
	static Animator Animated(GameObject o, params (string parameter, string animationEvent)[] clips)
	{
		var animator = o.AddComponent<Animator>();
		// Each pair becomes a clip named after the parameter, whose one event calls the given
		// method: ("flip", "AnimationCompleteHandler") gives a clip flip that calls
		// AnimationCompleteHandler.
		animator.runtimeAnimatorController = new RuntimeAnimatorController
		{
			animationClips = clips.Select(c => new AnimationClip
			{
				name = c.parameter,
				events = new[] { new AnimationEvent { functionName = c.animationEvent } },
			}).ToArray(),
		};
		return animator;
	}

	/// <summary>Matchmaking's window: its animator and the factions' pictures of both sides.</summary>
	static BaseWindow CreateLookingForOpponentWindow(GameObject placeholders)
	{
		var window = CreateWindow<LookingForOpponentWindow>(placeholders);
		// There are two clips: opponentFound calls OnOpponentAnimationFinished and battleLoaded
		// calls OnStartBattleAnimationFinished.
		SetField(window, "_animator", Animated(window.gameObject,
			("opponentFound", "OnOpponentAnimationFinished"), ("battleLoaded", "OnStartBattleAnimationFinished")));
		// There are four containers, a knights one and an academy one for each side, as children
		// named after their fields.
		foreach (var part in new[] { "_userKnightsContainer", "_userAcademyContainer", "_opponentKnightsContainer", "_opponentAcademyContainer" })
			SetField(window, part, Child(window.gameObject, part));
		return window;
	}

	/// <summary>The PvP result: win and loss blocks, arena, cups and their progress, chest info (the chest pictures are art).</summary>
	static BaseWindow CreateWinLooseBattleWindow(GameObject placeholders)
	{
		var window = CreateWindow<WndWinLooseBattle>(placeholders);
		var o = window.gameObject;
		// The chest rarity and table arrays are empty, while the win list, the loss list and each
		// progress-bar list hold one object.
		window.ChestRarities = new ChestRarityView[0];
		window.tabelsExecute = new UITable[0];
		window.Cups = MultiLabel(o, "Cups");
		window.CupsAdded = MultiLabel(o, "CupsAdded");
		window.CurrentArenaName = MultiLabel(o, "CurrentArenaName");
		window.chestTitle = Add<UILabel>(o, "ChestTitle");
		window.WinGameObjects = new[] { Child(o, "Win") };
		window.LooseGameObjects = new[] { Child(o, "Loose") };
		window.NotAvailableView = Child(o, "NotAvailable");
		window.ChestInfo = Child(o, "ChestInfo");
		window.oldValuesProgressBars = new[] { Add<UIProgressBar>(o, "OldCups") };
		window.newValuesProgressBars = new[] { Add<UIProgressBar>(o, "NewCups") };
		return window;
	}

	/// <summary>The PVE result: its animator, win and loss blocks, chest sprite, arena; the opponent's button (its parts are art).</summary>
	static BaseWindow CreateWinLoosePVEBattleWindow(GameObject placeholders)
	{
		var window = CreateWindow<WndWinLoosePVEBattle>(placeholders);
		var o = window.gameObject;
		// The main animator is added without a controller, unlike the Animated ones.
		SetField(window, "_mainAnimator", o.AddComponent<Animator>());
		var button = Add<PVEOpponentButtonGroup>(o, "OpponentButton");
		// The opponent button has no elements.
		SetField(button, "_buttonElements", new PVEOpponentButton[0]);
		SetField(window, "_opponentButton", button);
		SetField(window, "_winBlock", Child(o, "Win"));
		SetField(window, "_looseBlock", Child(o, "Loose"));
		SetField(window, "_chestSprite", Add<UISprite>(o, "Chest"));
		SetField(window, "_arenaInfo", Add<UILabel>(o, "ArenaInfo"));
		SetField(window, "_arenaInfoContainer", Child(o, "ArenaInfoContainer"));
		return window;
	}
}
