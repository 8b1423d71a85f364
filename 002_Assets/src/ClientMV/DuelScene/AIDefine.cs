/*
 * Steps an AI task can name, numbered by position from 0. The existing labels group them into
 * building actions, attack and resource steps, filtering, the final choice and the turn end.
 */
using Silvervine.Client.NET.Data;
using EvtaRel.Data;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
  public enum AITask
  {
    ChangeUnusableCards,
    
    // Build
    BuildCardActions,
    BuildMoveActions,
    BuildCardActionsForSpeciallMission,
    BuildCardActionsForInfinity,
    BuildCardActionListWithoutRecruitCharacter,
    CheckNoticeRecruit,
    
    PrepareBattleLineAttack,
    
    FindLethalAction,
    
    DefendLethalBattleLineAttack,
    DefendBattleLineAttack,
    BattleLineAttack,
    
    TakeResource,
    TakeResourceIfNotFull,
    TakeResourceIfUnder3,
    
    // Filter
    FilterRecentAction,
    
    // Final
    ChooseBestAction,
    
    // Finish
    TurnEnd,
    DoNothing,
  }
}
