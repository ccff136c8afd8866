/*
 * Manages the active UI language using a locale resource, the player's saved choice and the server
 * profile. The constructor loads the "LocaleSettings" resource and applies any language stored in
 * PlayerPrefs. It then initializes the resource, builds availableLocales and subscribes to profile
 * language changes. Init switches to the profile's language. ChangeLocale only asks the server for
 * a new language. The actual switch happens when the profile reports the new language; the
 * controller then saves it, switches Locale and raises OnLocaleChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorleTia.Text;
using Model.Profile;
using UnityEngine;

namespace Model.Impl
{
    public class LocalizationController : ILocalizationController
    {
        private const string SELECTED_LANG_KEY      = "lastSelectedLang";
        private const string LOCALE_RESOURCE_NAME   = "LocaleSettings";        

        public ILocale currentLocale { get { return Locale.currentLocale; } }

        /// <summary>
        /// Throws InvalidOperationException instead of returning null when no locale is active. The
        /// comparisons in ChangeLocale and CheckLocaleSwitching therefore need the locale system to
        /// be initialized.
        /// </summary>
        public string currentLocaleId { get { if (Locale.currentLocale != null) return Locale.currentLocale.languageCode; throw new InvalidOperationException("Locale system not initialized"); } }

        public event Action OnLocaleChanged = delegate { };

        public List<ILocale> availableLocales { get; private set; }

        private readonly IUserProfileController	_userController;
        private ILocaleSettings                 _localeSettings;
        private LocaleProviderResource          _localeResource;
        private readonly ICommunicator          _communicator;

        public LocalizationController(IUserProfileController uc, ICommunicator communicator)
        {
            // Order matters: the settings come from the loaded resource, and the resource must be
            // initialized with them before its locales are listed.
            LoadLocaleFromResource();
            InitLocalizationSettings();

            _localeResource.Initialize(_localeSettings);

            InitAvailableLocales();

            if (_userController != null)
                _userController.OnUserLanguageUpdated -= CheckLocaleSwitchingAndCallEvents;

            _communicator = communicator;
            _userController = uc;
            _userController.OnUserLanguageUpdated += CheckLocaleSwitchingAndCallEvents;
        }

        public IEnumerator Init()
        {
            // Switches without raising OnLocaleChanged; only later profile-driven changes fire the
            // event.
            CheckLocaleSwitching(_userController.profile.lang);
            yield return true;
        }

        public void ChangeLocale(string lang)
        {
            if (currentLocaleId == lang)
            {
                return;
            }

            _communicator.Send("user.setSettings", new { lang });

            //В этом контроллере не нужно сразу выставлять язык, сработает событие _userController.OnUserLanguageUpdated,
            //которое обработает CheckLocaleSwitchingAndCallEvents
        }

        private void CheckLocaleSwitchingAndCallEvents(string newLangId)
        {
            bool localeWasSwitched = CheckLocaleSwitching(newLangId);

            if(localeWasSwitched)
                OnLocaleChanged.Fire();
        }

        /// <summary>
        /// Returns true only when the language actually changed. The id is saved to PlayerPrefs
        /// first, so InitLocalizationSettings restores it on the next start.
        /// </summary>
        private bool CheckLocaleSwitching(string newLangId)
        {
            if (currentLocaleId == newLangId)
                return false;

            PlayerPrefs.SetString(SELECTED_LANG_KEY, newLangId);
            PlayerPrefs.Save();
            Locale.SwitchLocale(newLangId);
            return true;
        }

        private void InitAvailableLocales()
        {
            availableLocales = new List<ILocale>();
            
            foreach (var lc in _localeResource.languageCodes)
            {
                availableLocales.Add(_localeResource.GetLocale(lc.code));
            }
        }

        private void LoadLocaleFromResource()
        {
            UnityEngine.Object res = Resources.Load(LOCALE_RESOURCE_NAME);

            if (res == null)
            {
                throw new Exception("Localization settings file wasn't found");
            }

            // A resource that loads but is not a LocaleProviderResource fails separately, with the
            // wrong-format message.
            _localeResource = res as LocaleProviderResource;

            if (_localeResource == null)
            {
                throw new Exception("Localization settings file has wrong format");
            }
        }

        private void InitLocalizationSettings()
        {
            _localeSettings = _localeResource.GetLocaleSettings();

            if (PlayerPrefs.HasKey(SELECTED_LANG_KEY))
            {
                _localeSettings.currentLocale = PlayerPrefs.GetString(SELECTED_LANG_KEY);
            }
        }
    }
}
