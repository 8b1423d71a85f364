/*
 * Loads per-language word lists from one JSON resource and uses them to reject player names and
 * mask chat. Each key is split on '-' into a language and a list kind. A first pass reads the
 * NotCharacter exception lists, so the second pass can drop those words from the Character lists.
 * Stored words are normalized by ReplaceUpperWord (uppercase, with spaces, hyphens and dots
 * removed). Name checks also compare against every card's alias and real name in every language.
 */
namespace Assets.Scripts.Data
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using ClientMV.Data;
    using ClientMV.Localization;
    using Melvezo;
    using IxmeZa;
    using LitJson;
    using Newtonsoft.Json;

    /// <summary>
    /// Shape of one entry in a word list. Only the dictionary keys of each section become words, so
    /// Word itself is not read by the repository.
    /// </summary>
    public class CensoredWordData
    {
        [JsonProperty]
        public string Word;
    }

    public class CensoredWordDataRepository
    {
        /// <summary>
        /// 닉네임에 사용할 수 없는 단어들을 모아놓은 리스트
        /// 해당 단어가 포함되면 사용불가 처리
        /// </summary>
        Dictionary<Language, List<string>> CensoredNickDictionary = new Dictionary<Language, List<string>>();

        /// <summary>
        /// 욕설(대화)에서 검열처리되야 하는 단어들을 모아놓은 리스트
        /// 해당 단어가 포함되면 *로 대체
        /// </summary>
        Dictionary<Language, List<string>> CensoredChatDictionary = new Dictionary<Language, List<string>>();

        /// <summary>
        /// NPC와 카드 이름으로 사용할 수 없는 단어들을 모아놓은 리스트
        /// 정확히 일치하는 단어가 있는 경우 주로 사용되는 리스트
        /// </summary>
        Dictionary<Language, List<string>> CensoredCharacterDictionary = new Dictionary<Language, List<string>>();
        
        /// <summary>
        /// NPC와 카드 이름을 구성하는 단어들 중 예외되는 단어를 모아놓은 리스트
        /// ex)나노 도료 스프레이 -> 나노, 도료, 스프레이
        /// </summary>
        Dictionary<Language, List<string>> CensoredNotCharacterDictionary = new Dictionary<Language, List<string>>();

        readonly string dataPath = "Data/CensoredWordData";

        public CensoredWordDataRepository()
        {            
            // The text is parsed with LitJson to walk its keys, and each section is written back
            // to JSON and read again with Newtonsoft.
            string jsonText = BundleResources.LoadEncodedText(dataPath);
            JsonData data = JsonMapper.ToObject(jsonText);
            foreach(string keyValue1 in data.Keys)
            {
                // Keys take the form language-kind. values[1] is read directly, so any key whose
                // first part parses as a language must also contain '-'.
                string[] values = keyValue1.Split('-');
                // Keys whose first part is not a Language value are skipped in both passes.
                if(EnumEx.IsParsable(typeof(Language), values[0]))
                {
                    Language language = (Language)EnumEx.Parse(typeof(Language), values[0]);
                    switch(values[1])
                    {
                        case "NotCharacter":
                        {
                            var censoredWordDictionary = JsonConvert.DeserializeObject<Dictionary<string, CensoredWordData>>(data[keyValue1].ToJson());
                            var censoredWordList = new List<string>(censoredWordDictionary.Keys);
                            // Add allows each language only once per list kind; a second key for
                            // the same pair throws.
                            CensoredNotCharacterDictionary.Add(language, censoredWordList);
                        }
                            break;
                    }
                }
            }

            // This pass must run after the NotCharacter lists are filled, because
            // ParseCharacterList reads them.
            foreach(string keyValue2 in data.Keys)
            {
                string[] values = keyValue2.Split('-');
                if(EnumEx.IsParsable(typeof(Language), values[0]))
                {
                    Language language = (Language)EnumEx.Parse(typeof(Language), values[0]);
                    switch(values[1])
                    {
                        case "Character":
                        {
                            var censoredWordDictionary = JsonConvert.DeserializeObject<Dictionary<string, CensoredWordData>>(data[keyValue2].ToJson());
                            var censoredWordList = new List<string>(censoredWordDictionary.Keys);
                            CensoredCharacterDictionary.Add(language, ParseCharacterList(language, censoredWordList));
                        }
                            break;

                        case "Nick":
                        {
                            var censoredWordDictionary = JsonConvert.DeserializeObject<Dictionary<string, CensoredWordData>>(data[keyValue2].ToJson());
                            var censoredWordList = new List<string>(censoredWordDictionary.Keys);
                            // Nick and Chat lists are normalized and sorted longest first.
                            // Character lists are instead split into parts, each matched whole.
                            CensoredNickDictionary.Add(language, EditCensordWordList(censoredWordList));
                        }
                            break;
                            
                        case "Chat":
                        {
                            var censoredWordDictionary = JsonConvert.DeserializeObject<Dictionary<string, CensoredWordData>>(data[keyValue2].ToJson());
                            var censoredWordList = new List<string>(censoredWordDictionary.Keys);
                            CensoredChatDictionary.Add(language, EditCensordWordList(censoredWordList));
                        }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Splits each word on '(', ')', ':' and '&amp;', trims each part, and drops parts found in
        /// the language's exception list before normalizing the rest. For example, "Nano Paint:
        /// Spray" gives "Nano Paint" and "Spray". If "Spray" is an exception, only "NANOPAINT" is
        /// kept. Exceptions are compared before normalization, so they must match the trimmed text
        /// exactly.
        /// </summary>
        List<string> ParseCharacterList(Language language, List<string> wordList)
        {
            List<string> result = new List<string>();
            var notCharacter = new List<string>();
            // A language with no exception list filters nothing.
            if(!CensoredNotCharacterDictionary.TryGetValue(language, out notCharacter))
                notCharacter = new List<string>();
            foreach(var word in wordList)
            {                
                var split = SplitCharacterWord(word);
                foreach(var splitWord in split)
                {
                    var trimedWord = splitWord.Trim();
                    if(!notCharacter.Contains(trimedWord))
                    {
                        trimedWord = ReplaceUpperWord(trimedWord);
                        result.Add(trimedWord);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Longest-first order matters for chat masking. With "ABCD" and "BC" both listed, "ABCD"
        /// is masked whole first, and then "BC" no longer matches the already masked text.
        /// </summary>
        List<string> EditCensordWordList(List<string> wordList)
        {
            List<string> result = new List<string>();
            foreach(var word in wordList)
            {                
                var replaceWord = ReplaceUpperWord(word);
                result.Add(replaceWord);
            }

            result.Sort((string left,string right) => 
            {
                return right.Length.CompareTo(left.Length);
            });
            
            return result;
        }

        /// <summary>
        /// Null or empty names count as censored. Otherwise a name is rejected if any nick word
        /// from any language occurs inside it, if it equals any character word exactly, or if it
        /// equals any part of a card alias or real name in any language.
        /// </summary>
        public bool IsCensoredName(string name)
        {
            if(name.IsNullOrEmpty())
                return true;

            // Normalized the same way as the stored words, so "a-b c" becomes "ABC" before
            // comparing.
            var editedName = ReplaceUpperWord(name);
                        
            foreach(var language in CensoredNickDictionary)
            {
                foreach(var nick in language.Value)
                {
                    if(editedName.Contains(nick))
                        return true;
                }
            }

            foreach(var language in CensoredCharacterDictionary)
            {                
                // Exact list membership here, not substring matching as with nick words.
                if(language.Value.Contains(editedName))
                    return true;
            }

            // This loop translates two names for every card in every language on each call, so its
            // cost grows with card count times language count.
            var cardNameList = DB.CardDataRepository.GetAllCardNames();
            foreach(var cardName in cardNameList)
            {
                var cardData = DB.CardDataRepository.GetCardData(cardName);
                foreach(Language language in LanguageEx.Values)
                {
                    var aliasName = DB.LocalizationDataRepository.TranslateText(cardData.currentAliasKey, language);
                    if(!aliasName.IsNullOrEmpty())
                    {
                        // Alias and real name parts are split like character words but are not
                        // filtered by the exception list.
                        var splitWords = SplitCharacterWord(aliasName);
                        foreach(var replaceWord in splitWords)
                        {
                            if(ReplaceUpperWord(replaceWord).Equals(editedName))
                                return true;
                        }
                    }

                    var realName = DB.LocalizationDataRepository.TranslateText(cardData.realNameKey, language);
                    if(!realName.IsNullOrEmpty())
                    {
                        var splitWords = SplitCharacterWord(realName);
                        foreach(var replaceWord in splitWords)
                        {
                            if(ReplaceUpperWord(replaceWord).Equals(editedName))
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses only the list for the given language; any other language returns the chat
        /// unchanged. Detection checks the uppercased chat, while replacement runs
        /// case-insensitively on the running result. Each match becomes asterisks of the word's
        /// length, so "you BAD bad" with "BAD" gives "you *** ***". Stored chat words have spaces,
        /// hyphens and dots removed, so they only match text written without those characters.
        /// </summary>
        public string GetCensoredChat(Language language, string chat)
        {
            if(chat.IsNullOrEmpty())
                return chat;

            string censoredChat = chat;
            string editedChat = chat.ToUpper();
            if(CensoredChatDictionary.ContainsKey(language))
            {
                foreach(string censoredWord in CensoredChatDictionary[language])
                {
                    if(editedChat.Contains(censoredWord))
                    {
                        // Regex.Escape makes the word match literally even if it contains regex
                        // symbols.
                        censoredChat = Regex.Replace(censoredChat, Regex.Escape(censoredWord), new string('*', censoredWord.Length), RegexOptions.IgnoreCase);
                    }
                }
            }

            return censoredChat;
        }

        string[] SplitCharacterWord(string word)
        {
            // Empty pieces are dropped, so "(X)" gives just "X".
            return word.Split(new char[] { '(', ')', ':', '&' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        string ReplaceUpperWord(string word)
        {
            // For example, "Nano-Paint. x" becomes "NANOPAINTX".
            string replaceWord = word;
            replaceWord = replaceWord.Replace(" ", string.Empty);
            replaceWord = replaceWord.Replace("-", string.Empty);
            replaceWord = replaceWord.Replace(".", string.Empty);
            replaceWord = replaceWord.ToUpper();
            return replaceWord;
        }
    }
}
