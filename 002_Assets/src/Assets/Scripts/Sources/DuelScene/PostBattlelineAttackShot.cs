using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;
using EvtaRel.Utility;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class PostBattlelineAttackShot : PresentationShotBase
	{
		public PostBattlelineAttackShot()
		{
		}
	}
}
