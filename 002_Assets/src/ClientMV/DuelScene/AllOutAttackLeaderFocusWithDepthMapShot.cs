/*
 * Builds the leader focus shot, using the depth-map version when the leader's card has a depth-map
 * texture and the plain leader focus shot otherwise. In the depth-map case the shot lasts the
 * slow-motion total duration, and it hides the screen shortly before it ends.
 */
using ClientMV.Presentation;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class AllOutAttackLeaderFocusWithDepthMapShot : PresentationShotBase
	{
		public AllOutAttackLeaderFocusWithDepthMapShot(bool isMyLeaders,
													   string leaderName,
													   bool isLeaderDead,
													   EvtaRel.Duel.DuelType duelType)
		{
			var sequenceDataGetter = new AllOutAttackSequenceDataGetter();
			// With no depth map, merges a plain LeaderFocusShot whose tail is the LeaderFocus
			// prefab duration, then returns so no depth-map messages are added.
			if(HasDepthMap(leaderName) == false)
			{
				duration += Merge(new AllOutAttackLeaderFocusShot(
									 isMyLeaders,
									 sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.LeaderFocus, isMyLeaders),
									 leaderName,
									 isLeaderDead,
									 duelType),
								 duration);
				return;
			}

			AllOutAttackLeaderFocusWithDepthMapParameter parameter =
				new AllOutAttackLeaderFocusWithDepthMapParameter(
					leaderName,
					isLeaderDead,
					isMyLeaders,
					duelType);
			messages.Add(duration,
						 new AllOutAttackLeaderFocusWithDepthMapMessage
						 {
							 Parameter = parameter,
							 IsMyLeaders = isMyLeaders
						 });
			// The shot length comes from the slow-motion total, not the speech; the hide message
			// is placed 0.08 before that end.
			duration += parameter.SlomoParameter.TotalDuration;
			messages.Add(duration - 0.08f,
						 new AllOutAttackHideScreen { IsMyLeaders = isMyLeaders });
		}

		// 리더 스킬 이펙트 카드에 depthmap이 존재하는지 체크하는데 사용.
		// 임시 함수 - 텍스쳐 null 여부로 depthmap이 있는지 판단함.
		bool HasDepthMap(string leaderName)
		{
			// For leader name X this loads "CardData/X/depthmap" as a Texture2D; a non-null result
			// counts as having a depth map.
			var depthmapTexture = IxmeZa.BundleResources.Load<Texture2D>(string.Format("{0}/{1}/{2}", "CardData", leaderName, "depthmap"));
			return depthmapTexture != null;
		}
	}
}
