/*
 * Queues a start effect and a Hela message aimed at leaders rather than slots. It then extends the
 * shot by LeaderHitStartTime.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    //洪荒女王：海拉
    public class HelaTriggerMessage : TriggerPresentationMessageBase
	{
	    /// <summary>
	    /// Leader targets are used in place of the base Targets list, which is left unset.
	    /// </summary>
	    public List<Leader> LeaderTargets;
	}
    /// <summary>
	/// 海拉 敵方領袖棄一半手牌且跳過棄牌階段
	/// </summary>
	public class HelaTriggerShot : TriggerShotBase
	{
		public HelaTriggerShot(TriggerPresentationData trigger, Slot from, List<Leader> targets) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, new TriggerStartEffect
			{
				From = from
			});

			messages.Add(duration, new HelaTriggerMessage
			{
				From = from,
				Trigger = trigger,
				LeaderTargets = targets
            });

			duration += misc["LeaderHitStartTime"];
		}
	}
}
