/*
 * Queues one message that swaps characters between two slots, carrying both card ids and the start
 * and end slots.
 */
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
	public class SwapCharacterShot : PresentationShotBase
	{
		public SwapCharacterShot(int startCardId, int endCardId, SlotEnum startSlotEnum, SlotEnum endSlotEnum)
		{
			messages.Add(duration, new SwapCharacterMessage
			{
				CardID = startCardId,
				EndCardId = endCardId,
				StartSlotEnum = startSlotEnum,
				EndSlotEnum = endSlotEnum
			});
		}
	}
}
