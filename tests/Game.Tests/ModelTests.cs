/*
 * Drives the game's model services through a real JsonRpc and Communicator whose transport is
 * FramesTransport. The services are the entities catalog, profile controller, event manager, deck
 * info and battle context. What the game posts is recorded as JSON text, and a test feeds server
 * notifications in by raising the transport's message event. xUnit makes a new instance per test,
 * so each test gets its own transport and TestModel and sets only the model parts its service
 * reaches. Services that wait on answers run as coroutines: tests step EngineLoop until the
 * expected request appears in the posted list, then feed the matching frame. LoadCatalog answers
 * every dictionary request the catalog makes and clears the posted list, so later asserts see only
 * the test's own messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using jsonrpc.v2;
using M3.AI.API;
using Model;
using Model.Bank;
using Model.Chest;
using Model.Events;
using Model.Impl;
using Model.Impl.Catalog;
using Model.Impl.Events;
using Model.Impl.EventSystemEvents;
using Model.Impl.Profile;
using Model.Journey;
using Model.News;
using Model.Profile;
using Networking;
using NorleTia;
using NorleTia.AssetsManager;
using NorleTia.JSON;
using Tutorial.Base;
using UnityEngine;
using User;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The model's jobs through the game's own classes, wired as GameModel wires them (JsonRpc over a transport, the
	/// notifications handler, the Communicator), over a transport that records what the game posts and is fed the
	/// server's frames.
	/// </summary>
	public class ModelTests : EngineTest
	{
		const long UserId = 42;
		const string Token = "token-42";

		readonly FramesTransport _transport = new FramesTransport();
		readonly TestModel _model = new TestModel();

		public ModelTests()
		{
			// UserInfo is static. Initialize sets the id and token that Send adds to every
			// notification's params as _u and _t.
			UserInfo.Context = "model-tests";
			UserInfo.Initialize(UserId, Token);
			var notifications = new JsonRpcNotificationsHandler();
			// One notifications handler is shared by JsonRpc and the Communicator, as the game's
			// model shares it.
			var rpc = new JsonRpc(new MiniJsonFormatter(), _transport, new JsonRpcErrorHandler(), notifications);
			_model.communicator = new Communicator(rpc, notifications, _model);
		}

		[Fact]
		public void UnitsDictionaryFillsTheCatalog()
		{
			var catalog = new EntitiesCatalog(_model);
			// UpdateCatalog is a coroutine that posts its requests and then waits for answers.
			// RunUntil steps the engine until the unit request has been posted, giving up at the
			// limit of 1.
			CoroutineHelper.Start(catalog.UpdateCatalog());
			Assert.True(EngineLoop.RunUntil(() => _transport.Sent("dictionary.unit"), 1f));

			_transport.Feed("client.dictionary.units", UnitsJson);
			// The step lets the coroutine run after the frame is fed, so the catalog is read only
			// afterwards.
			EngineLoop.Step();

			IUnitInfo knight = catalog.GetUnitById(101);
			Assert.Equal(2, catalog.units.Length);
			Assert.Equal("Knight", knight.title);
			// Enum fields are mapped from the frame's strings and numbers: "unit" becomes Unit,
			// "line1" becomes Line1, "melee" becomes Melee, and the demand {color 4, count 3}
			// becomes one Red demand.
			Assert.Equal(UnitType.Unit, knight.type);
			Assert.Equal(UnitBoardPlace.Line1, knight.boardAdd);
			Assert.Equal(AttackType.Melee, knight.attackType);
			Assert.Equal(M3.Colors.Red, knight.colorDemands.Single().color);
			Assert.Equal(UnitType.Spell, catalog.GetUnitById(102).type);
		}

		[Fact]
		public void ProfileFrameUpdatesTheProfileAndTellsItsListeners()
		{
			_model.catalog = LoadCatalog();
			var controller = new UserProfileController(_model);
			// The first frame creates the profile. The listener is attached only afterwards, so it
			// hears just the second frame.
			_transport.Feed("client.user.profile", ProfileJson(moneySoft: 100, deckId: 0));
			IUserProfile profile = controller.profile;
			var updates = new List<long>();
			profile.OnUserProfileUpdate += p => updates.Add(p.moneySoft);

			_transport.Feed("client.user.profile", ProfileJson(moneySoft: 250, deckId: 7));

			// A later frame updates the same profile object in place rather than replacing it, so
			// references held elsewhere stay current.
			Assert.Same(profile, controller.profile);
			Assert.Equal(new[] { 250L }, updates);
			Assert.Equal(7, profile.currentDeckId);
			// dusts arrives as a list of {factionId, amount} pairs and is read into a map keyed by
			// faction, so faction 1 gives 30.
			Assert.Equal(30, profile.dustsByFaction[1]);
		}

		[Fact]
		public void SendPostsANotificationWithTheUsersIdAndToken()
		{
			_model.communicator.Send("user.pve.changeOpponent", new { id = 5 });

			var message = new JsonObject(_transport.posted.Single());
			Assert.Equal("2.0", message.GetString("jsonrpc"));
			Assert.Equal("user.pve.changeOpponent", message.GetString("method"));
			// A message with no id is a JSON-RPC notification, which expects no response.
			Assert.False(message.Contains("id"));
			JsonObject parameters = message.GetObject("params");
			Assert.Equal(5, parameters.GetInt("id"));
			// _u and _t are added to the params alongside the caller's own id field.
			Assert.Equal(UserId, parameters.GetInt64("_u"));
			Assert.Equal(Token, parameters.GetString("_t"));
		}

		[Fact]
		public void UserEventsFrameCreatesTheEventsOfTheirTypes()
		{
			_model.catalog = LoadCatalog();
			var eventManager = new EventManager(_model);
			_model.eventManager = eventManager;
			// Feed raises OnMessage synchronously, so the frame is handled inside that call with
			// no engine step. The handlers must therefore be registered first.
			EventHandlerRegistrator.RegisterHandlers(_model);
			int changes = 0;
			eventManager.OnEventsChanged += () => changes++;

			_transport.Feed("client.user.events", @"{""list"":[
				{""id"":1,""type"":""ChestBattle"",""relatedUserId"":0,""startThrough"":0,""remaining"":0,
				 ""params"":{""state"":""idle"",""slot"":2,""chestId"":11,""isTutorial"":false}},
				{""id"":2,""type"":""NewArena"",""relatedUserId"":0,""startThrough"":0,""remaining"":0,""params"":{""arenaId"":2}},
				{""id"":3,""type"":""SomethingElse"",""relatedUserId"":0,""startThrough"":0,""remaining"":0,""params"":{}}]}");

			// Three events in one frame raise OnEventsChanged only once.
			Assert.Equal(1, changes);
			var chest = eventManager.GetEvent<IChestInSlot>();
			Assert.IsType<ChestBattle>(chest);
			Assert.Equal(ChestInSlotState.Idle, chest.state);
			Assert.Equal(2, chest.slotIndex);
			// The chest's prototype is looked up by chestId 11 in the catalog's chest dictionary,
			// which LoadCatalog supplies.
			Assert.Equal("Wooden chest", chest.chestPrototype.title);
			Assert.Equal(2, eventManager.GetEvent<NewArena>().newArenaId);
			// An event of an unknown type is still kept as an active event, named by its type
			// string.
			Assert.Equal("SomethingElse", eventManager.activeEvents.Single(e => e.id == 3).name);

			// A delete frame names only the id. Event 2 is the NewArena one.
			_transport.Feed("client.user.event.deleted", @"{""id"":2}");
			Assert.Null(eventManager.GetEvent<NewArena>());
		}

		[Fact]
		public void NewDeckIsSentWithItsCards()
		{
			_model.catalog = LoadCatalog();
			_model.profileController = new UserProfileController(_model);
			var deckInfo = new UserDeckInfo(_model);
			var deck = new EditableDeck(new UserDeck("Knights 1", 1));
			deck.AddCardToDeck(101);
			deck.AddCardToDeck(101);
			deck.AddCardToDeck(102);

			// Creating a deck posts user.deck.show, user.deck.create and user.deck.show again, in
			// that order. LoadCatalog cleared the catalog's requests, so these are the only
			// messages recorded.
			deckInfo.CreateOrUpdateDeck(deck.GetCurrentDeck());

			var sent = _transport.posted.Select(m => new JsonObject(m)).ToList();
			Assert.Equal(new[] { "user.deck.show", "user.deck.create", "user.deck.show" }, sent.Select(m => m.GetString("method")));
			JsonObject parameters = sent[1].GetObject("params");
			Assert.Equal("Knights 1", parameters.GetString("title"));
			Assert.Equal(1, parameters.GetInt("factionId"));
			// Units keep the order and duplicates of AddCardToDeck. Convert.ToInt32 makes the
			// comparison independent of the numeric type the parsed array holds.
			Assert.Equal(new[] { 101, 101, 102 }, parameters.GetArray("units").Cast<object>().Select(Convert.ToInt32));
		}

		[Fact]
		public void BattleStateFrameParsesBothPlayersAndTheBoard()
		{
			_model.catalog = LoadCatalog();
			var context = new BattleContext(_model.communicator, _model.catalog);
			IBattleState state = null;
			context.events.OnBattleState += s => state = s;

			_transport.Feed("client.battle.battleState", BattleStateJson);

			// The error handler is checked first, with its text as the message, so a parse failure
			// reports its cause instead of a null state.
			Assert.False(_model.communicator.errorHandler.hasErrors, _model.communicator.errorHandler.ToString());
			Assert.NotNull(state);
			Assert.Equal(3, state.round);
			Assert.Equal(UserId, state.currentPlayer);
			Assert.Equal(new[] { UserId, 77L }, state.players.Select(p => p.playerId));
			Assert.Equal("Bot", state.players[1].name);
			Assert.Equal(25, state.players[0].hero.health);
			// boardMatch3.field lists columns: five arrays of three, indexed [x][y]. So field[1,
			// 0] is the first value of [2,4,1], which is 2 and reads as Green.
			Assert.Equal(5, state.match3State.field.width);
			Assert.Equal(M3.Colors.Green, state.match3State.field[1, 0]);
			IBoard board = state.playersBoards.Single(b => b.playerId == UserId);
			IUnit unit = board.cells.Single(c => c.unit != null).unit;
			// Only the cell at (0,1) carries a unit. Its idDictionary 101 links it to the
			// catalog's Knight.
			Assert.Equal(new M3.Point(0, 1), board.cells.Single(c => c.unit != null).cell);
			Assert.Equal("Knight", unit.prototypeUnit.title);
			Assert.Equal(4, unit.health);
			Assert.Equal(EffectTypes.Stun, unit.effects.Single().type);
		}

		/// <summary>Loads the catalog as the game does: answers each dictionary request with its frame.</summary>
		EntitiesCatalog LoadCatalog()
		{
			var catalog = new EntitiesCatalog(_model);
			_model.catalog = catalog;
			bool done = false;
			// The local coroutine wraps UpdateCatalog so that done becomes true only when the
			// whole load ends, not at its first yield.
			CoroutineHelper.Start(Load());
			IEnumerator Load()
			{
				yield return catalog.UpdateCatalog();
				done = true;
			}

			// Each request method maps to the notification method and payload that answers it. The
			// payloads give one faction, two arenas, the chest with id 11 used by the events test,
			// the Stun effect used by the battle test, and the tutorial and journey entries the
			// load asks for.
			var answers = new Dictionary<string, Tuple<string, string>>
			{
				{ "dictionary.unit", Tuple.Create("client.dictionary.units", UnitsJson) },
				{ "dictionary.faction", Tuple.Create("client.dictionary.factions", @"{""list"":[{""id"":1,""title"":""Knights"",""code"":""knights""}]}") },
				{ "dictionary.arena", Tuple.Create("client.dictionary.arena", @"{""list"":[{""id"":1,""code"":""a1"",""title"":""Meadow"",""type"":""pvp"",""cups"":0,""fieldWidth"":5,""fieldHeight"":5,""fieldColors"":[1,2,4]},{""id"":2,""code"":""a2"",""title"":""Forest"",""type"":""pvp"",""cups"":100,""fieldWidth"":5,""fieldHeight"":5,""fieldColors"":[1,2,4,6]}]}") },
				{ "dictionary.chest", Tuple.Create("client.dictionary.chest", @"{""list"":[{""id"":11,""arenaId"":1,""cardsCount"":3,""unlockSeconds"":60,""title"":""Wooden chest"",""type"":""undefined"",""rank"":0}]}") },
				{ "dictionary.effect", Tuple.Create("client.dictionary.effect", @"{""list"":[{""id"":1,""code"":""Stun"",""title"":""Stun""}]}") },
				{ "dictionary.messages", Tuple.Create("client.dictionary.messages", @"{""list"":[]}") },
				{ "dictionary.tutorial", Tuple.Create("client.dictionary.tutorial", @"{""list"":[{""id"":1,""chestId"":11,""progress"":[3,5,7],""goal"":[{""color"":1,""count"":3}]}]}") },
				{ "dictionary.journey", Tuple.Create("client.dictionary.journey", @"{""list"":[{""id"":1,""order"":1,""tag"":""start"",""data"":{""completionType"":""none"",""actions"":[{""actionType"":""chooseFaction"",""data"":{}}]}}]}") },
			};
			// answered keeps a request that was posted more than once from being answered twice.
			var answered = new HashSet<string>();
			Assert.True(EngineLoop.RunUntil(() =>
			{
				// ToList takes a snapshot of the requests. A request the game posts while a frame
				// is being fed therefore does not change the sequence being enumerated, and it is
				// answered on the next pass.
				foreach (string method in _transport.methods.ToList())
					if (answers.ContainsKey(method) && answered.Add(method))
						_transport.Feed(answers[method].Item1, answers[method].Item2);
				return done;
			}, 5f));
			// Clearing the recorded requests leaves each test with only the messages it posts
			// itself.
			_transport.posted.Clear();
			return catalog;
		}

		/// <summary>
		/// Defines two units: the Knight (101) with every field set, and the Fireball spell (102)
		/// with only a few, so fields left out must also parse.
		/// </summary>
		const string UnitsJson = @"{""list"":[
			{""id"":101,""code"":""knight"",""title"":""Knight"",""description"":""A knight"",""idFaction"":1,""idArena"":1,""rarity"":1,
			 ""health"":4,""mana"":2,""isDustable"":true,""sellPrice"":5,""buyPrice"":40,""isVisible"":true,""isVeteran"":false,
			 ""type"":""unit"",""boardMove"":""none"",""boardAdd"":""line1"",""abilities"":[{""type"":""attackMelee"",""title"":""Strike"",""code"":""strike""}],
			 ""colors"":[{""color"":4,""count"":3}],""hintsList"":[],""attack"":2,""attackType"":""melee"",""heal"":0,""healType"":""none""},
			{""id"":102,""code"":""fireball"",""title"":""Fireball"",""idFaction"":1,""idArena"":1,""rarity"":2,""health"":0,""mana"":3,
			 ""type"":""spell"",""abilities"":[],""colors"":[],""hintsList"":[]}]}";

		/// <summary>
		/// Only moneySoft and currentDeckId vary. The rest stay fixed, including 30 dust for
		/// faction 1.
		/// </summary>
		static string ProfileJson(long moneySoft, int deckId)
		{
			return @"{""id"":42,""name"":""Player"",""lang"":""en"",""moneySoft"":" + moneySoft + @",""moneyHard"":5,""idSplit"":1,
				""idArena"":1,""cups"":10,""level"":1,""journeyStage"":0,""dusts"":[{""factionId"":1,""amount"":30}],
				""currentDeckId"":" + deckId + @",""isTester"":0,""isPVPAllowed"":1}";
		}

		/// <summary>
		/// Player 42 is current and listed first; player 77 is the Bot. Only player 42's board
		/// holds a unit: a Knight with 4 health and a stun effect.
		/// </summary>
		const string BattleStateJson = @"{""id"":""battle-1"",""idExternal"":9001,""round"":3,""idPlayerCurrent"":42,""gameType"":""undefined"",
			""boardMatch3"":{""width"":5,""height"":3,""seed"":123,""colors"":[1,2,4],
				""field"":[[1,2,4],[2,4,1],[4,1,2],[1,2,4],[2,4,1]]},
			""players"":[
				{""id"":42,""name"":""Player"",""cups"":10,""mana"":4,""unitsCount"":6,
				 ""hero"":{""id"":500,""health"":25,""idFaction"":1,""fatigueNext"":0,""effects"":[],""spellPrice"":5,""spellProgress"":1,""spell"":{""idDictionary"":102}}},
				{""id"":77,""name"":""Bot"",""cups"":12,""mana"":3,""unitsCount"":6,
				 ""hero"":{""id"":501,""health"":30,""idFaction"":1,""fatigueNext"":0,""effects"":[],""spellPrice"":5,""spellProgress"":0,""spell"":{""idDictionary"":102}}}],
			""boardUnits"":[
				{""idUser"":42,""cells"":[{""x"":0,""y"":0},{""x"":0,""y"":1,""unit"":{""id"":1000,""idDictionary"":101,""health"":4,""healthMaxDelta"":0,
					""attack"":2,""attackType"":""melee"",""heal"":0,""healType"":""none"",""attackBase"":2,""healBase"":0,
					""effects"":[{""type"":""stun"",""duration"":1,""params"":{}}],""options"":{}}}]},
				{""idUser"":77,""cells"":[{""x"":0,""y"":0}]}]}";

		/// <summary>A JSON-RPC transport that records what the game posts and hands the game the frames a test feeds it.</summary>
		sealed class FramesTransport : IJsonRpcTransport
		{
			/// <summary>
			/// Holds every message the game posts, in order, as raw JSON text.
			/// </summary>
			public readonly List<string> posted = new List<string>();

			public IEnumerable<string> methods
			{
				// The list is parsed again on each read, so methods also covers entries added
				// since the last call.
				get { return posted.Select(m => new JsonObject(m).GetString("method")); }
			}

			public bool Sent(string method)
			{
				return methods.Contains(method);
			}

			/// <summary>Delivers a server notification, in an array frame as the server sends them.</summary>
			public void Feed(string method, string parameters)
			{
				// The params text is inserted unescaped, so it must be valid JSON. The frame has
				// no id, which makes it a JSON-RPC notification.
				OnMessage("[{\"jsonrpc\":\"2.0\",\"method\":\"" + method + "\",\"params\":" + parameters + "}]");
			}

			public void PostMessage(string message)
			{
				posted.Add(message);
			}

			/// <summary>
			/// Initializing the events with empty delegates lets them be raised before anything
			/// subscribes.
			/// </summary>
			public event Action<string> OnMessage = delegate { };
			public event Action<string> OnErrorWithText = delegate { };
			public event Action<Exception> OnErrorWithException = delegate { };

			public bool isConnected
			{
				// Always reports a connection.
				get { return true; }
			}
		}

		/// <summary>The parts of the game model the tested services reach, set by each test.</summary>
		sealed class TestModel : IGameModel
		{
			public IUserInfo userInfo { get { return UserInfo.Info; } }
			public ICommunicator communicator { get; set; }
			public ICatalog catalog { get; set; }
			public IUserProfileController profileController { get; set; }
			public IEventManager eventManager { get; set; }

			/// <summary>
			/// Members outside the tested services throw NotSupportedException, so a service that
			/// reaches one fails the test at that point.
			/// </summary>
			public OptionsMenuSettings optionsMenuSettings { get { throw new NotSupportedException(); } }
			public IJourneyController journeyController { get { throw new NotSupportedException(); } }
			public IConfig configuration { get { throw new NotSupportedException(); } }
			public IViewController viewController { get { throw new NotSupportedException(); } }
			public INewsSystem newsSystem { get { throw new NotSupportedException(); } }
			public IPVESystem pveSystem { get { throw new NotSupportedException(); } }
			public IPurchaseConfig purchaseConfig { get { throw new NotSupportedException(); } }
			/// <summary>
			/// No battle request is active, so this returns null instead of throwing.
			/// </summary>
			public IBattleRequest activeBattleRequest { get { return null; } }
			public IAssetBundleManager assetBundleManager { get { throw new NotSupportedException(); } }
			public ILocalizationController localizationController { get { throw new NotSupportedException(); } }
			public IUserSettings userSettings { get { throw new NotSupportedException(); } }
			public TutorialSystem<IGameModel> tutorialSystem { get { throw new NotSupportedException(); } }

			public event Action OnRestart = delegate { };
			public event Action OnInitComplete = delegate { };
			public event Action OnBattleStarted = delegate { };

			public IBattleRequest CreateBattleRequest() { throw new NotSupportedException(); }
			public IEnumerator CreateNewUser() { throw new NotSupportedException(); }
			public IEnumerator StartSession() { throw new NotSupportedException(); }
			public void ClearBattleRequest() { throw new NotSupportedException(); }
			/// <summary>
			/// A restart request becomes an exception carrying the error text, so it fails the test
			/// visibly.
			/// </summary>
			public void RestartWithError(string error) { throw new InvalidOperationException(error); }
			public void PendMatch3TaskForSolve(ITask task, IResultConsumer result) { throw new NotSupportedException(); }
			public void SetAllowanceForSilentReconnect(bool silentReconnectIsAllowed) { throw new NotSupportedException(); }
			public void Dispose() { }
		}
	}
}
