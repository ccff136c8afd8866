/*
 * Maps game values to display data: a localized arena title, sprite names for gem colors, factions
 * and chests, and localization keys for chest names. Unknown inputs are treated differently per
 * method. GetSpriteNameByColor silently returns an empty string. The two faction methods log an
 * error and return an empty string or EFaction.Unknown. The two chest methods throw
 * ArgumentException.
 */
using System;
using JetBrains.Annotations;
using M3;
using WinLooseBattle = UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;

namespace UI.Common
{
    public static class ViewConstants
    {
        public static string GetArenaName(int id)
        {
            // The localized text is used as a format pattern with the id as {0}; a pattern "Arena
            // {0}" with id 3 gives "Arena 3".
            return string.Format(Locale.GetText("ET_ARENA_ID"), id);
        }

        [NotNull]
        public static string GetSpriteNameByColor(Colors color)
        {
            switch (color)
            {
                case Colors.Blue:
                    return "blue";
                case Colors.Green:
                    return "green";
                // Navy maps to the "brown" sprite; every other listed color uses its own lowercase
                // name.
                case Colors.Navy:
                    return "brown";
                case Colors.Red:
                    return "red";
                case Colors.Violet:
                    return "violet";
                case Colors.Yellow:
                    return "yellow";
                default:
                    // Any color without a case gets an empty sprite name, and nothing is logged.
                    return string.Empty;
            }
        }

        [NotNull]
        public static string GetFactionSpriteName(int factionId)
        {
            // Only faction ids 1 and 2 are known here, the same ids GetFactionById accepts.
            switch (factionId)
            {
                case 1:
                    return "knights_deck_icon";
                case 2:
                    return "academy_deck_icon";
                default:
                    Debug.LogError("Unknown faction code");
                    return string.Empty;
            }
        }

        /// <summary>
        /// Declared as an extension on int, so callers can write factionId.GetFactionById().
        /// </summary>
        public static EFaction GetFactionById(this int factionId)
        {
            switch (factionId)
            {
                case 1:
                    return EFaction.Knights;
                case 2:
                    return EFaction.Academy;
                default:
                    Debug.LogError("Unknown faction code");
                    return EFaction.Unknown;
            }
        }

        [NotNull]
        public static string GetChestSpriteName(WinLooseBattle.ChestVisualTypes type)
        {
            // Chest types map in order to chest_01 through chest_05.
            switch (type)
            {
                case WinLooseBattle.ChestVisualTypes.Common:
                    return "chest_01";
                case WinLooseBattle.ChestVisualTypes.Unusual:
                    return "chest_02";
                case WinLooseBattle.ChestVisualTypes.Rare:
                    return "chest_03";
                case WinLooseBattle.ChestVisualTypes.Epic:
                    return "chest_04";
                case WinLooseBattle.ChestVisualTypes.Legendary:
                    return "chest_05";
                default:
                    throw new ArgumentException("Unknown chest type");
            }
        }

        [NotNull]
        public static string GetChestName(WinLooseBattle.ChestVisualTypes type)
        {
            switch (type)
            {
                case WinLooseBattle.ChestVisualTypes.Common:
                    return "ET_COMMON_CHEST";
                case WinLooseBattle.ChestVisualTypes.Unusual:
                    return "ET_UNUSUAL_CHEST";
                case WinLooseBattle.ChestVisualTypes.Rare:
                    return "ET_RARE_CHEST";
                case WinLooseBattle.ChestVisualTypes.Epic:
                    return "ET_EPIC_CHEST";
                case WinLooseBattle.ChestVisualTypes.Legendary:
                    return "ET_LEGENDARY_CHEST";
                default:
                    throw new ArgumentException("Unknown chest type");
            }
        }
    }
}
