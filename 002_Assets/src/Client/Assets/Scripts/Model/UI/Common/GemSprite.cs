/*
 * Shows the sprite for a colour and, when the optional new label exists, switches that label on or
 * off by isNew.
 */
using JetBrains.Annotations;
using M3;
using UnityEngine;

namespace UI.Common
{
    public class GemSprite : MonoBehaviour
    {
        [SerializeField] protected UISprite _sprite;

        [SerializeField] protected GameObject _newLabel;   
        
        public void SetData(Colors color, bool isNew = false)
        {
            if (_newLabel != null)
            {
                _newLabel.SetActive(isNew);
            }
            _sprite.spriteName = ViewConstants.GetSpriteNameByColor(color);
        }
    }
}
