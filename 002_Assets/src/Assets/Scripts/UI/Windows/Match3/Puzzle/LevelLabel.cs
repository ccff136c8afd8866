/*
 * Draws a number as a row of digit sprites and then re-lays out the table.
 */
using System.Collections.Generic;
using UI.Common;
using UnityEngine;
using Model.Puzzles;

namespace UI.Windows.Match3.Puzzle
{
    public class LevelLabel : MonoBehaviour
    {
        [SerializeField] protected UITable _table;
        [SerializeField] protected List<UISprite> _sprites;

        public void SetData(int id)
        {
            var chars = id.ToString().ToCharArray();

            foreach (var sprite in _sprites)
            {
                sprite.gameObject.SetActive(false);
            }

            for (int i = 0; i < chars.Length; ++i)
            {
                _sprites[i].gameObject.SetActive(true);
                // Digits are written in reverse. For id 42, sprite 0 gets "2" and sprite 1 gets
                // "4". The list needs at least as many sprites as the id has digits.
                _sprites[i].spriteName = chars[chars.Length - i - 1].ToString();
                _sprites[i].MakePixelPerfect();
            }
            _table.Reposition();
        }
    }
}
