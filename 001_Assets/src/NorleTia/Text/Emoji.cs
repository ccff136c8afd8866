/*
 * Replaces text codes such as ":)" or "(rocket)" with emoji characters, and back. One code table
 * is chosen from Application.platform. The Windows editor, Android and WebGL get the Android
 * table, iOS and the macOS editor get the Apple table, and every other platform gets an empty
 * table, where Process and UnProcess return the text unchanged. LocaleExtension.GetText with
 * parameters passes its successful results through Process.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace NorleTia.Text
{
	public static class Emoji
	{
		/// <summary>
		/// Static readonly, so the platform is read once and the table stays fixed for the rest of
		/// the run.
		/// </summary>
		private static readonly Dictionary<string, string> emojiCodes = GetEmojiCodes();

		private static Dictionary<string, string> GetAndroidEmojiCodes()
		{
			var result = new Dictionary<string, string>();
			// ":)" and ":-)" share one value here, so UnProcess turns that value back into
			// whichever of the two keys the dictionary enumerates first.
			result.Add(":)", "\U0001F603");
			result.Add(":-)", "\U0001F603");
			result.Add("(highfive)", "\U0000270B");
			result.Add("(snowflake)", "\U00002744");
			result.Add("(rocket)", "\U0001F680");
			result.Add("(triangular_flag_on_post)", "\U0001F6A9");
			result.Add("(regional_symbol_d+e)", "\U0001F1E9\U0001F1EA");
			result.Add("(regional_symbol_f+r)", "\U0001F1EB\U0001F1F7");
			result.Add("(regional_symbol_g+b)", "\U0001F1EC\U0001F1E7");
			result.Add("(regional_symbol_e+s)", "\U0001F1EA\U0001F1F8");
			result.Add("(regional_symbol_i+t)", "\U0001F1EE\U0001F1F9");
			result.Add("(regional_symbol_r+u)", "\U0001F1F7\U0001F1FA");
			result.Add("(regional_symbol_u+s)", "\U0001F1FA\U0001F1F8");
			result.Add("(black_sun)", "\U00002600");
			result.Add("(cloud)", "\U00002601");
			result.Add("(anchor)", "\U00002693");
			result.Add("(glowing_star)", "\U0001F31F");
			result.Add("(chestnut)", "\U0001F330");
			result.Add("(jack-o-lantern)", "\U0001F383");
			result.Add("(christmas_tree)", "\U0001F384");
			result.Add("(father_christmas)", "\U0001F385");
			result.Add("(party_popper)", "\U0001F389");
			result.Add("(circus_tent)", "\U0001F3AA");
			result.Add("(fish)", "\U0001F41F");
			result.Add("(tropical_fish)", "\U0001F420");
			result.Add("(blowfish)", "\U0001F421");
			result.Add("(turtle)", "\U0001F422");
			result.Add("(penguin)", "\U0001F427");
			result.Add("(dolphin)", "\U0001F42C");
			result.Add("(spouting_whale)", "\U0001F433");
			result.Add("(thumbs_up_sign)", "\U0001F44D");
			result.Add("(ghost)", "\U0001F47B");
			result.Add("(gem_stone)", "\U0001F48E");
			result.Add("(electric_light_bulb)", "\U0001F4A1");
			result.Add("(incoming_envelope)", "\U0001F4E8");
			result.Add("(money_bag)", "\U0001F4B0");
			result.Add("(slot_machine)", "\U0001F3B0");
			result.Add("(money_with_wings)", "\U0001F4B8");
			result.Add("(game_die)", "\U0001F3B2");
			result.Add("(clapper_board)", "\U0001F3AC");
			result.Add("(trophy)", "\U0001F3C6");
			result.Add("(sparkle)", "\U00002747");
			result.Add("(yellow_heart)", "\U0001F49B");
			result.Add("(sparkling_heart)", "\U0001F496");
			result.Add("(wrapped_present)", "\U0001F381");
			result.Add("(alarm_clock)", "\U000023F0");
			result.Add("(fireworks)", "\U0001F386");
			return result;
		}

		private static Dictionary<string, string> GetAppleEmojiCodes()
		{
			var result = new Dictionary<string, string>();
			// Same keys as the Android table; only the values for ":)" and "(highfive)" differ, so
			// here UnProcess keeps ":)" and ":-)" apart.
			result.Add(":)", "\U0000E056");
			result.Add(":-)", "\U0001F603");
			result.Add("(highfive)", "\U0000E012");
			result.Add("(snowflake)", "\U00002744");
			result.Add("(rocket)", "\U0001F680");
			result.Add("(triangular_flag_on_post)", "\U0001F6A9");
			result.Add("(regional_symbol_d+e)", "\U0001F1E9\U0001F1EA");
			result.Add("(regional_symbol_f+r)", "\U0001F1EB\U0001F1F7");
			result.Add("(regional_symbol_g+b)", "\U0001F1EC\U0001F1E7");
			result.Add("(regional_symbol_e+s)", "\U0001F1EA\U0001F1F8");
			result.Add("(regional_symbol_i+t)", "\U0001F1EE\U0001F1F9");
			result.Add("(regional_symbol_r+u)", "\U0001F1F7\U0001F1FA");
			result.Add("(regional_symbol_u+s)", "\U0001F1FA\U0001F1F8");
			result.Add("(black_sun)", "\U00002600");
			result.Add("(cloud)", "\U00002601");
			result.Add("(anchor)", "\U00002693");
			result.Add("(glowing_star)", "\U0001F31F");
			result.Add("(chestnut)", "\U0001F330");
			result.Add("(jack-o-lantern)", "\U0001F383");
			result.Add("(christmas_tree)", "\U0001F384");
			result.Add("(father_christmas)", "\U0001F385");
			result.Add("(party_popper)", "\U0001F389");
			result.Add("(circus_tent)", "\U0001F3AA");
			result.Add("(fish)", "\U0001F41F");
			result.Add("(tropical_fish)", "\U0001F420");
			result.Add("(blowfish)", "\U0001F421");
			result.Add("(turtle)", "\U0001F422");
			result.Add("(penguin)", "\U0001F427");
			result.Add("(dolphin)", "\U0001F42C");
			result.Add("(spouting_whale)", "\U0001F433");
			result.Add("(thumbs_up_sign)", "\U0001F44D");
			result.Add("(ghost)", "\U0001F47B");
			result.Add("(gem_stone)", "\U0001F48E");
			result.Add("(electric_light_bulb)", "\U0001F4A1");
			result.Add("(incoming_envelope)", "\U0001F4E8");
			result.Add("(money_bag)", "\U0001F4B0");
			result.Add("(slot_machine)", "\U0001F3B0");
			result.Add("(money_with_wings)", "\U0001F4B8");
			result.Add("(game_die)", "\U0001F3B2");
			result.Add("(clapper_board)", "\U0001F3AC");
			result.Add("(trophy)", "\U0001F3C6");
			result.Add("(sparkle)", "\U00002747");
			result.Add("(yellow_heart)", "\U0001F49B");
			result.Add("(sparkling_heart)", "\U0001F496");
			result.Add("(wrapped_present)", "\U0001F381");
			result.Add("(alarm_clock)", "\U000023F0");
			result.Add("(fireworks)", "\U0001F386");
			return result;
		}

		private static Dictionary<string, string> GetGenericEmojiCodes()
		{
			// With this empty table, Process and UnProcess return a copy of the input.
			var result = new Dictionary<string, string>();
			return result;
		}

		private static Dictionary<string, string> GetEmojiCodes()
		{
			switch(Application.platform)
			{
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.Android:
				case RuntimePlatform.WebGLPlayer:
					return GetAndroidEmojiCodes();
				case RuntimePlatform.IPhonePlayer:
				case RuntimePlatform.OSXEditor:
					return GetAppleEmojiCodes();
				default:
					return GetGenericEmojiCodes();
			}
		}

		public static string Process(string src)
		{
			StringBuilder output = new StringBuilder(src);
			// Each pair scans the whole text. No key occurs inside another key, and the inserted
			// values contain none of the keys' characters, so the order of pairs does not change
			// the result.
			foreach(KeyValuePair<string, string> pair in emojiCodes)
			{
				output.Replace(pair.Key, pair.Value);
			}
			return output.ToString();
		}

		public static string GetAllEmoji()
		{
			var sb = new StringBuilder();
			// Lists the codes, not the emoji, each followed by a space, so a non-empty result ends
			// with a trailing space.
			emojiCodes.Keys.ForEach(x => sb.Append(x + ' '));
			return sb.ToString();
		}

		internal static string UnProcess(this string text)
		{
			StringBuilder output = new StringBuilder(text);
			foreach(KeyValuePair<string, string> pair in emojiCodes)
			{
				// Values are swapped back for keys in enumeration order, so a value shared by two
				// keys always comes back as the same one of them.
				output.Replace(pair.Value, pair.Key);
			}
			return output.ToString();
		}
	}
}
