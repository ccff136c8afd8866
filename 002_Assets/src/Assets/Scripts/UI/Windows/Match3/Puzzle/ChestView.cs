/*
 * Shows a chest's name and sprite, both looked up from its visual type.
 */
using UI.Common;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;
using Model.Puzzles;

namespace UI.Windows.Match3.Puzzle
{
    public class ChestView : MonoBehaviour
    {
        [SerializeField] protected UILabel _name;
        [SerializeField] protected UISprite _icon;

        public void SetData(ChestVisualTypes chest)
        {
            // Each part is filled only if it is assigned, so a prefab can have just a name or just
            // an icon.
            if (_name != null)
            {
                _name.text = ViewConstants.GetChestName(chest);
            }

            if (_icon != null)
            {
                _icon.spriteName = ViewConstants.GetChestSpriteName(chest);
            }
        }
    }
}
