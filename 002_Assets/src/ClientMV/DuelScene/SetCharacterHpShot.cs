/*
 * Sets a character's HP. When asked, a floating life change showing the damage as given comes
 * first. Both messages share one duration, and the floating one is added first.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	class SetCharacterHpShot : PresentationShotBase {
		/// <summary>
		/// ターン終了時時点で起こるHPと、カードの効果で起こるHPの変更を出し分ける必要がある
		/// </summary>
		public SetCharacterHpShot(
			int cardID,
			int hp,
			int damage,
			bool hasFloatingMessage)
		{
            if (hasFloatingMessage) {
                messages.Add(duration, new ShowCharacterFloatingMessage {
                    CardID = cardID,
                    LifeBonus = damage
                });
            }

			messages.Add(duration, new SetCharacterHpMessage {
				CardID = cardID,
				Hp = hp
			});
		}
	}
}
