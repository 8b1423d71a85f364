/*
 * Message for a side cut-in: card name, screen side and whose attack it is.
 */
namespace ClientMV.DuelScene
{
	public class CommonSideCutInMessage : Presentation.PresentationMessageBase
	{
		public string CardName;
		public bool IsRightSide;
		public bool IsMyAttack;
	}
}
