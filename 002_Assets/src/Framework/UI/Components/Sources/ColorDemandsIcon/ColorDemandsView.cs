/*
 * Lays out a row of ColorDemandIcon instances for a unit's color price, centered on this object
 * and spaced ballSizeX apart. Setup pulls out a demand with count 255 or more as the max color and
 * places it at index 1 of the row. It then clones icons from the hidden prototype as needed and
 * hides the spare ones. The ordered list that ends up on screen is kept in colorDemandsData.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using M3;
using Model;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.Components
{
    public class ColorDemandsView : MonoBehaviour
    {
        public float ballSizeX = 60f;

        [FormerlySerializedAs("elementInstance")] 
        public ColorDemandIcon prototypeOfColorDemandIcon;

        private List<ColorDemandIcon> _elements;

        [NotNull]
        public List<UnitColorDemand> colorDemandsData { get; private set; }

        public void Setup([NotNull] ICollection<UnitColorDemand> colorDemands, int priceLabelWidgetDepth = 0)
        {
            if (colorDemands == null)
                throw new ArgumentNullException("colorDemands");

            UnitColorDemand maxColor = null;
            var normalColor = new List<UnitColorDemand>();
            foreach (var colorDemand in colorDemands)
            {
                // If several demands reach 255, only the last one is kept as maxColor, and the
                // earlier ones are not added to the row.
                if (colorDemand.count >= 255)
                {
                    maxColor = colorDemand;
                }
                else
                {
                    normalColor.Add(colorDemand);
                }
            }            
                     
            if (maxColor != null)
            {               
                // Without a same-colored normal entry, the max demand is inserted at index 1, or
                // at 0 when the row is empty: [red 2, blue 3] plus green 255 gives [red, green,
                // blue]. With a same-colored entry, that entry is swapped into index 1 instead.
                int maxColorPos = normalColor.FindIndex(x=> x.color == maxColor.color);
                if (maxColorPos < 0)
                    normalColor.Insert(Math.Min(1, normalColor.Count), maxColor);
                else if ((maxColorPos != 1) && (normalColor.Count>1))
                {
                    var item = normalColor[maxColorPos];
                    normalColor[maxColorPos] = normalColor[1];
                    normalColor[1] = item;
                }
            }
            
            EnsureElementsExists(normalColor.Count);
            _elements.ForEach(x => x.ResetAndHide());

            // Centering: 3 icons at ballSizeX 60 start at x = -60, then 0 and 60.
            var rightMost = -(normalColor.Count - 1f) * ballSizeX / 2f;
            for (var i = 0; i < normalColor.Count; i++)
            {
                // An icon shows as big whenever its color equals the max color, so a normal entry
                // of that color also reads "MAX".
                _elements[i].SetupAndShow(normalColor[i], maxColor != null && maxColor.color == normalColor[i].color, priceLabelWidgetDepth);
                _elements[i].transform.localPosition = new Vector3(rightMost, 0, 0);
                _elements[i].transform.localScale = Vector3.one;
                rightMost += ballSizeX;
            }
            colorDemandsData = normalColor;
        }

        public List<Transform> GetTransforms()
        {
            // Returns the ColorDemandIcon transforms, filtered by each icon child's own active
            // flag rather than by the icon object being shown.
            var result = _elements.FindAll(x => x.icon.activeSelf)
                .ConvertAll(x => x.transform);
            return result;
        }

        [UsedImplicitly]
        private void Awake()
        {
            // The prototype stays as a hidden child template; its clones are activated by
            // SetupAndShow.
            prototypeOfColorDemandIcon.gameObject.SetActive(false);
        }

        private void EnsureElementsExists(int countNeeded)
        {
            if (_elements == null)
            {
                _elements = new List<ColorDemandIcon>();
            }

            // The cache only grows; a negative or zero needAdd does nothing in FillCache, and
            // extra icons stay hidden.
            var needAdd = countNeeded - _elements.Count;

            FillCache(needAdd);
        }

        private void FillCache(int needAdd)
        {
            if (needAdd < 1)
                return;

            for (var i = 0; i < needAdd; i++)
            {
                _elements.Add(GameObjectUtils.AddChild(gameObject, prototypeOfColorDemandIcon, true, true));
            }
        }
    }
}
