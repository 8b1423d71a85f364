/*
 * A read-only Json.NET converter that builds an InfinityDeckData and its AI opponent deck in one
 * pass over a JSON object.
 */
namespace EvtaRel.Data
{
	using System;
	using System.Collections.Generic;

	using Melvezo;

	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
    
	public class InfinityDeckDataConverter : JsonConverter
	{
		readonly JsonSerializer serializer;

		/// <summary>
		/// This separate serializer skips JSON nulls, so null values leave members at their
		/// defaults. Using it instead of the passed-in serializer keeps that serializer's
		/// converters out of the plain field conversion.
		/// </summary>
		public InfinityDeckDataConverter()
		{
			serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore});
		}

		/// <summary>
		/// With CanWrite false, the serializer does not call WriteJson, so this converter only
		/// reads.
		/// </summary>
		public override bool CanWrite { get { return false; } }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JObject jsonObject = JObject.Load(reader);
			object value = jsonObject.ToObject(objectType, this.serializer);

			InfinityDeckData target = (InfinityDeckData)value;

			List<CardInfo> cardInfos = new List<CardInfo>();
			// Walks slots 1 through Deck.MaxCardCount. A slot with no OpponentCardName key is
			// skipped, so gaps do not end the loop.
			for (int cardNum = 1; cardNum <= EvtaRel.Duel.Deck.MaxCardCount; ++cardNum)
			{
				string cardKey = "OpponentCardName" + cardNum;
				string cardName = (string)jsonObject[cardKey];

				if (cardName == null)
				{
					continue;
				}
				// A missing level key becomes 1. With OpponentCardName3 present and
				// OpponentCardLevel3 absent, slot 3 adds that card at level 1.
				int? cardLevel = (int?)jsonObject["OpponentCardLevel" + cardNum];
				cardLevel = cardLevel == null ? 1 : cardLevel;
				// An unknown card name aborts the whole read with an ArgumentException that names
				// the type and the card.
				if (!EnumImpl<CardName>.HasValue(cardName))
				{
					string message = string.Format("{0}.card {1} not exist in CardName", objectType, cardName);
					throw new ArgumentException(message);
				}

				cardInfos.Add(new CardInfo(cardName, cardLevel.GetValueOrDefault()));
			}

			// The deck is named by the numeric ID as text, so ID 7 gives "7".
			target.AIDeckInfo = new DeckInfo(target.ID.ToString(), target.OpponentLeader, cardInfos);

			return value;
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(InfinityDeckData).IsAssignableFrom(objectType);
		}
	}
}
