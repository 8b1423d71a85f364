/*
 * Twenty-four duel types, with RandomPVP at zero; with no StringEnumConverter attribute,
 * Newtonsoft.Json writes these as integers by default, so their order matters.
 */
using Newtonsoft.Json;


namespace EvtaRel.Duel
{
  public enum DuelType
  {
    RandomPVP
    ,FriendPVP
    ,RankingPVP
    ,PVE
    ,ServerPVE
    ,SpecialMission
    ,CampaignStage
    ,OriginalStory
    ,Trial
    ,Challenge
    ,Roguelike
    ,RankingPVE
    ,Replay
    ,BlitzPVE
    ,BlitzServerPVE
    ,BlitzPVP 
    ,Infinity 
    ,LabArena
    ,Elimination
    ,RankingArena
    ,BlitzArena
    ,SakaarArena
    ,BlitzChallenge
    ,BlitzTrial
  }
}
