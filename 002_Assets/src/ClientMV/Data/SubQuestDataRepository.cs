/*
 * Stores sub-quest rows loaded from an encoded JSON asset. It filters them by stage and wave,
 * lists the stage IDs in use, and builds mission text from a row's localization key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Melvezo;
using EvtaRel.Duel;
using IxmeZa;

namespace ClientMV.Data
{
    /// <summary>서브퀘스트 테이블 저장소</summary>
    public class SubQuestDataRepository
    {
        readonly Dictionary<string, SubQuestData> Data;

        private readonly string dataPath = "Data/SubQuestData";

        public SubQuestDataRepository()
        {
            Data = BundleResources.LoadEncodedJson<Dictionary<string, SubQuestData>>(dataPath);
        }

        public List<SubQuestData> GetSubQuestList(int stageID)
        {
            // Scans every row on each call. An unknown stage gives an empty list.
            return Data.Select(x => x.Value).Where(x => x.StageID == stageID).ToList();
        }

        public List<SubQuestData> GetSubQuestList(int stageID, Wave.Number waveNumber)
        {
            return Data.Select(x => x.Value).Where(x => x.StageID == stageID && x.WaveNumber == waveNumber).ToList();
        }

        public string SubQuestMessage(SubQuestData data, params object[] args)
        {
            // The format arguments are laid out as follows: {0} is the turn limit, {1} is the
            // target value, and caller arguments start at {2}. An unset limit or target formats as
            // empty text.
            object[] filteredArgs = new object[args.Length + 2];
            filteredArgs[0] = data.MissionTurnCount;
            filteredArgs[1] = data.MissionClearValue;
            args.CopyTo(filteredArgs, 2);

            string textKey = data.MissionMainTextKey;
            if( string.IsNullOrEmpty(textKey) )
                return string.Empty;

            // When the key has no entry for the target language, the key itself is used as the
            // format string.
            bool isFind = DB.LocalizationDataRepository.Contains(textKey, DB.LocalizationDataRepository.TargetLanguage);
            return string.Format(isFind ? DB.LocalizationDataRepository.TranslateText(textKey) : textKey, filteredArgs);
        }

        public List<int> GetStageIdList()
        {
            // Keeps each stage ID once, in the order it is first seen in Data.Values.
            List<int> stageIdList = new List<int>();
            foreach (var sub in Data.Values)
            {
                if (!stageIdList.Contains(sub.StageID))
                    stageIdList.Add(sub.StageID);
            }
            return stageIdList;
        }
    }
}
