/*
 * Eight targeting bases, with SourceSlot at zero as the default value.
 */
namespace EvtaRel.Duel
{
  public enum TargettingBase
  {
    SourceSlot
    ,SelectedSlot
    ,SelectedCharacter
    ,NeedPrevTarget
    ,RecruitMarkCondition
    ,NonTarget
    ,MyLeader
    ,OpponentLeader
  }
}
