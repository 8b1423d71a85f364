/*
 * Definitions for the all-out attack sequence: keys for tunable extra values, finish formations,
 * group cut-in variants, sequence prefab parts, onomatopoeic prefab kinds and words, and a
 * slow-motion parameter struct.
 */
namespace ClientMV.DuelScene
{
  /// <summary>
  /// Default is 0. Keys are numbered by position, so inserting one renumbers every later key.
  /// </summary>
  public enum AllOutAttackExtraKeyType
  {
    Default,
    ShowInitiation,
    LeaderMove,
    LeaderRising,
    LeaderFocusSpeechBubbleScale,
    LeaderFocusSpeechBubbleOffsetX,
    LeaderFocusSpeechBubbleOffsetY,
    LeaderFocusWithDepthMapSlomoStartTime,
    LeaderFocusWithDepthMapSlomoEndTime,
    CharacterCutInSpeechBubbleScale,
    CharacterCutInSpeechBubbleOffsetX,
    CharacterCutInSpeechBubbleOffsetY,
    HitOnLeaderOnomatopoeicOffset,
    HitOnLeaderOnomatopoeicScale,
    AttackCounterOffsetX,
    AttackCounterOffsetY,
    DelayBeforeShowCharacterCutInSpeechBubble,
    CharacterCutInCloseSpeechBubbleTime,
    DelayAfterCharacterCutInSpeechBubbleClosed,
    CharacterCutInTimelinePauseTime,
    CharacterCutInDurationPerCharacter,
    CharacterCutInSlomoStartTime,
    CharacterCutInSlomoEndTime,
    DelayBeforeShowCharacterCutInWithDepthMapSpeechBubble,
    DelayAfterCharacterCutInWithDepthMapSpeechBubble,
    CharacterCutInWithDepthMapSlomoStartTime,
    CharacterCutInWithDepthMapSlomoEndTime,
    AllOutAttackResolutionHeightAdaptiveFactor,
    AllOutAttackGroupCutInPrefabPrefix
  }

  public enum AllOutAttackFormationType
  {
    NormalFinish,
    OneLine,
    CrossFinish,
    HeavyAttackFinish,
    HeavyCrossFinish,
    SecondAttackFinish,
    ThridAttackFinish,
    FourthAttackFinish,
    FifthAttackFinish,
    SuperHexagonFinish,
    UltimateBattleLineFinish
  }

  /// <summary>
  /// Numbered from 1, with TypeA at 1 and TypeL at 12, so the default value 0 matches no member.
  /// </summary>
  public enum AllOutAttackGroupCutInType
  {
    TypeA = 1,
    TypeB = 2,
    TypeC = 3,
    TypeD = 4,
    TypeE = 5,
    TypeF = 6,
    TypeG = 7,
    TypeH = 8,
    TypeI = 9,
    TypeJ = 10, // 0x0000000A
    TypeK = 11, // 0x0000000B
    TypeL = 12, // 0x0000000C
  }

  /// <summary>
  /// Numbered by position, from Default at 0 to CharacterCutInWithDepthMap at 15.
  /// </summary>
  public enum AllOutAttackSequencePrefabType
  {
    Default,
    LeaderMove_FrontParticle,
    LeaderMove_BackParticle,
    CameraMove,
    LeaderFocus,
    LeftCutIn,
    RightCutIn,
    CharacterCutIn,
    AttackCount,
    EnergyUp,
    EnergyDown,
    HideScreen,
    FinishShot,
    SpeedLine,
    LeaderFocusWithDepthMap,
    CharacterCutInWithDepthMap
  }

  public enum AllOutAttackOnomatopoeicPrefabType
  {
    Timeline,
    Effect
  }

  public enum AllOutAttackOnomatopoeicType
  {
    Blam,
    Wham,
    Boooom,
    Smash,
    KO,
    Perfect,
    BattleLineIncoming,
    BattleLineInitiated,
    BattleLines
  }

  /// <summary>
  /// A value type: assigning or passing it copies all four floats, so edits to a copy don't reach
  /// the original. A default instance has every field at 0.
  /// </summary>
  public struct AllOutAttackSlomoParameter
  {
    public float SlomoTimeScale;
    public float SlomoStartTime;
    public float SlomoEndTime;
    public float TotalDuration;
  }
}
