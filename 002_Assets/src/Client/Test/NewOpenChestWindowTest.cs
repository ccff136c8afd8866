/*
 * Scene test harness for the chest window. On Start it opens a Legendary chest window with no
 * content yet. Five seconds later it supplies six hand-built rewards, which exercises the path
 * where content arrives after the window is already showing. The card entries come from inline
 * unit JSON deserialized with MiniJsonFormatter. The gold entry is built directly.
 */
using System.Collections;
using System.Collections.Generic;
using NorleTia.WinSystem;
using jsonrpc;
using jsonrpc.v2;
using Model.Chest;
using Model.Impl.Catalog;
using Model.Impl.Chest;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.OpenChest.Test
{
	public class NewOpenChestWindowTest : MonoBehaviour
	{
		/// <summary>
		/// Kept so that the coroutine delivers content to the same info object the window received.
		/// </summary>
		private OpenChestWindowInfo winInfo;

		private void Start()
		{
			winInfo = new OpenChestWindowInfo(ChestVisualTypes.Legendary);
			Singleton<WinManager>.instance.ShowWindow(winInfo);
			StartCoroutine(ShowContent());
		}

		private IEnumerator ShowContent()
		{
			// The delay gives the window time to open before content arrives. ShowContent proceeds
			// whenever both its conditions are met.
			yield return new WaitForSeconds(5);
			OpenChestInfo chest = new OpenChestInfo
			{
				ChestVisual = ChestVisualTypes.Legendary, Contents = GenerateChestContent(),
			};

			// Passes the content with no close callback.
			winInfo.OnChestContentRecieved(chest, null);
		}

		private ChestContent[] GenerateChestContent()
		{
			var serializer = new MiniJsonFormatter();

			var res = new List<ChestContent>();
			
			// Rarity 2 selects the rare reveal sound. Count 2 matches the ManyCards type.
			var unit0 = new ChestContent()
			{
				Card = new UnitInfo(serializer.Deserialize("{\"id\":20124,\"code\":\"RedBlueAlchemist\",\"type\":\"unit\",\"idFaction\":2,\"idArena\":2,\"title\":\"Красно-синий алхимик\",\"rarity\":2,\"isDustable\":true,\"sellPrice\":5,\"buyPrice\":25,\"health\":3,\"mana\":2,\"heal\":0,\"healType\":\"none\",\"attack\":1,\"attackType\":\"melee\",\"boardAdd\":\"any\",\"boardMove\":\"deny\",\"colors\":[{\"color\":1,\"count\":3},{\"color\":4,\"count\":3}],\"description\":\"0\",\"abilities\":[{\"type\":\"attack_melee\",\"code\":\"\",\"title\":\"Атака: 1\",\"value\":\"1\",\"duration\":0},{\"type\":\"colors_swap\",\"code\":\"\",\"title\":\"Активация: меняет красные кристаллы на синие и наоборот\",\"value\":\"\",\"duration\":0}],\"isVeteran\":false,\"upgradeMoneySoft\":0,\"upgradeMoneyHard\":0,\"upgradeUnitsNeed\":[],\"hintsList\":[\"activate\"],\"isVisible\":true}")),
				Count = 2,
				isNovelty = false,
				ChestContentType = ChestContentTypes.ManyCards
			};
			
			// Rarity 1, not new, so it plays the plain common reveal sound.
			var unit1 = new ChestContent()
			{
				Card = new UnitInfo(serializer.Deserialize("{\"id\":10111,\"code\":\"spearman\",\"type\":\"unit\",\"idFaction\":1,\"idArena\":1,\"title\":\"Копейщик\",\"rarity\":1,\"isDustable\":false,\"sellPrice\":0,\"buyPrice\":0,\"health\":3,\"mana\":1,\"heal\":0,\"healType\":\"none\",\"attack\":1,\"attackType\":\"melee\",\"boardAdd\":\"line1\",\"boardMove\":\"deny\",\"colors\":[{\"color\":1,\"count\":3}],\"description\":\"0\",\"abilities\":[{\"type\":\"attack_melee\",\"code\":\"\",\"title\":\"Атака: 1\",\"value\":\"1\",\"duration\":0}],\"isVeteran\":false,\"upgradeMoneySoft\":0,\"upgradeMoneyHard\":0,\"upgradeUnitsNeed\":[],\"hintsList\":[],\"isVisible\":true}")),
				Count = 2,
				isNovelty = false,
				ChestContentType = ChestContentTypes.ManyCards
			};
			
			// Rarity 1 with isNovelty true selects the "new" common sound variant.
			var unit2 = new ChestContent()
			{
				Card = new UnitInfo(serializer.Deserialize("{\"id\":10112,\"code\":\"crossbowman\",\"type\":\"unit\",\"idFaction\":1,\"idArena\":1,\"title\":\"Арбалетчик\",\"rarity\":1,\"isDustable\":false,\"sellPrice\":0,\"buyPrice\":0,\"health\":2,\"mana\":3,\"heal\":0,\"healType\":\"none\",\"attack\":3,\"attackType\":\"melee\",\"boardAdd\":\"any\",\"boardMove\":\"deny\",\"colors\":[{\"color\":4,\"count\":3}],\"description\":\"0\",\"abilities\":[{\"type\":\"attack_melee\",\"code\":\"\",\"title\":\"Атака: 3\",\"value\":\"3\",\"duration\":0}],\"isVeteran\":false,\"upgradeMoneySoft\":0,\"upgradeMoneyHard\":0,\"upgradeUnitsNeed\":[],\"hintsList\":[],\"isVisible\":true}")),
				Count = 2,
				isNovelty = true,
				ChestContentType = ChestContentTypes.ManyCards
			};
			
			// Rarity 5 falls outside PlayCardAppearSound's cases, so this reveal plays no sound.
			// Count 1 matches the Card type.
			var unit3 = new ChestContent()
			{
				Card = new UnitInfo(serializer.Deserialize("{\"id\":10451,\"code\":\"Goliath\",\"type\":\"unit\",\"idFaction\":1,\"idArena\":3,\"title\":\"Голиаф\",\"rarity\":5,\"isDustable\":true,\"sellPrice\":320,\"buyPrice\":1600,\"health\":3,\"mana\":5,\"heal\":0,\"healType\":\"none\",\"attack\":1,\"attackType\":\"mass\",\"boardAdd\":\"line2\",\"boardMove\":\"deny\",\"colors\":[{\"color\":2,\"count\":3},{\"color\":3,\"count\":3}],\"description\":\"0\",\"abilities\":[{\"type\":\"attack_mass\",\"code\":\"\",\"title\":\"Массовая атака: 1\",\"value\":\"1\",\"duration\":0},{\"type\":\"attack_mass\",\"code\":\"\",\"title\":\"ИЛИ Массовая атака: 3, если на поле [c][f40000]Инженер[-][/c]\",\"value\":\"3\",\"duration\":0},{\"type\":\"attack_global\",\"code\":\"\",\"title\":\"Активация: 2 урона всем воинам на поле боя\",\"value\":\"2\",\"duration\":0}],\"isVeteran\":false,\"upgradeMoneySoft\":0,\"upgradeMoneyHard\":0,\"upgradeUnitsNeed\":[],\"hintsList\":[\"engineer\",\"mass\",\"activate\"],\"isVisible\":true}")),
				Count = 1,
				isNovelty = true,
				ChestContentType = ChestContentTypes.Card
			};
			
			// Rarity 4 selects the legendary sound, and Count 5 is shown as the card amount.
			var unit4 = new ChestContent()
			{
				Card = new UnitInfo(serializer.Deserialize("{\"id\":20141,\"code\":\"StormAdept\",\"type\":\"unit\",\"idFaction\":2,\"idArena\":2,\"title\":\"Адепт Бури\",\"rarity\":4,\"isDustable\":true,\"sellPrice\":80,\"buyPrice\":400,\"health\":2,\"mana\":6,\"heal\":0,\"healType\":\"none\",\"attack\":5,\"attackType\":\"melee\",\"boardAdd\":\"any\",\"boardMove\":\"deny\",\"colors\":[{\"color\":2,\"count\":3},{\"color\":3,\"count\":3}],\"description\":\"0\",\"abilities\":[{\"type\":\"attack_melee\",\"code\":\"\",\"title\":\"Атака: 5\",\"value\":\"5\",\"duration\":0},{\"type\":\"amplify_spell_on_board\",\"code\":\"\",\"title\":\"Усиливает \\\"Бурю\\\" на 1\",\"value\":\"1\",\"duration\":0}],\"isVeteran\":false,\"upgradeMoneySoft\":0,\"upgradeMoneyHard\":0,\"upgradeUnitsNeed\":[],\"hintsList\":[],\"isVisible\":true}")),
				Count = 5,
				isNovelty = true,
				ChestContentType = ChestContentTypes.ManyCards
			};
			
			// Has no Card, only a count of 500 and a currency type. If its isCard is false,
			// ShowItem passes 500 to ShowMoney.
			var gold = new ChestContent()
			{
				Count = 500,
				ChestContentType = ChestContentTypes.HardCurrency
			};
			
			// The gold entry is added last, so it is revealed on the final tap. With six entries
			// the counter starts at 5 and the grid uses placeholder 5.
			res.Add(unit0);
			res.Add(unit1);
			res.Add(unit2);
			res.Add(unit3);
			res.Add(unit4);
			res.Add(gold);

			return res.ToArray();
		}
	}
}
