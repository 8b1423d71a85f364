/*
 * Message naming the leader whose energy light goes up and whose side it is on.
 */
namespace ClientMV.DuelScene
{
	public class CommonEnergyLightUpMessage : Presentation.PresentationMessageBase
	{
		public Leader Leader;
		public bool IsMyLeader;
	}
}
