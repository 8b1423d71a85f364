/*
 * Protocol enums with explicit numbers starting at 0. In each one, the last member, Count, equals
 * the number of members before it. For example, DuelType.Count is 12, covering Friend through
 * Elimination.
 */
using System;

namespace ClientMV.Protocol
{
  /// <summary>
  /// CardType.Count is 4, and LeaderCard at 3 is the last real card type.
  /// </summary>
  public enum CardType
  {
    MeleeCharacterCard = 0,
    RangeCharacterCard = 1,
    EventCard = 2,
    LeaderCard = 3,
    Count = 4,
  }

  public enum CollectionType
  {
    TeamCard = 0,
    SeasonCard = 1,
    SpecialCard = 2,
    SpecialStar = 3,
    Minion = 4,
    Count = 5,
  }

  public enum DuelType
  {
    Friend = 0,
    Instant = 1,
    Single = 2,
    Ranking = 3,
    RankingAI = 4,
    Challenge = 5,
    LabArena = 6,
    BlitzArena = 7,
    Infinity = 8,
    Blitz = 9,
    BlitzAI = 10,
    Elimination = 11,
    Count = 12,
  }

  public enum DuelStatus
  {
    PVE = 0,
    PVP = 1,
    Count = 2,
  }

  public enum PVPResult
  {
    Win = 0,
    Lose = 1,
    Concede = 2,
    Count = 3,
  }
  
  public enum CardLevelUpDataCategory
  {
    Gold = 0,
    Card = 1,
    Exp = 2,
    Count = 3,
  }

  public enum MissionType
  {
    Daily = 0,
    Normal = 1,
    Event = 2,
    Count = 3,
  }

  public enum CardPoolType
  {
    Season = 0,
    List = 1,
    MyDeck = 2,
    Count = 3,
  }

  /// <summary>
  /// Local is 0, so it is the default login type.
  /// </summary>
  public enum LoginType
  {
    Local = 0,
    Toy = 1,
    Count = 2,
  }

  /// <summary>
  /// BlitzPVPMatch at 10 is the last real inbox type, and Count is 11.
  /// </summary>
  public enum InboxType
  {
    Duel = 0,
    FriendPVP = 1,
    PVPMatch = 2,
    RankingPVPMatch = 3,
    FriendRequest = 4,
    Chat = 5,
    Guild = 6,
    LiveNotice = 7,
    LabArena = 8,
    BlitzArena = 9,
    BlitzPVPMatch = 10, // 0x0000000A
    Count = 11, // 0x0000000B
  }
  
}
