/*
 * Scenario condition that passes when any character card id recorded for the player is found in
 * that player's library.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsDefeatAnyCharacter : ICondition
	{
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo PlayerNo;
		public IsDefeatAnyCharacter()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var library = player.GetLibrary ();
			// The record key is built from the CharacterCard enum name plus the suffix "_CardId".
			var keys = new List<string>(new string[] {
				UseCardEnum.CharacterCard.ToString() + "_CardId"
			});

			var useCharacterCardIds = player.UseCardRecords.GetList(keys);
			// Ids that fail to parse are skipped; no records, or none found in the library, gives
			// false.
			foreach (var cardIdStr in useCharacterCardIds)
			{
				int cardId;
				if (int.TryParse(cardIdStr, out cardId))
				{
					var cardDesc = library.FindCardById(cardId);
					if(cardDesc != null) {
						return true;
					}
				}
			}

			return false;
		}
	}
}
