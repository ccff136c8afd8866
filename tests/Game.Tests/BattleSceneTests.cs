/*
 * Tests of the battle scene that boot a new user, push the notifications of an active battle "g-7"
 * the client has no record of, load the scene and then drive its views by taps, checking what the
 * test server received. StartBattle runs first in each test: it stores the booted user's id in
 * userId, which Push and the pushed players depend on. Unit, Player, Cell and Choice build the
 * JSON of the battle state and of the hand. PushUnitChoose waits until the client reports the
 * UnitChoose phase before a test taps anything.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using JsonObject = System.Text.Json.Nodes.JsonObject;
using Battle.Journey;
using Components.Loading;
using M3;
using Model;
using Model.Impl.BattleEventArgs;
using UI.Battle;
using UI.Battle.CardAnimations;
using UI.Battle.Timer;
using UI.Battle.UnitCard;
using UI.Battle.VisualModel;
using UI.Journey;
using UI.Windows.Match3.Wnd.Surrender;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The battle scene's jobs through its views, driven by the server's notifications for a battle it does not know.</summary>
	public class BattleSceneTests : StartedGameTest
	{
		/// <summary>
		/// The opponent's user id; Player gives its hero the id 509 (9 + 500), which the spell test
		/// uses as targetHero.
		/// </summary>
		const long OpponentId = 9;
		/// <summary>
		/// Holds 0 until StartBattle reads it from the model, so Push must not run before
		/// StartBattle.
		/// </summary>
		long userId;

		/// <summary>
		/// The prototype goes to idDictionary, which decides the card's title: 101 shows as Footman
		/// and 102 as Archer in the board test.
		/// </summary>
		static JsonObject Unit(int id, int prototype, int health) => new JsonObject
		{
			["id"] = id, ["idDictionary"] = prototype, ["health"] = health, ["healthMaxDelta"] = 0, ["attack"] = 2,
			["attackType"] = "melee", ["heal"] = 0, ["healType"] = "none", ["attackBase"] = 2, ["healBase"] = 0,
			["effects"] = new JsonArray(), ["options"] = new JsonObject(),
		};

		/// <summary>
		/// The hero's id is the user's id + 500, and the mana of 3 is what the board test reads
		/// from the mana label.
		/// </summary>
		static JsonObject Player(long id, int health) => new JsonObject
		{
			["id"] = id, ["name"] = "P" + id, ["cups"] = 0, ["mana"] = 3, ["unitsCount"] = 8,
			["hero"] = new JsonObject
			{
				["id"] = id + 500, ["health"] = health, ["idFaction"] = 1, ["fatigueNext"] = 0, ["effects"] = new JsonArray(),
				["spellPrice"] = 5, ["spellProgress"] = 0, ["spell"] = new JsonObject { ["idDictionary"] = 106 },
			},
		};

		static JsonObject Cell(int x, int y, JsonObject unit) => new JsonObject { ["x"] = x, ["y"] = y, ["unit"] = unit };

		/// <summary>
		/// Sends to this test's own user, so the client handles the notification as addressed to
		/// it.
		/// </summary>
		void Push(string notification, JsonObject parameters) => server.Push(userId, notification, parameters);

		/// <summary>A choice of the hand (or the hero's ability) that can be played.</summary>
		static JsonObject Choice(int id, int prototype, string type, params (string key, JsonNode value)[] more)
		{
			// Starts from a unit with health 3. "yes" marks the card as playable, and (1, 0) is
			// the only cell it offers.
			var choice = Unit(id, prototype, 3);
			choice["type"] = type;
			choice["canBeApplied"] = "yes";
			choice["cells"] = new JsonArray(new JsonArray(1, 0));
			// Extra pairs are set last, so they add to or override the fields above, such as
			// confirmType and targets for a spell.
			foreach (var (key, value) in more) choice[key] = value;
			return choice;
		}

		/// <summary>
		/// Matches any beginTurn the client has sent so far, not only the latest one, so a phase
		/// reached earlier in the battle also counts.
		/// </summary>
		bool TurnBegun(string action) => server.Received("battle.action.beginTurn").Any(p => (string)p["placeCurrent"] == action);

		/// <summary>The player's choice phase: the hand's cards and the hero's ability (or none), played through to the view.</summary>
		void PushUnitChoose(JsonNode heroAbility, params JsonNode[] hand)
		{
			// A null heroAbility becomes an empty array for spell, which is how the notification
			// offers no ability.
			Push("client.battle.doAction", new JsonObject
			{
				["action"] = "unitChoose", ["params"] = new JsonObject { ["units"] = new JsonArray(hand), ["spell"] = heroAbility ?? new JsonArray() },
			});
			Assert.True(RunUntil(() => TurnBegun("UnitChoose")));
		}

		/// <summary>
		/// Boot (then <paramref name="beforeBattle"/>), a battle the server reports as active (one it does not know), the
		/// battle scene and its first state (as <paramref name="changeState"/> changes it).
		/// </summary>
		BattleSceneDriver StartBattle(Action<JsonObject> changeState = null, Action beforeBattle = null)
		{
			BootNewUser();
			userId = Model().userInfo.userId;
			beforeBattle?.Invoke();
			// battleActiveInfo makes the model create activeBattleRequest. LoadNeededView then
			// opens the battle scene, which sends battle.action.start before the state is pushed.
			Push("client.battle.battleActiveInfo", new JsonObject { ["idArena"] = 1, ["idGame"] = "g-7" });
			Assert.True(RunUntil(() => Model().activeBattleRequest != null));
			ViewLoader.LoadNeededView();
			Assert.True(RunUntil(() => server.Received("battle.action.start").Count > 0));
			// A 6x6 field of colours 1 to 4. Cell (x, y) gets 1 + (x + 2y) mod 4, so (1, 2) gives
			// 1 + 5 mod 4 = 2. Neighbours along x differ by 1 and along y by 2, so the board
			// starts with no three in a row.
			var field = new JsonArray(Enumerable.Range(0, 6).Select(x => (JsonNode)new JsonArray(
				Enumerable.Range(0, 6).Select(y => (JsonNode)(1 + (x + 2 * y) % 4)).ToArray())).ToArray());
			var state = new JsonObject
			{
				["id"] = "g-7", ["idExternal"] = 7, ["round"] = 1, ["idPlayerCurrent"] = userId, ["gameType"] = "pvp",
				["boardMatch3"] = new JsonObject { ["width"] = 6, ["height"] = 6, ["seed"] = 1, ["field"] = field, ["colors"] = new JsonArray(1, 2, 3, 4) },
				["players"] = new JsonArray(Player(userId, 20), Player(OpponentId, 17)),
				["boardUnits"] = new JsonArray(
					new JsonObject { ["idUser"] = userId, ["cells"] = new JsonArray(Cell(0, 0, Unit(1000, 101, 4))) },
					new JsonObject { ["idUser"] = OpponentId, ["cells"] = new JsonArray(Cell(2, 1, Unit(1001, 102, 3))) }),
			};
			// Runs after the defaults are set, so a test can override gameType, idPlayerCurrent or
			// any other field before the push.
			changeState?.Invoke(state);
			Push("client.battle.battleState", state);
			var view = Object.FindObjectOfType<BattleSceneDriver>();
			// The opponent's player model on the big board appears only after the state has been
			// applied, so this wait shows that the state reached the views.
			Assert.True(RunUntil(() => view.bigCardsStateDriver.enemyPlayer.player.player != null));
			return view;
		}

		/// <summary>
		/// Single throws unless the card has exactly one title element.
		/// </summary>
		static string Title(UIBoardItem item) => item.view.GetCardElements<UnitCardTitle>().Single().Label.text;

		/// <summary>
		/// Returns the first object of the type that is active in the hierarchy, or null, so
		/// inactive copies are ignored.
		/// </summary>
		static T Shown<T>() where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.activeInHierarchy);

		/// <summary>
		/// The first tutorial battle: its tutorials read the battle's type, the server's hint and the hand; with one card
		/// that can be played, "explain the unit choice" (priority 100) runs and drops the lower ones pended with it; a
		/// shutdown ends it.
		/// </summary>
		[Fact]
		public void FirstTutorialBattleExplainsTheOneCardThatCanBePlayed()
		{
			var begun = new System.Collections.Generic.List<string>();
			// Records each tutorial start from its log line. Substring(12) drops the 12-character
			// prefix "[TS] Begin: ".
			Application.LogCallback record = (message, stack, type) => { if (message.StartsWith("[TS] Begin: ")) begun.Add(message.Substring(12)); };
			Application.logMessageReceived += record;
			StartBattle(state => state["gameType"] = "tutorial");
			Push("client.battle.tutorialHints", new JsonObject { ["data"] = new JsonObject { ["tutorialBattle1"] = new JsonObject() } });
			var tooDear = Choice(2002, 102, "Unit");
			// notEnoughMana leaves 2001 as the only playable card, which is the case the tutorial
			// explains.
			tooDear["canBeApplied"] = "notEnoughMana";
			PushUnitChoose(null, Choice(2001, 101, "Unit"), tooDear);

			Assert.True(RunUntil(() => begun.Contains("explainUnitChooseFirst")));
			// One more second of running lets any other tutorial pended with it log its start
			// before the list is compared.
			RunUntil(() => false, 1);
			// Unsubscribed before the assertions, so an assertion that fails still leaves no
			// handler on the global log event.
			Application.logMessageReceived -= record;
			Assert.Equal(new[] { "explainUnitChooseFirst" }, begun);
			Assert.True(Model().tutorialSystem.IsTutorialPlayedNow("explainUnitChooseFirst"));

			// A lost connection shuts the tutorial down (ConnectionIndicator): its view stops, its scenario ends unfinished.
			var view = Object.FindObjectOfType<Tutorial.TutorialView>();
			Assert.True(view.isWorking);
			global::Main.Game.ShutdownTutorial();
			Assert.False(view.isWorking);
		}

		[Fact]
		public void InitialStateReachesBothPlayersBoardsAndHeroes()
		{
			var view = StartBattle();

			// Both the small and the big board are built from the same state, so each must show
			// the same units, positions, health and mana.
			foreach (CardsStateDriver board in new CardsStateDriver[] { view.smallCardsStateDriver, view.bigCardsStateDriver })
			{
				Assert.Equal("Footman", Title(board.ourPlayer.GetBoardItemById(1000)));
				Assert.Equal(new Point(0, 0), board.ourPlayer.GetBoardItemById(1000).position);
				Assert.Equal("Archer", Title(board.enemyPlayer.GetBoardItemById(1001)));
				Assert.Equal(new Point(2, 1), board.enemyPlayer.GetBoardItemById(1001).position);
				Assert.Equal("20", board.ourPlayer.player.healthValue.Label.text);
				Assert.Equal("17", board.enemyPlayer.player.healthValue.Label.text);
				Assert.Equal("3", board.ourPlayer.player.manaValue.labels[0].text);
			}
			// The label joins idExternal and round: 7 and 1 give "7.1".
			Assert.Equal("7.1", view.sessionLabel.text);
		}

		/// <summary>Every action the battle's protocol names plays as its card animation; an unknown one plays none.</summary>
		[Fact]
		public void EveryBattleActionTypeMapsToItsCardAnimation()
		{
			var view = StartBattle();
			// All animations share one settings object, built from the scene's match-3 driver and
			// attack panel.
			var settings = new AdditionalAnimationInfo(view.m3Driver, view.AttackMovementInfo, view.cardAttackAnimPanel);
			ICardAnimation Animation(string act) => CardAnimationFactory.CreateCardAnimation(view.smallCardsStateDriver,
				new BattleSingleAction(NorleTia.JSON.JsonObject.FromObject(new
				{
					// Every field an action may carry (the protocol's), for the unit and the enemy unit of the state.
					idUnit = 1000, batch = 0, act, idTarget = 1001, idHero = userId + 500, value = 1, delta = 1, health = 3,
					healthMax = 4, mana = 1, attack = 2, heal = 1, duration = 1, valueNext = 1, idUnitNewDictionary = 102,
					newIdUnit = 1002, idUnits = new[] { 1001 }, colors = new[] { new[] { 0, 0, 1 } },
					effect = new { type = "stun", duration = 1, @params = new { } },
				})),
				settings, new BatchOfAnimations(0, userId));

			// Each enum value except Undefined is lowercased into the act string, so the enum's
			// names must match the protocol's act names apart from case.
			foreach (var type in System.Enum.GetValues(typeof(BattleActionType)).Cast<BattleActionType>().Where(t => t != BattleActionType.Undefined))
				Assert.True(Animation(type.ToString().ToLowerInvariant()) != null, type.ToString());
			Assert.Null(Animation("unknownAction"));
		}

		[Fact]
		public void SpellFromTheHandIsCastOnTheTargetItsSelectorOffers()
		{
			var view = StartBattle();
			PushUnitChoose(null, Choice(2000, 206, "Spell", ("confirmType", "unitChooseEnemy"), ("targets", new JsonArray(1001)), ("targetHero", OpponentId + 500)));

			// Taps the hand's first spell card, then the enemy unit 1001 that its targets list
			// offers.
			Object.FindObjectOfType<CardsForSelect>().GetCardVisual(0, UnitType.Spell).OnTap();
			view.smallCardsStateDriver.enemyPlayer.GetBoardItemById(1001).view.OnTap();

			Assert.True(RunUntil(() => server.Received("battle.action.spellChoose").Count > 0));
			var sent = server.Received("battle.action.spellChoose").Single();
			Assert.Equal("g-7", (string)sent["battleId"]);
			Assert.Equal(2000, (int)sent["idUnitDictionary"]);
			Assert.Equal(1001, (int)sent["spellInfo"]["idTarget"]);
			// The client also reports which hand card was touched; index 0 is the spell's position
			// in the hand.
			Assert.Equal(0, (int)server.Received("battle.action.userActivity").Single()["chunk"][0]["unitIndex"]);
		}

		[Fact]
		public void SkipButtonPutsTheHandAwayAndSkipsTheChoice()
		{
			var view = StartBattle();
			PushUnitChoose(null, Choice(2000, 101, "Unit"));
			var hand = Object.FindObjectOfType<CardsForSelect>();
			Assert.True(hand.gameObject.activeInHierarchy);

			// Calling the selector's skip directly stands for the skip button.
			view.battleSceneState.userUnitCardSelectorController.OnSkip();

			Assert.True(RunUntil(() => server.Received("battle.action.skipAction").Count > 0));
			Assert.Equal("g-7", (string)server.Received("battle.action.skipAction").Single()["battleId"]);
			Assert.False(hand.gameObject.activeInHierarchy);
			// A skip must not also place a unit.
			Assert.Empty(server.Received("battle.action.unitChoose"));
		}

		[Fact]
		public void UnitMovedToAFreeCellIsSentAndTheServersMoveShowsItThere()
		{
			var view = StartBattle();
			Push("client.battle.doAction", new JsonObject
			{
				["action"] = "unitMove",
				["params"] = new JsonArray(new JsonObject { ["idUnit"] = 1000, ["cells"] = new JsonArray(new JsonArray(1, 0), new JsonArray(0, 1)) }),
			});
			Assert.True(RunUntil(() => TurnBegun("UnitMove")));
			var ours = view.smallCardsStateDriver.ourPlayer;

			ours.GetBoardItemById(1000).view.OnTap();
			ours.cards.Single(item => item.position == new Point(1, 0)).view.OnTap();
			// The tapped cell moves the unit on the small board at once, before anything is sent;
			// OnOkMove then confirms the move.
			Assert.Equal(new Point(1, 0), ours.GetBoardItemById(1000).position);
			ours.OnOkMove();

			Assert.True(RunUntil(() => server.Received("battle.action.unitMove").Count > 0));
			var location = server.Received("battle.action.unitMove").Single()["boardLocations"].AsArray().Single();
			Assert.Equal((1000, 1, 0), ((int)location["idUnit"], (int)location["locationX"], (int)location["locationY"]));
			// Only the server's confirmation moves the unit on the big board, which the next wait
			// checks.
			Push("client.battle.userUnitBoardMove", new JsonObject { ["idUnit"] = 1000, ["x"] = 1, ["y"] = 0, ["idUser"] = userId });
			Assert.True(RunUntil(() => view.bigCardsStateDriver.ourPlayer.GetBoardItemById(1000)?.position == new Point(1, 0)));
			Assert.Equal(new Point(1, 0), ours.GetBoardItemById(1000).position);
		}

		/// <summary>The dialogue of the journey's battle step shows once, on the player's turn of the first rounds, until tapped.</summary>
		[Fact]
		public void JourneyBattleDialogueShowsOnThePlayersFirstTurnOnce()
		{
			// The opponent moves first, so the dialogue must stay hidden until turnStart gives the
			// turn to the user. beforeBattle moves the journey to its battle step before the
			// battle is reported.
			var view = StartBattle(state => state["idPlayerCurrent"] = OpponentId, () =>
			{
				var profile = Model().profileController.profile;
				Model().journeyController.CompleteCurrentStep();
				Assert.True(RunUntil(() => profile.journeyStepId == 2)); // the battle step that step 3's dialogue belongs to
			});
			var dialogue = Object.FindObjectOfType<JourneyBattleDialogueHandler>().GetComponentInChildren<JourneyDialogue>();
			// RunUntil returns false when its 0.5 s pass without the condition becoming true.
			Assert.False(RunUntil(() => dialogue.isShown, 0.5)); // the opponent's turn

			JsonObject Turn(long id, int round) => new JsonObject { ["idUser"] = id, ["round"] = round };
			Push("client.battle.turnStart", Turn(userId, 1));
			Assert.True(RunUntil(() => dialogue.isShown));
			Assert.Contains(dialogue.GetComponentsInChildren<UILabel>(), label => label.text == "Match three gems to charge your cards.");

			dialogue.Tap();
			// Tapping hides it at once, with no wait needed.
			Assert.False(dialogue.isShown);
			Assert.False(dialogue.gameObject.activeSelf);
			Push("client.battle.turnStart", Turn(userId, 2));
			// Waiting for "7.2" shows that the round-2 turn was handled before checking that the
			// dialogue stays hidden.
			Assert.True(RunUntil(() => view.sessionLabel.text == "7.2"));
			Assert.False(RunUntil(() => dialogue.isShown, 0.5));
		}
	}
}
