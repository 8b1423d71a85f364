/*
 * Queues the start effect, merges the resource-count execution starting at ResourceDownStartTime,
 * and queues a DraxFranzyTriggerMessage at the current duration. It then adds
 * IncreseStatusStartTime.
 */
using ClientMV.Data; 
using ClientMV.Presentation;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class UltronTriggerShot : TriggerShotBase
	{
		public UltronTriggerShot(EvtaRel.Duel.Duel duel, TriggerPresentationData trigger, Slot from, SetPlayerResourceCount dropCosmicCubeExecution) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
			});

			float time = misc["ResourceDownStartTime"];
			
			Merge(dropCosmicCubeExecution, duel, time);
			
			messages.Add(duration, new DraxFranzyTriggerMessage()
			{
				From = from,
				Trigger = trigger,
			});
			
			duration += misc["IncreseStatusStartTime"];
		}
	}
}
