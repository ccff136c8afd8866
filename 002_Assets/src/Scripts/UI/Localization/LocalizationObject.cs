/*
 * Localizes a list of labels whose initial text is a key. Start records each non-null label's
 * trimmed text as its key, replaces the text with the localized string and then follows locale
 * switches through UpdateLocalization, which re-reads every stored key. After each pass, input
 * placeholders are copied from their labels and OnLablesLocalized is raised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Localization
{
    public class LocalizationObject : MonoBehaviour
    {
        public UILabel[] Labels;
        public UIInput[] inputsWithDefaultText;

        private Dictionary<UILabel, string> mLocLabels;
        public event Action OnLablesLocalized;

        void Awake()
        {
            // Created in Awake so the map exists before Start or any SetLabelKey call made after
            // Awake.
            mLocLabels = new Dictionary<UILabel, string>();
        }

        void Start()
        {
            if (Labels != null && Labels.Length > 0)
            {
                for (var i = 0; i < Labels.Length; i++)
                {
                    if (Labels[i] != null)
                    {
                        SetLabelKey(Labels[i]);
                    }
                }
            }

            Locale.OnLocaleSwitch += UpdateLocalization;
            OnAfterLocalization();
        }

        public void SetLabelKey(UILabel label)
        {
            var key = label.text.Trim();
            // Dictionary.Add throws if the same label is registered twice, e.g. a label listed in
            // Labels and also passed to SetLabelKey.
            mLocLabels.Add(label, key);
            label.text = Locale.GetText(key);
        }

        public void UpdateLocalization()
        {
            foreach (var label in mLocLabels)
            {
                label.Key.text = Locale.GetText(label.Value);
            }
            OnAfterLocalization();
        }

        void OnAfterLocalization()
        {
            // update placeholder text after locale.
            if (inputsWithDefaultText != null && inputsWithDefaultText.Length > 0)
            {
                foreach (var inputElem in inputsWithDefaultText)
                {
                    if (inputElem.label != null)
                    {
                        // The label is already localized at this point, so its translated text
                        // becomes the input's default text.
                        inputElem.defaultText = inputElem.label.text;
                    }
                }
            }

            OnLablesLocalized.Fire();
        }

        void OnDestroy()
        {
            Locale.OnLocaleSwitch -= UpdateLocalization;
        }


    }
}
