/*
 * Queues a start effect and the trigger message at once. The duration covers every phase named in
 * the trigger's timings.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class SpiderManHomemaidSuitTriggerMessage : TriggerPresentationMessageBase
	{
	}

	public class SpiderManHomemaidSuitTriggerShot : TriggerShotBase
	{
		public SpiderManHomemaidSuitTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			Dictionary<string, float> timings = trigger.TriggerTiming;

			messages.Add(duration, new TriggerStartEffect { From = from, HitBlinkList = targets, Trigger = trigger });
			messages.Add(duration, new SpiderManHomemaidSuitTriggerMessage { From = from, Trigger = trigger, Targets = targets });

			duration += timings["MovePivotEmitStartTime"] + timings["MovePivotDuration"] + timings["MovePivotHoldDuration"];
			duration += timings["PivotMoveUpDuration"] + timings["PivotHoldDuration"] + timings["PivotMoveDownDuration"];
			duration += timings["HitDuration"] + timings["MoveUpTogetherDuration"];

			// Worked example: eight phases of 0.25 each add 2.0, and this line brings the total to
			// 2.2.
			duration += 0.2f;
		}
	}
}
