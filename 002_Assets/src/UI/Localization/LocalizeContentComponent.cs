/*
 * Activates the entries whose locale string equals the current locale and hides all other entries.
 * When no entry matches, it falls back to defaultLocaleGo. The check runs at Start and again on
 * every locale switch.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Localization
{
    public class LocalizeContentComponent : MonoBehaviour
    {
        [System.Serializable]
        public class LocaleInfo
        {
            public string locale;
            public GameObject gameObject;
        }

        public GameObject defaultLocaleGo;
        public LocaleInfo[] LocaleInfoList;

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
            var localeFound = false;
            // The default is hidden first and reactivated only if no entry matched; with no
            // current locale, every entry is hidden and the default is shown.
            defaultLocaleGo.SetActive(false);

            // Several entries with the same locale string are all activated.
            LocaleInfoList.ForEach(x =>
            {
                if (Locale.currentLocale != null && Locale.currentLocale.locale == x.locale)
                {
                    localeFound = true;
                    x.gameObject.SetActive(true);
                }
                else
                {
                    x.gameObject.SetActive(false);
                }
            });
            if (!localeFound)
            {
                defaultLocaleGo.SetActive(true);
            }
        }
    }
}
