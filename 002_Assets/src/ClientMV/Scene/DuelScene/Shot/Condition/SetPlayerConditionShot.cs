using EvtaRel;
using ClientMV.Point;
using ClientMV.AssetBank;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	class SetPlayerConditionShot : PresentationShotBase {
		public SetPlayerConditionShot(PlayerNo playerNo) {
		}
    }
}
