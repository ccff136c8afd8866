/*
 * Element handler that also exposes a sprite, which Element.GetSprite looks for.
 */
using M3;
using M3.Components;
using UnityEngine;


namespace M3.Components
{
    public abstract class ElementEventHandlerWithUISprite : ElementEventHandler
    {
        public abstract UISprite GetSprite();
    }
}
