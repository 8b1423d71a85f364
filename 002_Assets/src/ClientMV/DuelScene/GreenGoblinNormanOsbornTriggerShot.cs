/*
 * Queues the start effect, with targets blinking as hit, together with the GreenGoblinNormanOsborn
 * message. It then adds a fixed 3 to the duration, reading nothing from TriggerTiming.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    //哥布林 對最後方位置敵方士兵攻擊1
	public class GreenGoblinNormanOsbornTriggerMessage : TriggerPresentationMessageBase
	{
	}
    //哥布林：諾曼
	public class GreenGoblinNormanOsbornTriggerShot : TriggerShotBase
	{
		public GreenGoblinNormanOsbornTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			messages.Add(duration, (new TriggerStartEffect
			{
				From = from,
				HitBlinkList = targets,
				Trigger = trigger
			}));

			messages.Add(duration, new GreenGoblinNormanOsbornTriggerMessage
			{
				From = from,
				Trigger = trigger,
				Targets = targets
			});

			duration += 3;
		}
	}
}
