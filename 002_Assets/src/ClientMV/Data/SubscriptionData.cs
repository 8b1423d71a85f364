/*
 * Defines the daily and level-up subscription rows, plus a repository that loads both tables in
 * its constructor and turns a subscription key into mail reward entries. The reward list combines
 * the daily entry for that key with each level-up entry of that key whose level the user has
 * reached. The user's level is read from the server data module.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using IxmeZa;
using System.Linq;
using ClientMV.UI;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV.Data
{
    /// <summary>
    /// MemberSerialization.Fields lets Json.NET fill these readonly fields; the nullable Last
    /// fields stay null when a row omits them.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class DailySubscriptionData
    {
        public readonly string SubscriptionKey;

        public readonly int Days;

        public readonly ProductType ProductType;

        public readonly string ProductName;

        public readonly int ProductCount;

        public readonly ProductType? LastProductType;

        public readonly string LastProductName;

        public readonly int? LastProductCount;
    }

    [JsonObject(MemberSerialization.Fields)]
    public class LevelUpSubscriptionData
    {
        public readonly string Name;

        public readonly string SubscriptionKey;

        public readonly int Level;

        public readonly ProductType ProductType1;

        public readonly string ProductName1;

        public readonly int ProductCount1;

        public readonly ProductType? ProductType2;

        public readonly string ProductName2;

        public readonly int? ProductCount2;
    }

    public class SubscriptionDataRepository
    {
        private readonly Dictionary<string, DailySubscriptionData> dailySubscriptionDatas;
        private readonly Dictionary<string, LevelUpSubscriptionData> levelUpSubscriptionDatas;

        public SubscriptionDataRepository()
        {
            dailySubscriptionDatas = BundleResources.LoadEncodedJson<Dictionary<string, DailySubscriptionData>>("Data/DailySubscriptionData");
            levelUpSubscriptionDatas = BundleResources.LoadEncodedJson<Dictionary<string, LevelUpSubscriptionData>>("Data/LevelUpSubscriptionData");
        }

        /// <summary>
        /// Returns null for an unknown key instead of throwing.
        /// </summary>
        public DailySubscriptionData GetDailySubscriptionData(string key)
        {
            if (dailySubscriptionDatas.ContainsKey(key) == false)
                return null;

            return dailySubscriptionDatas[key];
        }

        /// <summary>
        /// A user at level 15, with level-up entries at levels 10 and 20, gets the daily entry plus
        /// the level-10 reward. Each reward takes the entry's first product name and count.
        /// </summary>
        public List<MailRewardData> GetMailRewardData(string key)
        {
            var ret = new List<MailRewardData>();
            if (dailySubscriptionDatas.ContainsKey(key))
            {
                var receiveItem = this.dailySubscriptionDatas[key];
                var addSubscriptionReceiveItem = new MailRewardData();
                addSubscriptionReceiveItem.ProductType = receiveItem.ProductName;
                addSubscriptionReceiveItem.ProductName = receiveItem.ProductName;
                addSubscriptionReceiveItem.Count = receiveItem.ProductCount;
                ret.Add(addSubscriptionReceiveItem);
            }

            var data = levelUpSubscriptionDatas.Values.Where(x => x.SubscriptionKey == key).ToList();
            // The server module is looked up only when some level-up entry matches the key.
            if (data.Any())
            {
                var server = GameSystem.FindModule<ServerDataModule>();
                int level = server.User.LevelAndExp.TryRead().level;

                foreach (var levelData in data)
                {
                    if (level >= levelData.Level)
                    {
                        var rewardItem = new MailRewardData();
                        rewardItem.ProductType = levelData.ProductName1;
                        rewardItem.ProductName = levelData.ProductName1;
                        rewardItem.Count = levelData.ProductCount1;
                        ret.Add(rewardItem);
                    }
                }
            }
            return ret;
        }
    }
}
