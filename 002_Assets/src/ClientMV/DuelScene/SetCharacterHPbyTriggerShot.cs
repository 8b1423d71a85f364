/*
 * Adds one HP message for the card, the same message SetCharacterBaseHpShot builds.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    class SetCharacterHPbyTriggerShot : PresentationShotBase {
		public SetCharacterHPbyTriggerShot(int cardID, int hp) {
            messages.Add(duration, new SetCharacterHpMessage {
                    CardID = cardID,
                    Hp = hp
            });
        }
    }
}
