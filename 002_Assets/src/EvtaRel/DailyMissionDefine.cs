using System.Threading.Tasks;

namespace EvtaRel
{
	/// <summary>
	/// Values follow declaration order, so add new objectives after LevelUp to keep earlier numbers
	/// unchanged.
	/// </summary>
	public enum DailyMissionObjectiveType   //Task 가능
	{
		WinDuel,    //duel 승리
		FinishDuel, //duel 완료
		WinAIPractice,  //AiPractice 승리
		FinishAIPractice,   //AiPractice 완료
		WinPvpDuel, //Pvp Duel 승리
		FinishPvpDuel,  //Pvp Duel 완료
		WinRankingPvpDuel,  //Ranking Pvp 승리
		FinishRankingPvpDuel,   //Ranking Pvp 완료
		WinSpecialMission,  //Special Mission 승리
		FinishSpecialMission,   //Special Mission 완료
		WinCampaign,    //Campaign 승리
		FinishCampaign, //Campaign 완료

		WinOriginalStory,   //오리지널 스토리 승리
		FinishOriginalStory,	//오리지널 스토리 완료

		AcquireGold,    //골드 획득
		AcquireGem, //잼 획득
		AcquireModePoint,   //모드포인트(duel, aiPractice) 획득
		AcquireSpecialMissionPoint, //special 미션 포인트 획득
		AcquireOriginalStoryPoint,  //오리지널 스토리 포인트 획득
		AcquireRankPvpPoint,    //랭크 대전 포인트 획득
		AcquireCard,    //카드 획득
		AcquireCardName,    //특정 카드 획득(이벤트 카드 포함)
		AcquireCardRarity,  //Rarity 등급의 카드 획득
		AcquireCardAlignment,   //Alignment 정렬의 카드 획득
		AcquireCardType,    //종족 Type의 카드 획득
		AcquireExp, //경험치 획득
		UseGold,    //골드 소모
		UseGem, //잼 소모
		UseModePoint,   //모드 포인트(duel, pvpDuel 등..) 소모
		UseSpecialMissionPoint, //Special 미션 포인트 소모
		UseOriginalStoryPoint,  //오리지널 스토리 포인트 소모
		UseRankPvpPoint,    //랭크 대전 포인트 소모
		CheckAttendance,    //출석 체크 완료
		LevelUpCard,    //카드 레벨 상승 (CardLevelUpgrade 카운트 증가)
		GetCardLevel,   //카드 레벨 획득(CardLevelUpgrade 카운트 증가)
		WinRandomPvp,   //랜덤 매칭(coop) 승리
        FinishRandomPvp,    //랜덤 매칭(coop) 완료
		WinOperation,   //Operation 승리
		FinishOperation,	//Operation 완료
		PurchaseCard,    //카드 구입
		BuyProductName,    //상품명 구매
		ClearCampaign, //캠페인 단계 클리어 완료
		WinPveDuel, //Pve Duel 승리
		FinishPveDuel,  //Pve Duel 완료
		WinArena,   //Arena 승리
		FinishArena,    //Arena 완료
		GuildDonateCard,    //카드 기부
		LevelUp,    // 레벨업
	}
}
