/*
 * Loads per-language censored word tables from one bundled JSON resource and checks nicknames and
 * chat against them, masking banned chat words with asterisks. Keys are read as
 * "Language-TableType". NotCharacter lists load in a first pass because the Character lists built
 * in the second pass drop any piece found in them. Nick, Chat and Character entries are normalized
 * by ReplaceUpperWord. Name checks scan every language's tables plus localized card names, while
 * chat checks use only the caller's language.
 */
using ClientMV.Localization;
using IxmeZa;
using Melvezo;
using LitJson;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;
using System.Text.RegularExpressions;
using System;

namespace ClientMV.Data
{
  public class CensoredWordData
  {
    [JsonProperty]
    public string Word;

    public CensoredWordData() { }
  }

  public class CensoredWordDataRepository
  {
    const string dataPath = "Data/CensoredWordData";
    
    /// <summary>
    /// Nick entries, normalized and sorted longest first, are matched as substrings of a normalized
    /// name.
    /// </summary>
    Dictionary<Language, List<string>> CensoredNickDictionary = new Dictionary<Language, List<string>>();
    Dictionary<Language, List<string>> CensoredChatDictionary = new Dictionary<Language, List<string>>();
    /// <summary>
    /// Character entries are whole normalized tokens, and a name is rejected only when it equals
    /// one exactly.
    /// </summary>
    Dictionary<Language, List<string>> CensoredCharacterDictionary = new Dictionary<Language, List<string>>();
    /// <summary>
    /// Read only while building Character lists; these entries are stored and compared without
    /// normalization.
    /// </summary>
    Dictionary<Language, List<string>> CensoredNotCharacterDictionary = new Dictionary<Language, List<string>>();

    public CensoredWordDataRepository()
    {
      string jsonData = BundleResources.LoadEncodedText(dataPath);
      JsonData jsonObj = JsonMapper.ToObject(jsonData);

      // NotCharacter 데이터를 먼저 입력
      foreach(string key in jsonObj.Keys)
      {
        // Only the first two dash-separated tokens are used. Keys whose first token is not a
        // Language name are skipped, and a second key for the same language and table type makes
        // Add throw.
        string[] keyTokens = key.Split('-');
        if (EnumEx.IsParsable(typeof(Language), keyTokens[0], false))
        {
          Language language = (Language)EnumEx.Parse(typeof(Language), keyTokens[0], false);
          string tableType = keyTokens[1];

          switch (tableType)
          {
            case "NotCharacter":
              Dictionary<string, CensoredWordData> wrods = JsonConvert.DeserializeObject<Dictionary<string, CensoredWordData>>(jsonObj[key].ToJson());
              var wordList = wrods.Keys.ToList();
              CensoredNotCharacterDictionary.Add(language, wordList);
              break;
          }

        }
      }

      // Second pass: ParseCharacterList reads CensoredNotCharacterDictionary, which the first loop
      // must already have filled for this language. Table types other than Character, Nick and
      // Chat are ignored here.
      foreach (string key in jsonObj.Keys)
      {
        string[] keyTokens = key.Split('-');
        if (EnumEx.IsParsable(typeof(Language), keyTokens[0], false))
        {
          Language language = (Language)EnumEx.Parse(typeof(Language), keyTokens[0], false);
          string tableType = keyTokens[1];

          switch (tableType)
          {
            case "Character":
              Dictionary<string, CensoredWordData> character = JsonConvert.DeserializeObject<Dictionary<string, CensoredWordData>>(jsonObj[key].ToJson());
              var characterList = character.Keys.ToList();
              CensoredCharacterDictionary.Add(language, ParseCharacterList(language, characterList));
              break;
            case "Nick":
              Dictionary<string, CensoredWordData> nick = JsonConvert.DeserializeObject<Dictionary<string, CensoredWordData>>(jsonObj[key].ToJson());
              var nickList = nick.Keys.ToList();
              CensoredNickDictionary.Add(language, EditCensordWordList(nickList));
              break;
            case "Chat":
              Dictionary<string, CensoredWordData> chat = JsonConvert.DeserializeObject<Dictionary<string, CensoredWordData>>(jsonObj[key].ToJson());
              var chatList = chat.Keys.ToList();
              CensoredChatDictionary.Add(language, EditCensordWordList(chatList));
              break;
          }
          
        }
      }
    }

    /// <summary>
    /// Splits each entry at brackets, colons, ampersands and commas, trims the pieces, and keeps
    /// the normalized form of each piece not listed as NotCharacter for the language. Example: "Foo
    /// (Bar)" yields "FOO" and "BAR" unless "Bar" is listed. The NotCharacter test runs on the
    /// trimmed text before normalization, so listed entries must match that raw form.
    /// </summary>
    private List<string> ParseCharacterList(Language language, List<string> wordList)
    {
      List<string> result = new List<string>();
      List<string> noncharacterWordList = new List<string>();
      if(CensoredNotCharacterDictionary.ContainsKey(language))
      {
        noncharacterWordList = CensoredNotCharacterDictionary[language];
      }

      foreach (string word in wordList)
      {
        string[] splitWords = SplitCharacterWord(word);
        foreach(string splitWord in splitWords)
        {
          string convertedWord = splitWord.Trim();

          if(!noncharacterWordList.Contains(convertedWord))
          {
            convertedWord = ReplaceUpperWord(convertedWord);
            result.Add(convertedWord);
          }
        }
      }

      return result;
    }

    private List<string> EditCensordWordList(List<string> wordList)
    {
      List<string> result = new List<string>();
      foreach (string word in wordList)
      {
        string convertedWord = ReplaceUpperWord(word);
        result.Add(convertedWord);
      }
      // Longer words come first so they are masked before shorter words inside them. With "ABCD"
      // and "AB", masking "AB" first would turn "ABCD" into "**CD", and "CD" would stay visible.
      result.Sort((left, right) => (right.Length.CompareTo(left.Length)));

      return result;
    }

    public bool IsCensoredName(string name)
    {
      // An empty name counts as censored.
      if (name.IsNullOrEmpty())
      {
        return true;
      }

      // Example: "a-b c" normalizes to "ABC" before any comparison.
      string target = ReplaceUpperWord(name);

      foreach (KeyValuePair<Language, List<string>> pair in CensoredNickDictionary)
      {
        foreach (string word in pair.Value)
        {
          if(target.Contains(word))
          {
            return true;
          }
        }
      }
      // Unlike the substring test above, Character words reject a name only on an exact match.
      foreach (KeyValuePair<Language, List<string>> pair in CensoredCharacterDictionary)
      {
        if (pair.Value.Contains(target))
        {
          return true;
        }
      }

      // Rejects a name that equals any piece of a card's alias or real name in any language,
      // compared after the same normalization. This walks every card and language, so it runs
      // last.
      List<string> cardList = DB.CardDataRepository.GetAllCardNames();
      foreach (string cardName in cardList)
      {
        CardData cardData = DB.CardDataRepository.GetCardData(cardName);
        foreach (Language language in LanguageEx.Values)
        {
          string alias = DB.LocalizationDataRepository.TranslateText(cardData.currentAliasKey, language);
          if (!alias.IsNullOrEmpty())
          {
            string[] aliasTokens = SplitCharacterWord(alias);
            foreach(string aliasToken in aliasTokens)
            {
              if (ReplaceUpperWord(aliasToken).Equals(target))
              {
                return true;
              }
            }
          }

          string name_ = DB.LocalizationDataRepository.TranslateText(cardData.realNameKey, language);
          if(!name_.IsNullOrEmpty())
          {
            string[] nameTokens = SplitCharacterWord(name_);
            foreach (string nameToken in nameTokens)
            {
              if (ReplaceUpperWord(nameToken).Equals(target))
              {
                return true;
              }
            }
          }
        }
      }

      return false;
    }

    public string GetCensoredChat(Language language, string chat)
    {
      if(chat.IsNullOrEmpty())
        return chat;

      string result = chat;
      // Detection runs on an uppercase copy to match the uppercase word list. The replacement
      // below edits the original text case-insensitively, so the rest of the text keeps its
      // casing. Example: "you Bad guy" with "BAD" becomes "you *** guy".
      string uppderChat = chat.ToUpper();

      // A language with no Chat table leaves the text unchanged.
      if (CensoredChatDictionary.ContainsKey(language))
      {
        foreach (string word in CensoredChatDictionary[language])
        {
          if (uppderChat.Contains(word))
          {
            result = Regex.Replace(result, word, new string('*', word.Length), RegexOptions.IgnoreCase);
          }
        }
      }

      return result;
    }

    public bool IsCensoredChat(Language language, string chat)
    {
      // Unlike IsCensoredName, empty input is not treated as censored here.
      if (chat.IsNullOrEmpty())
        return false;

      string uppderChat = chat.ToUpper();

      if (CensoredChatDictionary.ContainsKey(language))
      {
        foreach (string word in CensoredChatDictionary[language])
        {
          if (uppderChat.Contains(word))
          {
            return true;
          }
        }
      }

      return false;
    }

    private string[] SplitCharacterWord(string word)
    {
      // Both ASCII and full-width brackets and colons act as separators, and empty pieces are
      // dropped, so "A::B" yields "A" and "B".
      return word.Split(new char[] { '(', ')', ':', '&', ',', '（', '）', '：'}, StringSplitOptions.RemoveEmptyEntries);
    }
    private string ReplaceUpperWord(string word)
    {
      // Example: "Mr. O'Neil-Smith" becomes "MRONEILSMITH".
      string result = word;

      result = result.Replace(" ", string.Empty);
      result = result.Replace("-", string.Empty);
      result = result.Replace(".", string.Empty);
      result = result.Replace("'", string.Empty);
      result = result.ToUpper();
      return result;
    }
  }
}
