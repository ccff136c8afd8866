/*
 * Keeps the same string on several UILabels at once, optionally in upper case. In the editor,
 * OnValidate can collect every UILabel in its children and push predefinedText to them; at runtime
 * the text setter updates all the labels.
 */
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Helpers
{
    [ExecuteInEditMode]
    public class MultiLabelText : MonoBehaviour
    {
        public bool autoAssignLabels = true;
        public bool capitaliseAll;
        public string predefinedText;
        public UILabel[] labels;

        /// <summary>
        /// The last value written through text. OnValidate compares against it to avoid rewriting
        /// unchanged labels.
        /// </summary>
        private string _currentTextValue;


        public string text
        {
            set
            {
                _currentTextValue = value;
                if (capitaliseAll)
                {
                    // ToUpper uses the current culture.
                    Array.ForEach(labels,label => label.text = value.ToUpper());
                }
                else
                {
                    Array.ForEach(labels,label => label.text = value);
                }
            }
        }
        
        private void OnValidate()
        {
            if (autoAssignLabels)
            {
                // Includes a UILabel on this GameObject itself and skips inactive children.
                labels = transform.GetComponentsInChildren<UILabel>();
            }

            // With auto-assign on, the text is pushed even when it is unchanged, because the label
            // array may just have been replaced.
            if (autoAssignLabels || predefinedText != _currentTextValue)
            {
                text = predefinedText;
            }
        }
    }
}
