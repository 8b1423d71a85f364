/*
 * Puts off a duel flag change until Build is called. The stored delegate then adds or removes the
 * flag on the duel, adds the flag message and returns duration.
 */
using System;
using EvtaRel.Duel;
using ClientMV.Presentation;
using Melvezo;

namespace ClientMV.DuelScene
{
	class SetDuelFlagQueueShot: PresentationShotBase {
		private Func<float> buildFunc;

		/// <summary>
		/// Delegateを介して継承先からDurationを書き換えられないのでBuildを上書きしてます
		/// </summary>
		public SetDuelFlagQueueShot(Duel duel, DuelFlag flag, bool value) {
			// Each Build call runs this again. The add uses AddIfNotExist, so repeating it does
			// not add the flag twice, but each call adds another message.
			buildFunc = () => {
				if (value) {
					duel.Flags.AddIfNotExist(flag);
				} else {
					duel.Flags.Remove(flag);
				}

				messages.Add(duration, new SetDuelFlagMessage(flag, value));
				return duration;
			};
		}
		public override float Build() {
			return buildFunc();
		}
	}
}
