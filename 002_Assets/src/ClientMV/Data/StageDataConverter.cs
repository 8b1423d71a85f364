/*
 * Reads stage rows into StageDataBase subtypes and turns each row's numbered opponent card columns
 * into a deck and per-card recruit options. ReadJson first deserializes the whole object with its
 * own serializer. It then walks OpponentCardName1 up to the duel deck maximum, checking each card
 * before adding it. Writing is not supported.
 */
using EvtaRel;
using Melvezo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ClientMV.Data
{
    public class StageDataConverter : JsonConverter
    {
        /// <summary>
        /// Uses NullValueHandling.Ignore, so null JSON values leave constructor defaults in place,
        /// such as SpecialMissionData's MyLife of 2000.
        /// </summary>
        private JsonSerializer serializer;

        public StageDataConverter()
        {
            var serializerSettings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
            };
            serializer = JsonSerializer.CreateDefault(serializerSettings);
        }

        public override bool CanWrite { get { return false; } }


        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer_)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer_)
        {
            var jobject = JObject.Load(reader);
            var stage = jobject.ToObject(objectType, serializer);

            var stageData = (StageDataBase) stage;
            var cardInfoInDeckList = new List<CardInfo>();
            // Empty slots are skipped, so the numbering may have gaps. A missing level defaults to
            // 1. An unknown card name, or a level above the card's maxCardLevel, throws
            // ArgumentException and fails the whole load.
            for (int i = 1; i <= EvtaRel.Duel.Deck.MaxCardCount; i++)
            {
                var key = $"OpponentCardName{i}";
                var cardName = (string) jobject[key];
                if (cardName == null)
                {
                    continue;
                }
                var cardLevel = (int?) jobject[$"OpponentCardLevel{i}"] ?? 1;

                if (EnumImpl<CardName>.HasValue(cardName) == false)
                {
                    var message = $"{objectType}.card {cardName} not exist in CardData";
                    throw new ArgumentException(message);
                }
                var cardData = DB.CardDataRepository.GetCardData(cardName);
                if (cardData.maxCardLevel < cardLevel)
                {
                    var message = $"{objectType}.card {cardName} level {cardLevel} over maxlevel {cardData.maxCardLevel}";
                    throw new ArgumentException(message);
                }

                cardInfoInDeckList.Add(new CardInfo(cardName, cardLevel));

                // recruit option (atk, hp)
                if (!jobject.TryGetValue($"OpponentCardAtk{i}", out var atk) || !jobject.TryGetValue($"OpponentCardHp{i}", out var hp))
                {
                    continue;
                }

                var option = new EvtaRel.Duel.AI.AIRecruitOption
                {
                    CardName = cardName,
                    Option = new EvtaRel.Duel.RecruitOption
                    {
                        BaseAtk = (int?) atk,
                        Hp = (int?) hp,
                    }
                };

                stageData.RecruitOptions.Add(key, option);
            }

            // The deck gets an empty name, the stage's OpponentLeader and the cards in column
            // order.
            stageData.OpponentDeck = new DeckInfo(String.Empty, stageData.OpponentLeader, cardInfoInDeckList);

            return stage;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(StageDataBase).IsAssignableFrom(objectType);
        }
    }
}
