/*
 * Adds the flag message at construction without changing the duel's own flags.
 */
using EvtaRel.Duel;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	class SetDuelFlagShot: PresentationShotBase {
		public SetDuelFlagShot(DuelFlag flag, bool value) {
			messages.Add(duration, new SetDuelFlagMessage(flag, value));
		}
    }
}
