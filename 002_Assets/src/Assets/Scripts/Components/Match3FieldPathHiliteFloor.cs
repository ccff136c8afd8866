/*
 * Two field components: a marker that moves under the field to an element's position and can draw
 * in front of that element's sprite, and a path highlighter that gets its field from a serialized
 * driver.
 */
using JetBrains.Annotations;
using Utils.Ngui;

namespace M3.Components
{
    public class Match3FieldPathHiliteFloor : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        protected UISortBehaviour _sortingBehaviour;

        /// <summary>
        /// Parents the marker to the field before placing it at the element's world position. The
        /// sorting step runs only when a sorting behaviour is assigned.
        /// </summary>
        public void AttachToElement(Element element, Match3Field field)
        {
            GameObjectUtils.AddTo(transform, field.gameObject);
            transform.position = element.transform.position;
            if (_sortingBehaviour != null)
            {
                _sortingBehaviour.SetWidgetInFrontOfRenderers(element.GetSprite());
            }
        }
    }

    public class Match3FieldPathHiliteWithDriver : Match3FieldPathHilite
    {
        [UnityEngine.SerializeField]
        protected Match3Driver _match3Driver;

        /// <summary>
        /// Fails with a distinct message when either the driver or its field is missing.
        /// </summary>
        protected override Match3Field GetField()
        {
            if (_match3Driver == null)
            {
                throw new System.InvalidOperationException("Driver not set.");
            }
            if (_match3Driver.Field == null)
            {
                throw new System.InvalidOperationException("Field not set.");
            }
            return _match3Driver.Field;
        }
    }
}
