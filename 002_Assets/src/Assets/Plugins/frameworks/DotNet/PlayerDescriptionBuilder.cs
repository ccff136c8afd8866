/*
 * Builds a multi-line text description of a player: labelled lines for name, mana, hero, cups and
 * id, then the hero's effects. Each effect line gives its type and remaining steps, plus its value
 * when it has one.
 */
using System;
using System.Text;
using Model;

public static class PlayerDescriptionBuilder
{
  public static string GetPlayerDescription(this IPlayer player)
  {
    var strB = new StringBuilder();
    strB.AppendLine("name: " + player.name);
    strB.AppendLine("mana: " + player.mana);
    strB.AppendLine("hero: " + player.hero.ToString());
    strB.AppendLine("cups: " + player.cups);
    strB.AppendLine("id: " + player.playerId);
    strB.AppendLine(player.hero.GetEffectsDescription());
    return strB.ToString();
  }

  private static string GetEffectsDescription(this IPlayerHero hero)
  {
    if (hero == null)
    {
      throw new ArgumentNullException("hero");
    }
    // A null or empty effects array gives one fixed line. Otherwise the text has a header and one
    // line per effect.
    if (hero.effects == null || hero.effects.Length <= 0)
    {
      return "no effects.\n";
    }

    var strB = new StringBuilder();
    strB.AppendLine("\n effects:");
    foreach(IEffect effect in hero.effects)
    {
      strB.AppendFormat("  {0}, ends in: {1} step(s)", effect.type, effect.duration);
      if (effect.ContainsValue())
      {
        strB.AppendFormat(" , value: {0}", effect.GetValue());
      }
      strB.AppendLine();
    }
    return strB.ToString();
  }
}
