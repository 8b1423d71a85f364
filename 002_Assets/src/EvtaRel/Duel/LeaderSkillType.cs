namespace EvtaRel.Duel
{
	// 캐릭터 능력치 계산(DuelCalculator.GetCharacterAttackByLevel/GetCharacterHpByLevel)에 더하는 리더 스킬의 종류. None 은 리더 스킬 보정 없음.
	public enum LeaderSkillType
	{
		None,
	}
}
