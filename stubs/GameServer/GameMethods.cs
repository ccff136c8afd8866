// Stand-in for the game's server (not available here): the handlers of the JSON-RPC methods listed at the top of
// StandInServer.cs. They change the user's state as the request asks and send what the client reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class StandInServer
	{
		const string PingText = "PING-PONG-MESSAGE";

		// ---- Session ----

		void UserCreate(Request r)
		{
			var user = CreateUser(Json.Str(r.parameters, "device_lang"));
			r.connection.userId = user.id;
			Log("  new user " + user.id + " (device " + Json.Str(r.parameters, "device_id") + ", " + Json.Str(r.parameters, "device_model")
				+ ", app_version " + Json.Str(r.parameters, "app_version") + ")");
			r.Reply("client.user.create", new JsonObject { ["_u"] = user.id, ["_t"] = user.token });
			SessionPushes(r, user);
		}

		void SessionStart(Request r)
		{
			var user = FindUser(r.parameters);
			if (user == null)
			{
				Log("  session.start for an unknown user (_u " + Json.Str(r.parameters, "_u") + "): not answered");
				return;
			}
			r.connection.userId = user.id;
			SessionPushes(r, user);
		}

		void SessionPushes(Request r, User user)
		{
			r.Reply("client.user.profile", ProfileJson(user));
			// The game's PVESystem asks for its status only to refresh it (its timer): the first one comes with the session.
			r.Reply("client.user.pve.status", PveJson(user));
			if (newsUpdate != null)
			{
				var update = (JsonObject)_data.news.DeepClone();
				update["update"] = newsUpdate;
				r.Reply("client.news.update", new JsonObject { ["update"] = update });
			}
		}

		void SystemPing(Request r)
		{
			if (!answerPings) return;
			r.Reply("client.system.ping", new JsonObject { ["message"] = PingText });
		}

		void SystemCountOnline(Request r)
		{
			r.Reply("client.system.countOnline", new JsonObject { ["count"] = _connections.Select(c => c.userId).Where(id => id != 0).Distinct().Count() });
		}

		void SystemExceptionCreate(Request r)
		{
			Log("  client error report: " + Json.Str(r.parameters, "LogType") + " " + Json.Str(r.parameters, "message")
				+ " | " + Shorten(Json.Str(r.parameters, "stack") ?? ""));
		}

		// ---- Events, options, settings ----

		void UserEvents(Request r)
		{
			r.Reply("client.user.events", EventsJson(r.user));
		}

		void OptionList(Request r)
		{
			var list = new JsonObject();
			foreach (var pair in r.user.options) list[pair.Key] = pair.Value;
			r.Reply("client.user.option.listOptions", new JsonObject { ["list"] = list });
		}

		void OptionSet(Request r)
		{
			var key = Json.Str(r.parameters, "key");
			if (string.IsNullOrEmpty(key))
			{
				Log("  user.option.set without a key: ignored");
				return;
			}
			r.user.options[key] = Json.Str(r.parameters, "value");
		}

		void SetSettings(Request r)
		{
			var lang = Json.Str(r.parameters, "lang");
			if (!string.IsNullOrEmpty(lang)) r.user.lang = lang;
			r.Reply("client.user.profile", ProfileJson(r.user));
		}

		/// <summary>The start epic card the player picked (one of config startEpicUnits, once).</summary>
		void EpicChoice(Request r)
		{
			var cardId = IdParameter(r.parameters, "value", "id", "cardId");
			if (r.user.epicChosen || !Json.Ints(_data.config, "startEpicUnits").Contains(cardId))
			{
				Log("  epic card " + cardId + " not offered or already chosen: ignored");
				return;
			}
			r.user.epicChosen = true;
			r.user.AddCards(cardId, 1);
			r.Reply("client.user.collection.units", CollectionJson(r.user));
		}

		// ---- Card craft and disenchant (method names of the build's UserCollectionInfo) ----

		/// <summary>One card made from its faction's dust (buyPrice), when the unit is dustable and the dust is enough.</summary>
		void UnitCraft(Request r)
		{
			var unit = _data.Unit(Json.Int(r.parameters, "idUnit", -1));
			var factionId = Json.Int(unit, "idFaction");
			long dust;
			r.user.dusts.TryGetValue(factionId, out dust);
			if (unit == null || !Json.Bool(unit, "isDustable") || Json.Long(unit, "buyPrice") > dust)
				Log("  unit unknown, not dustable, or more than the faction's " + dust + " dust: not made");
			else
			{
				r.user.dusts[factionId] = dust - Json.Long(unit, "buyPrice");
				r.user.AddCards(Json.Int(unit, "id"), 1);
			}
			CollectionChanged(r, false);
		}

		/// <summary>One card turned into its faction's dust (sellPrice).</summary>
		void UnitDisenchant(Request r)
		{
			var id = Json.Int(r.parameters, "idUnit", -1);
			var unit = _data.Unit(id);
			Card card;
			if (unit == null || !Json.Bool(unit, "isDustable") || !r.user.collection.TryGetValue(id, out card) || card.quantity == 0)
				Log("  unit " + id + " not dustable or not owned: unchanged");
			else
				Sell(r.user, unit, card, 1);
			CollectionChanged(r, true);
		}

		/// <summary>Every card of the faction beyond the most a deck may hold (the excess the collection lists) turned into dust.</summary>
		void UnitDisenchantAll(Request r)
		{
			var factionId = Json.Int(r.parameters, "factionId", -1);
			foreach (var pair in r.user.collection)
			{
				var unit = _data.Unit(pair.Key);
				if (IsExcessCounted(unit, factionId))
					Sell(r.user, unit, pair.Value, Math.Max(0, pair.Value.quantity - _data.MaxInDeck(Json.Int(unit, "rarity"))));
			}
			CollectionChanged(r, false);
		}

		static void Sell(User u, JsonObject unit, Card card, int count)
		{
			card.quantity -= count;
			var factionId = Json.Int(unit, "idFaction");
			long dust;
			u.dusts.TryGetValue(factionId, out dust);
			u.dusts[factionId] = dust + count * Json.Long(unit, "sellPrice");
		}

		/// <summary>The dust (profile), the collection and, when a deck may have lost a card, the decks.</summary>
		void CollectionChanged(Request r, bool decks)
		{
			r.Reply("client.user.profile", ProfileJson(r.user));
			r.Reply("client.user.collection.units", CollectionJson(r.user));
			if (decks) r.Reply("client.user.deck.info", DecksJson(r.user));
		}

		// ---- Decks ----

		void DeckCreate(Request r)
		{
			var deck = AddDeck(r.user, r.parameters);
			r.Reply("client.user.deck.crudState", CrudState(deck.id, "create"));
		}

		void DeckUpdate(Request r)
		{
			var deck = FindDeck(r);
			if (deck == null) return;
			if (r.parameters["title"] != null) deck.title = Json.Str(r.parameters, "title");
			if (r.parameters["factionId"] != null) deck.factionId = Json.Int(r.parameters, "factionId");
			if (r.parameters["heroId"] != null) deck.heroId = Json.Int(r.parameters, "heroId");
			if (r.parameters["units"] != null) deck.units = Json.Ints(r.parameters, "units");
			r.Reply("client.user.deck.crudState", CrudState(deck.id, "update"));
		}

		void DeckDelete(Request r)
		{
			var deck = FindDeck(r);
			if (deck == null) return;
			r.user.decks.Remove(deck);
			if (r.user.currentDeckId == deck.id)
			{
				// The client picks a new current deck (user.deck.current) when it sees 0.
				r.user.currentDeckId = 0;
				r.Reply("client.user.profile", ProfileJson(r.user));
			}
			r.Reply("client.user.deck.crudState", CrudState(deck.id, "delete"));
		}

		void DeckCurrent(Request r)
		{
			var deck = FindDeck(r);
			if (deck == null) return;
			r.user.currentDeckId = deck.id;
			r.Reply("client.user.profile", ProfileJson(r.user));
			r.Reply("client.user.deck.crudState", CrudState(deck.id, "update"));
		}

		void DeckDefault(Request r)
		{
			var source = Items(_data.newUser, "decks").FirstOrDefault();
			if (source == null)
			{
				Log("  no default deck in new-user.json");
				r.Reply("client.user.deck.crudError", new JsonObject { ["error"] = "no default deck" });
				return;
			}
			var deck = AddDeck(r.user, source);
			r.Reply("client.user.deck.crudState", CrudState(deck.id, "create"));
		}

		Deck FindDeck(Request r)
		{
			var id = Json.Int(r.parameters, "iddeck", -1);
			var deck = r.user.decks.FirstOrDefault(d => d.id == id);
			if (deck == null)
			{
				Log("  " + r.method + ": no deck " + id);
				r.Reply("client.user.deck.crudError", new JsonObject { ["idDeck"] = id, ["error"] = "deck not found" });
			}
			return deck;
		}

		static JsonObject CrudState(int deckId, string operation)
		{
			return new JsonObject { ["idDeck"] = deckId, ["operation"] = operation };
		}

		// ---- Training puzzles ----

		void PuzzleStart(Request r)
		{
			var id = Json.Int(r.parameters, "id");
			var puzzle = _data.Puzzle(id);
			if (puzzle == null || !IsPuzzleOpen(r.user, id))
			{
				Log("  puzzle " + id + " unknown or locked: not answered");
				return;
			}
			// The field goes as rows of numbers written as strings, as the client parses it.
			var field = new JsonArray();
			foreach (var row in (JsonArray)puzzle["field"])
				field.Add(new JsonArray(((JsonArray)row).Select(c => (JsonNode)c.ToJsonString()).ToArray()));
			r.Reply("client.user.tutorial.start", new JsonObject { ["field"] = field, ["hint"] = puzzle["hint"]?.DeepClone() });
		}

		void PuzzleFinish(Request r)
		{
			var id = Json.Int(r.parameters, "id");
			var puzzle = _data.Puzzle(id);
			if (puzzle == null || !IsPuzzleOpen(r.user, id))
			{
				Log("  puzzle " + id + " unknown or locked: not answered");
				return;
			}
			var steps = Json.Int(r.parameters, "stepsMade");
			var stars = steps <= 0 ? 0 : Math.Min(3, Json.Ints(puzzle, "progress").Count(most => steps <= most));
			int before;
			r.user.puzzleStars.TryGetValue(id, out before);
			r.user.puzzleStars[id] = Math.Max(before, stars);
			// The chest is the reward of the first 3 stars without the hint (the client's puzzle list shows it so).
			var chestId = stars >= 3 && before < 3 && !Json.Bool(r.parameters, "isHintUsed") ? Json.Int(puzzle, "chestId") : 0;
			r.Reply("client.user.tutorial.finish", new JsonObject { ["id"] = id, ["chestId"] = chestId, ["progress"] = stars });
			r.Reply("client.user.tutorial.progress", PuzzleProgressJson(r.user));
			if (chestId != 0) GiveChest(r, chestId);
		}

		// ---- Journey ----

		void JourneyStepFinish(Request r)
		{
			var stepId = Json.Int(r.parameters, "stepId");
			var step = _data.JourneyStep(stepId);
			if (step == null || stepId != r.user.journeyStage)
			{
				Log("  journey step " + stepId + " is not the user's current step (" + r.user.journeyStage + "): ignored");
				return;
			}
			var order = Json.Int(step, "order");
			var eventId = Json.Int(r.parameters, "eventId", -1);
			var e = r.user.events.FirstOrDefault(x => x.id == eventId);
			var battleResult = r.user.events.FirstOrDefault(x => x.type == "JourneyBattleFinish");
			if (IsJourneyAction(step, "BattleFinish"))
			{
				// The battle's result step, finished with its event: a win gives the reward's units and moves on, a loss
				// goes back to the battle step.
				if (e == null || e.type != "JourneyBattleFinish")
				{
					Log("  journey step " + stepId + " finished without its battle's result event: ignored");
					return;
				}
				var won = Json.Str(e.parameters, "resultBattle") == "win";
				if (won)
				{
					foreach (var unit in Json.Ints(e.parameters, "reward")) r.user.AddCards(unit, 1);
					r.Reply("client.user.collection.units", CollectionJson(r.user));
				}
				r.user.journeyStage = won ? JourneyStageAfter(order)
					: Json.Int(_data.journey.FirstOrDefault(s => Json.Int(s, "order") == order && Json.Str(s["data"], "completionType") == "Battle"), "id");
			}
			else if (battleResult != null && Json.Str(step["data"], "completionType") == "Battle")
				r.user.journeyStage = Json.Int(_data.journey.FirstOrDefault(s => Json.Int(s, "order") == order && IsJourneyAction(s, "BattleFinish")), "id");
			else
				r.user.journeyStage = JourneyStageAfter(order);
			// The final step's reward (its chest shows a deck that is not the current one): the deck and its cards.
			var reward = _data.JourneyStep(r.user.journeyStage)?["data"]?["rewardDeck"];
			if (reward != null)
			{
				foreach (var unit in AddDeck(r.user, reward).units)
				{
					Card card;
					if (!r.user.collection.TryGetValue(unit, out card)) r.user.collection[unit] = card = new Card();
					card.quantity++;
					card.isNew = true;
				}
				r.Reply("client.user.collection.units", CollectionJson(r.user));
				r.Reply("client.user.deck.info", DecksJson(r.user));
			}
			if (e != null)
			{
				r.user.events.Remove(e);
				r.Reply("client.user.event.deleted", new JsonObject { ["id"] = e.id });
			}
			r.Reply("client.user.profile", ProfileJson(r.user));
		}

		/// <summary>
		/// The first stage (not a battle's dialogue or result) whose order is past <paramref name="order"/>; 0 past the last.
		/// </summary>
		int JourneyStageAfter(int order)
		{
			var next = _data.journey
				.Where(s => Json.Int(s, "order") > order && !IsJourneyAction(s, "BattleDialogue") && !IsJourneyAction(s, "BattleFinish"))
				.OrderBy(s => Json.Int(s, "order"))
				.FirstOrDefault();
			return next == null ? 0 : Json.Int(next, "id");
		}

		static bool IsJourneyAction(JsonNode step, string actionType)
		{
			var first = (step?["data"]?["actions"] as JsonArray)?.FirstOrDefault();
			return string.Equals(Json.Str(first, "actionType"), actionType, StringComparison.OrdinalIgnoreCase);
		}

		// ---- Chests ----

		void ChestActivate(Request r)
		{
			var chest = FindEvent(r, "ChestBattle");
			if (chest == null) return;
			if (chest.activated || r.user.events.Any(e => e.type == "ChestBattle" && e.activated && !e.isReady))
				Log("  chest " + chest.id + " already unlocking, or another chest is: unchanged");
			else
			{
				chest.activated = true;
				chest.readyAt = DateTime.UtcNow.AddSeconds(ChestSeconds(chest));
			}
			r.Reply("client.user.event", chest.ToJson());
		}

		/// <summary>Finishes the unlocking at once for one hard money per config chest.timeForOneHardMoney seconds left.</summary>
		void ChestSpeedUp(Request r)
		{
			var chest = FindEvent(r, "ChestBattle");
			if (chest == null) return;
			var seconds = chest.activated ? chest.remainingSeconds : ChestSeconds(chest);
			var perHardMoney = Math.Max(1, Json.Int(_data.config["chest"], "timeForOneHardMoney", 1));
			var cost = (seconds + perHardMoney - 1) / perHardMoney;
			if (cost > r.user.moneyHard)
			{
				Log("  speed-up costs " + cost + " hard money, the user has " + r.user.moneyHard + ": unchanged");
				r.Reply("client.user.event", chest.ToJson());
				return;
			}
			r.user.moneyHard -= cost;
			chest.activated = true;
			chest.readyAt = DateTime.UtcNow;
			r.Reply("client.user.event", chest.ToJson());
			r.Reply("client.user.profile", ProfileJson(r.user));
		}

		void ChestOpen(Request r)
		{
			var id = IdParameter(r.parameters, "id", "value");
			var chest = r.user.events.FirstOrDefault(e => e.id == id && (e.type == "ChestBattle" || e.type == "ChestFourHourly"));
			if (chest == null)
			{
				Log("  no chest event " + id + ": not answered");
				return;
			}
			if (!chest.isReady)
			{
				Log("  chest " + id + " is not ready: unchanged");
				r.Reply("client.user.event", chest.ToJson());
				return;
			}
			if (chest.type == "ChestBattle")
			{
				r.user.events.Remove(chest);
				r.Reply("client.user.event.deleted", new JsonObject { ["id"] = chest.id });
			}
			else
			{
				chest.readyAt = DateTime.UtcNow.AddSeconds(chest.period);
				r.Reply("client.user.event", chest.ToJson());
			}
			GiveChest(r, Json.Int(chest.parameters, "chestId"));
		}

		int ChestSeconds(UserEvent chest)
		{
			return Json.Int(_data.Chest(Json.Int(chest.parameters, "chestId")), "unlockSeconds");
		}

		/// <summary>
		/// Opens a chest for the user: cards of the chest's arena and below (at least cardsMin&lt;Rarity&gt; of each rarity,
		/// the rest common or uncommon), soft and hard money within the chest's bounds. Shown through a ChestContent event.
		/// </summary>
		void GiveChest(Request r, int chestId)
		{
			var chest = _data.Chest(chestId);
			if (chest == null)
			{
				Log("  no chest " + chestId + " in the data set");
				return;
			}
			var u = r.user;
			var pool = _data.units.Cast<JsonObject>()
				.Where(x => Json.Int(x, "idArena") <= Json.Int(chest, "arenaId") && Json.Bool(x, "isVisible"))
				.ToList();
			var cards = new List<int>();
			string[] minimums = { null, null, "cardsMinUncommon", "cardsMinRare", "cardsMinEpic", "cardsMinLegendary" };
			for (var rarity = 2; rarity <= 5; rarity++)
			{
				var ofRarity = pool.Where(x => Json.Int(x, "rarity") == rarity).ToList();
				for (var i = Json.Int(chest, minimums[rarity]); i > 0 && ofRarity.Count > 0; i--)
					cards.Add(Json.Int(ofRarity[u.random.Next(ofRarity.Count)], "id"));
			}
			var filler = pool.Where(x => Json.Int(x, "rarity") <= 2).ToList();
			if (filler.Count == 0) filler = pool;
			while (cards.Count < Json.Int(chest, "cardsCount") && filler.Count > 0)
				cards.Add(Json.Int(filler[u.random.Next(filler.Count)], "id"));

			var bonuses = new JsonArray();
			foreach (var group in cards.GroupBy(x => x))
			{
				var isNovelty = !u.collection.ContainsKey(group.Key) || u.collection[group.Key].quantity == 0;
				u.AddCards(group.Key, group.Count());
				bonuses.Add(new JsonObject { ["res"] = "Card", ["cardId"] = group.Key, ["amount"] = group.Count(), ["isNovelty"] = isNovelty });
			}
			var soft = Between(u, Json.Int(chest, "moneySoftMin"), Json.Int(chest, "moneySoftMax"));
			var hard = Between(u, Json.Int(chest, "moneyHardMin"), Json.Int(chest, "moneyHardMax"));
			u.moneySoft += soft;
			u.moneyHard += hard;
			if (soft > 0) bonuses.Add(new JsonObject { ["res"] = "SoftCurrency", ["amount"] = soft });
			if (hard > 0) bonuses.Add(new JsonObject { ["res"] = "HardCurrency", ["amount"] = hard });

			var content = AddEvent(u, "ChestContent");
			content.parameters["chestId"] = chestId;
			content.parameters["bonuses"] = bonuses;
			r.Reply("client.user.event", content.ToJson());
			r.Reply("client.user.profile", ProfileJson(u));
			r.Reply("client.user.collection.units", CollectionJson(u));
		}

		static int Between(User u, int min, int max)
		{
			return max <= min ? Math.Max(0, min) : u.random.Next(min, max + 1);
		}

		UserEvent FindEvent(Request r, string type)
		{
			var id = IdParameter(r.parameters, "id", "value");
			var e = r.user.events.FirstOrDefault(x => x.id == id && x.type == type);
			if (e == null) Log("  " + r.method + ": the user has no " + type + " event " + id + ", not answered");
			return e;
		}

		/// <summary>An acknowledged event (a result window closed, contents taken, ...) goes away.</summary>
		void DeleteEvent(Request r, string type)
		{
			var id = IdParameter(r.parameters, "id", "eventId", "value", "data");
			var e = r.user.events.FirstOrDefault(x => x.id == id && x.type == type);
			if (e == null)
			{
				Log("  " + r.method + ": the user has no " + type + " event " + id + ", not answered");
				return;
			}
			r.user.events.Remove(e);
			r.Reply("client.user.event.deleted", new JsonObject { ["id"] = e.id });
		}

		/// <summary>The id a request carries, under the name of the wrapper the client sends it in (MessageWithId: id,
		/// ValuePayload: value, Message: data, or a plain eventId): the first of these names that is present counts.</summary>
		static int IdParameter(JsonObject parameters, params string[] names)
		{
			foreach (var name in names)
				if (parameters[name] != null) return Json.Int(parameters, name, -1);
			return -1;
		}

		// ---- PVE ----

		void PveChangeOpponent(Request r)
		{
			var id = Json.Long(r.parameters, "id", -1);
			var known = Items(_data.pve, "opponents").Any(o => Json.Long(o, "id") == id);
			var cost = Json.Long(_data.pve, "opponentChangeCost");
			var paid = false;
			if (!CanChangeOpponent(r.user))
				Log("  opponent change not allowed for " + PveChangeSecondsLeft(r.user) + " s more: refused");
			else if (!known || id == r.user.pveOpponent || cost > r.user.moneyHard)
				Log("  opponent " + id + " unknown, current already, or the user cannot pay " + cost + ": unchanged");
			else
			{
				r.user.pveOpponent = id;
				r.user.moneyHard -= cost;
				r.user.pveChangeAllowedAt = DateTime.UtcNow.AddSeconds(Json.Int(_data.pve, "changeOpponentSeconds"));
				paid = cost > 0;
			}
			r.Reply("client.user.pve.status", PveJson(r.user));
			if (paid) r.Reply("client.user.profile", ProfileJson(r.user));
		}

		bool CanChangeOpponent(User u)
		{
			return Items(_data.pve, "opponents").Count() > 1 && PveChangeSecondsLeft(u) == 0;
		}

		static int PveChangeSecondsLeft(User u)
		{
			return Math.Max(0, (int)Math.Ceiling((u.pveChangeAllowedAt - DateTime.UtcNow).TotalSeconds));
		}

		// ---- Bank ----

		void PurchaseConfirm(Request r)
		{
			var u = r.user;
			var chestPurchase = r.parameters["idPurchase"] != null;
			var card = _data.Purchase(Json.Int(r.parameters, chestPurchase ? "idPurchase" : "purchaseItemId", -1));
			if (card == null)
			{
				Log("  purchase.confirm for an unknown bank card: error");
				r.Reply("client.purchase.confirm", new JsonObject { ["status"] = "error" });
				return;
			}
			if (!chestPurchase)
			{
				// A store purchase: the store's outcome is in its receipt; a paid one carries a purchase token, once.
				var token = StorePurchaseToken(r.parameters["info"]);
				if (token == null)
				{
					Log("  store purchase of bank card " + Json.Int(card, "id") + " without a paid receipt: error");
					r.Reply("client.purchase.confirm", new JsonObject { ["status"] = "error" });
					return;
				}
				if (!u.confirmedPurchases.Add(token))
				{
					r.Reply("client.purchase.confirm", new JsonObject { ["status"] = "duplicate" });
					return;
				}
			}
			long price;
			long.TryParse(Json.Str(card, "price"), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out price);
			var priceType = Json.Str(card, "price_type");
			var canPay = priceType == "HardCurrency" ? u.moneyHard >= price : priceType == "SoftCurrency" ? u.moneySoft >= price : true;
			if (!canPay)
			{
				Log("  bank card " + Json.Int(card, "id") + " costs " + price + " " + priceType + ", more than the user has: error");
				r.Reply("client.purchase.confirm", new JsonObject { ["status"] = "error" });
				return;
			}
			if (priceType == "HardCurrency") u.moneyHard -= price;
			if (priceType == "SoftCurrency") u.moneySoft -= price;
			var bonusType = Json.Str(card, "bonus_type");
			if (bonusType == "soft") u.moneySoft += Json.Long(card, "bonus_amount");
			if (bonusType == "hard") u.moneyHard += Json.Long(card, "bonus_amount");
			r.Reply("client.purchase.confirm", new JsonObject { ["status"] = "success" });
			if (bonusType == "chest")
				GiveChest(r, Json.Int(card, "idChest"));
			else
				r.Reply("client.user.profile", ProfileJson(u));
		}

		/// <summary>The purchase token of the store's receipt (info.purchaseData, the store's JSON as a string); null for none.</summary>
		static string StorePurchaseToken(JsonNode info)
		{
			var data = Json.Str(info, "purchaseData");
			if (string.IsNullOrEmpty(data)) return null;
			try
			{
				return Json.Str(JsonNode.Parse(data), "purchaseToken");
			}
			catch (System.Text.Json.JsonException)
			{
				return null;
			}
		}

		// ---- Between users ----

		void UserToUser(Request r)
		{
			var receiverId = Json.Long(r.parameters, "idReceiver", -1);
			var to = ConnectionOf(receiverId);
			if (to == null)
			{
				Log("  user " + receiverId + " is not connected: message dropped");
				return;
			}
			r.SendTo(to, "client.notify.user2user", new JsonObject { ["idSender"] = r.user.id, ["proxyData"] = r.parameters["proxyData"]?.DeepClone() });
		}
	}
}
