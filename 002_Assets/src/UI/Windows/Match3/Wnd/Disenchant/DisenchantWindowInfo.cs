/*
 * Serializable summary of one faction's excess cards. Each per-rarity cost line is copied into an
 * entry holding its rarity, card count, dust and faction, and the dust of all lines is summed into
 * a total. The collection info is kept so that DisenchantAll can act on the whole faction, then
 * notify the tutorial and play the burn sound.
 */
namespace UI.Windows.Match3.Wnd.Disenchant
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Audio;
    using JetBrains.Annotations;
    using Tutorial.Script;
    using User;

    [Serializable]
    public class DisenchantWindowInfo
    {
        [Serializable]
        public class DisenchantWindowInfoEntry
        {
            public int count;
            public long dustAmount;
            public int factionId;
            public int rarity;

            public DisenchantWindowInfoEntry(int rarity, int count, long dustAmount, int factionId)
            {
                this.rarity = rarity;
                this.count = count;
                this.dustAmount = dustAmount;
                this.factionId = factionId;
            }
        }

        private readonly UserCollectionInfo _collectionInfo;
        public List<DisenchantWindowInfoEntry> entries;
        public int factionId;
        public long totalDustAmount;

        public DisenchantWindowInfo([NotNull] IExcessOfUnitsCost excessOfUnitsCost, UserCollectionInfo collectionInfo)
        {
            if (excessOfUnitsCost == null)
            {
                throw new ArgumentNullException(nameof(excessOfUnitsCost));
            }

            factionId = excessOfUnitsCost.factionId;
            _collectionInfo = collectionInfo;
            // One entry per cost line, in source order. Lines of the same rarity are not merged,
            // and every entry gets this object's factionId.
            entries = excessOfUnitsCost.excessOfUnitsCost.Select(
                    costInFaction =>
                        new DisenchantWindowInfoEntry(costInFaction.rarity, costInFaction.cardsCount, costInFaction.sellPriceInDust,
                            factionId))
                .ToList();
            // Each entry's dustAmount is its line's sell price, so the total equals the sum of the
            // entries. For example, lines of 40 and 100 dust give 140.
            totalDustAmount = excessOfUnitsCost.excessOfUnitsCost.Sum(x => x.sellPriceInDust);
        }

        public void DisenchantAll()
        {
            // Disenchants by faction as a whole, not by the listed entries.
            _collectionInfo.DisenchantAll(factionId);
            CanDisenchantCard.TriggerDisenchantAllButtonPressed();
            M3AudioController.PlayEvent(EAudioEventTag.BattleCardBurn);
        }
    }
}
