/*
 * Loads the user level-to-experience table from encoded bundle JSON into a lazily created shared
 * instance. It also defines LevelUnlockContentData, which pairs a level with the localization keys
 * of the content unlocked at that level. GetLevelTableData builds the instance on its first call
 * and returns the same one afterwards.
 */
using System.Linq;
using System.Collections.Generic;
using IxmeZa;
using Melvezo;
using EvtaRel.Duel;

namespace ClientMV.Data
{
    public class LevelData
    {
        public int level;
        public int requiredExp;
    }

    public class LevelTableData
    {
       
        public Dictionary<int,LevelData> levelTable;
        public int MaxUserLevel{ get; private set; }
        private static LevelTableData singleton;
        
        public static  LevelTableData GetLevelTableData()
        {
            if(singleton != null)
                return singleton;

            var dataPath = $"Data/UserLevelExpData";
            var temp = new LevelTableData();

            temp.levelTable = BundleResources.LoadEncodedJson<Dictionary<int, LevelData>>(dataPath);

            singleton = temp;

            // MaxUserLevel is the last key in the dictionary's enumeration order plus one, so keys
            // 1 to 50 give 51. An empty table makes Last throw.
            singleton.MaxUserLevel = singleton.levelTable.Keys.Last() + 1;

            return singleton;
        }
    }

    /// <summary>
    /// 이벤트 타입 레벨업시 적용될 효과 컨텐츠들
    /// </summary>
    public class LevelUnlockContentData
    {
        public LevelUnlockContentData(int level_, List<string> text)
        {
            Level = level_;
            UnlockContentsLocalization = text;
        }

        /// <summary>
        /// Starts with an empty list so callers can add keys without a null check.
        /// </summary>
        public LevelUnlockContentData(int level)
        {
            Level = level;
            UnlockContentsLocalization = new List<string>();
        }

        /// <summary>
        /// 언락되는 레벨
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// 각각 Localization.을 해줘서 번역해줘야 한다.
        /// </summary>
        public List<string> UnlockContentsLocalization { get; private set; }
    }
}
