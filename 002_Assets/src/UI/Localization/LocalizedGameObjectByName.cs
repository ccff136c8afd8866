/*
 * Shows only the objects whose names end with the current locale string, e.g. Banner_en for locale
 * en, at Start and after each locale switch.
 */
using UnityEngine;

namespace UI.Localization
{
    public class LocalizedGameObjectByName : MonoBehaviour
    {
        public GameObject[] gameObjects;
        public GameObject defaultGameObject;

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
            var activeGo = false;
            foreach (var go in gameObjects)
            {
                var goActive = Locale.currentLocale != null &&
                               go.name.EndsWith(Locale.currentLocale.locale);
                go.SetActive(goActive);
                activeGo |= goActive;
            }
            // The default object is optional and is shown only when no object matched; with no
            // current locale, every object is hidden.
            if (defaultGameObject)
            {
                defaultGameObject.SetActive(!activeGo);
            }
        }
    }
}
