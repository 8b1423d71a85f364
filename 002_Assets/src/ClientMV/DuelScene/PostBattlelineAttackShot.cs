/*
 * Presentation shot whose constructor adds no messages or duration.
 */
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;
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
