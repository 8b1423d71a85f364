/*
 * Defines a shot whose constructor adds no messages and leaves duration unchanged.
 */
using EvtaRel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	class SetPlayerConditionShot : PresentationShotBase {
		public SetPlayerConditionShot(PlayerNo playerNo) {
		}
    }
}
