/*
 * Shared client definitions: interfaces for objects that hand out localizable texts or parse
 * themselves, enums for products, sub-objective results, deck validity, stage and guild indicator
 * states, avatars, laboratory visibility and download priority, and string constants naming mail
 * templates and a push setting. Enums with explicit numbers keep those numbers if members are
 * reordered. The others are numbered by position from 0.
 */
using System;
using System.Collections.Generic;
using ClientMV.Localization;
using Silvervine.Core.NET;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV
{
  public interface ILocalizable
  {
    List<LocalizableText> GetLocalizableTexts();
  }

  /// <summary>
  /// Parse takes no input and returns nothing, so it can only work on the implementer's own stored
  /// data.
  /// </summary>
  public interface IParsable
  {
    void Parse();
  }

  /// <summary>
  /// None is 0, so an unset ProductType reads as None. The explicit numbers run without gaps from 0
  /// to 12.
  /// </summary>
  public enum ProductType
  {
    None = 0,
    Card = 1,
    Deck = 2,
    Leader = 3,
    RandomBox = 4,
    Money = 5,
    Package = 6,
    Exp = 7,
    CardPack = 8,
    Subscription = 9,
    Cash = 10, // 0x0000000A
    PersonalChest = 11, // 0x0000000B
    Title = 12, // 0x0000000C
  }

  /// <summary>
  /// NotDetermined is 0, so a new field or array element starts as undetermined until a result is
  /// assigned.
  /// </summary>
  public enum SubObjectiveResult
  {
    NotDetermined = 0,
    Success = 1,
    Failure = 2,
  }

  /// <summary>
  /// Valid is 0, so a default DeckValidType reads as Valid rather than as one of the invalid cases.
  /// </summary>
  public enum DeckValidType
  {
    Valid = 0,
    IsNotFull = 1,
    ZeroCostCharacterLack = 2,
    UnavailableAction = 3,
    ProhibitedCard = 4,
  }

  /// <summary>
  /// Cleared is 0, so the default value of a StageState is Cleared, not NotCleared.
  /// </summary>
  public enum StageState
  {
    Cleared = 0,
    NotCleared = 1,
    ToClear = 2,
  }

  public enum GyroscopeUseDomain
  {
    DefaultGyro = 0,
    BattlefieldGyro = 1,
  }

  /// <summary>
  /// Max is 5, one past CardRequestable, and equals the number of states before it.
  /// </summary>
  public enum GuildIndicatorState
  {
    Join = 0,
    JoinRequest = 1,
    DonateCard = 2,
    Chat = 3,
    CardRequestable = 4,
    Max = 5,
  }

  /// <summary>
  /// Numbered by position: PlayerMale01 is 0 and PlayerFemale03 is 5, so inserting a member shifts
  /// every later value.
  /// </summary>
  public enum PlayerAvatar
  {
    PlayerMale01,
    PlayerMale02,
    PlayerMale03,
    PlayerFemale01,
    PlayerFemale02,
    PlayerFemale03
  }

  /// <summary>
  /// Each value is the same text as its constant's name. Being const, the string is copied into
  /// calling code at compile time, so changing a value requires those callers to be rebuilt.
  /// </summary>
  public static class MailTemplate
  {
    public const string RANKING_PVP_WIN_REWARD = "RANKING_PVP_WIN_REWARD";
    public const string RANKING_PVP_LOSE_REWARD = "RANKING_PVP_LOSE_REWARD";
    public const string RANKING_PVP_SEASON_REWARD = "RANKING_PVP_SEASON_REWARD";
    public const string RANKING_PVP_PROMOTE_REWARD = "RANKING_PVP_PROMOTE_REWARD";
    public const string RANKING_PVP_DAILY_REWARD = "RANKING_PVP_DAILY_REWARD";
    public const string BLITZ_PVP_WIN_REWARD = "BLITZ_PVP_WIN_REWARD";
    public const string BLITZ_PVP_LOSE_REWARD = "BLITZ_PVP_LOSE_REWARD";
    public const string BLITZ_PVP_SEASON_REWARD = "BLITZ_PVP_SEASON_REWARD";
    public const string BLITZ_PVP_PROMOTE_REWARD = "BLITZ_PVP_PROMOTE_REWARD";
    public const string LAB_ARENA_WIN_REWARD = "LAB_ARENA_WIN_REWARD";
    public const string LAB_ARENA_LOSE_REWARD = "LAB_ARENA_LOSE_REWARD";
    public const string LAB_ARENA_SEASON_REWARD = "LAB_ARENA_SEASON_REWARD";
    public const string LAB_ARENA_PROMOTE_REWARD = "LAB_ARENA_PROMOTE_REWARD";
    public const string ELIMINATION_WIN_REWARD = "ELIMINATION_WIN_REWARD";
    public const string ELIMINATION_LOSE_REWARD = "ELIMINATION_LOSE_REWARD";
    public const string ELIMINATION_SEASON_REWARD = "ELIMINATION_SEASON_REWARD";
    public const string ELIMINATION_PROMOTE_REWARD = "ELIMINATION_PROMOTE_REWARD";
    public const string BLITZ_ARENA_WIN_REWARD = "BLITZ_ARENA_WIN_REWARD";
    public const string BLITZ_ARENA_LOSE_REWARD = "BLITZ_ARENA_LOSE_REWARD";
    public const string BLITZ_ARENA_SEASON_REWARD = "BLITZ_ARENA_SEASON_REWARD";
    public const string BLITZ_ARENA_PROMOTE_REWARD = "BLITZ_ARENA_PROMOTE_REWARD";
    public const string RANDOM_PVP_WIN_REWARD = "RANDOM_PVP_WIN_REWARD";
    public const string RANDOM_PVP_LOSE_REWARD = "RANDOM_PVP_LOSE_REWARD";
    public const string CHALLENGE_WIN_REWARD = "CHALLENGE_WIN_REWARD";
    public const string CHALLENGE_LOSE_REWARD = "CHALLENGE_LOSE_REWARD";
    public const string CHALLENGE_SEASON_REWARD = "CHALLENGE_SEASON_REWARD";
    public const string CHALLENGE_PROMOTE_REWARD = "CHALLENGE_PROMOTE_REWARD";
    public const string CHALLENGE_DAILY_REWARD = "CHALLENGE_DAILY_REWARD";
    public const string FRIEND_PVP_WIN_REWARD = "FRIEND_PVP_WIN_REWARD";
    public const string FRIEND_PVP_LOSE_REWARD = "FRIEND_PVP_LOSE_REWARD";
    public const string STAGE_WIN_REWARD = "STAGE_WIN_REWARD";
    public const string STAGE_LOSE_REWARD = "STAGE_LOSE_REWARD";
    public const string DUEL_DROP_REWARD = "DUEL_DROP_REWARD";
    public const string LEVEL_UP_SUBSCRIPTION_REWARD = "LEVEL_UP_SUBSCRIPTION_REWARD";
    public const string DAILY_SUBSCRIPTION_REWARD = "DAILY_SUBSCRIPTION_REWARD";
    public const string SHOP_ITEM_PURCHASED = "SHOP_ITEM_PURCHASED";
    public const string CUMULATIVE_REWARD = "CUMULATIVE_REWARD";
    public const string COLLECTION_REWARD = "COLLECTION_REWARD";
    public const string DAILYMISSION_REWARD = "DAILYMISSION_REWARD";
    public const string GRIND_REWARD = "GRIND_REWARD";
    public const string COUPON_REWARD = "COUPON_REWARD";
    public const string EVENT_QUEST_REWARD = "EVENT_QUEST_REWARD";
    public const string EXTRA_EXP_REWARD = "EXTRA_EXP_REWARD";
    public const string CARD_DONATED = "CARD_DONATED";
  }

  /// <summary>
  /// A const string, inlined into its callers at compile time in the same way as the mail template
  /// names.
  /// </summary>
  public static class ToyKey
  {
    public const string PUSH_NOTIFICATION_SENDER_ID = "YOUR_PUSH_NOTIFICATION_SENDER_ID";
  }

  public enum LaboratoryContentsState
  {
    Enabled,
    Disabled,
    Hide
  }

  /// <summary>
  /// Position numbering puts Low at 0, Default at 1 and High at 2, so integer comparison orders
  /// priorities from low to high.
  /// </summary>
  public enum DownloadTaskPriority
  {
    Low,
    Default,
    High,
  }
}
