/*
 * Loads the encoded shop item table once, in the constructor. Each raw entry is wrapped in a
 * ShopItemData under the same key, and lookups by name are served from that dictionary.
 */
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.Data
{
    public class ShopItemDataRepository
    {
        public ShopItemDataRepository()
        {
            var shopDatas = BundleResources.LoadEncodedJson<Dictionary<string, ShopItemRawData>>("Data/ShopItemData");
            this.Data = shopDatas.ToDictionary(x => x.Key, x => new ShopItemData(x.Value));
        }

        public Dictionary<string, ShopItemData> Data { get; private set; }

        public ShopItemData Get(string shopItemName)
        {
            ShopItemData data;
            // A missing name logs a warning and returns default(ShopItemData) instead of throwing.
            if (this.Data.TryGetValue(shopItemName, out data) == false)
            {
                UnityEngine.Debug.LogWarning("Failed to GetShopItemData()");
                return default(ShopItemData);
            }

            return data;
        }
    }
}
