/*
 * Exercises the NorleTia services inside a freshly reset engine world: JSON reading, writing and
 * serialising, LZMA packing, error logging with repeat thinning, CSV locales with templates, the
 * window manager's queue, blocking and back key, a bank purchase that is never confirmed, and
 * audio channels with their toggles. Each test builds its own objects and drives time with
 * EngineLoop, so the assertions see the state after frames have run. EngineTest resets the world
 * before and after each test, which keeps singletons such as WinManager.instance and Locale from
 * carrying over between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorleTia;
using NorleTia.Audio;
using NorleTia.Bank;
using NorleTia.Bank.Commands;
using NorleTia.ErrorHandling;
using NorleTia.JSON;
using NorleTia.Text;
using NorleTia.WinSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FrameworkServicesTests : EngineTest
	{
		[Fact]
		public void JsonObjectReadsWritesAndRoundTrips()
		{
			// One document covers every value kind the getters read: integer, string, fractional,
			// boolean, array of objects and nested object.
			var json = new JsonObject("{\"id\":7,\"name\":\"deck\",\"ratio\":0.5,\"on\":true,\"units\":[{\"id\":1},{\"id\":2}],\"owner\":{\"level\":3}}");
			Assert.Equal(7L, json.GetInt64("id"));
			Assert.Equal("deck", json.GetString("name"));
			Assert.Equal(0.5, json.GetDouble("ratio"));
			Assert.True(json.GetBoolean("on"));
			Assert.Equal(3, ((IObject)json).GetObject("owner").GetInt("level"));
			Assert.Equal(new[] { 1, 2 }, json.GetArray("units").ParseAsArray(u => u.GetInt("id")));
			// A missing key gives the supplied default for strings but null for arrays, so callers
			// must check arrays for null.
			Assert.Equal("none", json.GetString("missing", "none"));
			Assert.Null(json.GetArray("missing"));

			// The quotes inside the new name must be escaped by ToString and restored by the
			// parser for the round trip to hold.
			json.SetString("name", "new \"deck\"");
			json.SetObject("extra", new JsonObject { { "k", 1L } });
			var again = new JsonObject(json.ToString());
			Assert.Equal("new \"deck\"", again.GetString("name"));
			Assert.Equal(1L, again.GetObject("extra").GetInt64("k"));
			Assert.Equal(2, again.GetArray("units").Count);
			// Top-level text that is an array and not an object is rejected with FormatException.
			Assert.Throws<FormatException>(() => new JsonObject("[1,2]"));

			var message = JsonObject.FromObject(new { id = 3, tags = new[] { "a" }, owner = new { level = 2 } });
			// Anonymous members are written in declared order, with nested arrays and objects
			// serialised in place.
			Assert.Equal("{\"id\":3,\"tags\":[\"a\"],\"owner\":{\"level\":2}}", message.ToString());
		}

		[Fact]
		public void LzmaCompressedDataDecompressesToTheSame()
		{
			// The text is 20 bytes repeated 200 times, 4000 bytes in all, so the packed form must
			// be under 1000 bytes.
			byte[] data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("match three battle; ", 200)));
			byte[] packed = data.CompressLZMA();
			Assert.True(packed.Length < data.Length / 4);
			Assert.Equal(data, packed.DecompressLZMA());
			// Three bytes are too few to be a valid packed stream, so decompression throws
			// ArgumentException.
			Assert.Throws<ArgumentException>(() => new byte[3].DecompressLZMA());
		}

		[Fact]
		public void ExceptionLoggerSendsErrorsAndThinsRepeats()
		{
			var sender = new RecordingSender();
			// With a limit of 2 the logger sends two copies of the same message and drops the
			// third; disposing it stops all forwarding.
			using (var logger = new ExceptionLogger(sender, "1.0", 2, 60))
			{
				// Of the five log calls, only errors and exceptions reach the sender; the warning
				// is not sent.
				for (int i = 0; i < 3; i++) Debug.LogError("same error");
				Debug.LogWarning("a warning");
				Debug.LogException(new InvalidOperationException("other"));
			}
			Debug.LogError("after dispose");
			// Exceptions arrive as "type name: message", while LogError text arrives unchanged.
			Assert.Equal(new[] { "same error", "same error", "InvalidOperationException: other" }, sender.messages);
		}

		/// <summary>
		/// Keeps only the "message" entry of each report, in arrival order.
		/// </summary>
		sealed class RecordingSender : IExceptionSender
		{
			public readonly List<string> messages = new List<string>();
			public void SendException(Dictionary<string, object> data) { messages.Add((string)data["message"]); }
		}

		[Fact]
		public void LocaleLoadsCsvAndFillsTemplates()
		{
			var resource = ScriptableObject.CreateInstance<LocaleProviderResource>();
			// The header row names the locales. The blank line is skipped, and quoted fields may
			// hold commas. The WIN template takes a value and picks the card or cards form by that
			// value.
			resource.CSVFiles = new List<TextAsset> { new TextAsset("key,en,ru\nWIN,\"You won {value} {@value:card,cards}\",\"Победа: {value}\"\n\nHELLO,\"Hi, there\",Привет\n") };
			resource.languageCodes = new List<LocaleProviderResource.LanguageCode> { new LocaleProviderResource.LanguageCode { language = SystemLanguage.English, code = "en" } };
			resource.SimilarityOfLanguages = new List<LocaleProviderResource.LanguageSimilarity>();
			resource.Initialize();
			Assert.Equal(new[] { "en", "ru" }, resource.locales);
			Assert.Equal("Hi, there", Locale.GetText("HELLO"));
			// With 5 as the value, the template yields "You won 5 cards", the plural form.
			Assert.Equal("You won 5 cards", Locale.currentLocale.GetText("WIN", 5L));
			Locale.SwitchLocale("ru");
			Assert.Equal("Привет", Locale.GetText("HELLO"));
		}

		[Fact]
		public void WinManagerShowsUrgentWindowFirstAndBackButtonClosesIt()
		{
			var manager = WinManager.instance;
			// Restart clears the shared manager's windows and queue before the new types are
			// registered.
			manager.Restart();
			var menuType = new WindowType("menu", 5);
			var alertType = new WindowType("alert", 1);
			var menu = CreateWindow(menuType);
			var alert = CreateWindow(alertType);
			var registrator = new GameObject("windows");
			// The registrator is left inactive until its windows array is set, so its Awake and
			// OnEnable see the windows when it activates.
			registrator.SetActive(false);
			registrator.AddComponent<WindowRegistrator>().windows = new BaseWindowToRegister[] { menu, alert };
			registrator.SetActive(true);
			var opened = new List<string>();
			manager.OnWindowOpened += t => opened.Add(t.nameId);

			// The last argument marks a request urgent. The third request repeats a
			// single-instance menu and opens nothing new.
			manager.ShowWindow(new EmptyWindowInfo(menuType, true, false));
			manager.ShowWindow(new EmptyWindowInfo(alertType, true, true));
			manager.ShowWindow(new EmptyWindowInfo(menuType, true, false));
			Assert.Equal(new[] { "menu", "alert" }, opened);
			// The urgent alert is opened even though the menu is already showing, and it becomes
			// the active window.
			Assert.Same(alert, manager.GetActiveWindow());
			Assert.True(alert.gameObject.activeSelf);

			// Back closes the active alert and returns true; the menu under it becomes active
			// again.
			Assert.True(manager.HandleBackButtonAction());
			Assert.False(manager.IsWindowOpened(alertType));
			Assert.Same(menu, manager.GetActiveWindow());

			// A blocked type's request is held as pending and does not count as an open request;
			// unblocking shows it at once.
			manager.BlockWindowShowing(alertType);
			manager.ShowWindow(new EmptyWindowInfo(alertType, true, true));
			Assert.True(manager.IsWindowPended(alertType));
			Assert.False(manager.HasAnyNotBlockedOpenRequests());
			manager.UnblockWindowShowing(alertType);
			Assert.True(manager.IsWindowOpened(alertType));

			Assert.True(manager.CloseWindow(alertType));
			Assert.True(manager.CloseWindow(menuType));
			Assert.Null(manager.GetActiveWindow());
			// With no window showing, the back key finds nothing to close and returns false.
			Assert.False(manager.HandleBackButtonAction());
		}

		static TestWindow CreateWindow(WindowType type)
		{
			var go = new GameObject(type.nameId);
			// The object starts inactive, so a window stays hidden until the manager shows it.
			go.SetActive(false);
			var window = go.AddComponent<TestWindow>();
			window.type = type;
			return window;
		}

		/// <summary>
		/// A bare window whose type is set from outside, so one class can serve several window
		/// types.
		/// </summary>
		sealed class TestWindow : BaseWindow
		{
			public WindowType type;
			public override WindowType windowType { get { return type; } }
			protected override void SortingOrderUpdatedHandler(int sortingOrder) { }
		}

		[Fact]
		public void BankPurchaseEndsNotPaidAndInventoryIsQueriedAgain()
		{
			// The confirm factory throws on every purchase result, so no purchase can ever be
			// confirmed.
			var bank = BankBehavior.Create(new NoConfirmFactory());
			var inventories = new List<SkuInfo[]>();
			bool? consumeFailedByUser = null;
			bank.OnGetInventoryFinish += inventories.Add;
			bank.OnConsumeFailed += userCancel => consumeFailedByUser = userCancel;

			var skus = new[] { "gems_small", "gems_big" };
			bank.TryUpdateInventory(skus);
			// RunFor lets the bank's frame-driven work finish before the inventory callback is
			// checked.
			EngineLoop.RunFor(0.2f);
			Assert.Equal(skus, inventories.Single().Select(s => s.id));

			bank.BuyProduct(new PurchaseData(skus, null, "gems_big", "payload", null));
			EngineLoop.RunFor(0.2f);
			// The failed consumption is reported with false for a user cancel, and the inventory
			// is queried a second time.
			Assert.Equal(false, consumeFailedByUser);
			Assert.Equal(2, inventories.Count);
		}

		sealed class NoConfirmFactory : IConfirmCommandFactory
		{
			public BaseConfirmCommand Create(BankCommandContext context, PurchaseResult purchaseResult) { throw new InvalidOperationException("nothing is paid"); }
		}
	
		[Fact]
		public void AudioChannelsPlayStopAndFollowTheToggles()
		{
			// Init must come first, because channelsCollection and userAudioSettings are reached
			// through the static AudioSystem.
			AudioSystem<string>.Init(new GameAudio());
			var sounds = AudioSystem<string>.channelsCollection;
			// 44100 samples at 44100 Hz make a one-second clip, so after 1.5 s the one-shot has
			// ended while the looped copy still plays.
			var clip = AudioClip.Create("hit", 44100, 1, 44100, false);
			var sfx = sounds.GetChannel("sfx");
			var music = sounds.GetChannel("music");

			sfx.Play(clip);
			music.PlayLooped(clip);
			Assert.True(sfx.isPlaying);
			EngineLoop.RunFor(1.5f, 0.1f);
			Assert.False(sfx.isPlaying);
			Assert.True(music.isPlaying);

			// Turning music off mutes only the channels that GameAudio names as music; sfx stays
			// unmuted.
			AudioSystem<string>.userAudioSettings.musicOn = false;
			Assert.True(music.masterMute);
			Assert.False(sfx.masterMute);
			music.Stop();
			Assert.False(music.isPlaying);
		}

		sealed class GameAudio : AudioSystemImplementation<string>
		{
			/// <summary>
			/// Only the channel tagged "music" counts as music for the music toggle.
			/// </summary>
			public override bool IsMusicChannel(string tag) { return tag == "music"; }
		}
	}
}
