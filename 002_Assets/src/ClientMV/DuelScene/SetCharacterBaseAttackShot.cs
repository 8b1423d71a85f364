/*
 * Sets a character's base attack. The two-argument form passes null, so only the three-argument
 * form with a value also shows a floating power bonus, added at the same duration as the attack
 * change.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    class SetCharacterBaseAtkShot : PresentationShotBase {
        /// <summary>
        /// キャラクターの基礎ATKを変更する
        /// </summary>
        public SetCharacterBaseAtkShot(int cardID, int attack) : this(cardID, attack, null) {
        }

        public SetCharacterBaseAtkShot(int cardID, int attack, int? modifiedAtk) {
            messages.Add(duration, new SetCharacterAttackMessage {
                    CardID = cardID,
                    Attack = attack
            });

            if (modifiedAtk != null) {
                messages.Add(duration, new ShowCharacterFloatingMessage {
                    CardID = cardID,
                    PowerBonus = (int) modifiedAtk
                });
            }
        }
    }
}
