/*
 * Loads leader records, variant leader definitions, per-resolution battle placement offsets and
 * entrance data from bundled JSON, and answers lookups by leader name. Load reads base leaders
 * first, then resolves each variant row against them with Find and adds a VariantLeaderData under
 * the variant's key, so variants whose original is absent are skipped. Offset lookups pick the two
 * configured screen resolutions around the device aspect ratio and interpolate between their
 * entries. Offset and entrance lookups insert and cache a default entry for an unknown name. The
 * constructor loads once, and Load(true) reloads everything.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using IxmeZa;
using EvtaRel;
using Melvezo;
using EvtaRel.Duel;
using EvtaRel.Data;

namespace ClientMV.Data
{
    /// <summary>
    /// 리더 별 자세히 보기, 전투씬 진입 등 연출에 사용하는 플레이어들의 리더 정보
    /// </summary>
    public class LeaderDataRepository
    {
        /// <summary>
        /// Holds base leaders plus the VariantLeaderData entries added in Load under each variant's
        /// key. Every name-based query reads this map.
        /// </summary>
        private Dictionary<LeaderName, LeaderData> data;
        /// <summary>
        /// Raw variant rows as loaded, kept so CreateLogicLeader and GetVariantLeaderRawDatas can
        /// read a variant's original-leader name.
        /// </summary>
        private Dictionary<LeaderName, VariantLeaderRawData> variantLeaderRawData;
        private readonly string dataResourcePath = "Data/LeaderData";
        private readonly string variantDataResourcePath = "Data/VariantLeaderData";
        /// <summary>
        /// Keys are a leader name plus a resolution suffix, or COMMON. GetOffsetDataFromDB adds
        /// default entries for keys it misses, so this map grows at runtime.
        /// </summary>
        private Dictionary<string, LeaderOffsetData> offsetData = new Dictionary<string, LeaderOffsetData>();
        private readonly string offsetDataResourcePath = "Data/LeaderOffsetData";
        private readonly string offsetDataHddPath = "Assets/BundleResources/App/Data/LeaderOffsetData.json";
        /// <summary>
        /// Keyed by leader name. GetEntranceData adds a default EntranceData for each name it
        /// misses.
        /// </summary>
        private Dictionary<string, EntranceData> entranceData = new Dictionary<string, EntranceData>();
        private readonly string entranceDataResourcePath = "Data/EntranceData";
        private readonly string entranceDataHddPath = "Assets/BundleResources/App/Data/EntranceData.json";

        /// <summary>
        /// Exact, case-sensitive name set consulted by IsPlayerCharacterName.
        /// </summary>
        private HashSet<string> playerCharacterNameList = new HashSet<string>()
        {
            "Me", "PlayerMale01", "PlayerMale02", "PlayerMale03", "PlayerFemale01", "PlayerFemale02", "PlayerFemale03"
        };

        public LeaderDataRepository()
        {
            Load();
        }

        /// <summary>
        /// Without force, this returns at once when data already exists, so the constructor's call
        /// is the only load unless a caller passes true. A missing resource becomes an empty
        /// dictionary, so later lookups miss instead of hitting null.
        /// </summary>
        public void Load(bool force = false)
        {
            if ((data != null) && (force == false))
                return;

            data = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<LeaderName, LeaderData>>(dataResourcePath);
            data = data == null ? new Dictionary<LeaderName, LeaderData>() : data;

            variantLeaderRawData = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<LeaderName, VariantLeaderRawData>>(variantDataResourcePath);
            variantLeaderRawData = variantLeaderRawData ?? new Dictionary<LeaderName, VariantLeaderRawData>();

            // Base data must already be loaded here because Find searches data. Find logs a
            // warning for a variant whose OriginalLeader is not found, and that variant is left
            // out of data.
            foreach (KeyValuePair<LeaderName, VariantLeaderRawData> rawData in variantLeaderRawData)
            {
                LeaderData originalLeader = Find(rawData.Value.OriginalLeader);
                if (originalLeader != null)
                {
                    VariantLeaderData variantLeaderData = new VariantLeaderData(rawData.Value.Name, originalLeader);
                    data.Add(rawData.Key, variantLeaderData);
                }
            }

            // Offsets and entrances use LoadJson rather than LoadEncodedJson. A reload replaces
            // any default entries cached by earlier misses.
            offsetData = IxmeZa.BundleResources.LoadJson<Dictionary<string, LeaderOffsetData>>(offsetDataResourcePath);
            offsetData = offsetData == null ? new Dictionary<string, LeaderOffsetData>() : offsetData;

            entranceData = IxmeZa.BundleResources.LoadJson<Dictionary<string, EntranceData>>(entranceDataResourcePath);
            entranceData = entranceData == null ? new Dictionary<string, EntranceData>() : entranceData;
        }

        /// <summary>
        /// Converts the raw string through LeaderName.FromRawValue and looks it up in data, which
        /// includes variants. It returns null and logs a warning when the name is absent.
        /// </summary>
        public LeaderData Find(string name)
        {
            LeaderData leaderData;

            data.TryGetValue(EvtaRel.LeaderName.FromRawValue(name), out leaderData);

            if (leaderData == null)
                DebugSystem.LogWarning($"{name}을 찾을 수 없습니다.");
            
            return leaderData;
        }

        /// <summary>
        /// On a miss, stores a default offset under the key: zero positions and rotations, scale 1
        /// and no reversal on both sides. The warning therefore appears once per key, and later
        /// calls return that same instance.
        /// </summary>
        private LeaderOffsetData GetOffsetDataFromDB(string name)
        {
            LeaderOffsetData offsetData;
            if (false == this.offsetData.TryGetValue(name, out offsetData))
            {
                DebugSystem.LogWarning($"{name}의 오프셋 정보을 찾을 수 없습니다.");
                this.offsetData[name] = new LeaderOffsetData(0, 0, 1, 0, false, 0, 0, 1, 0, false);
                offsetData = this.offsetData[name];
            }

            return offsetData;
        }

        /// <summary>
        /// With Res_Properly, this finds the narrower and wider configured resolutions around the
        /// current aspect ratio, fetches an offset for each under keys like name_Res_9X16, and
        /// blends the two. Any other value reads that single key directly. A missing leader only
        /// adds a warning, and the offset lookup still runs on the name.
        /// </summary>
        public LeaderOffsetData GetOffsetData(string name, LeaderDataResolutions.ScreenResolution resolution = LeaderDataResolutions.ScreenResolution.Res_Properly)
        {
            LeaderData leader = this.Find(name);

            if (leader == null)
                DebugSystem.LogWarning($"{name}의 오프셋에 해당하는 리더 정보을 찾을 수 없습니다.");

            LeaderOffsetData myOffsetData;

            if (resolution == LeaderDataResolutions.ScreenResolution.Res_Properly)
            {
                LeaderDataResolutions resolutions = new LeaderDataResolutions();
                float currentAspectRatio = resolutions.GetDeviceAspectRatio();
                LeaderDataResolutions.ScreenResolution currAfter = resolutions.GetClosestWiderResolution(currentAspectRatio);
                LeaderDataResolutions.ScreenResolution currBefore = resolutions.GetClosestNarrowerResolution(currentAspectRatio);

                LeaderOffsetData beforeOffsetData = GetOffsetDataFromDB($"{name}_{currBefore.ToString()}");
                LeaderOffsetData afterOffsetData = GetOffsetDataFromDB($"{name}_{currAfter.ToString()}");
                // Example: at aspect 0.6 the narrower pick is Res_9X16 (0.5625) and the wider pick
                // is Res_3X4 (0.75), so the result lies 20% of the way from the 9X16 entry toward
                // the 3X4 entry.
                myOffsetData = GetLerpedOffsetData(beforeOffsetData, afterOffsetData, currBefore, currAfter, currentAspectRatio);
            }
            else
            {
                name = $"{name}_{resolution.ToString()}";
                myOffsetData = GetOffsetDataFromDB(name);
            }
            return myOffsetData;            
        }

        /// <summary>
        /// Shared offset stored under the fixed key COMMON, with the same default-on-miss caching.
        /// </summary>
        public LeaderOffsetData GetCommonOffsetData()
        {
            return GetOffsetDataFromDB("COMMON");
        }

        /// <summary>
        /// 인자로 주어진 두 LeaderOffsetData 사이의 값을 lerp하여 반환합니다. lerpfactor는 0에서 1 사이의 float입니다.
        /// 값이 0일 경우 첫번째 인자가, 1일 경우 두번째 인자가, 0.5일 경우 두개의 중간값이 반환됩니다.
        /// </summary>
        /// <returns>lerp된 두 LeaderOffsetData 사이의 값</returns>
        public LeaderOffsetData GetLerpedOffsetData(LeaderOffsetData offsetDataA, LeaderOffsetData offsetDataB, float factor)
        {
            // Positions go through Vector2.Lerp, while scale and rotation use the same a + t(b -
            // a) formula. The two reversal flags are not blended and come from offsetDataA.
            Vector2 myPosition = Vector2.Lerp(offsetDataA.MyPosition, offsetDataB.MyPosition, factor);
            float myScale = offsetDataA.MyScale + (factor) * (offsetDataB.MyScale - offsetDataA.MyScale);
            float myRotation = offsetDataA.MyRotation + (factor) * (offsetDataB.MyRotation - offsetDataA.MyRotation);
            Vector2 oppPosition = Vector2.Lerp(offsetDataA.OpponentPosition, offsetDataB.OpponentPosition, factor);
            float oppScale = offsetDataA.OpponentScale + (factor) * (offsetDataB.OpponentScale - offsetDataA.OpponentScale);
            float oppRotation = offsetDataA.OpponentRotation + (factor) * (offsetDataB.OpponentRotation - offsetDataA.OpponentRotation);

            LeaderOffsetData result = new LeaderOffsetData(myPosition.x, myPosition.y, myScale, myRotation, offsetDataA.MyReversal,
                oppPosition.x, oppPosition.y, oppScale, oppRotation, offsetDataA.OpponentReversal);

            return result;
        }

        /// <summary>
        /// 인자로 주어진 두 LeaderOffsetData 사이의 값을 lerp하여 반환합니다. 현재 기기의 종횡비에 가장 맞는 값이 반환됩니다.
        /// </summary>
        /// <param name="offsetDataA">파라미터 순서 상관없이</param>
        /// <param name="resA">offsetDataA의 해상도</param>
        /// <param name="resB">offsetDataB의 해상도</param>
        /// <returns>lerp된 두 LeaderOffsetData 사이의 값</returns>
        public LeaderOffsetData GetLerpedOffsetData(LeaderOffsetData offsetDataA, LeaderOffsetData offsetDataB,
            LeaderDataResolutions.ScreenResolution resA, LeaderDataResolutions.ScreenResolution resB, float currentAspectRatio)
        {
            LeaderDataResolutions resolutions = new LeaderDataResolutions();
            float diffRatioBefore = Mathf.Abs(resolutions.GetAspectRatio(resA) - currentAspectRatio);
            float diffRatioAfter = Mathf.Abs(resolutions.GetAspectRatio(resB) - currentAspectRatio);

            // The factor is the distance to resA divided by the total distance, so the nearer
            // resolution gets the larger weight. Distances 0.0375 and 0.15 give 0.2, which weights
            // A by 0.8.
            float lerpFactor = diffRatioBefore / (diffRatioAfter + diffRatioBefore);
            // When both distances are zero, as at aspect 0.5625 where both searches return
            // Res_9X16, 0/0 gives NaN, and the factor falls back to 0 so offsetDataA is returned.
            if (float.IsNaN(lerpFactor))
                lerpFactor = 0.0f;

            return GetLerpedOffsetData(offsetDataA, offsetDataB, lerpFactor);
        }

        /// <summary>
        /// Creates and caches a default EntranceData for an unknown name, so the caller never gets
        /// null and repeated calls return the same instance.
        /// </summary>
        public EntranceData GetEntranceData(string name)
        {
            if (entranceData.ContainsKey(name) == false)
                entranceData[name] = new EntranceData();

            EntranceData entrance = entranceData[name];

            return entrance;
        }

        /// <summary>
        /// Names come from each key's RawValue, so the variant keys added in Load are included.
        /// </summary>
        public List<string> GetAllLeaderNames()
        {
            List<string> leaderNames = new List<string>();

            foreach (KeyValuePair<LeaderName, LeaderData> iter in data)
            {
                leaderNames.Add(iter.Key.RawValue);
            }

            return leaderNames;
        }

        /// <summary>
        /// Filters every entry, variants included, by the GetLeader flag. Playable is filtered
        /// separately in GetPlayerUsableAllLeader.
        /// </summary>
        public List<LeaderData> GetAllLeader()
        {
            var getLeaderList = data.Values.Where((valueData) => valueData.GetLeader);
            return getLeaderList.ToList();
        }

        /// <summary>
        /// Null or empty input returns false before the set lookup.
        /// </summary>
        public bool IsPlayerCharacterName(string leaderName)
        {
            if (leaderName.IsNullOrEmpty())
                return false;

            return playerCharacterNameList.Contains(leaderName);
        }

        /// <summary>
        /// Returns four trigger parameters in a fixed order: DefaultHp as text, then LeaderValue1
        /// to LeaderValue3 with null replaced by "0". For example, DefaultHp 20 with a null
        /// LeaderValue1 starts the list with "20" and "0". An unknown name yields an empty list.
        /// </summary>
        public List<string> GetLeaderTriggerValue(string name)
        {
            LeaderData leaderData = Find(name);

            List<string> leaderParameters = new List<string>();
            if (leaderData != null)
            {
                leaderParameters.Add(leaderData.DefaultHp.ToString());
                leaderParameters.Add(leaderData.LeaderValue1 ?? "0");
                leaderParameters.Add(leaderData.LeaderValue2 ?? "0");
                leaderParameters.Add(leaderData.LeaderValue3 ?? "0");
            }

            return leaderParameters;
        }

        /// <summary>
        /// Builds a new list over the raw variant rows on each call.
        /// </summary>
        public List<VariantLeaderRawData> GetVariantLeaderRawDatas()
        {
            return variantLeaderRawData.Values.ToList();
        }

        /// <summary>
        /// For a variant this returns the source name recorded when it was built, and for a base
        /// leader it returns its own Name.
        /// </summary>
        public string GetOriginalLeaderName(string leaderName)
        {
            LeaderData leaderData = Find(leaderName);
            VariantLeaderData variantLeader = leaderData as VariantLeaderData;
            string originalLeaderName = variantLeader != null ? variantLeader.OriginalLeader : leaderData.Name;

            return originalLeaderName;
        }

        /// <summary>
        /// Scans the raw variant rows in order for the first one whose Name equals the given name,
        /// and passes that row's OriginalLeader to LeaderFactory.CreateLeader. When no row matches,
        /// the original name passed on is null.
        /// </summary>
        public Leader CreateLogicLeader(string name, int leaderAdditionalHp, bool isLeaderSkillUsable = true, Dictionary<string, string> parameters = null)
        {
            string originalLeaderName = null;
            var variantLeaderArray = GetVariantLeaderRawDatas();
            foreach (VariantLeaderRawData variantLeader in variantLeaderArray)
            {
                if (variantLeader.Name != name)
                    continue;

                originalLeaderName = variantLeader.OriginalLeader;
                break;
            }

            return LeaderFactory.CreateLeader(name, leaderAdditionalHp, isLeaderSkillUsable, originalLeaderName, parameters);
        }

        /// <summary>
        /// Returns entries with Playable set, variants included.
        /// </summary>
        public List<LeaderData> GetPlayerUsableAllLeader()
        {
            return data.Values.Where((valueData) => valueData.Playable).ToList();
        }
    }
}
