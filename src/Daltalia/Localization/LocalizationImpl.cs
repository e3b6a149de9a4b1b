using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Daltalia.IO;
using Directory = Daltalia.IO.Directory;
using File = Daltalia.IO.File;
using Path = Daltalia.IO.Path;

namespace Daltalia.Localization
{
	/// <summary>
	/// In languages, a null value means the folder exists on disk but its file has not been loaded
	/// yet.
	/// </summary>
	public sealed class LocalizationImpl : Localization
	{
		private Language curLanguage;
		private Language curSubLanguage;
		private Dictionary<string, Language> languages;
		/// <summary>
		/// Shared by both lookups, so each missing token is warned about once per instance.
		/// </summary>
		private HashSet<string> skipWarning = new HashSet<string>();
		private readonly HashSet<string> unreadableLanguages = new HashSet<string>();

		public LocalizationImpl()
		{
			Init(true);
		}

		public event Action LanguageChanged = delegate { };

		public string LocalizationPath
		{
			get { return "($builddata)/Localization/"; }
		}

		public Language CurrentSubLanguage
		{
			get { return curSubLanguage; }
		}

		public Language CurrentLanguage
		{
			get { return curLanguage; }
		}

		public void Init(bool setDefaultLanguage)
		{
			// Runs once; later calls do nothing, even with setDefaultLanguage.
			if (languages != null)
				return;

			languages = new Dictionary<string, Language>();
			Directory.CreateDirectory(LocalizationPath);

			SearchLanguages();

			if (setDefaultLanguage)
			{
				// Loads files in turn until the first one flagged defaultLan, then uses it for
				// both the main and the sub language.
				foreach (string langName in GetLanguagesList())
				{
					Language lang = LoadLanguage(langName);
					if (lang.defaultLan)
					{
						SetCurrentLanguage(lang.name);
						SetCurrentSubLanguage(lang.name);
						return;
					}
				}

				Debug.LogWarning("No default language selected");
			}
		}

		//устанавливает текущий язык
		public bool SetCurrentSubLanguage(string lang)
		{
			if (curSubLanguage != null && curSubLanguage.name == lang)
				return false;

			if (!languages.ContainsKey(lang))
			{
				Debug.LogError(string.Format("Localization has no language \"{0}\"", lang));
				return false;
			}

			// The language is loaded if it is not yet, together with its fallback, so that lookups
			// can read both dictionaries.
			curSubLanguage = LoadLanguage(lang);
			if (curSubLanguage.reservLanguage != null && languages.ContainsKey(curSubLanguage.reservLanguage))
				LoadLanguage(curSubLanguage.reservLanguage);

			// Raised only when the language actually changes; the same name returns false early.
			LanguageChanged();

			return true;
		}

		public bool SetCurrentLanguage(string lang)
		{
			if (curLanguage != null && curLanguage.name == lang)
				return false;

			if (!languages.ContainsKey(lang))
			{
				Debug.LogError(string.Format("Localization has no language \"{0}\"", lang));
				return false;
			}

			curLanguage = LoadLanguage(lang);
			if (curLanguage.reservLanguage != null && languages.ContainsKey(curLanguage.reservLanguage))
				LoadLanguage(curLanguage.reservLanguage);

			LanguageChanged();

			return true;
		}

		// Установка языка по умолчанию (1 язык, остальные - отключено)
		public void SetDefaultLanguage(string lang)
		{
			// Loading writes into the dictionary, so a copy of it is walked.
			foreach (var languagePair in languages.ToList())
			{
				// A file that could not be read is left as it is rather than overwritten.
				if (unreadableLanguages.Contains(languagePair.Key))
					continue;
				Language checkedLanguage = LoadLanguage(languagePair.Key);
				// Every language file is loaded and rewritten so that at most one has defaultLan.
				// An unknown name clears the flag on all of them.
				checkedLanguage.defaultLan = languagePair.Key == lang;
				SaveLanguage(checkedLanguage);
			}
		}

		//получение списка языков
		public IEnumerable<string> GetLanguagesList()
		{
			// Returns a copy, so callers may add or remove languages while iterating it.
			return languages.Select(lang => lang.Key).ToList();
		}

		//перевод слова (ключ)
		public string Localize(string techToken)
		{
			//if localization is not enabled or loaded yet - return the note itself
			if (techToken.Length == 0 || curLanguage == null)
				return techToken;

			string locToken;

			//searching in current language...
			if (curLanguage.dictionary.TryGetValue(techToken, out locToken))
				return locToken;

			if (!skipWarning.Contains(techToken))
			{
				skipWarning.Add(techToken);
				Debug.LogWarning(string.Format("Token \"{0}\" has no localization in \"{1}\" language.", techToken, curLanguage.name));
			}

			//searching in reserv language if present...
			if (!string.IsNullOrEmpty(curLanguage.reservLanguage))
			{
				// The value is null when the fallback is not installed or was never loaded.
				Language reservLang;
				languages.TryGetValue(curLanguage.reservLanguage, out reservLang);

				if (reservLang != null && reservLang.dictionary.TryGetValue(techToken, out locToken))
					return locToken;
			}

			//if nowhere to find localization - return the note itself
			return techToken;
		}

		//перевод слова (ключ) langSwitcher
		public string SubLocalize(string techToken)
		{
			//if localization is not enabled or loaded yet - return the note itself
			if (techToken.Length == 0 || curSubLanguage == null)
				return techToken;

			// Same lookup as Localize, but against the sub language.
			string locToken;

			//searching in current language...
			if (curSubLanguage.dictionary.TryGetValue(techToken, out locToken))
				return locToken;

			if (!skipWarning.Contains(techToken))
			{
				skipWarning.Add(techToken);
				Debug.LogWarning(string.Format("Token \"{0}\" has no localization in \"{1}\" language.", techToken, curSubLanguage.name));
			}

			//searching in reserv language if present...
			if (!string.IsNullOrEmpty(curSubLanguage.reservLanguage))
			{
				Language reservLang;
				languages.TryGetValue(curSubLanguage.reservLanguage, out reservLang);

				if (reservLang != null && reservLang.dictionary.TryGetValue(techToken, out locToken))
					return locToken;
			}

			//if nowhere to find localization - return the note itself
			return techToken;
		}

        //Возможно ли перевести данный техномер
        public bool CanLocalize(string techToken)
		{
			//if localization is not enabled or loaded yet - return false
			if (techToken.Length == 0 || curLanguage == null)
				return false;

			// Same search as Localize, without logging a warning.
			if (curLanguage.dictionary.ContainsKey(techToken))
				return true;

			//searching in reserv language if present...
			if (!string.IsNullOrEmpty(curLanguage.reservLanguage))
			{
				Language reservLang;
				languages.TryGetValue(curLanguage.reservLanguage, out reservLang);

				if (reservLang != null && reservLang.dictionary.ContainsKey(techToken))
					return true;
			}

			//if nowhere to find localization - return false
			return false;
		}

		//добавление языка
		public void AddLanguage(string name, string shortName)
		{
			//check name
			if (name.Length <= 0 || languages.ContainsKey(name))
			{
				// Empty and duplicate names are rejected.
				Debug.LogError(string.Format("Can't create language with name \"{0}\"", name));
				return;
			}

			var lang = new Language
			{
				name = name,
				shortName = shortName,
				dictionary = new Dictionary<string, string>()
			};

			languages[name] = lang;

			// New languages are written to disk at once, so SearchLanguages finds them on the next
			// start.
			SaveLanguage(lang);
		}

		// Удаление языка
		public void RemoveLanguage(string name)
		{
			// Deletes the whole language folder, not just its dictionary file.
			languages.Remove(name);
			Directory.Delete(LocalizationPath + name, true);
		}

		private const string DictionaryName = "/mainDictionary.json";

		public Language LoadLanguage(string lang)
		{
			// Throws for names not found by SearchLanguages or added later; already loaded
			// languages are returned as they are.
			if (languages[lang] != null)
				return languages[lang];

			string path = LocalizationPath + lang + DictionaryName;

			try
			{
				string jsonDecode = File.ReadAllText(path);
				languages[lang] = Json.Deserialize<Language>(jsonDecode);
			}
			catch (Exception e)
			{
				Debug.LogError(string.Format("Can't load language \"{0}\" from file \"{1}\"\r\nException: {2} Message: {3}\r\n{4}", lang, path, e.GetType().Name, e.Message, e.StackTrace));

				// The empty placeholder is cached, so a broken file is not read again and is
				// logged only once.
				languages[lang] = new Language { name = lang };
				unreadableLanguages.Add(lang);
			}
			return languages[lang];
		}

		public void SaveLanguage(Language lang)
		{
			string json = Json.Serialize(lang, prettyPrint: true);
			Directory.CreateDirectory(LocalizationPath + lang.name);

			File.WriteAllText(LocalizationPath + lang.name + DictionaryName, json, new UTF8Encoding());
		}

		//поиск языков
		void SearchLanguages()
		{
			string[] directories = Directory.GetDirectories(LocalizationPath);
			foreach (string dir in directories)
			{
				// The folder name becomes the key; only folders holding mainDictionary.json count.
				string fileName = Path.GetFileNameWithoutExtension(dir);
				if (!languages.ContainsKey(fileName) && File.Exists(dir + DictionaryName))
					languages[fileName] = null;
			}
		}
	}
}
