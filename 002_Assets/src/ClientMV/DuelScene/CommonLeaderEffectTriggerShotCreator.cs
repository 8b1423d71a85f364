/*
 * Message pairing a leader with trigger presentation data for a common leader effect.
 */
namespace ClientMV.DuelScene
{
	public class LeaderCommonEffectTriggerMessage : Presentation.PresentationMessageBase
	{
		public Leader Leader;
		public Data.TriggerPresentationData Trigger;
	}
}
