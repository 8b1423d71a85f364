/*
 * Wraps its three arguments in one effect message at the current duration. isAdd decides between
 * adding and removing the effect and is passed on unchanged.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// キャラクターにエリア状態エフェクトを付与、または解除するショット
	/// </summary>
	public class SetAreaConditionEffectCharacterShot : PresentationShotBase {
		public SetAreaConditionEffectCharacterShot(int conditionID, int cardID, bool isAdd) {
			var message = new SetAreaConditionEffectCharacterMessage {
				ConditionID = conditionID ,
				CardID = cardID ,
                IsAdd = isAdd
			};
			messages.Add(duration, message);
		}
	}
}
