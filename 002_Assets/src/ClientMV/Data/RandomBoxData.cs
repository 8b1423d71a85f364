/*
 * Describes one random box as read from JSON: localization keys, images, and four space-separated
 * pickup card lists, one per star count.
 */
using ClientMV.Protocol;
using Newtonsoft.Json;
using Melvezo;

using System.Collections.Generic;

namespace ClientMV.Data
{
    public class RandomBoxData
    {
        public RandomBoxData()
        {
        }

        [JsonProperty]
        public string DisplayNameKey { get; private set; }

        [JsonProperty]
        public string ProbabilityTextKey { get; private set; }

        [JsonProperty]
        public string PrCopyKey { get; private set; }

        [JsonProperty]
        public string Image { get; private set; }

        [JsonProperty]
        public string RandomBoxImagePath { get; private set; }

        [JsonProperty]
        public string Star1PickupList { get; private set; }

        [JsonProperty]
        public string Star2PickupList { get; private set; }

        [JsonProperty]
        public string Star3PickupList { get; private set; }

        [JsonProperty]
        public string Star4PickupList { get; private set; }

        /// <summary>
        /// Joins the lists in the order Star4, Star3, Star2, Star1, skipping any that IsNullOrEmpty
        /// rejects. Duplicates are kept. Split on a single space keeps empty pieces, so "A  B" with
        /// two spaces gives "A", "", "B".
        /// </summary>
        public List<string> GetPickupCardNameList()
        {
            List<string> result = new List<string>();
            if (!Star4PickupList.IsNullOrEmpty())
            {
                result.AddRange(Star4PickupList.Split(' '));
            }

            if (!Star3PickupList.IsNullOrEmpty())
            {
                result.AddRange(Star3PickupList.Split(' '));
            }

            if (!Star2PickupList.IsNullOrEmpty())
            {
                result.AddRange(Star2PickupList.Split(' '));
            }

            if (!Star1PickupList.IsNullOrEmpty())
            {
                result.AddRange(Star1PickupList.Split(' '));
            }

            return result;
        }
    }
}
