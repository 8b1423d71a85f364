/*
 * Loads per-rarity card settings, such as particle names, exchange values and card points, from
 * the encoded bundle file. The result is a dictionary keyed by CardRarity, built once when the
 * repository is constructed.
 */
namespace ClientMV.Data
{
    using System.Collections.Generic;
    using EvtaRel;
    using IxmeZa;
    using Newtonsoft.Json;

    /// <summary>
    /// Json.NET fills these readonly fields directly because serialization is field-based.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class CardRarityData
    {
        public readonly CardRarity Name;
        public readonly string ParticleName;
        public readonly int ParticleExchange;
        public readonly int RatioOfExtraToParticle;
        public readonly int MaxLevelExtraParticleExchange;
        public readonly int CardPoint;
    }

    public class CardRarityDataRepository
    {
        public CardRarityDataRepository()
        {
            this.Data = BundleResources.LoadEncodedJson<Dictionary<CardRarity, CardRarityData>>("Data/CardRarityData");
        }

        public Dictionary<CardRarity, CardRarityData> Data { get; private set; }
    }
}
