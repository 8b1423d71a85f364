/*
 * In-memory store of translated strings: one key-to-text dictionary per Language, plus a per-key
 * table of metadata values keyed by LocalizeMataType. Text arrives either as a tab-separated table
 * or as a JSON object of per-key records. The table comes through LoadDB, or through
 * LoadDBToAssetPath, which first AES-decrypts a Resources text asset; JSON comes through LoadJson.
 * Both paths end in SetToDB and SetToMetaDB, so a later load overwrites earlier values for the
 * same key. Key listing and sorting read only the English dictionary, and the sort order comes
 * from the SortOrder metadata.
 */
namespace ClientMV.Localization {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using Melvezo;
    using IxmeZa;
    using Newtonsoft.Json;
    using UnityEngine;

    public class LocalizationData {
        /// <summary>
        /// Every Language value gets its own dictionary at construction and on Clear, so db[lang]
        /// never needs a null check.
        /// </summary>
        EnumDictionary<Language, Dictionary<string, string>> db;
        /// <summary>
        /// A metadata row exists only for keys that have had a metadata value set, so lookups check
        /// ContainsKey first.
        /// </summary>
        Dictionary<string, EnumDictionary<LocalizeMataType, string>> metaDB;
        /// <summary>
        /// Only EncodeText reads this. When true, its output is quoted in CSV style.
        /// </summary>
        bool isTsv;
        /// <summary>
        /// LoadDB splits on each character of this string separately, so CRLF, LF and CR line
        /// endings all work.
        /// </summary>
        readonly string NEW_LINE = "\r\n";
        readonly string SEPERATOR = "\t";

        public LocalizationData(bool isTsv) {
            this.isTsv = isTsv;
            db = MakeDB();
            metaDB = MakeMetaDB();
        }

        /// <summary>
        /// Replaces both stores with new ones rather than emptying them. Dictionaries returned
        /// earlier by GetDictionary keep their old contents.
        /// </summary>
        public void Clear() {
            db = MakeDB();
            metaDB = MakeMetaDB();
        }

        EnumDictionary<Language, Dictionary<string, string>> MakeDB() {
            var newDB = new EnumDictionary<Language, Dictionary<string, string>>();
            foreach (Language lang in Enum.GetValues(typeof(Language))) {
                newDB[lang] = new Dictionary<string, string>();
            }
            return newDB;
        }

        /// <summary>
        /// An empty key or null text is silently ignored. An empty string is stored, and an
        /// existing entry is overwritten.
        /// </summary>
        public void SetToDB(Language language, string key, string text) {
            if (key.IsNullOrEmpty())
                return;
            if (text == null)
                return;

            db[language][key] = text;
        }

        /// <summary>
        /// Returns null for an empty key and for a key missing in that language alike.
        /// TranslateText in the repository turns that null into an empty string.
        /// </summary>
        public string GetFromDB(Language language, string key) {
            if (key.IsNullOrEmpty())
                return null;

            string text;
            db[language].TryGetValue(key, out text);
            return text;
        }

        /// <summary>
        /// True if any language holds the key. Languages are checked in enum order and the loop
        /// stops at the first hit.
        /// </summary>
        public bool Contains(string key) {
            foreach (Language lang in Enum.GetValues(typeof(Language))) {
                if (Contains(key, lang)) {
                    return true;
                }
            }
            return false;
        }

        public bool Contains(string key, Language lang) {
            if (key.IsNullOrEmpty())
                return false;

            return db[lang].ContainsKey(key);
        }

        public bool RemoveFromDB(Language language, string key) {
            if (key.IsNullOrEmpty())
                return false;

            return db[language].Remove(key);
        }

        /// <summary>
        /// Removes the key from every language and from the metadata, but only when some language
        /// holds it. A key that exists only in the metadata is left in place, and false is
        /// returned.
        /// </summary>
        public bool RemoveKey(string key) {
            if (!Contains(key))
                return false;

            foreach (Language lang in Enum.GetValues(typeof(Language))) {
                RemoveFromDB(lang, key);
            }
            RemoveFromMetaDB(key);
            return true;
        }

        /// <summary>
        /// Keys come only from the English dictionary, so a key stored only in other languages is
        /// not listed. RegisterText adds an empty English entry so that its keys show up here.
        /// </summary>
        public List<string> GetDBKeys(bool isSort = false) {
            if (isSort) {
                return SortDBKeys(db[Language.English].Keys.ToList());
            }
            return db[Language.English].Keys.ToList();
        }

        /// <summary>
        /// Sorts a copy of the list. Keys are ordered first by the numeric SortOrder metadata,
        /// where a missing or unparsable value counts as 0, and then by culture-sensitive string
        /// comparison. Example: B (order 0), A (order 5) and C (no metadata) sort as B, C, A.
        /// </summary>
        List<string> SortDBKeys(List<string> keys) {
            var sortedKeys = new List<string>(keys);
            sortedKeys.Sort((leftKey, rightKey) => {
                int leftOrder = GetSortOrder(leftKey);
                int rightOrder = GetSortOrder(rightKey);
                if (leftOrder.CompareTo(rightOrder) != 0) {
                    return leftOrder.CompareTo(rightOrder);
                }
                if (leftKey == null && rightKey == null) {
                    return 0;
                }
                if (leftKey == null) {
                    return 1;
                }
                return leftKey.CompareTo(rightKey);
            });
            return sortedKeys;
        }

        /// <summary>
        /// TryParse leaves order at 0 when parsing fails, so bad text sorts the same as no value.
        /// </summary>
        int GetSortOrder(string key) {
            int order = 0;
            var text = GetFromMetaDB(key, LocalizeMataType.SortOrder);
            if (text != null) {
                int.TryParse(text, out order);
            }
            return order;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so edits made through it change the store.
        /// </summary>
        public Dictionary<string, string> GetDictionary(Language lang) {
            return db[lang];
        }

        Dictionary<string, EnumDictionary<LocalizeMataType, string>> MakeMetaDB() {
            var newMetaDB = new Dictionary<string, EnumDictionary<LocalizeMataType, string>>();
            return newMetaDB;
        }

        /// <summary>
        /// Creates the key's metadata row the first time it is needed. An empty key or null text is
        /// ignored, the same as in SetToDB.
        /// </summary>
        public void SetToMetaDB(string key, LocalizeMataType metaType, string text) {
            if (key.IsNullOrEmpty())
                return;
            if (text == null)
                return;

            if (!metaDB.ContainsKey(key)) {
                metaDB.Add(key, new EnumDictionary<LocalizeMataType, string>());
            }
            metaDB[key][metaType] = text;
        }

        /// <summary>
        /// Returns null when the key, its metadata row or that metadata type is absent.
        /// </summary>
        public string GetFromMetaDB(string key, LocalizeMataType metaType) {
            if (key.IsNullOrEmpty())
                return null;

            string text = null;
            if (metaDB.ContainsKey(key)) {
                metaDB[key].TryGetValue(metaType, out text);
            }
            return text;
        }

        public bool ExistsKeyInMetaDB(string key, LocalizeMataType metaType) {
            if (key.IsNullOrEmpty())
                return false;
            if (!metaDB.ContainsKey(key))
                return false;

            return metaDB[key].ContainsKey(metaType);
        }

        /// <summary>
        /// Unlike the two-argument overload, this treats an entry holding an empty string as
        /// absent.
        /// </summary>
        public bool ExistsKeyInMetaDB(string key) {
            foreach (LocalizeMataType metaType in Enum.GetValues(typeof(LocalizeMataType))) {
                if (!GetFromMetaDB(key, metaType).IsNullOrEmpty()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes only the metadata row. The per-language texts stay.
        /// </summary>
        public bool RemoveFromMetaDB(string key) {
            if (key.IsNullOrEmpty())
                return false;

            return metaDB.Remove(key);
        }

        /// <summary>
        /// Decrypts the Resources text asset with AES.Decrypt128 and AES.KEY, unloads the asset,
        /// then parses the plain text as a table. A missing asset only logs an error and leaves the
        /// store unchanged.
        /// </summary>
        public void LoadDBToAssetPath(string assetPath) {
            var asset = Resources.Load<TextAsset>(assetPath);
            if (asset == null) {
                Debug.LogError(assetPath + " 리소스를 로드하는데 실패했습니다.");
                return;
            }
            var encrypted = asset.text;
            var contents = AES.Decrypt128(encrypted, AES.KEY);
            Resources.UnloadAsset(asset);
            LoadDB(contents);
        }

        /// <summary>
        /// The first non-empty line is the header. Column 0 holds the keys, and each later header
        /// that names a Language or LocalizeMataType value maps its column; other headers are
        /// ignored. Example: the tab-separated header Key, English, Korean, SortOrder maps English
        /// and Korean to columns 1 and 2, and SortOrder to column 3.
        /// </summary>
        public void LoadDB(string contents) {
            // Blank lines are dropped and every line break ends a row. A cell can therefore hold a
            // line break only as an escaped backslash sequence, which DecodeText turns back into a
            // real one.
            var lines = contents.Split(NEW_LINE.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            var languages = new List<Language>();
            var metaTypes = new List<LocalizeMataType>();
            var languageColumns = new List<int>();
            var metaColumns = new List<int>();

            if (lines.Length > 0) {
                var headers = lines[0].Split(SEPERATOR.ToCharArray(), StringSplitOptions.None);
                // Starts at 1 because column 0 is the key column.
                for (int i = 1; i < headers.Length; i++) {
                    try {
                        if (Enum.IsDefined(typeof(Language), headers[i])) {
                            var lang = (Language)Enum.Parse(typeof(Language), headers[i], true);
                            languages.Add(lang);
                            languageColumns.Add(i);
                        } else if (Enum.IsDefined(typeof(LocalizeMataType), headers[i])) {
                            var metaType = (LocalizeMataType)Enum.Parse(typeof(LocalizeMataType), headers[i], true);
                            metaTypes.Add(metaType);
                            metaColumns.Add(i);
                        }
                    } catch (ArgumentException) {
                    }
                }
            }

            for (int row = 1; row < lines.Length; row++) {
                var cells = lines[row].Split(SEPERATOR.ToCharArray(), StringSplitOptions.None);
                var key = cells[0];
                // Short rows are allowed. A language whose column lies past the end of the row is
                // skipped for that row, and any existing text is kept.
                for (int i = 0; i < languages.Count; i++) {
                    if (cells.Length <= languageColumns[i])
                        continue;

                    SetToDB(languages[i], DecodeText(key), DecodeText(cells[languageColumns[i]]));
                }
                for (int i = 0; i < metaTypes.Count; i++) {
                    // Subtracting 1 and adding it back yields the header's own column, so the
                    // metadata cell is read from under its matching header.
                    int column = metaColumns[i] - 1;
                    if (cells.Length <= column + 1)
                        continue;

                    SetToMetaDB(DecodeText(key), metaTypes[i], DecodeText(cells[column + 1]));
                }
            }
        }

        /// <summary>
        /// Undoes spreadsheet quoting and backslash escapes. Doubled quotes become single, one
        /// layer of surrounding quotes is cut away with Mid, and then \r, \n and \t become real
        /// control characters. Example: a cell holding Hi\nthere, with a literal backslash and n,
        /// comes back as two lines.
        /// </summary>
        public static string DecodeText(string text) {
            var builder = new StringBuilder();
            text = text.Replace("\"\"", "\"");
            if (text.StartsWith("\"\"") && text.EndsWith("\"\"")) {
                builder.Append(StringExtMethod.Mid(text, 2, text.Length - 2));
            } else if (text.StartsWith("\"") && text.EndsWith("\"")) {
                builder.Append(StringExtMethod.Mid(text, 1, text.Length - 1));
            } else {
                builder.Append(text);
            }
            return builder.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\"\"", "\"").ToString();
        }

        /// <summary>
        /// Reverses DecodeText's escape step: control characters become backslash sequences, so a
        /// value fits in one tab-separated cell. When isTsv is set, quotes are doubled. The value
        /// is also wrapped in quotes if the original text contains a comma or a quote and is not
        /// already quoted. Example: say "hi", x becomes "say ""hi"", x".
        /// </summary>
        string EncodeText(string text) {
            var builder = new StringBuilder(text);
            builder.Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
            if (isTsv) {
                builder.Replace("\"", "\"\"");
                // This test reads the original text, not the escaped builder.
                if (!text.StartsWith("\"") || !text.EndsWith("\"")) {
                    if (text.Contains(',') || text.Contains('"')) {
                        builder.Insert(0, "\"");
                        builder.Append("\"");
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Strips every leading and trailing double-quote character, not just one pair, and then
        /// unescapes the same way DecodeText does.
        /// </summary>
        public static string TrimText(string text) {
            var builder = new StringBuilder();
            builder.Append(text.Trim('"'));
            return builder.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\"\"", "\"").ToString();
        }

        /// <summary>
        /// Expects a JSON object that maps each key to a LocalizationJson record. A deserialization
        /// error is logged with the file name and stops the whole load. A public property whose
        /// name parses as a Language supplies that language's text, and one that parses as a
        /// LocalizeMataType supplies metadata. Null values are skipped by the setters.
        /// </summary>
        public void LoadJson(string jsonText, string fileName) {
            if (jsonText.IsNullOrEmpty())
                return;

            Dictionary<string, LocalizationJson> entries;
            try {
                entries = JsonConvert.DeserializeObject<Dictionary<string, LocalizationJson>>(jsonText);
            } catch (Exception e) {
                Debug.LogWarning("LoadJson Exception : " + fileName);
                Debug.LogError(e.ToString());
                return;
            }

            PropertyInfo[] properties = typeof(LocalizationJson).GetProperties();
            foreach (var key in entries.Keys) {
                var entry = entries[key];
                foreach (var property in properties) {
                    if (EnumEx.IsParsable(typeof(Language), property.Name, false)) {
                        var lang = EnumEx.Parse<Language>(property.Name, false);
                        var text = MemberInfoExtMethod.GetValue(property, entry) as string;
                        SetToDB(lang, key, text);
                    } else if (EnumEx.IsParsable(typeof(LocalizeMataType), property.Name, false)) {
                        var metaType = EnumEx.Parse<LocalizeMataType>(property.Name, false);
                        var text = MemberInfoExtMethod.GetValue(property, entry) as string;
                        SetToMetaDB(key, metaType, text);
                    }
                }
                // When a file name is given, every key from this JSON is tagged with it. A null
                // name, which the DLC loader passes, records no FileName metadata.
                if (fileName != null) {
                    SetToMetaDB(key, LocalizeMataType.FileName, fileName);
                }
            }
        }
    }
}
