/*
 * Loads card renewal entries and keeps only those whose start-to-end window contains the UTC time
 * at which the repository is built, keyed by each entry's parsed CardName. The window is checked
 * once in the constructor, so an instance does not follow later clock changes. DisplayStartTime
 * and StartTime describe the first active entry, while EndTime spans all loaded entries.
 */
namespace ClientMV.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ClientMV;
    using EvtaRel;
    using EvtaRel.Data;
    using IxmeZa;
    using Newtonsoft.Json;
    using DrasaBex;

    public class CardRenewalData : CardData
    {
        [JsonProperty] 
        public readonly string RenewalName;

        [JsonProperty] 
        public readonly DateTime DisplayStartTime;

        [JsonProperty] 
        public readonly DateTime StartTime;

        [JsonProperty] 
        public readonly DateTime EndTime;
    }

    public class CardRenewalDataRepository
    {
        private readonly Dictionary<string, CardRenewalData> rawData;

        public CardRenewalDataRepository()
        {
            this.rawData = BundleResources.LoadEncodedJson<Dictionary<string, CardRenewalData>>("Data/CardRenewalData");
            var now = DrasaBex.Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);

            // Both bounds are inclusive. ToDictionary throws if two active entries parse to the
            // same CardName.
            this.RenewalCardData = this.rawData.Values
                                        .Where(x => now >= Timestamp.FromDateTime(x.StartTime, Timezone.UTC) &&
                                                    now <= Timestamp.FromDateTime(x.EndTime, Timezone.UTC))
                                        .ToDictionary(x => EnumImpl<CardName>.FromRawValue(x.name), x => x);

            // With no active entry, IsOpen stays false and both start timestamps keep their
            // default values. Otherwise both come from the first entry in dictionary order.
            if (this.RenewalCardData.Count > 0)
            {
                this.DisplayStartTime = Timestamp.FromDateTime(this.RenewalCardData.First().Value.DisplayStartTime, Timezone.UTC);
                this.StartTime = Timestamp.FromDateTime(this.RenewalCardData.First().Value.StartTime, Timezone.UTC);
                this.IsOpen = true;
            }
            // Takes the latest EndTime among all raw entries, active or not. Max throws when the
            // file has no entries.
            this.EndTime = Timestamp.FromDateTime(this.rawData.Max(x => x.Value.EndTime), Timezone.UTC);
        }

        public Dictionary<CardName, CardRenewalData> RenewalCardData { get; private set; }

        public Timestamp DisplayStartTime { get; private set; }

        public Timestamp StartTime { get; private set; }

        public Timestamp EndTime { get; private set; }

        public bool IsOpen { get; private set; }

        public List<CardName> GetAllBeforeCard()
        {
            return this.RenewalCardData.Keys.ToList();
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that is not among the active renewals.
        /// </summary>
        public CardData GetCardData(string name)
        {
            return this.RenewalCardData[EnumImpl<CardName>.FromRawValue(name)];
        }
    }
}
