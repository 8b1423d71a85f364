/*
 * Debug action that removes the characters in the listed slots, returning non-token cards to their
 * owner's library. When a wave is active, it also resets notice counts on the other slots.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class ClearSlotsScript : DuelActionBase
	{
		[JsonProperty]
		private readonly List<SlotEnum> slotEnumList;

		public ClearSlotsScript(PlayerNo playerNo, List<SlotEnum> slotEnumList) : base(playerNo)
		{
			// The list is kept by reference and must be non-null, because Process calls Contains
			// on it for every character and slot.
			this.slotEnumList = slotEnumList;
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			duel.Battlefield.ForEachCharacter((slot, character) =>
			{
				// Characters outside the listed slots are skipped, so an empty list removes
				// nothing.
				if (!slotEnumList.Contains(slot.SlotEnum))
				{
					return;
				}
				executions.Add(new RemoveCharacter(character.CardId, slot.SlotEnum));
				executions.AddRange(duel.Battlefield.CreateRemoveAreaConditionExecution(character.CardId));
				if (!character.IsToken)
				{
					executions.Add(new AddCardToLibrary(character.Owner, character.CardId));
				}
			});

			if (duel.Wave != null)
			{
				duel.Battlefield.ForEachSlot(slot =>
				{
					// The notice reset runs only on slots not in the list, the opposite of the
					// character removal above.
					if (slotEnumList.Contains(slot.SlotEnum))
					{
						return;
					}

					foreach (var prevConditionId in duel.Wave.SlotConditionID)
					{
						if (slot.FindConditionById(prevConditionId) != null)
						{
							executions.Add(new UpdateNoticeCount(this.playerNo, slot.SlotEnum, prevConditionId, 0, null, null));
						}
					}
				});
			}

			return executions;
		}
	}
}
