/*
 * Message naming the slots whose energy light goes down and whose leader acts.
 */
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
	public class CommonEnergyLightDownMessage : Presentation.PresentationMessageBase
	{
		public bool IsMyLeader;
		public List<Slot> Targets;
	}
}
