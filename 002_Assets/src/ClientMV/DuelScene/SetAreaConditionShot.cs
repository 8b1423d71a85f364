/*
 * Defines a shot whose constructor adds no messages and leaves duration as it is.
 */
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	class SetAreaConditionShot : PresentationShotBase {
		public SetAreaConditionShot(Duel duel, AreaCondition condition) {
		}
    }
}
