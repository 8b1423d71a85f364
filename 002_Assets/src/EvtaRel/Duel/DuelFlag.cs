/*
 * Flags that apply to the whole duel, grouped by blank lines into start state, Disable switches,
 * Campaign flags, advice markers and presentation options.
 */
using Newtonsoft.Json;


namespace EvtaRel.Duel
{
  /// <summary>
  /// Since the converter writes member names, renaming a member such as CampainApplySynergy changes
  /// its JSON string, while inserting members shifts only integer values, which this converter does
  /// not write for named values.
  /// </summary>
  [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
  public enum DuelFlag
  {
    /// <summary>
    /// Player1Ready is zero, so an unset DuelFlag reads as Player1Ready.
    /// </summary>
    Player1Ready
    ,Player2Ready
    ,DuelStarted
    ,CombatOccured

    ,DisableCharacterMove
    ,DisableEndPhase
    ,DisableAutoDraw
    ,DisableEndDuel
    ,DisableTurnAnnouncement
    ,DisableUseHand
    ,DisableKO
    ,DisableTurnSkipButton
    ,DisableCardReplace
    ,DisableCardSwap
    ,DisableCardMark
    ,DisableCharacterMoveAttackAIOnly
    ,DisableLeaderKO
    ,DisableTurnHud
    ,DisableTurnSide
    ,DisableBattleLineExhaust

    ,DisableExhaustReduceStat

    ,DisableHalfDamageCounter
    ,DisableDetailCardPopup

    ,DisableSlotRecommend
    ,DisableLeaderInfo
    ,DisableLeaderSpeech

    ,CampaignDisableTrigger
    ,CampaignAllAttackByPlayer
    ,CampaignAllAttackByOpponent

    ,CampaignOnlyFlag1
    ,CampaignOnlyFlag2
    ,CampaignOnlyFlag3
    ,CampaignOnlyFlag4
    ,CampaignOnlyFlag5
    ,CampaignOnlyFlag6

    ,CampainApplySynergy

    ,ShowBrief

    ,CampaignOnlyUsedLivingFlame
    ,CampaignOnlyUsedHeimdallsClairvoyance
    ,AlreadyAiPracticeAdvice
    ,AlreadyAiPracticeAdvice2
    ,AlreadyDiscardAdvice

    ,UseSimpleAllOutAttack
    ,UseCharacterFigureMask
    ,DisableCharacterGaugeUI
    ,WaitYieldCutscene

    ,UseHandCardEffect

    ,SimpleDrawCard
    ,DisableCardDestroyEffect
    ,DisableDiscardSound
    ,DisableDrawSound
    ,DisableDropResource
    ,AlreadyDropResource
    ,ShowSmallUIToLeft
    ,ShowSmallUIToRight
  }
}
