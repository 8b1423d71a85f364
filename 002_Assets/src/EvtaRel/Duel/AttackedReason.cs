namespace EvtaRel.Duel
{
  // 전투 기록(CombatRecord)의 키
  public enum AttackedReason
  {
    LeaderDamaged
  }
}
