/*
 * Holds one card's rule data together with its presentation, view and offset data for each display
 * style. Everything is set once in the constructor and is read-only afterwards through private
 * setters.
 */
using ClientMV.Data;
using EvtaRel.Data;

namespace EvtaRel
{
	/// <summary>
	/// 카드 한 장의 규칙 데이터와 연출/표시 데이터를 묶는다. CardDataRepository.CreateCard 가 만든다.
	/// </summary>
	public class Card
	{
		public Card(CardData cardData, CardPresentationData cardPresentationData, CardViewData detailViewData, CardViewData depthMeshDetailViewData, CardViewData handViewData, CardViewData compactViewData, CardViewData illustViewData, CardViewFaceData viewFaceData, CardViewData leaderViewData, CharacterBoxOffsetData characterBoxOffsetData, BattleLineAttackOffsetData battleLineAttackOffsetData)
		{
			// Each argument goes unchecked to the property of the same name, so any of them may be
			// null. Six parameters share the CardViewData type and are matched only by position,
			// so callers must follow this order, in which the leader view comes after the face
			// data.
			CardData = cardData;
			CardPresentationData = cardPresentationData;
			DetailViewData = detailViewData;
			DepthMeshDetailViewData = depthMeshDetailViewData;
			HandViewData = handViewData;
			CompactViewData = compactViewData;
			IllustViewData = illustViewData;
			ViewFaceData = viewFaceData;
			LeaderViewData = leaderViewData;
			CharacterBoxOffsetData = characterBoxOffsetData;
			BattleLineAttackOffsetData = battleLineAttackOffsetData;
		}

		public CardData CardData { get; private set; }
		public CardPresentationData CardPresentationData { get; private set; }
		public CardViewData DetailViewData { get; private set; }
		public CardViewData DepthMeshDetailViewData { get; private set; }
		public CardViewData HandViewData { get; private set; }
		public CardViewData CompactViewData { get; private set; }
		public CardViewData IllustViewData { get; private set; }
		public CardViewFaceData ViewFaceData { get; private set; }
		public CardViewData LeaderViewData { get; private set; }
		public CharacterBoxOffsetData CharacterBoxOffsetData { get; private set; }
		public BattleLineAttackOffsetData BattleLineAttackOffsetData { get; private set; }
	}
}
