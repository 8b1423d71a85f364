/*
 * Defines a shot whose constructor adds no messages and leaves duration as it is.
 */
using EvtaRel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class SetHandCardCostShot : PresentationShotBase {
		/// <summary>
		/// 手札のコストをセットする
		/// </summary>
		public SetHandCardCostShot(PlayerNo playerNo, int cardId, int cost) {
		}
	}
}
