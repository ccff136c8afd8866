/*
 * Picks which prebuilt field to use for a given size. It turns off every variant, wires the
 * variant matching width and height into the driver and the animation, resolves its camera, then
 * turns it on.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using NorleTia;
using UnityEngine;

namespace M3.Components
{
    public class Match3FieldSelector : MonoBehaviour
    {
        public Camera UICamera;

        public FieldSizeVariant[] Fields;

        public void Select(Match3Driver driver, Match3FieldAnimation fieldAnimation, int fieldWidth, int fieldHeight)
        {
            Fields.ForEach(f => f.ContainingObject.SetActive(false));

            // The first variant matching both dimensions wins.
            var variant = Fields.FirstOrDefault(f => f.FieldHeigth == fieldHeight && f.FieldWidth == fieldWidth);

            if (variant == null)
            {
                throw new InvalidOperationException( string.Format("Variant not found: {0}x{1}", fieldWidth, fieldHeight));
            }

            Setup(variant, driver, fieldAnimation);
        }

        private void Setup(FieldSizeVariant variant, Match3Driver driver, Match3FieldAnimation fieldAnimation)
        {
            var field = variant.Field;

            driver.Field = field;
            fieldAnimation.Field = field;

            // An assigned UICamera overrides the field's own camera.
            field.Camera = UICamera ?? field.Camera;
            if (field.Camera == null)
            {
                // As a fallback, looks up the NGUI camera that renders the selector's layer.
                field.Camera = NGUITools.FindCameraForLayer(gameObject.layer);
            }

            variant.ContainingObject.SetActive(true);
            if (field.Camera == null)
            {
                throw new InvalidOperationException("Field camera not set!");
            }
        }

        /// <summary>
        /// Clears every variant's field, not only the selected one.
        /// </summary>
        public void Reset()
        {
            foreach (var f in Fields)
            {
                f.Field.Clear();
            }
        }

        [Serializable]
        public class FieldSizeVariant
        {
            public GameObject ContainingObject;
            public Match3Field Field;
            public int FieldWidth;
            public int FieldHeigth;
        }
    }
}
