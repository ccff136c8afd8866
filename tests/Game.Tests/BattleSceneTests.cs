using System.Linq;
using System.Text.Json.Nodes;
using Components.Loading;
using M3;
using UI.Battle;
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

		[Fact]
		public void UnitChosenFromTheHandIsSentWithItsCellAndShownOnceTheServerAddsIt()
		{
			var view = StartBattle();
			var choice = Unit(2001, 102, 4);
			choice["type"] = "Unit";
			choice["canChoose"] = true;
			choice["cells"] = new JsonArray(new JsonArray(1, 1), new JsonArray(2, 1));
			Push("client.battle.doAction", new JsonObject
			{
				["action"] = "unitChoose", ["params"] = new JsonObject { ["units"] = new JsonArray(choice), ["spell"] = new JsonArray() },
			});
			var hand = Object.FindObjectOfType<CardsForSelect>();
			Assert.True(RunUntil(() => hand.gameObject.activeSelf && hand.GetCardVisual(0, global::Model.UnitType.Unit).gameObject.activeSelf));
			Assert.Equal("Archer", hand.GetCardVisual(0, global::Model.UnitType.Unit).GetCardElements<UnitCardTitle>().Single().Label.text);

			hand.GetCardVisual(0, global::Model.UnitType.Unit).OnTap();
			var place = view.smallCardsStateDriver.ourPlayer.cards.Single(item => item.position == new Point(2, 1));
			place.view.OnTap();

			Assert.True(RunUntil(() => server.Received("battle.action.unitChoose").Count > 0));
			var sent = server.Received("battle.action.unitChoose").Single();
			Assert.Equal(("g-7", 2001, 2, 1), ((string)sent["battleId"], (int)sent["idUnit"], (int)sent["indX"], (int)sent["indY"]));

			Push("client.battle.userUnitBoardAdd", new JsonObject { ["idUser"] = userId, ["x"] = 2, ["y"] = 1, ["unit"] = Unit(2001, 102, 4) });
			var bigPlace = view.bigCardsStateDriver.ourPlayer.cards.Single(item => item.position == new Point(2, 1));
			Assert.True(RunUntil(() => bigPlace.IsOccupiedByUnitWithId(2001)));
			Assert.Equal("Archer", Title(bigPlace));
			Assert.True(place.IsOccupiedByUnitWithId(2001));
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

		[Fact]
		public void GivingUpIsConfirmedSentAndTheFinishWindowLeadsOn()
		{
			var view = StartBattle();
			view.SendGiveUp();
			Assert.True(RunUntil(() => Shown<WndSurrender>() != null));
			Shown<WndSurrender>().onYes();
			Assert.True(RunUntil(() => server.Received("battle.action.giveup").Count > 0));

			Push("client.user.event", new JsonObject
			{
				["id"] = 77, ["type"] = "FinishBattle",
				["params"] = new JsonObject { ["resultBattle"] = "lose", ["cupsEarned"] = -10, ["cups"] = 30, ["currentArena"] = 1, ["nextArena"] = 2 },
			});
			Push("client.battle.battleFinish", new JsonObject { ["idWinner"] = OpponentId, ["idPlayerGiveup"] = userId, ["duration"] = 60 });
			Assert.True(RunUntil(() => Shown<WndWinLooseBattle>() != null));
			var window = Shown<WndWinLooseBattle>();
			Assert.True(window.LooseGameObjects[0].activeSelf);
			Assert.Equal("-10", window.CupsAdded.labels[0].text);

			window.OnOkButtonPressed();
			Assert.True(RunUntil(() => server.Received("battle.finish").Count > 0));
			Assert.Equal(77, (int)server.Received("battle.finish").Single()["id"]);
			Assert.True(RunUntil(() => ActiveSceneIs("Journey")));
			Assert.Null(Model().activeBattleRequest);
		}
	}
}
