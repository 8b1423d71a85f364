/*
 * Loads four encoded JSON resources at construction: random box entries, per-chest card counts and
 * ratios, per-chest totals, and personal chest key entries, each keyed by name. The chest card
 * data arrives as a raw JObject and is unpacked by hand into RandomBoxPersonalChestData, while the
 * other three deserialize straight into dictionaries. Every getter returns null for an unknown
 * name, except the chest count, which falls back to 1.
 */
using System.Collections.Generic;

using ClientMV.Data;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClientMV.Data
{
    public class RandomBoxDataRepository
    {
        private readonly Dictionary<string, RandomBoxData> data;
        private readonly Dictionary<string, RandomBoxPersonalChestData> personalChestDic;
        private readonly Dictionary<string, PersonalChestKeyData> personalChestKeyDic;
        private readonly Dictionary<string, int> personalChestCountDic;

        public Dictionary<string, RandomBoxData> Data { get { return this.data; } }

        public RandomBoxDataRepository()
        {
            // Null JSON values are skipped, so they leave properties at their defaults; only the
            // random box table is read with these settings.
            JsonSerializerSettings settings;            settings = new JsonSerializerSettings()            {                NullValueHandling = NullValueHandling.Ignore            };

            data = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<string, RandomBoxData>>("Data/RandomBoxData", settings);

            personalChestDic = new Dictionary<string, RandomBoxPersonalChestData>();
            JObject personalChestRatioJObject = IxmeZa.BundleResources.LoadEncodedJson<JObject>("Data/RandomBoxPersonalChestData");
            // Each top-level property is a chest name, and its value maps card names to objects
            // that hold Count and Ratio integers.
            foreach (var personalChest in personalChestRatioJObject.Properties())
            {
                // Only the first occurrence of a chest name creates the entry; the card loop below
                // always adds to that entry.
                if (!personalChestDic.ContainsKey(personalChest.Name))
                {
                    personalChestDic.Add(personalChest.Name, new RandomBoxPersonalChestData
                    {
                        ChestName = personalChest.Name,
                        CardCountDic = new Dictionary<string, int>(),
                        CardRatioDic = new Dictionary<string, int>(),
                    });
                }

                foreach (var cardInfo in personalChest.Value.Values<JProperty>())
                {
                    // Count and Ratio go into two parallel dictionaries keyed by the same card
                    // name, so a card's entry in each stays in step.
                    personalChestDic[personalChest.Name].CardCountDic.Add(cardInfo.Name, cardInfo.Value["Count"].Value<int>());
                    personalChestDic[personalChest.Name].CardRatioDic.Add(cardInfo.Name, cardInfo.Value["Ratio"].Value<int>());
                }
            }
            this.personalChestCountDic = new Dictionary<string, int>();
            JObject personalChestCountJObject = IxmeZa.BundleResources.LoadEncodedJson<JObject>("Data/RandomBoxPersonalChestCountData");
            foreach (var personalChestCount in personalChestCountJObject.Properties())
            {
                if (!this.personalChestCountDic.ContainsKey(personalChestCount.Name))
                {
                    // Reads only each entry's Count field; a repeated name keeps its first value.
                    this.personalChestCountDic.Add(personalChestCount.Name, personalChestCount.Value["Count"].Value<int>());
                }
            }

            this.personalChestKeyDic = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<string, PersonalChestKeyData>>("Data/RandomBoxPersonalChestKeyData");
        }

        public RandomBoxData GetRandomBoxData(string dataKey)
        {
            if (data.ContainsKey(dataKey))
            {
                return data[dataKey];
            }
            return null;
        }

        public RandomBoxPersonalChestData GetPersonalChest(string chestName)
        {
            if (this.personalChestDic.ContainsKey(chestName))
            {
                return this.personalChestDic[chestName];
            }
            return null;
        }

        public int GetPersonalChestCount(string chestName)
        {
            if (this.personalChestCountDic.ContainsKey(chestName))
            {
                return this.personalChestCountDic[chestName];
            }
            // A chest that is not listed counts as 1, not 0 or null.
            return 1;
        }

        public PersonalChestKeyData GetPersonalChestKeyData(string keyName)
        {
            if (this.personalChestKeyDic.ContainsKey(keyName))
            {
                return this.personalChestKeyDic[keyName];
            }
            return null;
        }
    }
}
