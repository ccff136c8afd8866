/*
 * Loads localized strings from CSV text assets set on a Unity asset and answers lookups by locale
 * and key. Initialize runs Setup once, which parses each CSV into a LocaleFile and merges their
 * locale and key lists, then passes this provider and a settings object to the static Locale
 * class. Lookups search the files in CSVFiles order, and the first non-null hit wins. The device
 * locale comes from Application.systemLanguage, remapped through SimilarityOfLanguages and checked
 * against languageCodes, with DefaultLanguage as the fallback.
 */
using System.IO;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace NorleTia.Text
{
	using System;
	using System.Globalization;
	using System.Linq;
	using UnityEngine;

	[CreateAssetMenu(fileName = "Locale Settings", menuName = "IxveVik/Locale Settings")]
	public class LocaleProviderResource : ScriptableObject, ILocaleProvider
	{
		public List<TextAsset> CSVFiles;

		public List<LocaleProviderResource.LanguageCode> languageCodes;

		/// <summary>
		/// Each entry redirects one system language to another before the language code lookup.
		/// </summary>
		public List<LocaleProviderResource.LanguageSimilarity> SimilarityOfLanguages;

		public SystemLanguage DefaultLanguage = SystemLanguage.English;

		/// <summary>
		/// Stays null until Setup runs, so GetText needs Initialize to have been called first.
		/// </summary>
		private List<LocaleProviderResource.LocaleFile> _files;

		private ILocaleSettings _settings;

		#region ILocaleProvider implementation

		public IList<string> locales { get; private set; }

		public IList<string> keys { get; private set; }

		public ILocale locale
		{
			get { return Locale.currentLocale; }
		}

		#endregion

		public ILocaleSettings GetLocaleSettings()
		{
			if (_settings == null)
			{
				_settings = new LocaleSettings(this);
			}
			return _settings;
		}

		public SystemLanguage GetValidLanguage(SystemLanguage lang)
		{
			// Only the first matching entry applies, and its result is not remapped again: if A
			// maps to B and B has no entry in languageCodes, the result is DefaultLanguage.
			foreach(LocaleProviderResource.LanguageSimilarity similarity in SimilarityOfLanguages)
			{
				if(lang == similarity.language)
				{
					lang = similarity.similarTo;
					break;
				}
			}
			
			if(!languageCodes.Any(x => x.language == lang))
				lang = DefaultLanguage;

			return lang;
		}

		public string GetValidLanguageCode(SystemLanguage lang)
		{
			lang = GetValidLanguage(lang);
			
			foreach(LocaleProviderResource.LanguageCode langCode in languageCodes)
			{
				if(langCode.language == lang)
					return langCode.code;
			}
			
			// Reached only when DefaultLanguage itself has no entry in languageCodes.
			Log.Error("Language code not found for {0}", lang);
			return "en";
		}

		public void Initialize()
		{
			this.Initialize(this.GetLocaleSettings());
		}
		
		public void Initialize(ILocaleSettings settings)
		{
			this.Setup();
			Locale.Initialize(this, settings);
		}

		public CultureInfo GetCulture(string locale)
		{
			// A neutral name such as "en" yields a specific culture such as "en-US"; an unknown
			// name makes CreateSpecificCulture throw.
			return CultureInfo.CreateSpecificCulture(locale);
		}

		public string GetText(string locale, string key)
		{
			foreach (var file in _files)
			{
				string text = file.GetText(locale, key);
				if (text != null)
				{
					return text;
				}
			}

			return null;
		}

		private void Setup()
		{
			if (_files != null)
				return;

			_files = new List<LocaleFile>();
			foreach (var textAsset in CSVFiles)
			{
				_files.Add(new LocaleFile(textAsset));
			}

			// The merged lists keep first-seen order and hold each locale and key once, even when
			// several files share them.
			var allLocales = new List<string>();
			foreach (var file in _files)
			{
				foreach (var fileLocale in file.locales)
				{
					if (!allLocales.Contains(fileLocale))
						allLocales.Add(fileLocale);
				}
			}
			locales = allLocales;

			var allKeys = new List<string>();
			foreach (var file in _files)
			{
				foreach (var key in file.keys)
				{
					if (!allKeys.Contains(key))
						allKeys.Add(key);
				}
			}
			keys = allKeys;
		}

		[Serializable]
		public class LanguageSimilarity
		{
			public SystemLanguage language;
			public SystemLanguage similarTo;
		}

		[Serializable]
		public class LanguageCode
		{
			public SystemLanguage language;
			public string code;
		}

		/// <summary>
		/// currentLocale returns an explicitly set id, or else deviceLocale, which is recomputed
		/// from Application.systemLanguage on every read.
		/// </summary>
		private class LocaleSettings : ILocaleSettings
		{
			private LocaleProviderResource _res;
			private string _currentLocale;

			public LocaleSettings(LocaleProviderResource res)
			{
				_res = res;
			}

			public string currentLocale
			{
				get
				{
					return _currentLocale ?? deviceLocale;
				}
				set
				{
					_currentLocale = value;
				}
			}

			public string deviceLocale
			{
				get
				{
					return _res.GetValidLanguageCode(Application.systemLanguage);
				}
			}
		}

		private class LocaleFile
		{
			Dictionary<string, int> _locales = new Dictionary<string, int>();
			Dictionary<string, List<string>> _keys = new Dictionary<string, List<string>>();

			public LocaleFile(TextAsset textAsset)
			{
				using (var stream = new MemoryStream(textAsset.bytes))
				{
					using (var csvFile = new CsvTool.CsvFileReader(stream, CsvTool.EmptyLineBehavior.NoColumns))
					{
						List<string> row = new List<string>();
						csvFile.ReadRow(row);
						// Column 0 of the header row is the key column, and each further header
						// cell is a locale id mapped to its column index: header "key,en,ru" gives
						// en=1 and ru=2. A repeated locale header makes Dictionary.Add throw.
						for (int i = 1; i < row.Count; i++)
						{
							string locale = row[i];
							_locales.Add(locale, i);
						}

						while (csvFile.ReadRow(row = new List<string>()))
						{
							if (row.Count == 0)
								continue;
							string key = row[0];
							// The whole row is stored so that locale column indices address it
							// directly; a repeated key makes Add throw.
							_keys.Add(key, row);
						}
					}
				}
				locales = new List<string>(_locales.Keys);
				keys = new List<string>(_keys.Keys);
			}

			public IList<string> locales { get; private set; }

			public IList<string> keys { get; private set; }

			/// <summary>
			/// Get the localized translation for the language and the provided key.
			/// </summary>
			public string GetText(string locale, string key)
			{
				int localeColumn;
				if (!_locales.TryGetValue(locale, out localeColumn))
				{
					return null;
				}
				List<string> localizedValues;
				if (!_keys.TryGetValue(key, out localizedValues))
				{
					return null;
				}
				// Returns null when the locale or key is unknown; a row with fewer cells than the
				// locale's column index throws ArgumentOutOfRangeException.
				return localizedValues[localeColumn];
			}
		}
	}
}
