/*
 * Shows a colour demand: the count goes into whichever counter labels are assigned, and the gem
 * sprite, which must be set, shows the colour.
 */
using UI.Helpers;
using UnityEngine;

namespace UI.Common
{
    public class ColorToCollect : MonoBehaviour
    {
        [SerializeField] protected UILabel _counter;

        [SerializeField] protected MultiLabelText _counterML;

        [SerializeField] protected GemSprite _gem;

        public void SetData(Model.UnitColorDemand color)
        {
            if (_counter != null)
                _counter.text = color.count.ToString();
            
            if (_counterML != null)
                _counterML.text = color.count.ToString();

            _gem.SetData(color.color);
        }
    }
}
