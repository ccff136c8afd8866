/*
 * Shows the arena number label only when it is positive. PVETabController passes 0 when PVP is not
 * allowed, which hides the container.
 */
using UnityEngine;

namespace UI.Lobby.PVE
{
    public class PVEArenaInfo : PVETabElement
    {
        [SerializeField] protected UILabel _arenaLabel;
        [SerializeField] protected GameObject _arenaLabelContainer;

        public override void Setup(PVETabElementData data)
        {
            _arenaLabelContainer.SetActive(data.arenaNum > 0);
            // The text is formatted even when the container is hidden, so a value of 0 still gets
            // a label.
            _arenaLabel.text = string.Format(Locale.GetText("ET_ARENA_ID"), data.arenaNum);
        }
    }
}
