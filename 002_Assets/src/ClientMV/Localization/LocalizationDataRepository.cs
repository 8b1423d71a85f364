/*
 * Holds the active LocalizationData and the selected language, and answers lookups, reverse
 * lookups and searches against them. Reload builds a fresh store from an encrypted Resources table
 * and overlays an encrypted patch table from BundleResources. It then starts a coroutine that
 * downloads JSON from the server URL and merges it in. Each layer overwrites matching keys in the
 * one before it. Changing TargetLanguage refreshes the card data's translation hash and dispatches
 * a shared ChangeLanguageMessage, which TextTranslator handles.
 */
namespace ClientMV.Localization {
    using System;
    using System.Collections.Generic;
    using ClientMV.Data;
    using Melvezo;
    using IxmeZa;
    using UnityEngine;
    using UnityEngine.Networking;

    public class LocalizationDataRepository {
        // localResourcePath
        const string DB_PATH_RESOURCE = "Localization/LocalizationDB";
        /// <summary>
        /// Static, and null until SetDlcServerUrl sets it. While it is empty the DLC step does
        /// nothing, so it must be set before Reload for the download to run.
        /// </summary>
        static string serverUrl;
        const string DLC_FILE_NAME = "LocalizationDLC.json";

        LocalizationData db;
        Language targetLanguage;
        /// <summary>
        /// One instance is reused for every dispatch, and its language field is overwritten before
        /// each send.
        /// </summary>
        ChangeLanguageMessage changeLanguageMsg = new ChangeLanguageMessage();

        public LocalizationDataRepository() {
            TargetLanguage = Language.English;
            Reload();
        }

        public Language TargetLanguage {
            get {
                return targetLanguage;
            }
            set {
                // Assigning the current value does nothing: there is no hash update and no
                // message.
                if (targetLanguage != value) {
                    targetLanguage = value;
                    changeLanguageMsg.language = targetLanguage;

                    // This guard keeps the setter usable before the global data and its card
                    // repository exist.
                    if (DB.IsInitialized && DB.CardDataRepository != null) {
                        DB.CardDataRepository.UpdateTranslateHash();
                    }

                    changeLanguageMsg.Dispatch();
                }
            }
        }

        public string TargetLanguageName {
            get {
                return GetLanguageName(TargetLanguage);
            }
        }

        /// <summary>
        /// Gives each language's name written in that language, for display. Values not named here
        /// fall back to English, as in ToLocaleCode.
        /// </summary>
        public static string GetLanguageName(Language language) {
            var comparedLanguage = string.Empty;
            switch (language) {
                case Language.English:
                    comparedLanguage = "English";
                    break;
                case Language.Korean:
                    comparedLanguage = "한국어";
                    break;
                case Language.Traditional_Chinese:
                    comparedLanguage = "繁體中文";
                    break;
                case Language.Simplified_Chinese:
                    comparedLanguage = "简体中文";
                    break;
                case Language.Japanese:
                    comparedLanguage = "日本語";
                    break;
                case Language.German:
                    comparedLanguage = "Deutsch";
                    break;
                case Language.Spanish:
                    comparedLanguage = "Español";
                    break;
                case Language.French:
                    comparedLanguage = "Français";
                    break;
                case Language.Thai:
                    comparedLanguage = "ไทย";
                    break;
                case Language.Portuguese:
                    comparedLanguage = "Português";
                    break;
                default:
                    comparedLanguage = "English";
                    break;
            }

            return comparedLanguage;
        }

        /// <summary>
        /// Discards the old store entirely, so keys added by RegisterText are lost. The patch is
        /// applied before this returns, but the DLC merge can finish afterwards.
        /// </summary>
        public void Reload() {
            db = new LocalizationData(false);

            db.LoadDBToAssetPath(DB_PATH_RESOURCE);

            // patch...
            PatchLocalizationDB();
        }

        public void ClearAndSave() {
        }

        public bool Contains(string key) {
            return db.Contains(key);
        }

        public bool Contains(string key, Language lang) {
            return db.Contains(key, lang);
        }

        /// <summary>
        /// Searches languages in enum order and returns the first match. Within a language, the
        /// order follows dictionary enumeration, so when texts repeat, which key is returned is not
        /// fixed. Japanese entries are compared in the displayed form produced by
        /// ReplaceJapaneseText.
        /// </summary>
        public string FindKeyFromText(string text) {
            foreach (Language lang in Enum.GetValues(typeof(Language))) {
                foreach (var item in db.GetDictionary(lang)) {
                    if (lang == Language.Japanese) {
                        if (ReplaceJapaneseText(item.Value) == text) {
                            return item.Key;
                        }
                    } else {
                        if (item.Value == text) {
                            return item.Key;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The same key can appear more than once when several languages hold the same text.
        /// </summary>
        public List<string> FindAllKeyFromText(string text) {
            var keys = new List<string>();

            foreach (Language lang in Enum.GetValues(typeof(Language))) {
                foreach (var item in db.GetDictionary(lang)) {
                    if (lang == Language.Japanese) {
                        if (ReplaceJapaneseText(item.Value) == text) {
                            keys.Add(item.Key);
                        }
                    } else {
                        if (item.Value == text) {
                            keys.Add(item.Key);
                        }
                    }
                }
            }

            return keys;
        }

        /// <summary>
        /// Filters by case-insensitive substrings of the key and of the text; both filters are
        /// optional. Without a language filter, every language is searched. Each key is kept once
        /// and the result is sorted. Example: partialKey "menu" matches Text/Menu/Start in any
        /// language.
        /// </summary>
        public List<string> Search(string partialKey = "", string partialText = "", Language? languageFilter = null) {
            var keys = new Dictionary<string, Language>();

            // Either a one-element array holding the filter or all enum values. Both are walked as
            // an Array, and each element is cast to Language.
            var languages = languageFilter.HasValue ?
                new Language?[] { languageFilter } :
                (Array)Enum.GetValues(typeof(Language));

            foreach (Language lang in languages) {
                foreach (var item in db.GetDictionary(lang)) {
                    if (partialKey.IsNullOrEmpty() || item.Key.ToLowerInvariant().Contains(partialKey.ToLowerInvariant())) {
                        var indexedLanguage = db.GetDictionary(lang)[item.Key];
                        if (partialText.IsNullOrEmpty() || indexedLanguage.ToLowerInvariant().Contains(partialText.ToLowerInvariant())) {
                            if (!keys.ContainsKey(item.Key)) {
                                keys.Add(item.Key, lang);
                            }
                        }
                    }
                }
            }

            var sortedKeys = new List<string>(keys.Keys);
            sortedKeys.Sort();
            return sortedKeys;
        }

        /// <summary>
        /// A null or empty root returns an empty list. A key held by several languages appears once
        /// per language, because no step removes duplicates.
        /// </summary>
        public List<string> SearchKeyStartsWith(string keyRoot) {
            var keys = new List<string>();
            Array languages = Enum.GetValues(typeof(Language));
            foreach (Language lang in languages) {
                foreach (var item in db.GetDictionary(lang)) {
                    if (!keyRoot.IsNullOrEmpty() && item.Key.StartsWith(keyRoot)) {
                        keys.Add(item.Key);
                    }
                }
            }
            keys.Sort();
            return keys;
        }

        /// <summary>
        /// Builds a key from the hash of source, written as eight uppercase hex digits, with the
        /// hint as an extra path segment. Example: hint Title gives Text/Title/ followed by the
        /// hex; without a hint it is Text/ followed by the hex. Unlike MakeHashCode, the result is
        /// not checked against stored keys.
        /// </summary>
        public string MakeTextKey(string source, string hint) {
            if (!hint.IsNullOrEmpty()) {
                return "Text/" + hint + "/" + source.GetHashCode().ToString("X08");
            } else {
                return "Text/" + source.GetHashCode().ToString("X08");
            }
        }

        /// <summary>
        /// Also writes an empty English entry when English lacks the key, so that GetDBKeys, which
        /// reads only English, lists it. When lang is English, the real text then replaces that
        /// empty entry.
        /// </summary>
        public void RegisterText(string key, string text, Language lang) {
            if (key.IsNullOrEmpty())
                return;

            if (Contains(key, Language.English) == false) {
                db.SetToDB(Language.English, key, string.Empty);
            }
            db.SetToDB(lang, key, text);
        }

        /// <summary>
        /// Runs two replacements in order. First each plain space gains a following U+2005
        /// four-per-em space, then each U+200B zero-width space becomes a plain space. The spaces
        /// made by the second step are not expanded. Example: A, space, B, U+200B, C becomes A,
        /// space, U+2005, B, space, C.
        /// </summary>
        public string ReplaceJapaneseText(string japaneseText) {
            return japaneseText.Replace(" ", " \u2005").Replace("\u200B", " "); // 문장 길이가 길어질 경우 자동개행을 위해 필요함. (多分発光　もう起動)
        }

        /// <summary>
        /// An empty key returns null. A key missing in that language returns an empty string, never
        /// null.
        /// </summary>
        public string TranslateText(string key, Language target) {
            if (key.IsNullOrEmpty())
                return null;

            var translated = db.GetFromDB(target, key);
            return target == Language.Japanese ? ReplaceJapaneseText(translated ?? string.Empty) : translated ?? string.Empty;
        }

        public string TranslateText(string key) {
            return TranslateText(key, TargetLanguage);
        }

        /// <summary>
        /// Loops until the prefix plus eight lowercase hex digits from a new Guid's hash names no
        /// key in any language. Keys that exist only in the metadata are not checked.
        /// </summary>
        public string MakeHashCode(string prefix) {
            string guid16;
            do {
                guid16 = prefix + Guid.NewGuid().GetHashCode().ToString("x8");
            } while (Contains(guid16));

            return guid16;
        }

        /// <summary>
        /// The patch is an encrypted tab-separated table loaded over the base data, so its rows
        /// replace base texts for each key and language. When the patch asset is missing, the DLC
        /// step is skipped as well.
        /// </summary>
        public void PatchLocalizationDB() {
            if (db == null)
                return;

            var patchJson = BundleResources.Load<TextAsset>("localization/LocalizationPatchDB");
            if (patchJson == null) {
                return;
            }
            var contents = AES.Decrypt128(patchJson.text, AES.KEY);
            db.LoadDB(contents);

            Chore.Execute(LocalizationDLC);
        }

        /// <summary>
        /// Downloads through HttpModule with a local cache file under persistentDataPath. The bytes
        /// are decoded as UTF-16 little-endian (Encoding.Unicode), and byte-order-mark characters
        /// are trimmed from both ends before the JSON is merged. A failure only logs an error.
        /// </summary>
        System.Collections.IEnumerator LocalizationDLC() {
            if (db == null) {
                yield break;
            }

            if (serverUrl.IsNullOrEmpty()) {
                yield break;
            }
            var url = serverUrl;

            var localPath = Application.persistentDataPath + "/LocalizationCache/" + DLC_FILE_NAME;
            PathEx.AssurePath(localPath);
            var getWait = new HttpModule.LoadRequest() { WebPath = url, LocalCachePath = localPath };
            yield return WaitFor.Reply(getWait);
            if (getWait.Success && getWait.Data != null) {
                var contents = System.Text.Encoding.Unicode.GetString(getWait.Data);
                contents = contents.Trim('\uFEFF');
                db.LoadJson(contents, null);
            } else {
                Debug.LogError("Localization DLC Get Failed");
            }
        }

        /// <summary>
        /// A null argument keeps the previous URL. An empty string is stored and turns the download
        /// off.
        /// </summary>
        public static void SetDlcServerUrl(string url) {
            if (url != null)
                serverUrl = url;
        }

    }
}
