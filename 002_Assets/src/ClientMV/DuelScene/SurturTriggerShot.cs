/*
 * Queues the start effect and Surtur message at the same time, with no targets, then lengthens the
 * shot by TotalDuration.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SurturTriggerMessage : TriggerPresentationMessageBase
	{
	}
    /// <summary>
	/// 蘇爾特：+1物資(取反)。
	/// </summary>
	public class SurturTriggerShot : TriggerShotBase
	{
		public SurturTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
			});

			messages.Add(duration, new SurturTriggerMessage
			{
				From = from,
				Trigger = trigger
			});

			duration += misc["TotalDuration"];
		}
	}
}
