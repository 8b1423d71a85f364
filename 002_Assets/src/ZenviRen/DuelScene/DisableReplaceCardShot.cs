/*
 * Queues one disable-replace-card message for the given player at the shot's current time.
 */
using ZenviRen.Presentation;
using EvtaRel;

namespace ZenviRen.DuelScene {
	class DisableReplaceCardShot : ZenviRen.Presentation.PresentationShotBase {
		public DisableReplaceCardShot(PlayerNo playerNo) {
			messages.Add(duration, new DisableReplaceCardMessage { PlayerNo = playerNo });
		}
	}
}
