// Stand-in for the game's server (not available here): JSON-RPC 2.0 notifications over a WebSocket on 127.0.0.1, and
// the HTTP answers the game asks of the same host (init funnel, asset-bundle manifest). It answers each method the game
// sends with the fields the game reads (from the data set under data/), keeps each user's state in memory, and pushes
// the notifications the game waits for. It computes no rule that the client computes itself.
//
// Every frame it sends is a JSON array of {"jsonrpc":"2.0","method":"client....","params":{...}}.
//
// Methods answered (request -> what is sent back, in order):
//   user.create                  -> client.user.create {_u,_t}; then client.user.profile, client.user.pve.status,
//                                   client.news.update {update} (only when newsUpdate is set: see there)
//   session.start (known _u/_t)  -> client.user.profile, client.user.pve.status, client.news.update {update} (idem)
//   system.ping                  -> client.system.ping {message:"PING-PONG-MESSAGE"} (unless answerPings is off)
//   system.config                -> client.system.config
//   system.countOnline           -> client.system.countOnline {count}
//   dictionary.unit              -> client.dictionary.units {list}
//   dictionary.faction           -> client.dictionary.factions {list}
//   dictionary.arena             -> client.dictionary.arena {list}
//   dictionary.chest             -> client.dictionary.chest {list}
//   dictionary.effect            -> client.dictionary.effect {list}
//   dictionary.messages          -> client.dictionary.messages {list}
//   dictionary.tutorial          -> client.dictionary.tutorial {list}
//   dictionary.journey           -> client.dictionary.journey {list}
//   user.events                  -> client.user.events {list}
//   user.option.list             -> client.user.option.listOptions {list:{key:value}}
//   user.setSettings {lang}      -> client.user.profile (its lang the one asked for)
//   user.collection.unit         -> client.user.collection.units {list, redundantCardsPrices}
//   user.unit.epicChoice         -> client.user.collection.units (the chosen start epic card added)
//   user.unit.craft {idUnit}     -> client.user.profile (the faction's dust less buyPrice), client.user.collection.units
//                                   (the card added; unchanged when the dust is not enough)
//   user.unit.disenchant {idUnit} -> client.user.profile (dust plus sellPrice), client.user.collection.units (one card
//                                   less), client.user.deck.info (decks may have broken)
//   user.unit.disenchantAll {factionId}
//                                -> client.user.profile, client.user.collection.units (the faction's excess sold)
//   user.deck.show               -> client.user.deck.info {list}
//   user.deck.create             -> client.user.deck.crudState {idDeck, operation:"create"}
//   user.deck.update             -> client.user.deck.crudState {idDeck, operation:"update"} (or crudError)
//   user.deck.delete             -> client.user.deck.crudState {idDeck, operation:"delete"} (+ client.user.profile when
//                                   it was the current deck) (or crudError)
//   user.deck.current            -> client.user.profile (currentDeckId), client.user.deck.crudState {operation:"update"}
//   user.deck.default            -> client.user.deck.crudState {idDeck, operation:"create"}
//   user.tutorial.progress       -> client.user.tutorial.progress {secondsToUnlock, list}
//   user.tutorial.start {id}     -> client.user.tutorial.start {field, hint}
//   user.tutorial.finish         -> client.user.tutorial.finish {id, chestId, progress}; client.user.tutorial.progress
//                                   (+ client.user.event ChestContent, client.user.profile, collection on the first 3 stars
//                                   made without the hint)
//   user.journey.stepFinish      -> client.user.profile (journeyStage moved on); on reaching the step with the reward
//                                   deck: client.user.collection.units, client.user.deck.info (the deck given). A Battle
//                                   step with a JourneyBattleFinish event pending moves to its BattleFinish step; that
//                                   step's {eventId} (the event deleted): a win's reward units (collection) and on, a loss
//                                   back to the battle step
//   user.chest.activate {id}     -> client.user.event (the chest, params.state Active, remaining its unlockSeconds;
//                                   unchanged, Idle, while another chest unlocks)
//   user.chest.speedUp {id}      -> client.user.event (the chest, Ready), client.user.profile (hard money paid: one a
//                                   config chest.timeForOneHardMoney seconds left); unchanged when the user has less
//   user.chest.open {id}         -> client.user.event.deleted (battle chest) or client.user.event (free chest, restarted);
//                                   client.user.event (ChestContent), client.user.profile, client.user.collection.units
//   user.chest.content {id}      -> client.user.event.deleted
//   battle.finish, battle.finishPve, user.bonus.open {id}, user.arena.change {data}, user.rate.complete {eventId}
//                                -> client.user.event.deleted (when the user has that event); battle.finish(Pve) also
//                                   closes the user's battle
// The battle (Battle.cs; one per user, against the bot of data/battle.json). Every battle.action.* names the battle by
// battleId: one the server did not start for this user (or one in another phase) is logged and not answered.
//   battle.start.pvp.request, battle.start.pve.start {opponentId}
//                                -> client.battle.battleActiveInfo {idArena, idGame} (a new battle), after
//                                   matchmakingSeconds (0: at once) unless the request is cancelled first
//   battle.action.start          -> client.battle.battleState; the current phase: client.battle.timers, client.battle.doAction
//   battle.action.unitChoose     -> client.battle.userUnitBoardAdd; the next phase (timers, doAction unitMove when the
//                                   player has units on the board, else match3)
//   battle.action.spellChoose    -> client.battle.userSpellApply; the next phase
//   battle.action.spellHeroChoose {idTarget} (the ability charged: a gem its moves clear a point, up to spellPrice)
//                                -> client.battle.userSpellHeroApply, battleActions (its hit on that enemy unit); the next
//                                   phase
//   battle.action.unitMove       -> client.battle.userUnitBoardMove per unit; timers, doAction match3
//   battle.action.skipAction     -> the next phase (after match3: the end of the turn, as after battle.action.match3)
//   battle.action.match3 (after match3Partial's)
//                                -> client.battle.userMatch3Turn, battleActions, turnFinish; the bot's turn: turnStart,
//                                   opponentState unitChoose, timers, (its charged ability: userSpellHeroApply,
//                                   battleActions), userUnitBoardAdd, opponentState match3, timers,
//                                   client.service.match3Solver.task; the bot's hero at 0: the end, as below
//   service.match3Solver.result (the battle's task)
//                                -> client.battle.userMatch3Turn (the bot's), battleActions, turnFinish; turnStart,
//                                   battleState, timers, doAction unitChoose (the player's next round); the player's
//                                   hero at 0: the end, as below
//   (a phase's timer runs out, the phase unchanged)
//                                -> client.battle.timerIsUp {timerType, idUser}; the phase skipped (as skipAction), its
//                                   next timers sped up (isSpeedUp, battle.json's speedUp seconds)
//   battle.action.iAmHere        -> client.battle.timers of the current phase, at their normal length again
//   battle.action.giveup         -> client.battle.userGiveup; the end: client.user.event (a new arena; a won chest in
//                                   its slot; FinishBattle/FinishBattlePve, or JourneyBattleFinish {resultBattle, reward}
//                                   for a battle started at a journey Battle step), client.user.profile (cups, arena),
//                                   client.user.pve.status (PvE), client.battle.battleFinish {idWinner, idPlayerGiveup}
//   user.pve.status              -> client.user.pve.status
//   user.pve.changeOpponent {id} -> client.user.pve.status (+ client.user.profile when the change was paid, in hard
//                                   money); refused (status unchanged) while canChangeOpponent is 0: for
//                                   pve.json changeOpponentSeconds after a change (opponentResetPriceRemain counts them)
//   purchase.configuration       -> client.purchase.items {list}
//   purchase.confirm {idPurchase} (a bank card for game money)
//                                -> client.purchase.confirm {status: success, or error when the user cannot pay};
//                                   client.user.profile (+ ChestContent event, collection)
//   purchase.confirm {purchaseItemId, info} (a store product)
//                                -> client.purchase.confirm {status}: the store's outcome, as its receipt (info.purchaseData)
//                                   tells it: success for a paid one (a purchase token), duplicate for a token seen
//                                   before, error for none (the store stand-in pays nothing unless a test pays)
//   notify.user2user             -> client.notify.user2user {idSender, proxyData} to the receiver
// Accepted without an answer (the game expects none): user.option.set (stored), system.exception.create (logged),
// user.rate.windowsTrack (logged), service.match3Solver.result for no battle's task (logged), battle.start.pvp.cancel
// (the battle goes; the client fires its own RequestCancelled), battle.action.beginMatch3 (a new move), match3Partial
// (kept for the move's final packet), beginTurn, userActivity. Any other method is logged as unknown and not
// answered.
//
// HTTP on the same port: POST /funnel/start -> [{"params":{"id":N}}] (N = 1, 2, ...; [{"params":{}}] while
// funnelStartsWithoutId > 0); POST /funnel/step and /funnel/finish -> [{"params":{}}];
// GET /bundles/<platform>/manifest_v<version>.json -> {"bundles":[{name, size, url, md5, hash, directDependencies}]}, one
// a file of data/bundles/ (name: the file's name less its extension; url: the file's name; hash: its MD5);
// GET /bundles/<platform>/<file> -> that file (404 while bundleFilesMissing). Received lists them as "POST /funnel/start",
// "GET /bundles/android/common.bundle", ... with the POSTed JSON. A WebSocket upgrade is accepted on any path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
	public sealed partial class StandInServer : IDisposable
	{
		readonly object _gate = new object();
		readonly TextWriter _log;
		readonly DataSet _data;
		readonly Dictionary<string, Action<Request>> _methods;
		readonly List<Connection> _connections = new List<Connection>();
		readonly List<string> _received = new List<string>();
		readonly List<KeyValuePair<string, JsonObject>> _receivedRequests = new List<KeyValuePair<string, JsonObject>>();
		CancellationTokenSource _stopping = new CancellationTokenSource();
		WebApplication _app;
		long _nextGameStartId;

		/// <param name="log">Where the server writes what it receives and sends (Console.Out when null).</param>
		/// <param name="dataDirectory">A folder with the data/*.json files to use instead of the built-in set.</param>
		public StandInServer(TextWriter log = null, string dataDirectory = null)
		{
			_log = TextWriter.Synchronized(log ?? Console.Out);
			_data = DataSet.Load(dataDirectory);
			_methods = new Dictionary<string, Action<Request>>
			{
				{ "user.create", UserCreate },
				{ "session.start", SessionStart },
				{ "system.ping", SystemPing },
				{ "system.config", r => r.Reply("client.system.config", (JsonObject)_data.config.DeepClone()) },
				{ "system.countOnline", SystemCountOnline },
				{ "system.exception.create", SystemExceptionCreate },
				{ "dictionary.unit", r => r.Reply("client.dictionary.units", List(_data.units)) },
				{ "dictionary.faction", r => r.Reply("client.dictionary.factions", List(_data.factions)) },
				{ "dictionary.arena", r => r.Reply("client.dictionary.arena", List(_data.arenas)) },
				{ "dictionary.chest", r => r.Reply("client.dictionary.chest", List(_data.chests)) },
				{ "dictionary.effect", r => r.Reply("client.dictionary.effect", List(_data.effects)) },
				{ "dictionary.messages", r => r.Reply("client.dictionary.messages", List(_data.messages)) },
				{ "dictionary.tutorial", r => r.Reply("client.dictionary.tutorial", List(_data.PuzzleDictionary())) },
				{ "dictionary.journey", r => r.Reply("client.dictionary.journey", List(_data.journey)) },
				{ "user.events", ForUser(UserEvents) },
				{ "user.option.list", ForUser(OptionList) },
				{ "user.option.set", ForUser(OptionSet) },
				{ "user.setSettings", ForUser(SetSettings) },
				{ "user.collection.unit", ForUser(r => r.Reply("client.user.collection.units", CollectionJson(r.user))) },
				{ "user.unit.epicChoice", ForUser(EpicChoice) },
				{ "user.unit.craft", ForUser(UnitCraft) },
				{ "user.unit.disenchant", ForUser(UnitDisenchant) },
				{ "user.unit.disenchantAll", ForUser(UnitDisenchantAll) },
				{ "user.deck.show", ForUser(r => r.Reply("client.user.deck.info", DecksJson(r.user))) },
				{ "user.deck.create", ForUser(DeckCreate) },
				{ "user.deck.update", ForUser(DeckUpdate) },
				{ "user.deck.delete", ForUser(DeckDelete) },
				{ "user.deck.current", ForUser(DeckCurrent) },
				{ "user.deck.default", ForUser(DeckDefault) },
				{ "user.tutorial.progress", ForUser(r => r.Reply("client.user.tutorial.progress", PuzzleProgressJson(r.user))) },
				{ "user.tutorial.start", ForUser(PuzzleStart) },
				{ "user.tutorial.finish", ForUser(PuzzleFinish) },
				{ "user.journey.stepFinish", ForUser(JourneyStepFinish) },
				{ "user.chest.activate", ForUser(ChestActivate) },
				{ "user.chest.speedUp", ForUser(ChestSpeedUp) },
				{ "user.chest.open", ForUser(ChestOpen) },
				{ "user.chest.content", ForUser(r => DeleteEvent(r, "ChestContent")) },
				{ "battle.finish", ForUser(r => BattleFinished(r, "FinishBattle")) },
				{ "battle.finishPve", ForUser(r => BattleFinished(r, "FinishBattlePve")) },
				{ "battle.start.pvp.request", ForUser(r => BattleStart(r, 0)) },
				{ "battle.start.pve.start", ForUser(r => BattleStart(r, Json.Long(r.parameters, "opponentId", r.user.pveOpponent))) },
				{ "battle.start.pvp.cancel", ForUser(BattleCancel) },
				{ "battle.action.start", ForBattle(BattleState) },
				{ "battle.action.unitChoose", ForBattle(UnitChoose, "unitChoose") },
				{ "battle.action.spellChoose", ForBattle(SpellChoose, "unitChoose") },
				{ "battle.action.spellHeroChoose", ForBattle(SpellHeroChoose, "unitChoose") },
				{ "battle.action.unitMove", ForBattle(UnitMove, "unitMove") },
				{ "battle.action.skipAction", ForBattle(SkipAction, "unitChoose", "unitMove", "match3") },
				{ "battle.action.beginMatch3", ForBattle((r, b) => b.moveParts.Clear(), "match3") },
				{ "battle.action.match3Partial", ForBattle((r, b) => b.moveParts.Add(r.parameters), "match3") },
				{ "battle.action.match3", ForBattle(Match3, "match3") },
				{ "battle.action.giveup", ForBattle(GiveUp, "unitChoose", "unitMove", "match3", "bot") },
				{ "battle.action.iAmHere", ForBattle(IAmHere) },
				{ "battle.action.beginTurn", ForBattle((r, b) => { }) },
				{ "battle.action.userActivity", ForBattle((r, b) => { }) },
				{ "user.arena.change", ForUser(r => DeleteEvent(r, "NewArena")) },
				{ "user.bonus.open", ForUser(r => DeleteEvent(r, "Bonus")) },
				{ "user.rate.complete", ForUser(r => DeleteEvent(r, "RateUs")) },
				{ "user.rate.windowsTrack", ForUser(r => Log("  rate window: " + r.parameters.ToJsonString())) },
				{ "service.match3Solver.result", ForUser(SolverResult) },
				{ "user.pve.status", ForUser(r => r.Reply("client.user.pve.status", PveJson(r.user))) },
				{ "user.pve.changeOpponent", ForUser(PveChangeOpponent) },
				{ "purchase.configuration", ForUser(r => r.Reply("client.purchase.items", List(_data.purchases))) },
				{ "purchase.confirm", ForUser(PurchaseConfirm) },
				{ "notify.user2user", ForUser(UserToUser) },
			};
		}

		/// <summary>The port the server listens on (0 before Start).</summary>
		public int port { get; private set; }

		/// <summary>http://127.0.0.1:port (the WebSocket is ws:// on the same host and port).</summary>
		public string url { get { return "http://127.0.0.1:" + port; } }

		/// <summary>
		/// The kind of app update that user.create and session.start announce with client.news.update (data/news.json):
		/// "Must" or "Optional"; null (the default) sends no news. The game stops its boot on "Must", and its
		/// MandatoryUpdateController (the Loading scene's) shuts the game down and asks for the update on any such news.
		/// </summary>
		public string newsUpdate { get; set; }

		/// <summary>Whether system.ping is answered (true by default); for tests, false: a connection that has gone quiet.</summary>
		public bool answerPings { get; set; } = true;

		/// <summary>For tests: how many of the next POST /funnel/start are answered without an id.</summary>
		public int funnelStartsWithoutId { get; set; }

		/// <summary>
		/// For tests: the phase timers run this share of their seconds (1, the default: as battle.json gives them, the
		/// seconds the client is sent).
		/// </summary>
		public double timerScale { get; set; } = 1;

		/// <summary>For tests: the bundle files answer 404, as a server that lost them (the manifest still lists them).</summary>
		public bool bundleFilesMissing { get; set; }

		/// <summary>The methods received so far, in order, HTTP requests among them as "GET /path" (for tests).</summary>
		public IReadOnlyList<string> receivedMethods
		{
			get { lock (_received) return _received.ToArray(); }
		}

		/// <summary>The params of each <paramref name="method"/> request received so far, in order (for tests).</summary>
		public IReadOnlyList<JsonObject> Received(string method)
		{
			lock (_received) return _receivedRequests.Where(r => r.Key == method).Select(r => r.Value).ToArray();
		}

		/// <summary>
		/// Pushes the notification <paramref name="notification"/> to the connection of user <paramref name="userId"/>, as
		/// the real server does when a game event of its own starts it (for tests: an opponent's move, a solver task).
		/// </summary>
		public void Push(long userId, string notification, JsonObject parameters)
		{
			if (!RunFor(userId, r => r.Reply(notification, parameters)))
				throw new InvalidOperationException("User " + userId + " is not connected.");
		}

		/// <summary>
		/// Runs <paramref name="act"/> as a request of user <paramref name="userId"/>'s connection would run, then sends what
		/// it replied; false when the user is not connected.
		/// </summary>
		bool RunFor(long userId, Action<Request> act)
		{
			var output = new List<KeyValuePair<Connection, string>>();
			lock (_gate)
			{
				var connection = ConnectionOf(userId);
				if (connection == null) return false;
				var r = new Request(this, connection, null, null, output);
				_users.TryGetValue(userId, out r.user);
				act(r);
			}
			foreach (var frame in output) Send(frame.Key, frame.Value, _stopping.Token).GetAwaiter().GetResult();
			return true;
		}

		/// <summary>
		/// Gives user <paramref name="userId"/> a server event of <paramref name="type"/> (NewArena {arenaId}, RateUs
		/// {stage, action}, ...) and pushes it (client.user.event), as the real server does when the game reaches one (for
		/// tests); returns its id. The request that acknowledges it deletes it.
		/// </summary>
		public int PushEvent(long userId, string type, JsonObject parameters)
		{
			UserEvent e;
			lock (_gate)
			{
				User user;
				if (!_users.TryGetValue(userId, out user)) throw new InvalidOperationException("No user " + userId + ".");
				e = AddEvent(user, type);
				e.parameters = (JsonObject)parameters.DeepClone();
			}
			Push(userId, "client.user.event", e.ToJson());
			return e.id;
		}

		/// <summary>Starts listening on 127.0.0.1:<paramref name="requestedPort"/> (0: a free port); returns the port.</summary>
		public int Start(int requestedPort = 0)
		{
			if (_app != null) throw new InvalidOperationException("Already started.");
			_stopping = new CancellationTokenSource();
			var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
			{
				ApplicationName = typeof(StandInServer).Assembly.GetName().Name,
				ContentRootPath = AppContext.BaseDirectory,
			});
			builder.Logging.ClearProviders();
			// The host must not take over Ctrl-C and SIGTERM of the process it runs in (a test run, the host example).
			builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();
			builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, requestedPort));
			var app = builder.Build();
			app.UseWebSockets();
			app.Run(HandleHttp);
			app.StartAsync().GetAwaiter().GetResult();
			_app = app;
			var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
			port = new Uri(address).Port;
			Log("Stand-in game server listening on " + url + " (WebSocket ws://127.0.0.1:" + port + "/)");
			return port;
		}

		public void Stop()
		{
			var app = _app;
			if (app == null) return;
			_app = null;
			_stopping.Cancel();
			using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
				app.StopAsync(timeout.Token).GetAwaiter().GetResult();
			app.DisposeAsync().AsTask().GetAwaiter().GetResult();
			Log("Stand-in game server stopped");
		}

		public void Dispose()
		{
			Stop();
		}

		// ---- HTTP ----

		async Task HandleHttp(HttpContext context)
		{
			if (context.WebSockets.IsWebSocketRequest)
			{
				await RunWebSocket(context);
				return;
			}
			var path = context.Request.Path.Value ?? "/";
			var method = context.Request.Method;
			if (method == "POST" && path.StartsWith("/funnel/", StringComparison.Ordinal))
			{
				string body;
				using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8))
					body = await reader.ReadToEndAsync();
				Record(method + " " + path, body);
				string answer;
				switch (path)
				{
					case "/funnel/start":
						answer = FunnelStartWithoutId() ? "[{\"params\":{}}]"
							: "[{\"params\":{\"id\":" + Interlocked.Increment(ref _nextGameStartId) + "}}]";
						break;
					case "/funnel/step":
					case "/funnel/finish":
						answer = "[{\"params\":{}}]";
						break;
					default:
						answer = null;
						break;
				}
				Log("HTTP POST " + path + " " + Shorten(body) + (answer == null ? " -> 404" : " -> " + answer));
				await Answer(context, answer);
				return;
			}
			if (method == "GET" && path.StartsWith("/bundles/", StringComparison.Ordinal))
			{
				Record(method + " " + path, null);
				var file = Path.GetFileName(path);
				if (file.StartsWith("manifest_v", StringComparison.Ordinal) && file.EndsWith(".json", StringComparison.Ordinal))
				{
					Log("HTTP GET " + path + " -> bundle manifest: " + string.Join(", ", _data.bundles.Keys));
					await Answer(context, BundleManifest());
					return;
				}
				byte[] bundle;
				if (!bundleFilesMissing && _data.bundles.TryGetValue(file, out bundle))
				{
					Log("HTTP GET " + path + " -> " + bundle.Length + " bytes");
					context.Response.ContentType = "application/octet-stream";
					await context.Response.Body.WriteAsync(bundle, 0, bundle.Length);
					return;
				}
			}
			Log("HTTP " + method + " " + path + " -> 404");
			await Answer(context, null);
		}

		bool FunnelStartWithoutId()
		{
			lock (_gate)
			{
				if (funnelStartsWithoutId <= 0) return false;
				funnelStartsWithoutId--;
				return true;
			}
		}

		/// <summary>Keeps an HTTP request for Received: its JSON body, or empty params.</summary>
		void Record(string request, string body)
		{
			JsonObject parameters = null;
			try { parameters = string.IsNullOrEmpty(body) ? null : JsonNode.Parse(body) as JsonObject; }
			catch (System.Text.Json.JsonException) { }
			lock (_received)
			{
				_received.Add(request);
				_receivedRequests.Add(new KeyValuePair<string, JsonObject>(request, parameters ?? new JsonObject()));
			}
		}

		string BundleManifest()
		{
			var bundles = _data.bundles.Select(pair =>
			{
				var md5 = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(pair.Value)).ToLowerInvariant();
				return (JsonNode)new JsonObject
				{
					["name"] = Path.GetFileNameWithoutExtension(pair.Key),
					["size"] = pair.Value.Length,
					["url"] = pair.Key,
					["md5"] = md5,
					["hash"] = md5,
					["directDependencies"] = new JsonArray(),
				};
			});
			return new JsonObject { ["bundles"] = new JsonArray(bundles.ToArray()) }.ToJsonString();
		}

		sealed class QuietLifetime : IHostLifetime
		{
			public Task WaitForStartAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
			public Task StopAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
		}

		static Task Answer(HttpContext context, string json)
		{
			if (json == null)
			{
				context.Response.StatusCode = 404;
				return Task.CompletedTask;
			}
			context.Response.ContentType = "application/json";
			return context.Response.WriteAsync(json);
		}

		// ---- WebSocket ----

		sealed class Connection
		{
			public readonly WebSocket socket;
			public readonly SemaphoreSlim sending = new SemaphoreSlim(1, 1);
			public readonly int number;
			public long userId;

			public Connection(WebSocket socket, int number)
			{
				this.socket = socket;
				this.number = number;
			}
		}

		int _nextConnection;

		async Task RunWebSocket(HttpContext context)
		{
			var socket = await context.WebSockets.AcceptWebSocketAsync();
			var connection = new Connection(socket, Interlocked.Increment(ref _nextConnection));
			lock (_gate) _connections.Add(connection);
			Log("#" + connection.number + " connected (" + context.Request.Path + ")");
			using (var cancel = CancellationTokenSource.CreateLinkedTokenSource(_stopping.Token, context.RequestAborted))
			{
				try
				{
					for (;;)
					{
						var text = await ReceiveText(socket, cancel.Token);
						if (text == null) break;
						foreach (var frame in HandleText(connection, text))
							await Send(frame.Key, frame.Value, cancel.Token);
					}
					if (socket.State == WebSocketState.CloseReceived)
						await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
				}
				catch (OperationCanceledException) { }
				catch (WebSocketException) { }
				finally
				{
					lock (_gate) _connections.Remove(connection);
					Log("#" + connection.number + " disconnected");
				}
			}
		}

		static async Task<string> ReceiveText(WebSocket socket, CancellationToken cancel)
		{
			var buffer = new byte[16 * 1024];
			using (var message = new MemoryStream())
			{
				for (;;)
				{
					var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancel);
					if (result.MessageType == WebSocketMessageType.Close) return null;
					message.Write(buffer, 0, result.Count);
					if (result.EndOfMessage) return Encoding.UTF8.GetString(message.ToArray());
				}
			}
		}

		async Task Send(Connection connection, string frame, CancellationToken cancel)
		{
			var bytes = Encoding.UTF8.GetBytes(frame);
			await connection.sending.WaitAsync(cancel);
			try
			{
				if (connection.socket.State == WebSocketState.Open)
					await connection.socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, cancel);
			}
			catch (WebSocketException)
			{
				Log("#" + connection.number + " could not be sent to: " + Shorten(frame));
			}
			finally
			{
				connection.sending.Release();
			}
		}

		/// <summary>Handles one frame from the client (a request, or an array of them); returns the frames to send.</summary>
		List<KeyValuePair<Connection, string>> HandleText(Connection connection, string text)
		{
			var output = new List<KeyValuePair<Connection, string>>();
			JsonNode frame;
			try
			{
				frame = JsonNode.Parse(text);
			}
			catch (Exception e)
			{
				Log("#" + connection.number + " not JSON (" + e.Message + "): " + Shorten(text));
				return output;
			}
			var requests = frame is JsonArray array ? array.ToList() : new List<JsonNode> { frame };
			lock (_gate)
			{
				foreach (var node in requests)
				{
					var request = node as JsonObject;
					var method = request == null ? null : Json.Str(request, "method");
					if (method == null)
					{
						Log("#" + connection.number + " not a JSON-RPC request: " + Shorten(text));
						continue;
					}
					var parameters = request["params"] as JsonObject ?? new JsonObject();
					lock (_received)
					{
						_received.Add(method);
						_receivedRequests.Add(new KeyValuePair<string, JsonObject>(method, parameters));
					}
					if (method != "system.ping") Log("#" + connection.number + " -> " + method + " " + Shorten(parameters.ToJsonString()));
					Action<Request> handler;
					if (!_methods.TryGetValue(method, out handler))
					{
						Log("#" + connection.number + " unknown method, not answered: " + method);
						continue;
					}
					var r = new Request(this, connection, method, parameters, output);
					try
					{
						handler(r);
					}
					catch (Exception e)
					{
						Log("#" + connection.number + " " + method + " failed: " + e);
					}
				}
			}
			return output;
		}

		/// <summary>One request being handled: who sent it, its params, and the frames it makes.</summary>
		sealed class Request
		{
			readonly StandInServer _server;
			readonly List<KeyValuePair<Connection, string>> _output;
			public readonly Connection connection;
			public readonly string method;
			public readonly JsonObject parameters;
			public User user;

			public Request(StandInServer server, Connection connection, string method, JsonObject parameters,
				List<KeyValuePair<Connection, string>> output)
			{
				_server = server;
				_output = output;
				this.connection = connection;
				this.method = method;
				this.parameters = parameters;
			}

			/// <summary>Sends a notification to the connection that made the request.</summary>
			public void Reply(string notification, JsonObject parameters)
			{
				SendTo(connection, notification, parameters);
			}

			public void SendTo(Connection to, string notification, JsonObject parameters)
			{
				var frame = new JsonArray(new JsonObject
				{
					["jsonrpc"] = "2.0",
					["method"] = notification,
					["params"] = parameters ?? new JsonObject(),
				}).ToJsonString();
				if (notification != "client.system.ping")
					_server.Log("#" + to.number + " <- " + notification + " " + Shorten(frame));
				_output.Add(new KeyValuePair<Connection, string>(to, frame));
			}
		}

		/// <summary>A handler for a method that needs the user that the request's _u/_t name.</summary>
		Action<Request> ForUser(Action<Request> handler)
		{
			return r =>
			{
				var user = FindUser(r.parameters);
				if (user == null)
				{
					Log("#" + r.connection.number + " " + r.method + ": no user with these _u/_t, not answered");
					return;
				}
				r.connection.userId = user.id;
				r.user = user;
				handler(r);
			};
		}

		Connection ConnectionOf(long userId)
		{
			return _connections.LastOrDefault(c => c.userId == userId);
		}

		static JsonObject List(IEnumerable<JsonNode> items)
		{
			return new JsonObject { ["list"] = new JsonArray(items.Select(x => x.DeepClone()).ToArray()) };
		}

		void Log(string line)
		{
			_log.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
		}

		static string Shorten(string text)
		{
			const int max = 300;
			return text.Length <= max ? text : text.Substring(0, max) + "... (" + text.Length + " chars)";
		}
	}
}
