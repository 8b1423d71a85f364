/*
 * Turns scenario JSON into lists of TakeBase and back, using TypeHandlingConverter so each take
 * keeps its concrete subclass through serialization. Takes are read from a bundled JSON asset or
 * from a raw string. Per-stage dialogue text is read as a flat string-to-string map. Takes are
 * written back out as compact JSON or as a .json file, and AdjustTakes frames a loaded list with
 * Start and End takes.
 */
using EvtaRel;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ClientMV.Cutscene
{
    using ClientMV.Cutscene.Take;

    public static class DialougeFactory
    {
        private const string DIALOGUE_RESOURCES_PATH = "Data/Scenario/Stage";
        private const string DIALOGUE_PREFIX = "Dialogue_";

        public static List<TakeBase> CreateTakes(string jsonPath)
        {
            List<TakeBase> takes = BundleResources.LoadJson<List<TakeBase>>(jsonPath, 
                new TypeHandlingConverter<TakeBase>());

            return takes;
        }

        public static Dictionary<string, string> DialoguesJsonParse(int stageID)
        {
            // Builds Data/Scenario/Stage/Dialogue_{stageID}, so stage 3 reads Dialogue_3; a
            // missing or empty asset yields an empty map rather than null.
            string dialogueResorcesPath = UnityPath.UnityCombine(DIALOGUE_RESOURCES_PATH, DIALOGUE_PREFIX + $"{stageID}");
            string assets = BundleResources.LoadEncodedText(dialogueResorcesPath);
            if(assets.IsNullOrEmpty())
            {
                return new Dictionary<string, string>();
            }

            return JsonConvert.DeserializeObject<Dictionary<string, string>>(assets);
        }
        public static Dictionary<string, string> DialoguesJsonParse(string dialogueName)
        {
            // Same lookup keyed by name instead of number, so "Intro" resolves to Dialogue_Intro
            // under the same folder.
            string dialogueResorcesPath = UnityPath.UnityCombine(DIALOGUE_RESOURCES_PATH, DIALOGUE_PREFIX + dialogueName);
            string assets = BundleResources.LoadEncodedText(dialogueResorcesPath);
            if(assets.IsNullOrEmpty())
            {
                return new Dictionary<string, string>();
            }

            return JsonConvert.DeserializeObject<Dictionary<string, string>>(assets);
        }

        public static List<TakeBase> CreateTakesWithJsonString(string jsonString)
        {
            List<TakeBase> takes = JsonConvert.DeserializeObject<List<TakeBase>>(jsonString, 
                new TypeHandlingConverter<TakeBase>());

            return takes;
        }

        public static void WriteTakesAsFile(List<TakeBase> takes, string jsonPath)
        {
            string json = GetJsonStringFromTakes(takes);
            // The extension is appended here, so a jsonPath already ending in .json produces a
            // file named with .json twice.
            ResourcesEx.SaveTextFile($"{jsonPath}.json", json, null);
        }

        public static string GetJsonStringFromTakes(List<TakeBase> takes)
        {
            JsonSerializerSettings nullLineSetting = new JsonSerializerSettings();
            // Properties whose value is null are left out of the output, and Formatting.None keeps
            // the whole list on one line.
            nullLineSetting.NullValueHandling = NullValueHandling.Ignore;
            string json = JsonConvert.SerializeObject(takes, Formatting.None, 
                new TypeHandlingConverter<TakeBase>(nullLineSetting));
            return json;
        }

        /// <summary>
        /// 자동으로 대화 시스템에 Start와 End를 삽입합니다.
        /// </summary>
        public static List<TakeBase> AdjustTakes(List<TakeBase> takes)
        {
            // Both dims default to on; only a DialogueSetting placed first in the list can turn
            // them off, and that setting take still stays in the output.
            bool useDimStart = true, useDimEnd = true;
            if (takes.Count > 0)
            {
                if (takes[0] is DialogueSetting dialogueSetting)
                {
                    useDimStart = dialogueSetting.UseDimStart;
                    useDimEnd = dialogueSetting.UseDimEnd;
                }
            }

            List<TakeBase> modified = new List<TakeBase>(takes.Count);

            modified.Add(new Start(useDimStart));
            // This End is appended to the caller's list itself, which keeps it afterwards. The
            // loop below stops one short so this End is not copied, leaving End(useDimEnd) as the
            // only closing take. Three input takes give Start, the three takes, then End: five
            // entries.
            takes.Add(new End());

            for (int i = 0; i < takes.Count - 1; i++)
            {
                TakeBase take = takes[i];
                modified.Add(take);
            }

            modified.Add(new End(useDimEnd));

            return modified;
        }
    }
}
