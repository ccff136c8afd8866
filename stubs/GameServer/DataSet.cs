// Stand-in for the game's server (not available here): its data set, read from the JSON files under data/ (built into
// the assembly; a folder given to the server replaces them). The files may start with // comments. The asset bundles
// it serves are the files under data/bundles/ (plain data: the engine stand-in's bundles hold no Unity assets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	sealed class DataSet
	{
		public JsonNode[] factions, units, arenas, chests, effects, messages, puzzles, journey, purchases;
		public JsonObject config, news, pve, newUser, battle;
		/// <summary>The asset bundles' files by file name.</summary>
		public Dictionary<string, byte[]> bundles;

		public static DataSet Load(string directory)
		{
			Func<string, JsonNode> read = name => Parse(name, ReadText(directory, name));
			return new DataSet
			{
				factions = read("factions.json").AsArray().ToArray(),
				units = read("units.json").AsArray().ToArray(),
				arenas = read("arenas.json").AsArray().ToArray(),
				chests = read("chests.json").AsArray().ToArray(),
				effects = read("effects.json").AsArray().ToArray(),
				messages = read("messages.json").AsArray().ToArray(),
				puzzles = read("puzzles.json").AsArray().ToArray(),
				journey = read("journey.json").AsArray().ToArray(),
				purchases = read("purchases.json").AsArray().ToArray(),
				config = read("config.json").AsObject(),
				news = read("news.json").AsObject(),
				pve = read("pve.json").AsObject(),
				newUser = read("new-user.json").AsObject(),
				battle = read("battle.json").AsObject(),
				bundles = ReadBundles(directory),
			};
		}

		static Dictionary<string, byte[]> ReadBundles(string directory)
		{
			var files = new Dictionary<string, byte[]>();
			if (directory != null)
			{
				var folder = Path.Combine(directory, "bundles");
				if (Directory.Exists(folder))
					foreach (var file in Directory.GetFiles(folder)) files[Path.GetFileName(file)] = File.ReadAllBytes(file);
				return files;
			}
			var assembly = typeof(DataSet).Assembly;
			foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("data/bundles/", StringComparison.Ordinal)))
				using (var stream = assembly.GetManifestResourceStream(name))
				using (var copy = new MemoryStream())
				{
					stream.CopyTo(copy);
					files[name.Substring("data/bundles/".Length)] = copy.ToArray();
				}
			return files;
		}

		static string ReadText(string directory, string name)
		{
			if (directory != null)
				return File.ReadAllText(Path.Combine(directory, name));
			using (var stream = typeof(DataSet).Assembly.GetManifestResourceStream("data/" + name))
			{
				if (stream == null) throw new FileNotFoundException("Data file not built in: " + name);
				using (var reader = new StreamReader(stream))
					return reader.ReadToEnd();
			}
		}

		static JsonNode Parse(string name, string text)
		{
			try
			{
				return JsonNode.Parse(text, null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
			}
			catch (JsonException e)
			{
				throw new InvalidDataException("Bad data file " + name + ": " + e.Message, e);
			}
		}

		// ---- Look-ups ----

		public JsonObject Unit(int id)
		{
			return units.Cast<JsonObject>().FirstOrDefault(u => Json.Int(u, "id") == id);
		}

		public JsonObject Chest(int id)
		{
			return chests.Cast<JsonObject>().FirstOrDefault(c => Json.Int(c, "id") == id);
		}

		public JsonObject Puzzle(int id)
		{
			return puzzles.Cast<JsonObject>().FirstOrDefault(p => Json.Int(p, "id") == id);
		}

		public JsonObject JourneyStep(int id)
		{
			return journey.Cast<JsonObject>().FirstOrDefault(s => Json.Int(s, "id") == id);
		}

		public JsonObject Purchase(int id)
		{
			return purchases.Cast<JsonObject>().FirstOrDefault(p => Json.Int(p, "id") == id);
		}

		/// <summary>The puzzles as dictionary.tutorial sends them: without the field and hint kept for user.tutorial.start.</summary>
		public JsonNode[] PuzzleDictionary()
		{
			return puzzles.Select(p =>
			{
				var copy = p.DeepClone().AsObject();
				copy.Remove("field");
				copy.Remove("hint");
				return (JsonNode)copy;
			}).ToArray();
		}

		/// <summary>The most copies of one card a deck may hold, by rarity 1..5 (config deck.units).</summary>
		public int MaxInDeck(int rarity)
		{
			var limits = config["deck"]?["units"] as JsonObject;
			string[] names = { null, "common", "uncommon", "rare", "epic", "legendary" };
			return limits == null || rarity < 1 || rarity > 5 ? 0 : Json.Int(limits, names[rarity]);
		}
	}

	/// <summary>Reading values out of JSON nodes the way the game's client writes them (numbers, or strings of numbers).</summary>
	static class Json
	{
		public static long Long(JsonNode obj, string key, long fallback = 0)
		{
			return Number(obj?[key]) ?? fallback;
		}

		static long? Number(JsonNode node)
		{
			var value = node as JsonValue;
			if (value == null) return null;
			long number;
			if (value.TryGetValue(out number)) return number;
			int small;
			if (value.TryGetValue(out small)) return small;
			double real;
			if (value.TryGetValue(out real)) return (long)real;
			bool flag;
			if (value.TryGetValue(out flag)) return flag ? 1 : 0;
			string text;
			if (value.TryGetValue(out text) && long.TryParse(text, out number)) return number;
			return null;
		}

		public static int Int(JsonNode obj, string key, int fallback = 0)
		{
			return (int)Long(obj, key, fallback);
		}

		public static string Str(JsonNode obj, string key, string fallback = null)
		{
			var value = obj?[key] as JsonValue;
			if (value == null) return fallback;
			string text;
			if (value.TryGetValue(out text)) return text;
			return value.ToJsonString();
		}

		public static bool Bool(JsonNode obj, string key)
		{
			return Long(obj, key) != 0 || string.Equals(Str(obj, key), "true", StringComparison.OrdinalIgnoreCase);
		}

		public static int[] Ints(JsonNode obj, string key)
		{
			var array = obj?[key] as JsonArray;
			return array == null ? new int[0] : array.Select(x => (int)(Number(x) ?? 0)).ToArray();
		}
	}
}
