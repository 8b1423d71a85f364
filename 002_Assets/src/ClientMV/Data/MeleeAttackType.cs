namespace ClientMV.Data
{
    /// <summary>
    /// 근거리 공격 연출의 종류(MeleeData 가 종류마다 공격 동작을 담습니다).
    /// </summary>
    public enum MeleeAttackType
    {
        Default,
        Sword,
    }
}
