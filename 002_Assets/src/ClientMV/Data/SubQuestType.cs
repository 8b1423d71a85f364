namespace ClientMV.Data
{
	/// <summary>
	/// Values follow declaration order; adding a type at the end keeps existing numbers.
	/// </summary>
	public enum SubQuestType
	{
		FieldCharacterCount, // 유지 캐릭터 수
		DefenceLeaderHP, // 리더를 보호하면서 HP 잔량
		DefeatLeader, // 리더 상대 승리
		DefeatLeaderWithAttackCount, // 리더 상대 승리 제한 횟수
		DefeatEnemyWithCount, // 적 유닛 n 마리 처치
		LessEnemyHP, // 적 유닛을 제외한 유닛 잔량 20% 이하 승리
	}
}
