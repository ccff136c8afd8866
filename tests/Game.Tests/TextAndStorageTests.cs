/*
 * Exercises the game's text and storage utilities. These are localized text with {name}
 * placeholders and {@name:forms} plural templates over a small en/ru ILocaleProvider, and the
 * static Locale's start-up and choice of locale. They also include time and number formatting in
 * StringUtils and TimeUtils, and invariant string conversion. Finally there is InfoStorage, a flat
 * string dictionary with dotted child prefixes into which IInfo objects and collections store
 * themselves. Locale keeps its current locale as static state, so the class clears it around every
 * test. Storage tests write through a writable InfoStorage and read back through a read-only one
 * over the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using NorleTia.Data;
using NorleTia.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TextAndStorageTests : IDisposable {
		/// <summary>
		/// xUnit runs the constructor before each test and Dispose after it, so no test sees a
		/// locale left by another. The property is set by reflection.
		/// </summary>
		public TextAndStorageTests() => ResetLocale();
		public void Dispose() => ResetLocale();
		private static void ResetLocale() => typeof(Locale).GetProperty(nameof(Locale.currentLocale)).SetValue(null, null);

		private sealed class TextTable : ILocaleProvider {
			/// <summary>
			/// en has every key used here, including an empty text. ru has only won and hello, with
			/// three Russian plural forms.
			/// </summary>
			private readonly Dictionary<string, Dictionary<string, string>> _texts = new Dictionary<string, Dictionary<string, string>> {
				{ "en", new Dictionary<string, string> { { "won", "You won {value} {@value:card,cards} (trophy)" }, { "left", "{count} left" }, { "hello", "Hello" }, { "empty", "" } } },
				{ "ru", new Dictionary<string, string> { { "won", "{value} {@value:карта,карты,карт}" }, { "hello", "Привет" } } },
			};
			public IList<string> locales => _texts.Keys.ToList();
			public IList<string> keys => _texts.Values.SelectMany(t => t.Keys).Distinct().ToList();
			/// <summary>
			/// The culture decides number formatting: ru-RU gives the comma decimal separator
			/// checked in the number test.
			/// </summary>
			public CultureInfo GetCulture(string locale) => CultureInfo.GetCultureInfo(locale == "ru" ? "ru-RU" : "en-US");
			/// <summary>
			/// Returns null for a key the locale lacks; the locale's GetText then marks the text as
			/// missing.
			/// </summary>
			public string GetText(string locale, string key) => _texts[locale].TryGetValue(key, out var text) ? text : null;
		}

		private sealed class Settings : ILocaleSettings { public string currentLocale { get; set; } public string deviceLocale { get; set; } }

		private sealed class Reward : IInfo {
			public int id; public string title; public TimeSpan? period;
			public readonly Dictionary<string, string> extra = new Dictionary<string, string>();
			/// <summary>
			/// id and title go through SetNotDefaultValue, which skips 0 and null. Period and Extra
			/// are written only when present.
			/// </summary>
			public void Store(IInfoStorage storage) {
				storage.SetNotDefaultValue("Id", id);
				storage.SetNotDefaultValue("Title", title);
				if (period != null) storage.SetNotDefaultValue("Period", period.Value);
				if (extra.Count > 0) extra.Store("Extra", storage);
			}
			public void Restore(IInfoStorage storage) {
				id = storage.GetInt32("Id");
				title = storage.GetString("Title");
				// Contains distinguishes an absent period from a stored one, so an absent key
				// restores as null.
				period = storage.Contains("Period") ? storage.GetTimeSpan("Period") : (TimeSpan?)null;
				// An absent Extra key leaves the dictionary empty, as the second reward shows.
				extra.Restore("Extra", storage);
			}
		}

		/// <summary>
		/// Suffixes for days, hours, minutes and seconds, written straight after each number.
		/// </summary>
		private static readonly StringUtils.LocTimeNames Names = new StringUtils.LocTimeNames("d", "h", "m", "s");

		[Fact] public void LocalizedTextFillsValueAndPluralTemplate() {
			var en = new TextTable().GetLocale("en");
			// {value} takes the long, and {@value:card,cards} picks the matching form. The
			// (trophy) marker comes out as the character the assertion writes with a \U escape.
			Assert.Equal("You won 1 card \U0001F3C6", en.GetText("won", 1L));
			Assert.Equal("You won 5 cards \U0001F3C6", en.GetText("won", 5L));
			// Named placeholders take their values from the dictionary by key.
			Assert.Equal("3 left", en.GetText("left", new Dictionary<string, object> { { "count", 3 } }));
		}

		[Fact] public void LocalizedPluralsFollowEnglishAndRussianRules() {
			var provider = new TextTable();
			var ru = provider.GetLocale("ru");
			// Russian forms depend on the last digits and ignore the sign. One form covers 1 and
			// 21, another 2, 4, 22 and −3, and the third 5, 11, 14 and 111: 11–14 take the third
			// form even though they end in 1–4.
			var forms = new Dictionary<long, string> { { 1, "карта" }, { 2, "карты" }, { 4, "карты" }, { 5, "карт" }, { 11, "карт" }, { 14, "карт" }, { 21, "карта" }, { 22, "карты" }, { 111, "карт" }, { -3, "карты" } };
			foreach (var pair in forms)
				Assert.Equal(pair.Key + " " + pair.Value, ru.GetText("won", pair.Key));
			var en = provider.GetLocale("en");
			Assert.Equal("You won 0 cards \U0001F3C6", en.GetText("won", 0L));
			// English uses card for 1 and −1, while 0 takes cards.
			Assert.Equal("You won -1 card \U0001F3C6", en.GetText("won", -1L));
		}

		[Fact] public void LocalizedTextMarksMissingKeyAndInvalidTemplate() {
			var en = new TextTable().GetLocale("en");
			// A missing key and an empty text are both returned as the key prefixed with (-).
			Assert.Equal("(-)nothing", en.GetText("nothing", 1L));
			Assert.Equal("(-)empty", en.GetText("empty", 1L));
			// A scalar argument fills only {value}. left uses {count}, so the raw template comes
			// back marked (!). A null dictionary returns the template unmarked.
			Assert.Equal("(!){count} left", en.GetText("left", 2L));
			Assert.Equal("{count} left", en.GetText("left", (IDictionary<string, object>)null));
			// A locale the provider does not list is rejected.
			Assert.Throws<ArgumentOutOfRangeException>(() => new TextTable().GetLocale("de"));
		}

		[Fact] public void LocaleGivesTextOnlyAfterInitialize() {
			// Before Initialize, Locale.GetText returns the key wrapped as NO_LOC(key).
			Assert.Equal("NO_LOC(hello)", Locale.GetText("hello"));
			var switches = 0;
			Action onSwitch = () => switches++;
			Locale.OnLocaleSwitch += onSwitch;
			var settings = new Settings { deviceLocale = "ru" };
			// With no saved locale, the device locale ru is used and written back to
			// settings.currentLocale, and OnLocaleSwitch fires once.
			Locale.Initialize(new TextTable(), settings);
			Locale.OnLocaleSwitch -= onSwitch;
			Assert.Equal("Привет", Locale.GetText("hello"));
			// Unlike a locale's GetText, Locale.GetText returns the bare key for a missing text.
			Assert.Equal("missing", Locale.GetText("missing"));
			Assert.Equal("ru", settings.currentLocale);
			Assert.Equal(1, switches);
		}

		[Fact] public void LocaleInitializeChoosesSavedThenDeviceThenFirstLocale() {
			// A saved locale the provider knows wins. An unknown saved locale falls back to the
			// device locale, and when both are unknown the provider's first locale, en, is used.
			Locale.Initialize(new TextTable(), new Settings { currentLocale = "en", deviceLocale = "ru" });
			Assert.Equal("en", Locale.currentLocale.locale);
			Locale.Initialize(new TextTable(), new Settings { currentLocale = "de", deviceLocale = "ru" });
			Assert.Equal("ru", Locale.currentLocale.locale);
			Locale.Initialize(new TextTable(), new Settings { currentLocale = "de", deviceLocale = "fr" });
			Assert.Equal("en", Locale.currentLocale.locale);
			Assert.Throws<ArgumentOutOfRangeException>(() => Locale.SwitchLocale("de"));
			Assert.Throws<ArgumentNullException>(() => Locale.Initialize(null, new Settings()));
		}

		[Fact] public void ChestTimerShowsTwoLargestUnits() {
			// 3725 s is 1h 2m 5s, and with two units only hours and minutes show. With the last
			// argument true, the minutes are padded to two digits and kept even at zero, so 3605
			// gives 1h 00m.
			Assert.Equal("1h 2m", StringUtils.TimeToFormatString(3725, Names, true, 2, false));
			Assert.Equal("1h 00m", StringUtils.TimeToFormatString(3605, Names, true, 2, true));
		}

		[Fact] public void TimeFormatDropsTrailingZerosAndFoldsDaysOnRequest() {
			// By default two units are kept and zero units at the end are dropped, so 3605 (1h 0m
			// 5s) shows as 1h. For 90061 (1d 1h 1m 1s), a third argument of false folds days into
			// 25 hours, and a count of 3 adds minutes. Zero still shows as 0s.
			Assert.Equal("1h", StringUtils.TimeToFormatString(3605, Names));
			Assert.Equal("1d 1h", StringUtils.TimeToFormatString(90061, Names));
			Assert.Equal("25h 1m", StringUtils.TimeToFormatString(90061, Names, false));
			Assert.Equal("1d 1h 1m", StringUtils.TimeToFormatString(90061, Names, true, 3));
			Assert.Equal("0s", StringUtils.TimeToFormatString(0, Names));
		}

		[Fact] public void PuzzleTimerShowsClockTime() {
			// Hours are not folded into days, so 90061 s gives 25:01:01.
			Assert.Equal("01:02:05", StringUtils.TimeToString(3725));
			Assert.Equal("25:01:01", StringUtils.TimeToString(90061));
			// With false, hours are left out when they are zero, but 3600 still shows them.
			Assert.Equal("00:59", StringUtils.TimeToString(59, false));
			Assert.Equal("01:00:00", StringUtils.TimeToString(3600, false));
			// Negative times throw a dedicated exception type.
			Assert.Throws<StringUtils.NegativeTimeException>(() => StringUtils.TimeToString(-1));
		}

		[Fact] public void ShortNumbersUseLetterSuffixesInLocaleCulture() {
			var provider = new TextTable();
			var en = provider.GetLocale("en");
			// Values get one decimal place and a letter for each thousand step, and the decimal
			// separator follows the locale's culture.
			Assert.Equal("1.5K", en.GetNumberToTextWithLetters(1500));
			Assert.Equal("1,5K", provider.GetLocale("ru").GetNumberToTextWithLetters(1500));
			Assert.Equal("0", en.GetNumberToTextWithLetters(0));
			Assert.Equal("999", en.GetNumberToTextWithLetters(999));
			Assert.Equal("2.5M", en.GetNumberToTextWithLetters(2500000));
			// A zero decimal is not shown, so 3000000000 gives 3B.
			Assert.Equal("3B", en.GetNumberToTextWithLetters(3000000000));
			Assert.Equal("4.2T", en.GetNumberToTextWithLetters(4200000000000));
			// FormatNumber groups thousands with spaces.
			Assert.Equal("1 234 567", StringUtils.FormatNumber(1234567));
		}

		[Fact] public void TimeUtilsConvertsUnixStamps() {
			var newYear = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// A fixed UTC instant converts to Unix seconds and back.
			Assert.Equal(1577836800L, TimeUtils.ToTimeStampAsLong(newYear));
			Assert.Equal(newYear, TimeUtils.FromUnixTimestamp(1577836800L));
			var before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// The current stamp must fall between two readings of UtcNow taken around the call.
			Assert.InRange(TimeUtils.GetTimeStampAsLong(), before, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		}

		[Fact] public void StringConverterWritesAndReadsInvariantText() {
			var saved = CultureInfo.CurrentCulture;
			// ru-RU would write 1,5, so the dotted results show the converter formats invariantly
			// whatever the current culture. The finally block restores the culture.
			CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("ru-RU");
			try {
				Assert.Equal("1.5", StringConverter.ToString((object)1.5f));
				// Vector components are joined by commas and use dots for decimals.
				Assert.Equal("1,2.5,-3", StringConverter.ToString((object)new Vector3(1f, 2.5f, -3f)));
				// Spaces around parts are allowed, but a wrong number of parts throws.
				Assert.Equal(new Vector2(1.5f, 2f), StringConverter.ToVector2(" 1.5 , 2"));
				Assert.Throws<ArgumentException>(() => StringConverter.ToVector3("1,2"));
				var date = new DateTime(2020, 1, 2, 3, 4, 5);
				Assert.Equal("2020-01-02T03:04:05", StringConverter.ToString(date));
				Assert.Equal(date, StringConverter.ToDateTime("2020-01-02T03:04:05"));
				// TimeSpans are written as ISO 8601 durations.
				Assert.Equal("P1DT2H30M", StringConverter.ToString(new TimeSpan(1, 2, 30, 0)));
				Assert.Equal(TimeSpan.FromMinutes(90), StringConverter.ToTimeSpan("PT1H30M"));
				var guid = Guid.NewGuid();
				Assert.Equal(guid, StringConverter.ToGuid(StringConverter.ToString((object)guid)));
				// A type with no conversion, such as long, throws ArgumentException.
				Assert.Throws<ArgumentException>(() => StringConverter.ToString((object)1L));
			} finally { CultureInfo.CurrentCulture = saved; }
		}

		[Fact] public void InfoStorageRestoresStoredValues() {
			var data = new Dictionary<string, string>();
			var storage = new InfoStorage(data);
			var when = new DateTime(2021, 5, 6, 7, 8, 9);
			storage.SetValue("gold", 250);
			storage.SetValue("pos", new Vector2(3f, -1f));
			storage.SetValue("when", when);
			storage.SetValue("sound", true);
			storage.SetValue("name", "hero");
			// A read-only storage over the same dictionary sees later writes, as the null name
			// below shows.
			var restored = new InfoStorage(data, null, true);
			Assert.Equal(250, restored.GetInt32("gold"));
			Assert.Equal(new Vector2(3f, -1f), restored.GetVector2("pos"));
			Assert.Equal(when, restored.GetDateTime("when"));
			Assert.True(restored.GetBoolean("sound"));
			// The second argument is returned when the key is absent.
			Assert.Equal(42, restored.GetInt32("absent", 42));
			// Setting null removes the key rather than storing a value.
			storage.SetValue("name", (string)null);
			Assert.False(restored.Contains("name"));
		}

		[Fact] public void InfoStorageGuardsNamesAndReadOnlyAccess() {
			// A writable storage needs a dictionary that exists and accepts writes. A read-only
			// storage may have no dictionary and then returns defaults.
			Assert.Throws<ArgumentException>(() => new InfoStorage(null));
			Assert.Throws<ArgumentException>(() => new InfoStorage(new ReadOnlyDictionary<string, string>(new Dictionary<string, string>())));
			Assert.Equal("x", new InfoStorage(null, null, true).GetString("a", "x"));
			var readOnly = new InfoStorage(new Dictionary<string, string>(), null, true);
			Assert.Throws<InvalidOperationException>(() => readOnly.SetValue("a", 1));
			// An empty name is rejected with ArgumentNullException.
			Assert.Throws<ArgumentNullException>(() => new InfoStorage(new Dictionary<string, string>()).GetInt32(""));
			var data = new Dictionary<string, string>();
			var storage = new InfoStorage(data);
			storage.SetNotDefaultValue("zero", 0);
			storage.SetNotDefaultValue("off", false);
			storage.SetNotDefaultValue("none", (string)null);
			// SetNotDefaultValue skips 0, false and null, so nothing is written.
			Assert.Empty(data);
		}

		[Fact] public void InfoStorageKeepsChildrenUnderDottedPrefix() {
			var data = new Dictionary<string, string>();
			var storage = new InfoStorage(data);
			// Child names are joined with dots into the flat keys, and creating player twice
			// reuses the same prefix.
			storage.CreateChild("player").CreateChild("deck").SetValue("size", 8);
			storage.CreateChild("player").SetValue("level", 3);
			Assert.Equal("8", data["player.deck.size"]);
			Assert.Equal("3", data["player.level"]);
			var player = storage.GetChild("player");
			Assert.Equal(3, player.GetInt32("level"));
			Assert.Equal(8, player.GetChild("deck").GetInt32("size"));
			// A child with no keys under its prefix is null.
			Assert.Null(storage.GetChild("enemy"));
			// A child from GetChild refuses writes here, so SetValue through it throws.
			Assert.Throws<InvalidOperationException>(() => player.SetValue("level", 4));
			// Keys are relative to the child's prefix and include the nested child name deck
			// itself.
			Assert.Equal(new[] { "deck", "deck.size", "level" }, player.GetKeys().OrderBy(k => k, StringComparer.Ordinal));
		}

		[Fact] public void InfoCollectionStoresAndRestoresItems() {
			var data = new Dictionary<string, string>();
			var rewards = new List<Reward> { new Reward { id = 7, title = "chest", period = TimeSpan.FromHours(2) }, new Reward { id = 9 } };
			rewards[0].extra["sku"] = "gold_1";
			// The list is stored under one prefix and restored in order into a new list.
			rewards.Store("rewards", new InfoStorage(data));
			var restored = new List<Reward>();
			restored.Restore("rewards", new InfoStorage(data, null, true));
			Assert.Equal(new[] { 7, 9 }, restored.Select(r => r.id));
			Assert.Equal("chest", restored[0].title);
			Assert.Equal(TimeSpan.FromHours(2), restored[0].period);
			Assert.Equal("gold_1", restored[0].extra["sku"]);
			Assert.Null(restored[1].period);
			Assert.Empty(restored[1].extra);
			var fromFactory = new List<Reward>();
			var readOnly = new InfoStorage(data, null, true);
			// With a factory, an absent key restores nothing. Without one, the same absent key
			// throws, although restoring rewards above needed no factory.
			fromFactory.Restore("absent", readOnly, () => new Reward());
			Assert.Empty(fromFactory);
			Assert.Throws<ArgumentException>(() => fromFactory.Restore("absent", readOnly));
		}
	}
}
