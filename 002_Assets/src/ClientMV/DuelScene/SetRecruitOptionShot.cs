/*
 * Queues one message that applies a recruit option to a slot, flagged by whether the target is a
 * character.
 */
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
	internal class SetRecruitOptionShot : PresentationShotBase
	{
		public SetRecruitOptionShot(SlotEnum slotEnum_, RecruitOption option_, bool isCharacter_)
		{
			messages.Add(duration, new SetRecruitOptionMessage { EnumSlot = slotEnum_, Option = option_, isCharacter = isCharacter_ });
		}
	}
}
