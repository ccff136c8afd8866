using System.Linq;
using System.Text.Json.Nodes;
using JsonObject = System.Text.Json.Nodes.JsonObject;
using Components.Loading;
using M3;
using Model;
using Model.Impl.BattleEventArgs;
using UI.Battle;
using UI.Battle.CardAnimations;
using UI.Battle.Timer;
using UI.Battle.UnitCard;
using UI.Battle.VisualModel;
using UI.Windows.Match3.Wnd.Surrender;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The battle scene's jobs through its views, driven by the server's notifications for a battle it does not know.</summary>
	public class BattleSceneTests : StartedGameTest
	{
		const long OpponentId = 9;
		long userId;

		static JsonObject Unit(int id, int prototype, int health) => new JsonObject
		{
			["id"] = id, ["idDictionary"] = prototype, ["health"] = health, ["healthMaxDelta"] = 0, ["attack"] = 2,
			["attackType"] = "melee", ["heal"] = 0, ["healType"] = "none", ["attackBase"] = 2, ["healBase"] = 0,
			["effects"] = new JsonArray(), ["options"] = new JsonObject(),
		};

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

		void Push(string notification, JsonObject parameters) => server.Push(userId, notification, parameters);

		/// <summary>Boot, a battle the server reports as active (one it does not know), the battle scene and its first state.</summary>
		BattleSceneDriver StartBattle()
		{
			BootNewUser();
			userId = Model().userInfo.userId;
			Push("client.battle.battleActiveInfo", new JsonObject { ["idArena"] = 1, ["idGame"] = "g-7" });
			Assert.True(RunUntil(() => Model().activeBattleRequest != null));
			ViewLoader.LoadNeededView();
			Assert.True(RunUntil(() => server.Received("battle.action.start").Count > 0));
			var field = new JsonArray(Enumerable.Range(0, 6).Select(x => (JsonNode)new JsonArray(
				Enumerable.Range(0, 6).Select(y => (JsonNode)(1 + (x + 2 * y) % 4)).ToArray())).ToArray());
			Push("client.battle.battleState", new JsonObject
			{
				["id"] = "g-7", ["idExternal"] = 7, ["round"] = 1, ["idPlayerCurrent"] = userId, ["gameType"] = "pvp",
				["boardMatch3"] = new JsonObject { ["width"] = 6, ["height"] = 6, ["seed"] = 1, ["field"] = field, ["colors"] = new JsonArray(1, 2, 3, 4) },
				["players"] = new JsonArray(Player(userId, 20), Player(OpponentId, 17)),
				["boardUnits"] = new JsonArray(
					new JsonObject { ["idUser"] = userId, ["cells"] = new JsonArray(Cell(0, 0, Unit(1000, 101, 4))) },
					new JsonObject { ["idUser"] = OpponentId, ["cells"] = new JsonArray(Cell(2, 1, Unit(1001, 102, 3))) }),
			});
			var view = Object.FindObjectOfType<BattleSceneDriver>();
			Assert.True(RunUntil(() => view.bigCardsStateDriver.enemyPlayer.player.player != null));
			return view;
		}

		static string Title(UIBoardItem item) => item.view.GetCardElements<UnitCardTitle>().Single().Label.text;

		static T Shown<T>() where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.activeInHierarchy);

		[Fact]
		public void InitialStateReachesBothPlayersBoardsAndHeroes()
		{
			var view = StartBattle();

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
			Assert.Equal("7.1", view.sessionLabel.text);
		}

		/// <summary>Every action the battle's protocol names plays as its card animation; an unknown one plays none.</summary>
		[Fact]
		public void EveryBattleActionTypeMapsToItsCardAnimation()
		{
			var view = StartBattle();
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

			foreach (var type in System.Enum.GetValues(typeof(BattleActionType)).Cast<BattleActionType>().Where(t => t != BattleActionType.Undefined))
				Assert.True(Animation(type.ToString().ToLowerInvariant()) != null, type.ToString());
			Assert.Null(Animation("unknownAction"));
		}

		[Fact]
		public void SpeedUpTimerAsksWhetherThePlayerIsHereAndTheAnswerIsSent()
		{
			StartBattle();
			JsonObject Timer(long id, bool speedUp) => new JsonObject
			{
				["idUser"] = id, ["state"] = "units", ["remain"] = 10, ["total"] = 30, ["isSpeedUp"] = speedUp,
			};
			Push("client.battle.timers", new JsonObject { ["timers"] = new JsonArray(Timer(userId, true), Timer(OpponentId, false)) });

			Assert.True(RunUntil(() => Shown<WndAreYouHere>() != null));
			Shown<WndAreYouHere>().UserIsHerePressed();

			Assert.True(RunUntil(() => server.Received("battle.action.iAmHere").Count > 0));
			Assert.Equal("g-7", (string)server.Received("battle.action.iAmHere").Single()["battleId"]);
		}
	}
}
