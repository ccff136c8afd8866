using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Components.Loading;
using M3;
using M3.Components;
using Model;
using NorleTia.WinSystem;
using UI.Windows.Match3;
using UI.Windows.Match3.Puzzle;
using Tutorial;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The match-3 jobs from the program's start, against the server stand-in.</summary>
	public class Match3JobTests : StartedGameTest
	{
		/// <summary>
		/// Column-major: one array per x, each holding height colours from y = 0; a 6x6 field gives
		/// 6 arrays of 6.
		/// </summary>
		static JsonArray Columns(Field field)
		{
			var columns = new JsonArray();
			for (int x = 0; x < field.width; x++)
				columns.Add(new JsonArray(Enumerable.Range(0, field.height).Select(y => (JsonNode)(int)field[x, y]).ToArray()));
			return columns;
		}

		static JsonObject Board(Field field, int seed, Colors[] colors)
		{
			return new JsonObject
			{
				["width"] = field.width, ["height"] = field.height, ["seed"] = seed, ["field"] = Columns(field),
				["colors"] = new JsonArray(colors.Select(c => (JsonNode)(int)c).ToArray()),
			};
		}

		/// <summary>
		/// The opponent's user id; it has no units on the board.
		/// </summary>
		const long BotId = 9;
		static readonly Colors[] BoardColors = { Colors.Blue, Colors.Green, Colors.Navy, Colors.Red };

		/// <summary>
		/// A 6x6 board with no match, colour (x + 2y) mod 4: rows 0 and 2 are the same, so the gem at (x + 2, 1) dragged
		/// two cells left ("LL") makes a column of three at x.
		/// </summary>
		static Field StartField()
		{
			var field = new Field(6, 6);
			// Colour (x + 2y) mod 4: neighbours in a row differ by 1 and in a column by 2, so no
			// two neighbours match. (2, 1) gives 4 mod 4 = Blue; column 0 holds Blue, Navy, Blue,
			// so Blue dragged to (0, 1) makes three.
			foreach (var p in field.validPoints) field[p] = BoardColors[(p.x + 2 * p.y) % 4];
			return field;
		}

		/// <summary>Boot, a battle the server reports as active, the battle scene, and its first state with the board.</summary>
		Match3Driver StartBattleWithBoard(Field field, int seed)
		{
			BootNewUser();
			long userId = Model().userInfo.userId;
			// An active battle report creates the battle request the view loader needs.
			server.Push(userId, "client.battle.battleActiveInfo", new JsonObject { ["idArena"] = 1, ["idGame"] = "g-1" });
			Assert.True(RunUntil(() => Model().activeBattleRequest != null));
			ViewLoader.LoadNeededView();
			Assert.True(RunUntil(() => server.Received("battle.action.start").Count > 0));
			Assert.True(ActiveSceneIs("BattleScene"));
			JsonObject Player(long id) => new JsonObject
			{
				["id"] = id, ["name"] = "P" + id, ["cups"] = 0, ["mana"] = 3, ["unitsCount"] = 8,
				["hero"] = new JsonObject
				{
					["id"] = id + 500, ["health"] = 20, ["idFaction"] = 1, ["fatigueNext"] = 0, ["effects"] = new JsonArray(),
					["spellPrice"] = 5, ["spellProgress"] = 0, ["spell"] = new JsonObject { ["idDictionary"] = 106 },
				},
			};
			// The user is the current player, so the move is theirs.
			server.Push(userId, "client.battle.battleState", new JsonObject
			{
				["id"] = "g-1", ["round"] = 1, ["idPlayerCurrent"] = userId, ["gameType"] = "pvp",
				["boardMatch3"] = Board(field, seed, BoardColors),
				["players"] = new JsonArray(Player(userId), Player(BotId)),
				["boardUnits"] = new JsonArray(
					new JsonObject { ["idUser"] = userId, ["cells"] = new JsonArray(new JsonObject
					{
						["x"] = 0, ["y"] = 0, ["unit"] = new JsonObject
						{
							["id"] = 1000, ["idDictionary"] = 101, ["health"] = 4, ["healthMaxDelta"] = 0, ["attack"] = 2,
							["attackType"] = "melee", ["heal"] = 0, ["healType"] = "none", ["attackBase"] = 2, ["healBase"] = 0,
							["effects"] = new JsonArray(), ["options"] = new JsonObject(),
						},
					}) },
					new JsonObject { ["idUser"] = BotId, ["cells"] = new JsonArray() }),
			});
			var driver = Object.FindObjectOfType<Match3Driver>();
			Assert.True(RunUntil(() => driver.isInitialized));
			return driver;
		}

		[Fact]
		public void PlayersDragIsPlayedOnTheBoardAndSentAsTheMove()
		{
			var driver = StartBattleWithBoard(StartField(), 1234);
			// Fields are compared by ToString; StartField builds a new one each call.
			Assert.Equal(StartField().ToString(), driver.Field.GetField().ToString());
			driver.ResumeUserInteractions(); // what the match-3 phase of doAction does (BattleModelEventsHandler)

			// (2, 1) through (1, 1) to (0, 1): two steps left, "LL".
			Drag(driver.Field, new Point(2, 1), new Point(1, 1), new Point(0, 1));
			RunUntil(() => !driver.AnimationPlayer.isRunning && server.Received("battle.action.match3").Count > 0);

			Assert.Single(server.Received("battle.action.beginMatch3"));
			var parts = server.Received("battle.action.match3Partial").Concat(server.Received("battle.action.match3")).ToList();
			Assert.All(parts, part => Assert.Equal("g-1", (string)part["battleId"]));
			// The parts are numbered 0, 1, 2, ... in the order sent.
			Assert.Equal(Enumerable.Range(0, parts.Count), parts.Select(part => (int)part["order"]));
			Assert.Equal(new[] { 2, 1 }, new[] { (int)parts[0]["indX"], (int)parts[0]["indY"] });
			// The path may be split across partial parts; joined, it is the whole path.
			Assert.Equal("LL", string.Concat(parts.Select(part => (string)part["locationsString"])));
			// The board stays disabled once the move is sent.
			Assert.False(driver.Field.isEnabled);

			// The same field, seed and colours reproduce the refill, so the boards must match cell
			// for cell.
			var expected = new M3.Game(StartField(), new ColorGenerator(1234, BoardColors));
			Assert.NotNull(expected.MoveAndCollapse(new Move(new Point(2, 1), "LL")));
			Assert.Equal(expected.field.ToString(), driver.game.field.ToString());
			Assert.Equal(expected.field.ToString(), driver.Field.GetField().ToString());
		}

		[Fact]
		public void OpponentsTurnIsReplayedAndCheckedAgainstTheServersField()
		{
			var driver = StartBattleWithBoard(StartField(), 99);
			var errors = new List<string>();
			Application.LogCallback record = (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
			Application.logMessageReceived += record;

			// The bot's game starts from the same field and seed as the driver's.
			var bot = new M3.Game(StartField(), new ColorGenerator(99, BoardColors));
			JsonObject Turn(Field resulting)
			{
				// Each call plays one more move on the bot's game, so the second turn follows the
				// first.
				bot.MoveAndCollapse(new Move(new Point(3, 1), "LL"));
				return new JsonObject
				{
					["idUser"] = BotId, ["startX"] = 3, ["startY"] = 1, ["path"] = "LL", ["isBot"] = true,
					["field"] = Board(resulting ?? bot.field, bot.colorGenerator.GetCurrentState(), BoardColors),
				};
			}
			server.Push(Model().userInfo.userId, "client.battle.userMatch3Turn", Turn(null));
			RunUntil(() => driver.game.field.ToString() == bot.field.ToString() && !driver.AnimationPlayer.isRunning, 10);
			Assert.Equal(bot.field.ToString(), driver.Field.GetField().ToString());
			Assert.Empty(errors);

			// A server field that the rules do not give is a broken game: the game restarts with an error.
			var wrong = new Field(6, 6);
			foreach (var p in wrong.validPoints) wrong[p] = Colors.Blue;
			server.Push(Model().userInfo.userId, "client.battle.userMatch3Turn", Turn(wrong));
			// The wrong field breaks the replay's check, which logs this error.
			Assert.True(RunUntil(() => errors.Contains("Logic state not the same"), 10));
			Application.logMessageReceived -= record;
		}

		[Fact]
		public void MoveHintShowsTheSolversPathAfterAWaitAndGoesWithTheNextMove()
		{
			var driver = StartBattleWithBoard(StartField(), 5);
			Match3FieldPathHiliteFloor[] Shown() => driver.Field.GetComponentsInChildren<Match3FieldPathHiliteFloor>();
			float asked = Time.time;
			// The match-3 phase: the hint looks for a move that meets the demand of the player's unit (3 Blue).
			server.Push(Model().userInfo.userId, "client.battle.doAction", new JsonObject { ["action"] = "match3", ["params"] = new JsonObject() });
			Assert.True(RunUntil(() => Shown().Length > 0, 10));
			// The hint appears no sooner than 5 after the match-3 phase begins.
			Assert.True(Time.time - asked >= 5);
			// A path of more than one cell shows at least two highlights.
			Assert.True(RunUntil(() => Shown().Length >= 2, 5));

			driver.ResumeUserInteractions();
			Drag(driver.Field, new Point(2, 1), new Point(1, 1), new Point(0, 1));
			EngineLoop.Step(0.05f);
			// The next move removes the hint within a short step.
			Assert.Empty(Shown());
		}

		/// <summary>
		/// The tutorial "make exact move": the server's hint match3Path starts two tutorials, the higher priority first
		/// (it allocates the hint that the other shows); the drag is held to the hinted path.
		/// </summary>
		[Fact]
		public void ExactMoveTutorialHoldsTheDragToTheHintedPath()
		{
			var driver = StartBattleWithBoard(StartField(), 5);
			var begun = new List<string>();
			// "[TS] Begin: " is 12 characters: 4 + 1 + 6 + 1, so the substring is the tutorial's
			// name.
			Application.LogCallback record = (message, stack, type) => { if (message.StartsWith("[TS] Begin: ")) begun.Add(message.Substring(12)); };
			Application.logMessageReceived += record;
			var events = new List<string>();
			Model().tutorialSystem.tutorialEvents += events.Add;

			server.Push(Model().userInfo.userId, "client.battle.tutorialHints", new JsonObject
			{
				["data"] = new JsonObject
				{
					["match3Path"] = new JsonObject { ["x"] = 2, ["y"] = 1, ["path"] = "LL", ["nextColors"] = new JsonArray(1, 2, 3) },
				},
			});
			// The path is shown (the tutorial's first "wrongMatch3Move") and the hint told once both scenarios ran.
			Assert.True(RunUntil(() => begun.Count == 2 && events.Contains("wrongMatch3Move") && Object.FindObjectOfType<TutorialHintView>()?.gameObject.activeSelf == true));
			Assert.Equal(new[] { "battleMakeExactMove", "battleMakeExactMoveShow" }, begun);
			Application.logMessageReceived -= record;

			// A move off the hinted path is refused: the board stays, nothing is sent, the tutorial says so again.
			driver.ResumeUserInteractions();
			// (0, 0) to (1, 0) is off the hinted path from (2, 1).
			Drag(driver.Field, new Point(0, 0), new Point(1, 0));
			RunUntil(() => !driver.AnimationPlayer.isRunning);
			// The first wrongMatch3Move came with the hint; this refusal is the second.
			Assert.Equal(2, events.Count(e => e == "wrongMatch3Move"));
			Assert.Equal(StartField().ToString(), driver.game.field.ToString());

			Drag(driver.Field, new Point(2, 1), new Point(1, 1), new Point(0, 1));
			Assert.True(RunUntil(() => server.Received("battle.action.match3").Count > 0));
			Assert.Contains("correctMatch3Move", events);
			Assert.Equal("LL", string.Concat(server.Received("battle.action.match3Partial").Concat(server.Received("battle.action.match3"))
				.Select(part => (string)part["locationsString"])));
			// The show tutorial is stored as done through a user option.
			Assert.True(RunUntil(() => server.Received("user.option.set").Any(o => (string)o["key"] == "tc.battleMakeExactMoveShow")));
		}

		[Fact]
		public void PuzzleBoardPlaysThePuzzlesFieldAndChecksItsColourGoal()
		{
			BootNewUser();
			EnterTheLobby();
			var model = Model();
			var puzzles = model.profileController.puzzleController;
			// What the puzzle list does with the puzzle it started (PuzzleListWindow.PuzzleStartHandler).
			puzzles.OnPuzzleStarted += puzzle => WinManager.instance.ShowWindow(
				new PuzzleSolveWindowInfo(puzzle, puzzles, model.catalog.puzzlesCollection, model.catalog));
			puzzles.StartPuzzle(1);
			PuzzleSolveWindow window = null;
			Assert.True(RunUntil(() => (window = Object.FindObjectOfType<PuzzleSolveWindow>()) != null));
			var driver = window.GetComponentInChildren<Match3Driver>();
			var tryAgain = window.transform.Find("TryAgain").gameObject;
			// Puzzle 1 has Green at (0, 1), the cell the hint's move uses.
			Assert.Equal(Colors.Green, driver.game.field[0, 1]);

			// A move with no match: the goal (3 Green) is not met, the attempt counts no step and try-again shows.
			Drag(driver.Field, new Point(0, 0), new Point(1, 0));
			Assert.True(RunUntil(() => tryAgain.activeSelf));
			// The failed attempt is reported with no steps.
			Assert.Equal(0, (int)server.Received("user.tutorial.finish").Single()["stepsMade"]);

			window.TryAgain();
			Assert.False(tryAgain.activeSelf);
			// Try-again restores the puzzle's field.
			Assert.Equal(Colors.Green, driver.Field.GetField()[0, 1]);
			// The hint's move: a column of three Green.
			Drag(driver.Field, new Point(0, 1), new Point(1, 1));
			Assert.True(RunUntil(() => server.Received("user.tutorial.finish").Count == 2));
			// The second finish report, for the solved attempt, counts one step.
			Assert.Equal(1, (int)server.Received("user.tutorial.finish")[1]["stepsMade"]);
			Assert.True(RunUntil(() => puzzles.GetPuzzleProgressById(1).progress == 3));
			Assert.True(RunUntil(() => WinManager.instance.IsWindowOpened((M3WindowType)EWindowType.PuzzleComplete)));
			Assert.False(tryAgain.activeSelf);
		}

		[Fact]
		public void SolverTaskFromTheServerIsSolvedAndItsResultSent()
		{
			BootNewUser();
			var colors = new[] { Colors.Blue, Colors.Green, Colors.Red, Colors.Yellow };
			var field = Field.RandomField(6, 6, colors);
			server.Push(Model().userInfo.userId, "client.service.match3Solver.task", new JsonObject
			{
				["idGame"] = "77",
				["token"] = "task-1",
				["board"] = new JsonObject
				{
					["width"] = 6, ["height"] = 6, ["field"] = Columns(field),
					["colors"] = new JsonArray(colors.Select(c => (JsonNode)(int)c).ToArray()),
				},
				["goals"] = new JsonArray(
					new JsonArray(new JsonObject { ["color"] = (int)Colors.Navy, ["count"] = 3 }),
					new JsonArray(new JsonObject { ["color"] = (int)Colors.Red, ["count"] = 3 })),
			});
			Assert.True(RunUntil(() => server.Received("service.match3Solver.result").Count > 0));

			var result = server.Received("service.match3Solver.result").Single();
			Assert.Equal("ok", (string)result["status"]);
			Assert.Equal("task-1", (string)result["token"]);
			Assert.Equal("77", (string)result["gameId"]);
			// Navy is not on the board: the second goal list is the one used, and the path meets it.
			Assert.Equal((int)Colors.Red, (int)result["goalUsed"][0]["color"]);
			var path = new PointsPath(new Point((int)result["x"], (int)result["y"]), (string)result["rudlString"]);
			// GetTurn(0) holds the move's own matches, taken before any refill, so the generator's
			// seed and colours do not change them.
			var turns = new M3.Game(field, new ColorGenerator(1, Colors.Blue, Colors.Green)).MoveAndCollapse(new Move(path));
			Assert.True(turns.GetTurn(0).matches.GetMatchSummaries().Single(m => m.Color == Colors.Red).Count >= 3);
		}
	}
}
