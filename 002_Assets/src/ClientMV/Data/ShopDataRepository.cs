/*
 * The shop table is loaded once and keyed by shop name, falling back to an empty table when the
 * bundle is missing. It is exposed directly through Data and through Find, which adds a warning on
 * failed lookups.
 */
using Melvezo;
using IxmeZa;
using System.Collections.Generic;

namespace ClientMV.Data
{
    /// <summary>
    /// 상점 테이블 (상점 이름별 새로고침 가격, 횟수, 재화).
    /// </summary>
    public class ShopDataRepository
    {
        public ShopDataRepository()
        {
            this.Data = BundleResources.LoadEncodedJson<Dictionary<string, ShopData>>("Data/ShopData") ?? new Dictionary<string, ShopData>();
        }

        public Dictionary<string, ShopData> Data { get; private set; }

        public ShopData Find(string shopName)
        {
            ShopData data;
            // shopName must not be null, since TryGetValue throws on a null key. An unknown name
            // logs a warning and returns null.
            if (this.Data.TryGetValue(shopName, out data) == false)
            {
                UnityEngine.Debug.LogWarning("Failed to Find ShopData: " + shopName);
                return null;
            }

            return data;
        }
    }
}
