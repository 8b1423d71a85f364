/*
 * An empty message that marks the end of a trigger shot's timeline.
 */
namespace ClientMV.DuelScene {
	public class TriggerShotEndMessage : ClientMV.Presentation.PresentationMessageBase {
		public TriggerShotEndMessage() {}
	}
}
