// Stand-in for the game's server (not available here): its per-user state, in memory (users by id with token, profile,
// decks, card collection, options, events such as chests in slots, puzzle stars, PVE opponent), and the JSON the client
// reads for each of them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	sealed class User
	{
		public long id;
		public string token;
		public string name, lang;
		public long moneySoft, moneyHard;
		public int idSplit, idArena, cups, level, journeyStage, currentDeckId, isTester, isPVPAllowed;
		public readonly SortedDictionary<int, long> dusts = new SortedDictionary<int, long>();
		public readonly SortedDictionary<int, Card> collection = new SortedDictionary<int, Card>();
		public readonly List<Deck> decks = new List<Deck>();
		public readonly Dictionary<string, string> options = new Dictionary<string, string>();
		public readonly List<UserEvent> events = new List<UserEvent>();
		public readonly Dictionary<int, int> puzzleStars = new Dictionary<int, int>();
		public readonly HashSet<string> confirmedPurchases = new HashSet<string>();
		public long pveOpponent;
		public readonly HashSet<long> pveDefeated = new HashSet<long>();
		public DateTime pveChangeAllowedAt;   // no opponent change before then
		public bool epicChosen;
		public int nextDeckId = 1, nextEventId = 1;
		public Random random;

		public void AddCards(int unitId, int count)
		{
			Card card;
			if (!collection.TryGetValue(unitId, out card))
				collection[unitId] = card = new Card { isNew = true };
			card.quantity += count;
		}
	}

	sealed class Card
	{
		public int quantity;
		public bool isNew;
	}

	sealed class Deck
	{
		public int id;
		public string title;
		public int factionId, heroId;
		public int[] units;

		public JsonObject ToJson()
		{
			return new JsonObject
			{
				["id"] = id,
				["title"] = title,
				["factionId"] = factionId,
				["heroId"] = heroId,
				["units"] = new JsonArray(units.Select(x => (JsonNode)x).ToArray()),
			};
		}
	}

	/// <summary>A server event (client.user.event): chests in slots, chest contents, and the acknowledged kinds.</summary>
	sealed class UserEvent
	{
		public int id;
		public string type;
		public JsonObject parameters = new JsonObject();
		public bool activated;            // ChestBattle: unlocking has started
		public DateTime readyAt;          // chests: when unlocking ends
		public int period;                // ChestFourHourly: seconds until the next one after opening

		public int remainingSeconds
		{
			get { return Math.Max(0, (int)Math.Ceiling((readyAt - DateTime.UtcNow).TotalSeconds)); }
		}

		public bool isReady
		{
			get
			{
				if (type == "ChestBattle") return activated && remainingSeconds == 0;
				if (type == "ChestFourHourly") return remainingSeconds == 0;
				return false;
			}
		}

		public JsonObject ToJson()
		{
			var p = (JsonObject)parameters.DeepClone();
			if (type == "ChestBattle")
				p["state"] = !activated ? "Idle" : isReady ? "Ready" : "Active";
			else if (type == "ChestFourHourly")
				p["state"] = isReady ? "Ready" : "Active";
			var remaining = type == "ChestBattle" && !activated ? 0 : remainingSeconds;
			return new JsonObject
			{
				["id"] = id,
				["type"] = type,
				["relatedUserId"] = 0,
				["startThrough"] = 0,
				["remaining"] = remaining,
				["params"] = p,
			};
		}
	}

	public sealed partial class StandInServer
	{
		readonly Dictionary<long, User> _users = new Dictionary<long, User>();
		long _nextUserId = 1000;

		User FindUser(JsonObject parameters)
		{
			var id = Json.Long(parameters, "_u", -1);
			var token = Json.Str(parameters, "_t");
			User user;
			return _users.TryGetValue(id, out user) && token != null && user.token == token ? user : null;
		}

		User CreateUser(string deviceLang)
		{
			var d = _data.newUser;
			var user = new User
			{
				id = ++_nextUserId,
				token = Guid.NewGuid().ToString("N"),
				lang = string.IsNullOrEmpty(deviceLang) ? Json.Str(d, "lang", "en") : deviceLang,
				moneySoft = Json.Long(d, "moneySoft"),
				moneyHard = Json.Long(d, "moneyHard"),
				idSplit = Json.Int(d, "idSplit"),
				idArena = Json.Int(d, "idArena", 1),
				cups = Json.Int(d, "cups"),
				level = Json.Int(d, "level", 1),
				journeyStage = JourneyStageAfter(int.MinValue),
				isTester = Json.Int(d, "isTester"),
				isPVPAllowed = Json.Int(d, "isPVPAllowed"),
			};
			user.name = Json.Str(d, "name", "Player") + user.id;
			user.random = new Random((int)user.id);
			foreach (var dust in Items(d, "dusts"))
				user.dusts[Json.Int(dust, "factionId")] = Json.Long(dust, "amount");
			foreach (var item in Items(d, "collection"))
				user.collection[Json.Int(item, "idUnit")] = new Card { quantity = Json.Int(item, "quantity") };
			foreach (var deck in Items(d, "decks"))
				AddDeck(user, deck);
			user.currentDeckId = user.decks.Count > 0 ? user.decks[0].id : 0;
			foreach (var chest in Items(d, "chests"))
			{
				var e = AddEvent(user, Json.Str(chest, "type"));
				e.parameters["chestId"] = Json.Int(chest, "chestId");
				e.parameters["slot"] = Json.Int(chest, "slot");
				if (e.type == "ChestBattle") e.parameters["isTutorial"] = Json.Bool(chest, "isTutorial");
				e.readyAt = DateTime.UtcNow.AddSeconds(Json.Int(chest, "remaining"));
				e.period = Json.Int(chest, "period");
			}
			var options = d["options"] as JsonObject;
			if (options != null)
				foreach (var pair in options)
					user.options[pair.Key] = pair.Value?.ToString();
			user.pveOpponent = Items(_data.pve, "opponents").Select(o => Json.Long(o, "id")).FirstOrDefault();
			_users.Add(user.id, user);
			return user;
		}

		static IEnumerable<JsonObject> Items(JsonNode obj, string key)
		{
			var array = obj?[key] as JsonArray;
			return array == null ? Enumerable.Empty<JsonObject>() : array.OfType<JsonObject>();
		}

		static Deck AddDeck(User user, JsonNode source)
		{
			var deck = new Deck
			{
				id = user.nextDeckId++,
				title = Json.Str(source, "title", "Deck"),
				factionId = Json.Int(source, "factionId"),
				heroId = Json.Int(source, "heroId"),
				units = Json.Ints(source, "units"),
			};
			user.decks.Add(deck);
			return deck;
		}

		static UserEvent AddEvent(User user, string type)
		{
			var e = new UserEvent { id = user.nextEventId++, type = type, readyAt = DateTime.UtcNow };
			user.events.Add(e);
			return e;
		}

		// ---- What the client reads ----

		static JsonObject ProfileJson(User u)
		{
			return new JsonObject
			{
				["id"] = u.id,
				["name"] = u.name,
				["lang"] = u.lang,
				["moneySoft"] = u.moneySoft,
				["moneyHard"] = u.moneyHard,
				["idSplit"] = u.idSplit,
				["idArena"] = u.idArena,
				["cups"] = u.cups,
				["level"] = u.level,
				["journeyStage"] = u.journeyStage,
				["dusts"] = new JsonArray(u.dusts.Select(x => (JsonNode)new JsonObject { ["factionId"] = x.Key, ["amount"] = x.Value }).ToArray()),
				["currentDeckId"] = u.currentDeckId,
				["isTester"] = u.isTester,
				["isPVPAllowed"] = u.isPVPAllowed,
			};
		}

		JsonObject DecksJson(User u)
		{
			return new JsonObject
			{
				["list"] = new JsonArray(u.decks.Select(x =>
				{
					var deck = x.ToJson();
					deck["isCorrect"] = IsDeckComplete(u, x);
					return (JsonNode)deck;
				}).ToArray()),
			};
		}

		/// <summary>
		/// A deck is complete as the client's deck editor builds one (EditDeckState, UserDeckInfo): exactly config
		/// deck.units.total cards, all of the deck's faction, no card more times than its rarity allows (deck.units) or
		/// than the user owns it.
		/// </summary>
		bool IsDeckComplete(User u, Deck deck)
		{
			return deck.units.Length == Json.Int(_data.config["deck"]?["units"], "total")
				&& deck.units.GroupBy(id => id).All(g =>
				{
					var unit = _data.Unit(g.Key);
					Card card;
					return unit != null && Json.Int(unit, "idFaction") == deck.factionId && g.Count() <= _data.MaxInDeck(Json.Int(unit, "rarity"))
						&& u.collection.TryGetValue(g.Key, out card) && g.Count() <= card.quantity;
				});
		}

		static JsonObject EventsJson(User u)
		{
			return new JsonObject { ["list"] = new JsonArray(u.events.Select(x => (JsonNode)x.ToJson()).ToArray()) };
		}

		/// <summary>The collection; cards are "isNew" once, in the first collection sent after they arrived.</summary>
		JsonObject CollectionJson(User u)
		{
			var list = new JsonArray();
			foreach (var pair in u.collection.Where(x => x.Value.quantity > 0))
			{
				list.Add(new JsonObject { ["idUnit"] = pair.Key, ["quantity"] = pair.Value.quantity, ["isNew"] = pair.Value.isNew });
				pair.Value.isNew = false;
			}
			// Cards beyond the most copies a deck may hold, by faction and rarity, and the dust they sell for: the dustable
			// cards from uncommon up (rarity 2..5, the rows of the client's DisenchantWindow).
			var redundant = new JsonArray();
			foreach (var faction in _data.factions)
			{
				var factionId = Json.Int(faction, "id");
				var byRarity = new JsonArray();
				for (var rarity = 2; rarity <= 5; rarity++)
				{
					int count = 0, dust = 0;
					foreach (var pair in u.collection)
					{
						var unit = _data.Unit(pair.Key);
						if (!IsExcessCounted(unit, factionId) || Json.Int(unit, "rarity") != rarity) continue;
						var excess = Math.Max(0, pair.Value.quantity - _data.MaxInDeck(rarity));
						count += excess;
						dust += excess * Json.Int(unit, "sellPrice");
					}
					byRarity.Add(new JsonObject { ["rarity"] = rarity, ["count"] = count, ["dust"] = dust });
				}
				redundant.Add(new JsonObject { ["factionId"] = factionId, ["redundantCardsPrice"] = byRarity });
			}
			return new JsonObject { ["list"] = list, ["redundantCardsPrices"] = redundant };
		}

		static bool IsExcessCounted(JsonObject unit, int factionId)
		{
			return unit != null && Json.Int(unit, "idFaction") == factionId && Json.Int(unit, "rarity") >= 2 && Json.Bool(unit, "isDustable");
		}

		/// <summary>Every puzzle, in order; the first is open, each next one opens when the one before has a star.</summary>
		JsonObject PuzzleProgressJson(User u)
		{
			var list = new JsonArray();
			var previousStars = 1;
			foreach (var puzzle in _data.puzzles)
			{
				var id = Json.Int(puzzle, "id");
				int stars;
				u.puzzleStars.TryGetValue(id, out stars);
				list.Add(new JsonObject { ["id"] = id, ["progress"] = stars, ["isLocked"] = previousStars == 0, ["isFinished"] = stars >= 3 });
				previousStars = stars;
			}
			return new JsonObject { ["secondsToUnlock"] = 0, ["list"] = list };
		}

		bool IsPuzzleOpen(User u, int id)
		{
			var index = Array.FindIndex(_data.puzzles, p => Json.Int(p, "id") == id);
			if (index < 0) return false;
			if (index == 0) return true;
			int stars;
			u.puzzleStars.TryGetValue(Json.Int(_data.puzzles[index - 1], "id"), out stars);
			return stars > 0;
		}

		JsonObject PveJson(User u)
		{
			var opponents = Items(_data.pve, "opponents")
				.Select(o => (JsonNode)new JsonObject { ["id"] = Json.Long(o, "id"), ["avatar"] = Json.Str(o, "avatar"), ["defeated"] = u.pveDefeated.Contains(Json.Long(o, "id")) })
				.ToArray();
			return new JsonObject
			{
				["opponents"] = new JsonArray(opponents),
				["canChangeOpponent"] = CanChangeOpponent(u) ? 1 : 0,
				["currentOpponent"] = u.pveOpponent,
				["opponentChangeCost"] = Json.Long(_data.pve, "opponentChangeCost"),
				["opponentResetPriceRemain"] = PveChangeSecondsLeft(u),
				["prizeChestId"] = Json.Int(_data.pve, "prizeChestId"),
			};
		}
	}
}
