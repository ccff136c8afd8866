// Stand-in for the game's server (not available here): the battle, one per user, in memory, against a bot
// (data/battle.json). It speaks the protocol of the client's BattleRequest, BattleContext and BattleEvents: the battle
// state, the phases of the player's turn (unitChoose, unitMove when the player has units on the board, match3) and the
// bot's turn, whose match-3 move the player's own client finds (client.service.match3Solver.task). Match-3 moves are
// replayed with the game's own rules (M3.Game); the actions after a move come from battle.json's scripted list. A side's
// hero ability charges with the gems its moves clear and, cast, hits an enemy unit for battle.json's spellDamage. The
// player's phase timers run on the server: one that runs out skips its phase (timerIsUp) and speeds up the next ones until
// the player says "I am here". The battle ends when a hero falls or a player gives up: cups, a chest, a new arena or the
// next PVE opponent for a win (battle.json's win and lose). No other rule is played: no mana spent, no damage to units but
// the ability's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using M3;
using UI.Battle.VisualModel;

namespace GameServer
{
	/// <summary>A card of a battle: in a player's deck (the hand is its first cards), or on the board at x, y.</summary>
	sealed class BattleCard
	{
		public int id, x, y, health;
		public JsonObject unit;
	}

	sealed class BattleSide
	{
		public long id, cups;
		public string name;
		public int heroId, heroHealth, idFaction, spellProgress;
		public readonly List<BattleCard> deck = new List<BattleCard>();
		public readonly List<BattleCard> board = new List<BattleCard>();
	}

	sealed class Battle
	{
		public string id;
		public long number, pveOpponent; // pveOpponent 0: PvP
		public int journeyStep;          // the journey's Battle step the battle was started at (0: none)
		public int arenaId, round = 1, seed;
		public readonly DateTime started = DateTime.UtcNow;
		public BattleSide user, bot;
		public string phase = "unitChoose"; // the player's unitChoose, unitMove or match3; "bot" (the bot's turn); "over"
		public Field field;
		public Colors[] colors;
		public string solverToken;
		public int timerNumber; // the player's timers started so far: a timer that runs out counts only while it is the last
		public bool speedUp;    // the player let a timer run out: the timers are shorter until battle.action.iAmHere
		public readonly List<JsonObject> moveParts = new List<JsonObject>(); // match3Partial packets of the move so far
	}

	public sealed partial class StandInServer
	{
		readonly Dictionary<long, Battle> _battles = new Dictionary<long, Battle>();
		long _nextBattle;

		// ---- Start, cancel, state, end ----

		void BattleStart(Request r, long pveOpponent)
		{
			var deck = r.user.decks.FirstOrDefault(d => d.id == r.user.currentDeckId);
			if (deck == null)
			{
				Log("  the user has no current deck: not answered");
				return;
			}
			var b = new Battle { number = ++_nextBattle, arenaId = r.user.idArena, pveOpponent = pveOpponent };
			b.id = "battle-" + b.number;
			var nextId = 100;
			var bot = _data.battle["bot"];
			b.user = Side(r.user.id, r.user.name, r.user.cups, 1, deck.factionId, deck.units, ref nextId);
			b.bot = Side(Json.Long(bot, "id"), Json.Str(bot, "name"), Json.Long(bot, "cups"), 2, Json.Int(bot, "idFaction"), Json.Ints(bot, "units"), ref nextId);
			var arena = _data.arenas.FirstOrDefault(a => Json.Int(a, "id") == b.arenaId) ?? _data.arenas[0];
			b.colors = Json.Ints(arena, "fieldColors").Select(c => (Colors)c).ToArray();
			// A field with no match, filled from the generator that the client goes on with (seed: its state after the fill).
			var generator = new ColorGenerator(r.user.random.Next(), b.colors);
			do
			{
				b.field = new Field(Json.Int(arena, "fieldWidth"), Json.Int(arena, "fieldHeight"));
				b.field.Fill(generator);
			} while (MatchFinder.FindMatches(b.field, 3) != null);
			b.seed = generator.GetCurrentState();
			if (Json.Str(_data.JourneyStep(r.user.journeyStage)?["data"], "completionType") == "Battle") b.journeyStep = r.user.journeyStage;
			_battles[r.user.id] = b;
			var found = new JsonObject { ["idArena"] = b.arenaId, ["idGame"] = b.id };
			if (matchmakingSeconds <= 0)
			{
				r.Reply("client.battle.battleActiveInfo", found);
				return;
			}
			var userId = r.user.id;
			Task.Delay(TimeSpan.FromSeconds(matchmakingSeconds)).ContinueWith(_ =>
			{
				Battle current;
				lock (_gate)
					if (!_battles.TryGetValue(userId, out current) || current != b) return;
				Push(userId, "client.battle.battleActiveInfo", found);
			});
		}

		/// <summary>Seconds the matchmaking takes before the opponent is found (0, the default: at once).</summary>
		public double matchmakingSeconds { get; set; }

		BattleSide Side(long id, string name, long cups, int heroId, int idFaction, int[] units, ref int nextId)
		{
			var side = new BattleSide { id = id, name = name, cups = cups, heroId = heroId, idFaction = idFaction, heroHealth = Json.Int(_data.battle["hero"], "health") };
			foreach (var unit in units.Select(_data.Unit).Where(u => u != null))
				side.deck.Add(new BattleCard { id = nextId++, unit = unit, health = Json.Int(unit, "health") });
			return side;
		}

		/// <summary>The client fires its own RequestCancelled (BattleRequest.CancelRequest) and waits for no answer.</summary>
		void BattleCancel(Request r)
		{
			if (_battles.Remove(r.user.id)) Log("  battle cancelled");
		}

		void BattleState(Request r, Battle b)
		{
			r.Reply("client.battle.battleState", StateJson(b));
			if (b.phase == "bot") r.Reply("client.battle.timers", TimersJson(b, b.bot, "match3"));
			else if (b.phase != "over") PlayerPhase(r, b, b.phase);
		}

		void GiveUp(Request r, Battle b)
		{
			r.Reply("client.battle.userGiveup", new JsonObject { ["idUser"] = b.user.id });
			Finish(r, b, b.bot, b.user);
		}

		/// <summary>
		/// The battle's end: the user's result event (read by the result window when battleFinish plays,
		/// BattleModelEventsHandler.ProcessBattleFinish), then battleFinish. PvP: a win gives battle.json's win cups (the
		/// arena above when they reach its cups: a NewArena event), its chest into the first free slot, its exp; a loss
		/// takes the lose cups, never below 0. PvE: a win defeats the current opponent, the next one becomes current, and
		/// the last one's defeat gives pve.json's prize chest. A journey battle: a JourneyBattleFinish event instead, with a
		/// win's reward (the battle step's unit ids), given when its BattleFinish step is finished.
		/// </summary>
		void Finish(Request r, Battle b, BattleSide winner, BattleSide gaveUp)
		{
			b.phase = "over";
			var u = r.user;
			var win = winner == b.user;
			var result = _data.battle[win ? "win" : "lose"];
			var e = AddEvent(u, b.journeyStep != 0 ? "JourneyBattleFinish" : b.pveOpponent != 0 ? "FinishBattlePve" : "FinishBattle");
			e.parameters["resultBattle"] = win ? "win" : "lose";
			var chestId = 0;
			if (b.journeyStep != 0)
				e.parameters["reward"] = win ? _data.JourneyStep(b.journeyStep)["data"]["reward"]?.DeepClone() : new JsonArray();
			else if (b.pveOpponent != 0)
			{
				if (win)
				{
					u.pveDefeated.Add(b.pveOpponent);
					var next = Items(_data.pve, "opponents").Select(o => Json.Long(o, "id")).FirstOrDefault(id => !u.pveDefeated.Contains(id));
					if (next != 0) u.pveOpponent = next;
					else chestId = Json.Int(_data.pve, "prizeChestId");
				}
				e.parameters["currentOpponent"] = b.pveOpponent;
				e.parameters["opponents"] = PveJson(u)["opponents"].DeepClone();
			}
			else
			{
				// The window shows the cups before the battle and those earned, towards the arena above the one it was in.
				var earned = win ? Json.Int(result, "cups") : -Math.Min(u.cups, Json.Int(result, "cups"));
				var arenaCups = Json.Int(_data.arenas.FirstOrDefault(a => Json.Int(a, "id") == u.idArena), "cups");
				var nextArena = _data.arenas.Where(a => Json.Int(a, "cups") > arenaCups).OrderBy(a => Json.Int(a, "cups")).FirstOrDefault();
				e.parameters["cups"] = u.cups;
				e.parameters["cupsEarned"] = earned;
				e.parameters["currentArena"] = u.idArena;
				e.parameters["nextArena"] = Json.Int(nextArena, "id");
				u.cups += earned;
				var arena = _data.arenas.Where(a => Json.Int(a, "cups") <= u.cups).OrderBy(a => Json.Int(a, "cups")).LastOrDefault();
				if (arena != null && Json.Int(arena, "cups") > arenaCups)
				{
					u.idArena = Json.Int(arena, "id");
					var newArena = AddEvent(u, "NewArena");
					newArena.parameters["arenaId"] = u.idArena;
					r.Reply("client.user.event", newArena.ToJson());
				}
				e.parameters["expEarned"] = Json.Int(result, "exp");
				if (win) chestId = Json.Int(result, "chestId");
			}
			var slot = Enumerable.Range(1, 4).FirstOrDefault(i => !u.events.Any(x => x.type == "ChestBattle" && Json.Int(x.parameters, "slot") == i));
			if (chestId != 0 && slot != 0)
			{
				var chest = AddEvent(u, "ChestBattle");
				chest.parameters["chestId"] = chestId;
				chest.parameters["slot"] = slot;
				chest.parameters["isTutorial"] = false;
				r.Reply("client.user.event", chest.ToJson());
			}
			if (b.journeyStep == 0)
			{
				e.parameters["chestId"] = slot != 0 ? chestId : 0;
				e.parameters["slot"] = chestId != 0 ? slot : 0;
			}
			r.Reply("client.user.event", e.ToJson());
			r.Reply("client.user.profile", ProfileJson(u));
			if (b.pveOpponent != 0) r.Reply("client.user.pve.status", PveJson(u));
			r.Reply("client.battle.battleFinish", new JsonObject
			{
				["idWinner"] = winner.id, ["idPlayerGiveup"] = gaveUp?.id ?? 0, ["duration"] = (long)(DateTime.UtcNow - b.started).TotalSeconds,
			});
		}

		/// <summary>battle.finish, battle.finishPve: the result window closed; its event goes, and so does the battle.</summary>
		void BattleFinished(Request r, string eventType)
		{
			DeleteEvent(r, eventType);
			if (_battles.Remove(r.user.id)) Log("  battle closed");
		}

		// ---- The player's turn ----

		void PlayerPhase(Request r, Battle b, string phase)
		{
			b.phase = phase;
			PlayerTimer(r, b);
			JsonNode args = new JsonObject();
			if (phase == "unitChoose")
				args = new JsonObject { ["units"] = new JsonArray(Hand(b.user).Select(c => (JsonNode)ChoiceJson(b, c)).ToArray()), ["spell"] = HeroAbilityJson(b) };
			else if (phase == "unitMove")
				args = new JsonArray(b.user.board.Select(c => (JsonNode)new JsonObject { ["idUnit"] = c.id, ["cells"] = CellsJson(MoveCells(b.user, c)) }).ToArray());
			r.Reply("client.battle.doAction", new JsonObject { ["action"] = phase, ["params"] = args });
		}

		/// <summary>
		/// The player's timer of the current phase, sent and started: when it runs out with the phase unchanged, timerIsUp
		/// and the phase skipped, and the next timers are sped up.
		/// </summary>
		void PlayerTimer(Request r, Battle b)
		{
			var phase = b.phase;
			var state = phase == "match3" ? "match3" : "units";
			var timers = TimersJson(b, b.user, state);
			r.Reply("client.battle.timers", timers);
			var number = ++b.timerNumber;
			var userId = b.user.id;
			Task.Delay(TimeSpan.FromSeconds(Json.Int(timers["timers"][0], "total") * timerScale)).ContinueWith(_ => RunFor(userId, t =>
			{
				Battle current;
				if (!_battles.TryGetValue(userId, out current) || current != b || b.timerNumber != number || b.phase != phase) return;
				t.Reply("client.battle.timerIsUp", new JsonObject { ["timerType"] = state, ["idUser"] = userId });
				b.speedUp = true;
				b.moveParts.Clear();
				SkipAction(t, b);
			}));
		}

		/// <summary>The "are you here" window's button: the timers are normal again, the current phase's restarted.</summary>
		void IAmHere(Request r, Battle b)
		{
			b.speedUp = false;
			if (b.phase == "unitChoose" || b.phase == "unitMove" || b.phase == "match3") PlayerTimer(r, b);
		}

		void UnitChoose(Request r, Battle b)
		{
			var card = Hand(b.user).FirstOrDefault(c => c.id == Json.Int(r.parameters, "idUnit"));
			var cell = new Point(Json.Int(r.parameters, "indX"), Json.Int(r.parameters, "indY"));
			if (card == null || !FreeCells(b.user, Json.Str(card.unit, "boardAdd")).Contains(cell))
			{
				Log("  no such card in the hand, or it may not stand at " + cell + ": not answered");
				return;
			}
			Place(r, b.user, card, cell);
			AfterChoice(r, b);
		}

		/// <summary>The client sends the hand card's id under the key idUnitDictionary (BattleContext.SpellChoose).</summary>
		void SpellChoose(Request r, Battle b)
		{
			var hand = Hand(b.user);
			var index = hand.FindIndex(c => c.id == Json.Int(r.parameters, "idUnitDictionary") && Json.Str(c.unit, "type") == "Spell");
			if (index < 0)
			{
				Log("  no such spell in the hand: not answered");
				return;
			}
			b.user.deck.Remove(hand[index]);
			r.Reply("client.battle.userSpellApply", new JsonObject
			{
				["idUser"] = b.user.id, ["idUnitDictionary"] = Json.Int(hand[index].unit, "id"), ["index"] = index, ["idUnit"] = hand[index].id,
			});
			AfterChoice(r, b);
		}

		/// <summary>The charged ability cast on the enemy unit the client names (idTarget).</summary>
		void SpellHeroChoose(Request r, Battle b)
		{
			var target = b.bot.board.FirstOrDefault(c => c.id == Json.Int(r.parameters, "idTarget", -1));
			if (b.user.spellProgress < Json.Int(_data.battle["hero"], "spellPrice") || target == null)
			{
				Log("  the ability is not charged, or no enemy unit " + Json.Int(r.parameters, "idTarget", -1) + ": not answered");
				return;
			}
			CastHeroAbility(r, b.user, b.bot, target);
			AfterChoice(r, b);
		}

		/// <summary>The ability applied (userSpellHeroApply), then its hit on the target as an Attack battle action; a unit at 0 leaves the board.</summary>
		void CastHeroAbility(Request r, BattleSide side, BattleSide enemy, BattleCard target)
		{
			side.spellProgress = 0;
			var damage = Json.Int(_data.battle["hero"], "spellDamage");
			target.health = Math.Max(0, target.health - damage);
			if (target.health == 0) enemy.board.Remove(target);
			r.Reply("client.battle.userSpellHeroApply", new JsonObject { ["idUser"] = side.id, ["idUnitDictionary"] = HeroSpell(side) });
			var hit = new JsonObject { ["batch"] = 0, ["act"] = "Attack", ["idTarget"] = target.id, ["value"] = damage, ["health"] = target.health };
			r.Reply("client.battle.battleActions", new JsonObject { ["idUser"] = side.id, ["actions"] = new JsonArray(hit) });
		}

		void AfterChoice(Request r, Battle b)
		{
			PlayerPhase(r, b, b.user.board.Count > 0 ? "unitMove" : "match3");
		}

		void UnitMove(Request r, Battle b)
		{
			foreach (var location in Items(r.parameters, "boardLocations"))
			{
				var card = b.user.board.FirstOrDefault(c => c.id == Json.Int(location, "idUnit"));
				var cell = new Point(Json.Int(location, "locationX"), Json.Int(location, "locationY"));
				if (card == null || !MoveCells(b.user, card).Contains(cell))
				{
					Log("  unit " + Json.Int(location, "idUnit") + " may not move to " + cell + ": stays");
					continue;
				}
				card.x = cell.x;
				card.y = cell.y;
				r.Reply("client.battle.userUnitBoardMove", new JsonObject { ["idUnit"] = card.id, ["x"] = cell.x, ["y"] = cell.y, ["idUser"] = b.user.id });
			}
			PlayerPhase(r, b, "match3");
		}

		void SkipAction(Request r, Battle b)
		{
			if (b.phase == "unitChoose") AfterChoice(r, b);
			else if (b.phase == "unitMove") PlayerPhase(r, b, "match3");
			else EndPlayerTurn(r, b);
		}

		/// <summary>The final packet of a move: the move is the first packet's cell and the packets' paths joined in order.</summary>
		void Match3(Request r, Battle b)
		{
			b.moveParts.Add(r.parameters);
			var parts = b.moveParts.OrderBy(p => Json.Int(p, "order")).ToList();
			b.moveParts.Clear();
			var start = new Point(Json.Int(parts[0], "indX"), Json.Int(parts[0], "indY"));
			r.Reply("client.battle.userMatch3Turn", PlayMove(b, b.user, start, string.Concat(parts.Select(p => Json.Str(p, "locationsString")))));
			EndPlayerTurn(r, b);
		}

		void EndPlayerTurn(Request r, Battle b)
		{
			r.Reply("client.battle.battleActions", ActionsJson(b.user, b.bot));
			if (b.bot.heroHealth == 0)
			{
				Finish(r, b, b.user, null);
				return;
			}
			r.Reply("client.battle.turnFinish", TurnJson(b.user, b.round));
			// The bot's turn: it places its first card that has a free cell; its match-3 move is asked of the player's own
			// client (the game's solver service) and played when the answer comes (SolverResult).
			b.phase = "bot";
			r.Reply("client.battle.turnStart", TurnJson(b.bot, b.round));
			var hand = Hand(b.bot).Select(c => (JsonNode)new JsonObject { ["count"] = 1, ["isViewed"] = false }).ToArray();
			r.Reply("client.battle.opponentState", new JsonObject
			{
				["state"] = "unitChoose", ["params"] = new JsonObject { ["deckSize"] = b.bot.deck.Count, ["units"] = new JsonArray(hand) },
			});
			r.Reply("client.battle.timers", TimersJson(b, b.bot, "units"));
			// Its charged ability, on the player's first unit.
			if (b.bot.spellProgress >= Json.Int(_data.battle["hero"], "spellPrice") && b.user.board.Count > 0)
				CastHeroAbility(r, b.bot, b.user, b.user.board[0]);
			var card = Hand(b.bot).FirstOrDefault(c => FreeCells(b.bot, Json.Str(c.unit, "boardAdd")).Count > 0);
			if (card != null) Place(r, b.bot, card, FreeCells(b.bot, Json.Str(card.unit, "boardAdd"))[0]);
			r.Reply("client.battle.opponentState", new JsonObject { ["state"] = "match3", ["params"] = new JsonObject() });
			r.Reply("client.battle.timers", TimersJson(b, b.bot, "match3"));
			// Goals: the colour demands of the bot's units on the board, else three of the first colour.
			var goals = b.bot.board.Select(c => c.unit["colors"]?.DeepClone()).Where(g => g != null).ToList();
			if (goals.Count == 0) goals.Add(new JsonArray(new JsonObject { ["color"] = (int)b.colors[0], ["count"] = 3 }));
			b.solverToken = b.id + "-" + b.round;
			r.Reply("client.service.match3Solver.task", new JsonObject
			{
				["idGame"] = b.id, ["token"] = b.solverToken, ["board"] = BoardJson(b, null), ["goals"] = new JsonArray(goals.ToArray()),
			});
		}

		// ---- The bot's turn ----

		/// <summary>service.match3Solver.result: the bot's move when it answers the battle's task (else only logged).</summary>
		void SolverResult(Request r)
		{
			Battle b;
			if (!_battles.TryGetValue(r.user.id, out b) || b.phase != "bot" || b.solverToken != Json.Str(r.parameters, "token"))
			{
				Log("  solver result: " + r.parameters.ToJsonString());
				return;
			}
			var start = new Point(Json.Int(r.parameters, "x"), Json.Int(r.parameters, "y"));
			var path = Json.Str(r.parameters, "rudlString");
			if (Json.Str(r.parameters, "status") != "ok" && !FirstMatchingSwap(b, out start, out path))
				Log("  no move for the bot: it skips");
			else
				r.Reply("client.battle.userMatch3Turn", PlayMove(b, b.bot, start, path));
			r.Reply("client.battle.battleActions", ActionsJson(b.bot, b.user));
			if (b.user.heroHealth == 0)
			{
				Finish(r, b, b.bot, null);
				return;
			}
			r.Reply("client.battle.turnFinish", TurnJson(b.bot, b.round));
			b.round++;
			r.Reply("client.battle.turnStart", TurnJson(b.user, b.round));
			b.phase = "unitChoose";
			r.Reply("client.battle.battleState", StateJson(b));
			PlayerPhase(r, b, b.phase);
		}

		static bool FirstMatchingSwap(Battle b, out Point start, out string path)
		{
			foreach (var p in b.field.validPoints)
				foreach (var step in new[] { Direction.Rigth, Direction.Down })
				{
					start = p;
					path = step == Direction.Rigth ? "R" : "D";
					if (b.field.isPointValid(PointsPath.MakeStep(p, step))
						&& new M3.Game(b.field, new ColorGenerator(b.seed, b.colors)).MoveAndCollapse(new Move(p, path)) != null)
						return true;
				}
			start = default(Point);
			path = null;
			return false;
		}

		// ---- Shared ----

		/// <summary>
		/// Plays a move on the battle's field with the game's rules (each gem it clears charges the mover's ability, up to
		/// its price); the userMatch3Turn that reports it.
		/// </summary>
		JsonObject PlayMove(Battle b, BattleSide side, Point start, string path)
		{
			var seedBefore = b.seed;
			var game = new M3.Game(b.field, new ColorGenerator(b.seed, b.colors));
			var turns = game.MoveAndCollapse(new Move(start, path));
			var cleared = turns == null ? 0 : Enumerable.Range(0, turns.Count).Sum(i => turns.GetTurn(i).fill.Count());
			side.spellProgress = Math.Min(Json.Int(_data.battle["hero"], "spellPrice"), side.spellProgress + cleared);
			b.field = game.field;
			b.seed = game.colorGenerator.GetCurrentState();
			return new JsonObject
			{
				["idUser"] = side.id, ["startX"] = start.x, ["startY"] = start.y, ["path"] = path, ["isBot"] = side == b.bot,
				["field"] = BoardJson(b, seedBefore),
			};
		}

		/// <summary>What each unit on the mover's board does after the move: battle.json's actions, against the other hero.</summary>
		JsonObject ActionsJson(BattleSide side, BattleSide target)
		{
			var actions = new JsonArray();
			var batch = 0;
			foreach (var card in side.board.OrderBy(c => c.y).ThenBy(c => c.x))
			{
				foreach (var script in Items(_data.battle, "actions"))
				{
					var value = Json.Int(card.unit, "attack");
					target.heroHealth = Math.Max(0, target.heroHealth - value);
					actions.Add(new JsonObject
					{
						["idUnit"] = card.id, ["batch"] = batch, ["act"] = Json.Str(script, "act"), ["idHero"] = target.heroId,
						["idTarget"] = target.heroId, ["value"] = value, ["health"] = target.heroHealth,
					});
				}
				batch++;
			}
			return new JsonObject { ["idUser"] = side.id, ["actions"] = actions };
		}

		List<BattleCard> Hand(BattleSide side)
		{
			return side.deck.Take(Json.Int(_data.battle, "handSize", 3)).ToList();
		}

		static void Place(Request r, BattleSide side, BattleCard card, Point cell)
		{
			side.deck.Remove(card);
			card.x = cell.x;
			card.y = cell.y;
			side.board.Add(card);
			r.Reply("client.battle.userUnitBoardAdd", new JsonObject { ["idUser"] = side.id, ["x"] = cell.x, ["y"] = cell.y, ["unit"] = UnitJson(card) });
		}

		/// <summary>
		/// The free cells of a side's board (3 x 2, the client's BoardInfo: x 0..2, y 0 the front line) in the rows that
		/// <paramref name="rows"/> (a UnitBoardPlace name) allows: Line1 the front, Line2 the back, Any both.
		/// </summary>
		static List<Point> FreeCells(BattleSide side, string rows)
		{
			var cells = new List<Point>();
			for (var y = 0; y < BoardInfo.FIELD_LINES; y++)
				for (var x = 0; x < BoardInfo.FIELD_WIDTH; x++)
					if ((rows == "Any" || rows == "Line" + (y + 1)) && !side.board.Any(c => c.x == x && c.y == y))
						cells.Add(new Point(x, y));
			return cells;
		}

		/// <summary>Where a unit on the board may move: a free cell of its row, or of any row when it flies.</summary>
		static List<Point> MoveCells(BattleSide side, BattleCard card)
		{
			return FreeCells(side, Json.Str(card.unit, "boardMove") == "Fly" ? "Any" : "Line" + (card.y + 1));
		}

		int HeroSpell(BattleSide side)
		{
			return Json.Int(Items(_data.battle["hero"], "spells").FirstOrDefault(s => Json.Int(s, "idFaction") == side.idFaction), "spell");
		}

		// ---- What the client reads ----

		JsonObject StateJson(Battle b)
		{
			return new JsonObject
			{
				["id"] = b.id, ["idExternal"] = b.number, ["round"] = b.round, ["idPlayerCurrent"] = b.phase == "bot" ? b.bot.id : b.user.id,
				["gameType"] = b.pveOpponent != 0 ? "pve" : "pvp", ["boardMatch3"] = BoardJson(b, null),
				["players"] = new JsonArray(PlayerJson(b.user), PlayerJson(b.bot)),
				["boardUnits"] = new JsonArray(BoardUnitsJson(b.user), BoardUnitsJson(b.bot)),
			};
		}

		JsonObject PlayerJson(BattleSide side)
		{
			var hero = _data.battle["hero"];
			return new JsonObject
			{
				["id"] = side.id, ["name"] = side.name, ["cups"] = side.cups, ["mana"] = Json.Int(hero, "mana"), ["unitsCount"] = side.deck.Count,
				["hero"] = new JsonObject
				{
					["id"] = side.heroId, ["health"] = side.heroHealth, ["idFaction"] = side.idFaction, ["fatigueNext"] = 0,
					["effects"] = new JsonArray(), ["spellPrice"] = Json.Int(hero, "spellPrice"), ["spellProgress"] = side.spellProgress,
					["spell"] = new JsonObject { ["idDictionary"] = HeroSpell(side) },
				},
			};
		}

		static JsonObject BoardUnitsJson(BattleSide side)
		{
			var cells = new JsonArray();
			for (var y = 0; y < BoardInfo.FIELD_LINES; y++)
				for (var x = 0; x < BoardInfo.FIELD_WIDTH; x++)
				{
					var cell = new JsonObject { ["x"] = x, ["y"] = y };
					var card = side.board.FirstOrDefault(c => c.x == x && c.y == y);
					if (card != null) cell["unit"] = UnitJson(card);
					cells.Add(cell);
				}
			return new JsonObject { ["idUser"] = side.id, ["cells"] = cells };
		}

		static JsonObject UnitJson(BattleCard card)
		{
			var unit = new JsonObject { ["id"] = card.id, ["idDictionary"] = Json.Int(card.unit, "id"), ["effects"] = new JsonArray(), ["options"] = new JsonObject() };
			foreach (var key in new[] { "type", "healthMaxDelta", "attack", "attackType", "heal", "healType", "attackBase", "healBase" })
				unit[key] = card.unit[key]?.DeepClone();
			unit["health"] = card.health;
			return unit;
		}

		/// <summary>A hand card as unitChoose offers it: may it be played (a spell always; a unit where it has a free cell).</summary>
		static JsonObject ChoiceJson(Battle b, BattleCard card)
		{
			var choice = UnitJson(card);
			var isSpell = Json.Str(card.unit, "type") == "Spell";
			var cells = isSpell ? new List<Point>() : FreeCells(b.user, Json.Str(card.unit, "boardAdd"));
			choice["canBeApplied"] = isSpell || cells.Count > 0 ? "yes" : "cantPlace";
			choice["cells"] = CellsJson(cells);
			if (isSpell)
			{
				choice["confirmType"] = "none";
				choice["targetHero"] = b.bot.heroId;
			}
			return choice;
		}

		/// <summary>The player's hero ability as unitChoose offers it: cast on an enemy unit once charged (none while not).</summary>
		JsonNode HeroAbilityJson(Battle b)
		{
			if (b.user.spellProgress < Json.Int(_data.battle["hero"], "spellPrice") || b.bot.board.Count == 0)
				return new JsonArray();
			var spell = HeroSpell(b.user);
			var ability = UnitJson(new BattleCard { id = spell, unit = _data.Unit(spell) });
			ability["canChoose"] = true;
			ability["confirmType"] = "unitChooseEnemy";
			ability["targets"] = new JsonArray(b.bot.board.Select(c => (JsonNode)c.id).ToArray());
			ability["cells"] = new JsonArray();
			return ability;
		}

		static JsonArray CellsJson(IEnumerable<Point> cells)
		{
			return new JsonArray(cells.Select(p => (JsonNode)new JsonArray(p.x, p.y)).ToArray());
		}

		/// <summary>The match-3 board: the field as columns of M3.Colors values, and the generator's state (seed).</summary>
		static JsonObject BoardJson(Battle b, int? seedBefore)
		{
			var columns = new JsonArray();
			for (var x = 0; x < b.field.width; x++)
				columns.Add(new JsonArray(Enumerable.Range(0, b.field.height).Select(y => (JsonNode)(int)b.field[x, y]).ToArray()));
			var board = new JsonObject
			{
				["width"] = b.field.width, ["height"] = b.field.height, ["seed"] = b.seed, ["field"] = columns,
				["colors"] = new JsonArray(b.colors.Select(c => (JsonNode)(int)c).ToArray()),
			};
			if (seedBefore != null) board["seedBefore"] = seedBefore.Value;
			return board;
		}

		/// <summary>
		/// The running side's timer (state: a TimerState name) with its full time (the player's shorter after one ran out:
		/// isSpeedUp until the player says "I am here"); the other side's is disabled. The player's timer comes first.
		/// </summary>
		JsonObject TimersJson(Battle b, BattleSide running, string state)
		{
			var speedUp = running == b.user && b.speedUp;
			var seconds = Json.Int(speedUp ? _data.battle["timers"]["speedUp"] : _data.battle["timers"], state);
			Func<BattleSide, JsonNode> timer = side => new JsonObject
			{
				["idUser"] = side.id, ["state"] = side == running ? state : "disabled", ["remain"] = side == running ? seconds : 0,
				["total"] = side == running ? seconds : 0, ["isSpeedUp"] = side == b.user && b.speedUp,
			};
			return new JsonObject { ["timers"] = new JsonArray(timer(b.user), timer(b.bot)) };
		}

		static JsonObject TurnJson(BattleSide side, int round)
		{
			return new JsonObject { ["idUser"] = side.id, ["round"] = round };
		}

		/// <summary>A handler for a battle.action.* method: the user's battle that the request's battleId names, in one of
		/// <paramref name="phases"/> (any when none); any other battleId or phase is logged and not answered.</summary>
		Action<Request> ForBattle(Action<Request, Battle> handler, params string[] phases)
		{
			return ForUser(r =>
			{
				Battle b;
				var id = Json.Str(r.parameters, "battleId");
				if (!_battles.TryGetValue(r.user.id, out b) || b.id != id)
					Log("  " + r.method + ": the user has no battle " + id + ", not answered");
				else if (phases.Length > 0 && !phases.Contains(b.phase))
					Log("  " + r.method + " in the phase " + b.phase + ": not answered");
				else
					handler(r, b);
			});
		}
	}
}
