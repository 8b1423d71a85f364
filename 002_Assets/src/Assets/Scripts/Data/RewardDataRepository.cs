/*
 * Loads reward definitions from an encoded JSON asset, keyed by reward key. Each one can be
 * returned directly or as a list of available products.
 */
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;

namespace Assets.Scripts.Data
{
    public class RewardDataRepository
    {
        public RewardDataRepository()
        {
            data = BundleResources.LoadEncodedJson<Dictionary<string, RewardData>>("Data/RewardData", new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }

        readonly Dictionary<string, RewardData> data;

        public RewardData GetRewardData(string rewardKey)
        {
            if (data.ContainsKey(rewardKey))
                return data[rewardKey];

            return null;
        }

        /// <summary>
        /// An unknown key yields a new empty list, not null, so callers can iterate the result
        /// without checking.
        /// </summary>
        public List<ProductData> GetAvilableRewardList(string rewardKey)
        {
            var rewardData = GetRewardData(rewardKey);
            return rewardData == null ? new List<ProductData>() : rewardData.ToAvailableList();
        }
    }
}
