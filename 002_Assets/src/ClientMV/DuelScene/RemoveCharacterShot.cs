/*
 * Adds one removal message for a card in a slot. playPresentation defaults to true and is passed
 * to the message as given.
 */
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
	public class RemoveCharacterShot: PresentationShotBase {

		public RemoveCharacterShot(
			int cardID,
			SlotEnum slotEnum,
			bool playPresentation = true)
		{
			messages.Add(duration, new RemoveCharacterMessage {
				CardID = cardID,
				SlotEnum = slotEnum,
				PlayPresentation = playPresentation
			});
		}
	}
}
