/*
 * Places GameObjects in a centred grid of fixed cell size and column count. A title element takes
 * a row of its own and starts a new block of cells below it. Elements are registered in display
 * order, and RepositeGrid walks them once and writes each localPosition. The list is created in
 * Awake, so elements can only be added after Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Helpers
{
    public class CGGridWTitles : MonoBehaviour
    {
        public Vector2 cellSize;
        public int columns;
        public Vector2 titleSize;
        public float titleBottomSpace;

        private List<GridElement> _elements;

        private void Awake()
        {
            _elements = new List<GridElement>();
        }

        public void AddElement(GameObject go, bool title = false)
        {
            var element = new GridElement
            {
                item = go,
                isTitle = title
            };
            _elements.Add(element);
        }

        public void InstantiateAndAddElement(GameObject go, bool title = false)
        {
            var gameObj = Instantiate(go, transform);
            gameObj.SetActive(true);
            AddElement(gameObj, title);
        }

        /// <summary>
        /// Destroys only the title GameObjects; ordinary items are dropped from the list but stay
        /// in the scene.
        /// </summary>
        public void ClearAllObjects()
        {
            foreach (var cachedElement in _elements)
            {
                if (cachedElement.isTitle)
                {
                    Destroy(cachedElement.item);
                }
            }
            _elements.Clear();
        }
        
        /// <summary>
        /// x counts items placed since the last title, and y is the top of the current block. one
        /// is the x of the first column, chosen so the columns are centred on 0. With 3 columns of
        /// width 100, one is 50 - 150 = -100, which gives columns at -100, 0 and 100.
        /// </summary>
        public void RepositeGrid()
        {
            float y = 0, x = 0;
            var one = cellSize.x / 2 - columns * cellSize.x / 2;
            for (int i = 0; i < _elements.Count; i++)
            {
                var oneDown = y - Mathf.Floor(x / columns) * cellSize.y;
                float a;
                if (_elements[i].isTitle)
                {
                    // A title after a partly filled row moves one more row down. Example with 3
                    // columns, cell height 80, title height 40 and spacing 10, for a title, four
                    // items and a second title: the first title sits at y 0. Three items go at -50
                    // and one at -130. The second title goes at -50 - 80 - 80 = -210.
                    if (x % columns != 0)
                    {
                        oneDown -= cellSize.y;
                    }
                    // The integer division columns / 2 picks the middle column; with 3 columns it
                    // is 1, so the title sits at x 0.
                    a = one + columns / 2 * cellSize.x;
                    x = 0;
                    // The next block starts below the title's height plus titleBottomSpace, and
                    // column counting restarts.
                    y = oneDown - titleSize.y - titleBottomSpace;
                }
                else
                {
                    a = one + x % columns * cellSize.x;
                    x++;
                }
                _elements[i].position = new Vector3(a, oneDown, 0);
            }
        }

        private class GridElement
        {
            public GameObject item;
            public bool isTitle;

            private Vector3 _pos;

            /// <summary>
            /// Write-only: setting it moves the item at once.
            /// </summary>
            public Vector3 position
            {
                set
                {
                    _pos = value;
                    item.transform.localPosition = _pos;
                }
            }
        }
    }
}
