/*
 * Adds one message that sets the character's HP to the given value.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    class SetCharacterBaseHpShot : PresentationShotBase {
		public SetCharacterBaseHpShot(int cardID, int hp) {
            messages.Add(duration, new SetCharacterHpMessage {
                    CardID = cardID,
                    Hp = hp
            });
        }
    }
}
