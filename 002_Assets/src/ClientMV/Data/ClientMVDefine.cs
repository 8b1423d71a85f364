/*
 * Enums for duel presentation: backstep motion and destination, melee or ranged combat, effect
 * kinds, firing and placement, projectile kinds, indicator keys, max level tiers and stage
 * difficulty. All are numbered by position from 0.
 */
using System;
using ClientMV.Presentation;
using Silvervine.Client.NET.Data;
using EvtaRel.Data;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.Data
{
  public enum BackstepType
  {
    Backstep,
    Floating
  }

  public enum DestiationType
  {
    ToTarget,
    ToOutOfScreen
  }
  
  /// <summary>
  /// Melee is 0, so a default value is Melee. None has to be chosen explicitly.
  /// </summary>
  public enum CombatPresentationType
  {
    Melee,
    Range,
    None
  }

  /// <summary>
  /// ParticleSystem is the default value here, not None, which is 2.
  /// </summary>
  public enum EffectType { ParticleSystem, Timeline, None }
  public enum FireAction { Floating, Rebound }
  public enum FireTiming { OnStart, OnEnd, Custom }
  public enum EffectPosition
  {
    Billboard,
    CharacterCenter,
    Figure,
    FigureImage,
    CharacterRoot,
    SlotTransform,
    WorldPosition,
    SlotBack,
    LeaderFigure,
    LeaderFigureImage,
    LeaderBillboard,
    SlotWorldPosition,
    BattlelineLeaderImage,
    BattlelineLeaderAnchor,
    BattlelineLeaderRearEffect,
  }
  
  public enum ProjectileType
  {
    Default,
    Beam,
    Missile,
    Firearm,
    Spiderweb,
    Knife,
    Bomb,
    EnergyPiece,
    OnScreen,
    GuidedMissile
  }

  /// <summary>
  /// Camapign is 0. The commented groups cover Mode 0 to 16, Card Album 17 to 19, Guild 20 to 24
  /// and Store 25 to 28.
  /// </summary>
  public enum IndicatorData
  {
    //Mode
    Camapign, Operation, OriginalComics, Mail, Friend, DailyMission, AttendanceCheck, Notice, EventQuest, EventStage, DailyStage, SpecialMission, AIPractice, RandomPVP, RankPVP, AdvancedArena, Challenge,
    //Card Album
    NewCardBook, SpecialMissionCollection, NewCard,
    //Guild
    GuildJoin, GuildJoinRequest, DonateCard, GuildChat, GuildCardRequestable,
    //Store
    ShopItemUpdated, ShopFreeGoldAvailable, ShopFreeBoosterPackAvaliable, ShopFreeVaultKeyAvailable,
    /// <summary>
    /// Ungrouped items follow the groups, running from Mission at 29 to Shop at 32.
    /// </summary>
    Mission,
    DeckEditor,
    Guild,
    Shop,
  }
  
  public enum MaxLevel
  {
    NotUsed,
    Dev,
    Test,
    Stage,
    Release,
  }
  
  public enum StageDifficulty
  {
    Normal,
    Hard,
    VeryHard,
  }
}
