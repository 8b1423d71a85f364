/*
 * Plain data messages. One carries a card ID, a condition ID and an add or remove flag for an area
 * effect on a character; the other names an arena condition to clear.
 */
using ClientMV.Presentation;
namespace ClientMV.DuelScene
{
	/// <summary>
	/// このMessageを処理する時点ではすでにConditionはCharacterに登録されている
	/// </summary>
	public class SetAreaConditionEffectCharacterMessage : PresentationMessageBase {
		public int CardID;
        public int ConditionID;
        public bool IsAdd;
    }
	/// <summary>
	/// このMessageを処理する時点ではすでにConditionはCharacterから削除されている
	/// </summary>
	public class RemoveArenaConditionMessage : PresentationMessageBase {
		public int ConditionID;
    }
}
