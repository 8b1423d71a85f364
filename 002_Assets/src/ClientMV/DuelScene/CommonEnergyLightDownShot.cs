/*
 * Schedules a light-up message at the shot's current duration and a light-down message 0.3 seconds
 * later. It then extends the shot by a further 0.536 seconds.
 */
using System.Collections.Generic;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	class CommonEnergyLightDownShot : PresentationShotBase
	{
		public CommonEnergyLightDownShot(Leader leader, List<Slot> targets, bool isMyLeader)
		{
			this.messages.Add(this.duration, new CommonEnergyLightUpMessage
			{
				Leader = leader,
				IsMyLeader = isMyLeader,
			});

			this.duration += 0.3f;
			this.messages.Add(this.duration, new CommonEnergyLightDownMessage
			{
				IsMyLeader = isMyLeader,
				Targets = targets,
			});
			
			this.duration += 0.536f;
		}
	}
}
