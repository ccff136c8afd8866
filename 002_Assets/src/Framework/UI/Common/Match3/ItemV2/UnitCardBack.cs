/*
 * Gives callers of a unit image a way to set its sprite's draw depth and to check whether that
 * sprite still exists.
 */
using UnityEngine;

namespace UI.Components
{
    public class UnitCardBack : MonoBehaviour
    {
        [SerializeField]
        protected ExtShaderUISprite Sprite;
        
        public void SetDepth(int depth)
        {
            Sprite.depth = depth;
        }

        /// <summary>
        /// Uses Unity's object-to-bool conversion, which is false when the sprite is unassigned or
        /// destroyed.
        /// </summary>
        public bool isValid{get { return Sprite; }}
    }
}
