/*
 * Holds one attendance reward entry: an identifier, a display name, a position index, an optional
 * start day and two reward products, each with a type, a name, an optional count and an image
 * path. The constructor sets every value once. The private-setter properties are marked for
 * Newtonsoft.Json, so the serializer can fill them while other code can only read them.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    public class AttendanceRewardData
    {
        /// <summary>
        /// Copies each argument into its matching property without checks, so null strings and null
        /// counts are stored exactly as given.
        /// </summary>
        public AttendanceRewardData(string id, string name, int index, DateTime? startDay, string productType1, string productName1, int? productCount1, string productType2, string productName2, int? productCount2, string productImage1, string productImage2)
		{
            Id         = id;
            Name       = name;
            Index      = index;
            StartDay   = startDay;

            ProductType1  = productType1;
            ProductName1  = productName1;
            ProductCount1 = productCount1;
            ProductType2  = productType2;
            ProductName2  = productName2;
            ProductCount2 = productCount2;

            ProductImage1 = productImage1;
            ProductImage2 = productImage2;
        }

        #region Field
        [JsonProperty]
        public string Id { get; private set; }
        [JsonProperty]
        public string Name { get; private set; }
        [JsonProperty]
        public int Index { get; private set; }
        [JsonProperty]
        public DateTime? StartDay { get; private set; }

        [JsonProperty]
        public string ProductType1 { get; private set; }
        [JsonProperty]
        public string ProductName1 { get; private set; }
        /// <summary>
        /// Nullable, so an entry can be built or deserialized with no count for this product.
        /// </summary>
        [JsonProperty]
        public int? ProductCount1 { get; private set; }
        [JsonProperty]
        public string ProductType2 { get; private set; }
        [JsonProperty]
        public string ProductName2 { get; private set; }
        [JsonProperty]
        public int? ProductCount2 { get; private set; }

        [JsonProperty]
        public string ProductImage1 { get; private set; }
        [JsonProperty]
        public string ProductImage2 { get; private set; }
        #endregion
    }
}
