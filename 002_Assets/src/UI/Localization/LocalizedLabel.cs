/*
 * Treats the label's text at Awake as a localization key and rewrites the label from it at Start
 * and on every locale switch.
 */
using UnityEngine;

namespace UI.Localization
{
    [RequireComponent(typeof(UILabel))]
    public class LocalizedLabel : MonoBehaviour
    {
        string _key;
        UILabel _target;

        void Awake()
        {
            _target = GetComponent<UILabel>();
            // Captured in Awake, before Start overwrites the text with the translation, so the key
            // survives later switches.
            _key = _target.text;
        }

        void Start()
        {
            UpdateLocalization();
            Locale.OnLocaleSwitch += UpdateLocalization;
        }

        void OnDestroy()
        {
            Locale.OnLocaleSwitch -= UpdateLocalization;
        }

        void UpdateLocalization()
        {
            _target.text = Locale.GetText(_key);
        }
    }
}
