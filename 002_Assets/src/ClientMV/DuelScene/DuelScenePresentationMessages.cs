/*
 * Defines duel-scene presentation messages and one shot, RecoverHandWhenRecruitFailShot. That shot
 * queues a single RecoverHandCardWhenRecruitFailMessage for the given player and card, keyed at
 * its current duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class SpiderWomanCombatLeaderMessage : PresentationMessageBase
	{
		public CombatPresentationData Data;
		public Slot From;
		public Vector3 TargetPosition;
	}

	public class RecoverHandWhenRecruitFailShot : PresentationShotBase
	{
		public RecoverHandWhenRecruitFailShot(PlayerNo playerNo, int cardId) : base()
		{
			// Only one message is added, and duration is left unchanged after it.
			messages.Add(duration,
				new RecoverHandCardWhenRecruitFailMessage()
				{
					Player = playerNo,
                    CardId = cardId
				});
		}
	}

	public class DespawnAndDestroyObjectsWhenTransformMessage : PresentationMessageBase
	{
		public int CardId;
	}

	public class ChangeCardDescMessage : PresentationMessageBase
	{
		public int CardID;
		public CardDesc CardDesc;
	}
}
