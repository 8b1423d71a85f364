/*
 * Message and query classes that hand one presentation step its data: card descriptors, slot and
 * player identifiers, HP, resource and count values, effect data and callbacks. Each class picks
 * its addressing through its base class, which is SlotMessageBase, CardIdMessageBase (whose CardID
 * the OnAdvanceCompleteMessage constructor sets) or PlayerMessageBase, while
 * PresentationMessageBase types carry any slot or player as their own fields. Query types hold
 * fields that the receiver fills in and the sender reads after the query returns. Most values are
 * public fields set by object initializers; ShowBattleLog and SetDuelFlagMessage take theirs
 * through constructors and expose them read-only.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using EvtaRel;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.Protocol;
using ClientMV.DuelScene;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.Presentation
{
    // 배경 변경
    public class ChangeBackGroundImgMessage : PresentationMessageBase
    {
        /// <summary>
        /// The background is identified by a name string, not by an asset object.
        /// </summary>
        public string BgName;
    }
    

    /// <summary>
    /// Pairs with MoveCameraMessage, which carries the same TargetLaneNo field, so the answer to
    /// this query can lead straight to that message.
    /// </summary>
    public class NeedToMoveCameraQuery : PresentationQueryBase
    {
        public int TargetLaneNo;
        // query 전송 전 false 로 세팅해 둔 후 query 리턴을 받으면 값에 따라 카메라 이동 여부 결정
        public bool NeedToMove;
    }

    public class MoveCameraMessage : PresentationMessageBase
    {
        public int TargetLaneNo;
    }

    /// <summary>
    /// The attach message targets a card by TargetCardId, while DetachCameraMessage below carries
    /// no data at all.
    /// </summary>
    public class AttachCameraMessage : PresentationMessageBase
    {
        public int TargetCardId;
    }
    
    public class DetachCameraMessage : PresentationMessageBase
    {
    }

    /// <summary>
    /// 캐릭터를 일반적인 루트로 소환하기.
    /// </summary>
    public class RecruitCharacterMessage : SlotMessageBase
    {
        /// <summary>
        /// Descriptor of the card being placed; no slot field is declared here, so placement relies
        /// on what SlotMessageBase carries.
        /// </summary>
        public CardDesc CardToRecruit;
        /// <summary>
        /// Starting HP for the recruited character, passed separately from the card descriptor.
        /// </summary>
        public int Hp;

        public CharacterAppear PresentationData;
        /// <summary>
        /// Defaults to true, so a sender that leaves it out of the initializer gets sound and must
        /// set false explicitly to mute it.
        /// </summary>
        public bool PlaySound = true;
    }

    /// <summary>
    /// 블리츠 표시 포함, 캐릭터 소환. 블리츠는 특수 효과로, 캐릭터 등장은 일반적인 루트로 배치.
    /// </summary>
    public class RecruitCharacterBlitzMessage : SlotMessageBase
    {
        /// <summary>
        /// The field set mirrors RecruitCharacterMessage, so the two differ only by type; keep them
        /// in step when adding fields.
        /// </summary>
        public CardDesc CardToRecruit;
        public int Hp;

        public CharacterAppear PresentationData;
        public bool PlaySound = true;
    }

    public class NoticeUpdateMessage : SlotMessageBase
    {
        /// <summary>
        /// Carries its own lowercase playerNo even though the message is slot-addressed.
        /// </summary>
        public PlayerNo playerNo;
        public CardDesc Card;
        // -1은 가상 큐브 코스트를 의미함. 따로 표시용 텍스트를 키로 저장해둬야함.
        public int NoticeCount;
        public bool IsETB;
    }

    public class UpdateSlotLockMessage : SlotMessageBase
    {
        public CardDesc Card;
        /// <summary>
        /// True marks the card's slot as locked, false clears the lock.
        /// </summary>
        public bool IsLocked;
    }

    public class DropCosmicCubeMessage : SlotMessageBase
    {
        public PlayerNo playerNo;
        public int ShardCount;
        /// <summary>
        /// The cube state type is nested inside the DropCosmicCube execution class of the EvtaRel
        /// duel logic.
        /// </summary>
        public EvtaRel.Duel.Execution.DropCosmicCube.CubeState State;
        public bool CreateImmediately;
    }
    
    public class SetCosmicCubeShardCountMessage : SlotMessageBase
    {
        /// <summary>
        /// Lowercase, unlike DropCosmicCubeMessage.ShardCount, so initializers must use this exact
        /// spelling.
        /// </summary>
        public int shardCount;
    }

    public class DropLootMessage : SlotMessageBase
    {
        public string LootId;
        // 몇 조각인가
        public int ItemCount;
    }
    
    /// <summary>
    /// Mirrors DropLootMessage field for field; only the type tells adding loot apart from
    /// consuming it.
    /// </summary>
    public class ConsumeLootMessage : SlotMessageBase
    {
        public string LootId;
        // 몇 조각인가
        public int ItemCount;
    }
    
    /// <summary>
    /// Not slot-based, so the source slot and the owning player are carried as explicit SlotEnum
    /// and PlayerNo fields.
    /// </summary>
    public class FireLootToLeaderMessage : PresentationMessageBase
    {
        public SlotEnum SlotEnum;
        public PlayerNo PlayerNo;
        public string LootId;
        public int ItemCount;
    }
    
    /// <summary>
    /// Addressed per player; the loot id alone selects the leader effect.
    /// </summary>
    public class PlayLeaderLootEffectMessage : PlayerMessageBase
    {
        public string LootId;
    }

    public class SetCharacterControllerMessage : CardIdMessageBase
    {
        public CardDesc Card;
        /// <summary>
        /// Player who takes control; the previous controller is not carried.
        /// </summary>
        public PlayerNo NewController;
    }
    
    public class RemoveCharacterMessage : CardIdMessageBase
    {
        public SlotEnum SlotEnum;
        /// <summary>
        /// Defaults to true, so removal plays its presentation unless the sender sets this to
        /// false.
        /// </summary>
        public bool PlayPresentation = true;
    }

    public class MoveCharacterMessage : CardIdMessageBase
    {
        public SlotEnum StartSlotEnum;
        public SlotEnum TargetSlotEnum;
        /// <summary>
        /// Callback that builds the movement tween from the character and a Vector3 position; the
        /// returned DOTween Tween lets the receiver track or chain the move.
        /// </summary>
        public Func<Character, Vector3, Tween> MoveAction;
        // 이동하면서 캐릭터 상태(공격 가능 등) 표시는 바꾸지 않는다
        public bool IgnoreChangeState;
    }

    /// <summary>
    /// Completion signal with no data of its own, keyed only by the inherited card id.
    /// </summary>
    public class OnMoveCompleteMessage : CardIdMessageBase
    {
    }
    
    public class SwapCharacterMessage : CardIdMessageBase
    {
        /// <summary>
        /// Second card of the swap, alongside the inherited CardID; StartSlotEnum and EndSlotEnum
        /// give the two slots.
        /// </summary>
        public int EndCardId;
        public SlotEnum StartSlotEnum;
        public SlotEnum EndSlotEnum;
    }

    public class SwapCharacterTriggerMessage : CardIdMessageBase
    {
        public int EndCardId;
        /// <summary>
        /// Adds the trigger source name and TriggerType to the same swap fields as
        /// SwapCharacterMessage.
        /// </summary>
        public string SourceName;
        public EvtaRel.Data.TriggerType TriggerType;
        public SlotEnum StartSlotEnum;
        public SlotEnum EndSlotEnum;
    }

    public class EliminationDamageMessage : PresentationMessageBase
    {
        /// <summary>
        /// The damage is addressed to a player here, not to a card or a slot.
        /// </summary>
        public PlayerNo Defender;
        public int Damage;
    }
    
    public class SetCharacterHpMessage : CardIdMessageBase
    {
        public int Hp;
    }

    public class SetCharacterHpMaxMessage : CardIdMessageBase
    {
        /// <summary>
        /// Despite the name Hp, this field holds the new maximum HP, while SetCharacterHpMessage
        /// uses Hp for the current value.
        /// </summary>
        public int Hp;
    }

    public class SetCharacterAttackMessage : CardIdMessageBase
    {
        public int Attack;
    }

    public class SetCharacterConditionMessage : CardIdMessageBase
    {
        public EvtaRel.Duel.Condition Condition;
    }

    public class SetCharacterGradientMessage : CardIdMessageBase
    {
        /// <summary>
        /// GradientType is nested in the Character class, and IsTurnOn switches that gradient on or
        /// off.
        /// </summary>
        public Character.GradientType GradientType;
        public bool IsTurnOn;
    }

    public class PlayExhaustedPresentationMessage : CardIdMessageBase
    {
        public bool IsTurnOn;
        public TriggerPresentationData Trigger;
    }

    public class CharacterMeleeAttackMessage : CardIdMessageBase
    {
        public MeleeAttack PresentationData;
        /// <summary>
        /// Callback for the hit; when it runs is left to the receiver of the message.
        /// </summary>
        public Action OnHitAction;

        // 이동시킬 곳
        public int TargetSlotEnum;

        /// <summary>
        /// Defaults to true; the back-step and range-attack messages have no such flag.
        /// </summary>
        public bool ShowRedBlink = true;
    }

    /// <summary>
    /// Same PresentationData, OnHitAction and int TargetSlotEnum as the melee attack, but without
    /// ShowRedBlink.
    /// </summary>
    public class CharacterBackStepMessage : CardIdMessageBase
    {
        public MeleeAttack PresentationData;
        public Action OnHitAction;

        // 이동시킬 곳
        public int TargetSlotEnum;


    }

    /// <summary>
    /// 원거리 공격은 쏜 사람이 가만히 있고 방어자가 피격 연출
    /// </summary>
    public class CharacterRangeAttackMessage : CardIdMessageBase
    {
        /// <summary>
        /// The target is a world-space position, not a slot number as in the melee messages.
        /// </summary>
        public RangeAttack PresentationData;
        public Vector3 TargetPosition;
    }

    public class OnAdvanceCompleteMessage : CardIdMessageBase
    {
        public int TargetSlotEnum;
        /// <summary>
        /// This is the only constructor, so C# supplies no parameterless one and every creation
        /// must pass both the card id and the target slot.
        /// </summary>
        public OnAdvanceCompleteMessage(int cardID, int targetSlotEnum)
        {
            // CardID is inherited from CardIdMessageBase and assigned here.
            CardID = cardID;
            // The slot is stored as an int, matching the int TargetSlotEnum of the melee and
            // back-step messages.
            TargetSlotEnum = targetSlotEnum;
        }
    }

    public class HitCharacterMessage : PresentationMessageBase
    {
        /// <summary>
        /// The hit is addressed by slot rather than by card id, since this class derives from
        /// PresentationMessageBase.
        /// </summary>
        public SlotEnum SlotEnum;
        public CharacterHitData PresentationData;
        /// <summary>
        /// Damage number that accompanies the hit, kept separate from the hit presentation data.
        /// </summary>
        public int Damage;
    }

    public class CharacterCombatEachOtherMessage : CardIdMessageBase
    {
        /// <summary>
        /// Characters A and B each get their own presentation data and hit callback, so both sides
        /// of the clash travel in one message.
        /// </summary>
        public MeleeAttack CharacterAPresentationData;
        public Action CharacterAOnHitAction;
        public MeleeAttack CharacterBPresentationData;
        public Action CharacterBOnHitAction;

        // 이동시킬 곳
        public int StartSlotEnum;
        /// <summary>
        /// Both slot fields here are plain ints rather than SlotEnum values, so callers cast when
        /// filling them.
        /// </summary>
        public int TargetSlotEnum;

        public bool ShowRedBlink = true;
    }

    public class HealCharacterMessage : CardIdMessageBase
    {
        public int HealPoints;
    }
    
    public class RemoveCharacterConditionMessage : CardIdMessageBase
    {
        public int ConditionId;
    }

    public class ShowCharacterFloatingMessage : CardIdMessageBase
    {
        /// <summary>
        /// Power and life bonuses to show as floating numbers on the card.
        /// </summary>
        public int PowerBonus;
        public int LifeBonus;
    }

    public class SetRecruitOptionMessage : CardIdMessageBase
    {
        /// <summary>
        /// The slot is given as a SlotEnum; isCharacter below is spelled lowercase, unlike the
        /// other fields.
        /// </summary>
        public SlotEnum EnumSlot;

        public EvtaRel.Duel.RecruitOption Option;

        public bool isCharacter;
    }

    public class SetSynergyMessage : CardIdMessageBase
    {
        public bool IsOn;
        public bool IsIncrease;
        public PlayerNo PlayerNo;
        public string CollectionTeam;
        /// <summary>
        /// Lets the synergy state change without playing its presentation.
        /// </summary>
        public bool SkipPresentation;
    }

    public class SetSlotConditionMessage : PresentationMessageBase
    {
        public SlotEnum SlotEnum;
        /// <summary>
        /// The condition is set on a slot rather than a card; RemoveSlotConditionMessage takes it
        /// off again by ConditionId.
        /// </summary>
        public EvtaRel.Duel.SlotCondition Condition;
    }

    public class RemoveSlotConditionMessage : PresentationMessageBase
    {
        public SlotEnum SlotEnum;
        public int ConditionId;
    }
    
    public class AllOutAttackPresentationMessageBase : PresentationMessageBase
    {
        /// <summary>
        /// Defaults to true, so every derived all-out-attack message targets the local side's
        /// leaders unless the sender sets it to false.
        /// </summary>
        public bool IsMyLeaders = true;
    }
    
    public class AllOutAttackHideScreen : AllOutAttackPresentationMessageBase
    {
    }

    public class AllOutAttackShowFinishSentenceMessage : AllOutAttackPresentationMessageBase
    {
        public string FormationID;
    }

    public class AllOutAttackLeaderRisingUpMessage : AllOutAttackPresentationMessageBase
    {
        /// <summary>
        /// Number of attacking characters used by the rising-up step.
        /// </summary>
        public int AttackCharacterCount;
    }
    
    public class AllOutAttackLeaderFocusMessage : AllOutAttackPresentationMessageBase
    {
        public AllOutAttackLeaderFocusParameter Parameter;
    }
    
    public class AllOutAttackLeaderFocusWithDepthMapMessage : AllOutAttackPresentationMessageBase
    {
        /// <summary>
        /// The plain focus message and this depth-map variant differ only in their parameter type.
        /// </summary>
        public AllOutAttackLeaderFocusWithDepthMapParameter Parameter;
    }
    
    public class AllOutAttackCameraMoveMessage : AllOutAttackPresentationMessageBase
    {
    }
    
    public class AllOutAttackEnergyUpMessage : AllOutAttackPresentationMessageBase
    {
    }
    
    public class AllOutAttackEnergyDownMessage : AllOutAttackPresentationMessageBase
    {
        /// <summary>
        /// Slots of the attackers whose energy goes down in this step.
        /// </summary>
        public List<SlotEnum> AttackerSlotEnumList;
    }
    
    public class AllOutAttackSideCutInMessage : AllOutAttackPresentationMessageBase
    {
        public string CardName;
        /// <summary>
        /// Selects which side of the screen the cut-in comes from.
        /// </summary>
        public bool IsRightSide;
    }

    public class AllOutAttackPlayFinishSequenceMessage : AllOutAttackPresentationMessageBase
    {
        public bool IsPerfect;
    }

    public class AllOutAttackPlayAttackCounterMessage : AllOutAttackPresentationMessageBase
    {
        public int AttackCount;
    }

    public class AllOutAttackPlayHitOnomatopoeicMessage : AllOutAttackPresentationMessageBase
    {
    }

    public class AllOutAttackPlaySmashSequenceMessage : AllOutAttackPresentationMessageBase
    {
    }
    
    public class AllOutAttackInitializeMessage : AllOutAttackPresentationMessageBase
    {
    }

    /// <summary>
    /// Derives from PresentationMessageBase rather than the all-out base, so it has no IsMyLeaders
    /// flag.
    /// </summary>
    public class AllOutAttackSetPresentationOption : PresentationMessageBase
    {
        public BattlelineAttackType Type;
        public bool Active;
        public bool OneTimeOption;
    }
    
    public class AllOutAttackCharacterCutInMessage : AllOutAttackPresentationMessageBase
    {
        public AllOutAttackCharacterCutInParameter Parameter;
        public string CardName;
    }
    
    public class AllOutAttackCharacterCutInWithDepthMapMessage : AllOutAttackPresentationMessageBase
    {
        /// <summary>
        /// Like the plain character cut-in, but with a depth-map parameter type.
        /// </summary>
        public AllOutAttackCharacterCutInWithDepthMapParameter Parameter;
        public string CardName;
    }

    public class AllOutAttackEndMessage : AllOutAttackPresentationMessageBase
    {
        /// <summary>
        /// Set to true to end the sequence without returning the camera.
        /// </summary>
        public bool SuppressCameraRollback;
    }
    
    public class AllOutAttackGroupCutInMessage : AllOutAttackPresentationMessageBase
    {
        /// <summary>
        /// Attacker data whose generic type is the per-slot combat result interface from
        /// EvtaRel.Duel.
        /// </summary>
        public AllOutAttackAttackerData<EvtaRel.Duel.ICombatPerSlotResult> AttackerData;
    }

    // Card
    public class ShowQuickExitButtonMessage : PresentationMessageBase
    {
    }

    /// <summary>
    /// Messages for the local hand carry full CardDesc values, while the opponent-side ones carry
    /// only a count or a list of descriptors.
    /// </summary>
    public class AddMyHandCardMessage : PresentationMessageBase
    {
        public CardDesc CardToAdd;
        public int Level;
        public bool ShowAnimation;
    }

    public class AddOpponentHandCardMessage : PresentationMessageBase
    {
        public int Count;
    }

    public class DrawMyCardMessage : PresentationMessageBase
    {
        public CardDesc CardToDraw;
        public int Level;
        /// <summary>
        /// Library count sent along with the drawn card so the deck display can match it.
        /// </summary>
        public int LibraryCount;
    }

    public class DrawOpponentCardMessage : PresentationMessageBase
    {
        public List<CardDesc> Cards;
        public int LibraryCount;
        public bool IsReplaced;
    }

    public class DiscardMyCardMessage : PresentationMessageBase
    {
        /// <summary>
        /// Names a single card by id; DiscardMyCardsMessage below takes a list of descriptors
        /// instead.
        /// </summary>
        public int CardIdToDiscard;
    }
    
    public class DiscardMyCardsMessage : PresentationMessageBase
    {
        public List<CardDesc> CardsToDiscard;
    }

    public class DiscardOpponentCardMessage : PresentationMessageBase
    {
        public List<CardDesc> CardsToDiscard;
        public bool MoveToLibrary;
    }

    /// <summary>
    /// Used-zone messages name cards by an int CardID field, and ClearUsedZoneMessage carries no
    /// data.
    /// </summary>
    public class AddCardToUsedZoneMessage : PlayerMessageBase
    {
        public int CardID;
    }

    public class RemoveUsedZoneCardMessage : PlayerMessageBase
    {
        public int CardID;
    }

    public class ClearUsedZoneMessage : PlayerMessageBase
    {
    }
    
    public class CountCardInUsedZoneQuery : PlayerQueryBase
    {
        /// <summary>
        /// The receiver fills in the used-zone card count here; read it after the query returns.
        /// </summary>
        public int Output;
    }

    public class AddCardsToLibraryMessage : PlayerMessageBase
    {
        /// <summary>
        /// Number of cards to add, as opposed to the count that UpdateLibraryMessage carries.
        /// </summary>
        public int Count;
    }

    public class UpdateLibraryMessage : PlayerMessageBase
    {
        public int Count;
    }

    public class ShowCenterCardMessage : PresentationMessageBase
    {
        public CardDesc CardToShow;
        public EvtaRel.Duel.RecruitOption Option;
        public bool ShowCardText;
    }
    
    public class ShowCenterCardFromHandMessage : PlayerMessageBase
    {
        public CardDesc CardToShow;
        public bool IsReUsable;
        public int AIPenaltyAddStatRatioAIPenalty;
        public EvtaRel.Duel.RecruitOption Option;
    }

    public class ShowCenterCardFromLibraryMessage : PlayerMessageBase
    {
        public CardDesc CardToShow;
        public bool IsRemove;
        /// <summary>
        /// Nullable: null means no removal delay value was given.
        /// </summary>
        public float? RemoveDelay;
        /// <summary>
        /// Callback that receives the card's GameObject once it is set up; OnComplete is a separate
        /// callback with no arguments.
        /// </summary>
        public Action<GameObject> OnInitialize;
        public Action OnComplete;
    }

    public class PlayCutsceneMessage : PresentationMessageBase
    {
        public CutsceneType Type;
        public string DialogueKey;
        /// <summary>
        /// Cutscene input can come as a dialogue key, a JSON string or a parameter array.
        /// </summary>
        public string JsonString;
        public string[] Parameters;
        public Action OnComplete;
    }

    public class RecoverHandCardWhenUseCardActionFailMessage : PlayerMessageBase
    {
        /// <summary>
        /// Card to put back into the hand after a card use fails.
        /// </summary>
        public CardDesc Card;
    }

    // PlayCard
    public class ShowMissionStartPopupMessage : PresentationMessageBase
    { 
    }

    public class AddCardToLibraryFromUsedZoneMessage : PresentationMessageBase
    {
        public CardDesc CardToShow;
    }

    public class HideAllInfoWindow : PresentationMessageBase
    {
    }

    public class UpdateAllOutAttackBtnStatus : PresentationMessageBase
    {
        public bool NeedUpdate;
    }

    public class HideHUDMessage : PlayerMessageBase
    {
        /// <summary>
        /// HideHUDMessage and ShowHUDMessage share IsOpponent and IsEffect, so one can mirror the
        /// other.
        /// </summary>
        public bool IsOpponent;
        public bool IsEffect;
    }

    public class ShowHUDMessage : PlayerMessageBase
    {
        public bool IsOpponent;
        public bool IsEffect;
    }

    public class FinalBlowQuery : PlayerQueryBase
    {
        /// <summary>
        /// Reply value of the query, marked with the QueryReply attribute.
        /// </summary>
        [Melvezo.QueryReply]
        public float Duration;
    }

    public class ShowFinalBlowMessage : PlayerMessageBase
    {
        public bool IsSpeech;
    }

    public class ShowCoinTossMessage : PresentationMessageBase
    {
        public PlayerNo FirstPlayerNo;
    }

    public class SetTurnMessage : PresentationMessageBase
    {
        public int Turn;
    }

    public class SweepBattlefieldMessage : PlayerMessageBase
    {
        public bool IsMyTurn;
        /// <summary>
        /// Resource amount per slot, keyed by SlotEnum in an EnumDictionary.
        /// </summary>
        public EnumDictionary<SlotEnum, int> SlotEnumResourcePair;
    }

    public class SetTurnSideMessage : PlayerMessageBase
    {
        public bool IsMyTurn;
    }

    public class SetPhaseMessage : PlayerMessageBase
    {
        public Phase PhaseToSet;
    }

    public class ShowMissionMessage : PresentationMessageBase
    {
        public string StageNumberText;
        public string MissionText;
    }

    public class ShowBattleLog : PresentationMessageBase
    {
        /// <summary>
        /// The text is taken only here; the property has a private setter, so code outside the
        /// class cannot change it after construction.
        /// </summary>
        public ShowBattleLog(string text)
        {
            BattleLogText = text;
        }
        public string BattleLogText { get; private set; }
    }

    public class SetWaveProgressMessage : PresentationMessageBase
    {
        /// <summary>
        /// Turn, clear and failed values are passed as display strings, not as numbers.
        /// </summary>
        public string Turn;
        public string Clear;
        public string Failed;
    }

    public class BriefingMissionInfoMessage : PresentationMessageBase
    {
        public bool IsStart;
        public string Briefing;
        public string BriefingKey;
    }

    public class SetObjectiveControllerMessage : PresentationMessageBase
    {
        public ObjectiveControllerType Type;
        public string TextKey;
        public string Text;
        public bool IsShow;
    }

    public class SetScoreboardMessage : PresentationMessageBase
    {
        public string ScoreKey;
        public string TextKey;

        public bool IsShow;
    }

    public class UpdateScoreboardMessage : PresentationMessageBase
    {

    }

    public class SetDuelFlagMessage : SlotMessageBase
    {
        /// <summary>
        /// Slot-addressed, yet the flag and its value are set only through this constructor and
        /// then exposed read-only.
        /// </summary>
        public SetDuelFlagMessage(EvtaRel.Duel.DuelFlag duelFlag, bool value)
        {
            DuelFlag = duelFlag;
            Value = value;
        }

        public EvtaRel.Duel.DuelFlag DuelFlag { get; private set; }
        public bool Value { get; private set; }
    }

    public class ShowDuelResultMessage : PresentationMessageBase
    {
        public PVPResult Result;
    }

    public class ShowDuelResultSceneWhenTimeOutLose : PresentationMessageBase
    {
        public bool IsWin;
    }

    public class BattlelineAttackHitMessage : PresentationMessageBase
    {
        public bool IsFinalAttack;
    }

    public class ChangeLeaderMessage : PresentationMessageBase
    {
        /// <summary>
        /// Properties rather than fields, and all of them settable by any caller.
        /// </summary>
        public PlayerNo PlayerNo { get; set; }
        public bool IsOpponent { get; set; }
        public string LeaderName { get; set; }

        public string LeaderDescKey { get; set; }
    }

    public class SpawnLeaderMessage : PresentationMessageBase
    {
        public PlayerNo PlayerNo { get; set; }
    }

    // 리더 새것이 등장하는 연출: 등장시킨 뒤에 적인 경우(측면에서 진입하는 연출), 리더를 선공개 하는 연출을 위해 존재
    public class ShowOpponentLeaderMessage : PresentationMessageBase
    {
    }

    public class OpenInfinityRewardPopupMessage : PresentationMessageBase
    {
        public int StageId { get; set; }
    }

    public class CloseInfinityRewardPopupMessage : PresentationMessageBase
    {
    }

    public class SetSlotEffectMessage : PresentationMessageBase
    {
        /// <summary>
        /// A single FloorEffect value is shared by every slot listed in TargetSlots.
        /// </summary>
        public List<SlotEnum> TargetSlots { get; set; }

        public EvtaRel.Duel.SlotFloorEffect FloorEffect { get; set; }
    }

    // Spike
    public class ShowSpikeBreakdownMessage : PresentationMessageBase
    {
        /// <summary>
        /// An explicit empty constructor, equivalent to the default one.
        /// </summary>
        public ShowSpikeBreakdownMessage()
        {
        }
    }

    public class HideSpikeBreakdownMessage : PresentationMessageBase
    {
        /// <summary>
        /// Also empty, so it behaves the same as the default constructor.
        /// </summary>
        public HideSpikeBreakdownMessage()
        {
        }
    }

    
    public class GetSpikeAndShowBattleFieldMessage : PresentationMessageBase
    {
        /// <summary>
        /// Empty constructor, the same as the Show and Hide spike messages.
        /// </summary>
        public GetSpikeAndShowBattleFieldMessage()
        {
        }
    }
    
    public class ShowFlameBattlefieldMessage : PresentationMessageBase
    { 
    }

    public class HideFlameBattlefieldMessage : PresentationMessageBase
    {
    }

    // Funnel
    public class ReportFunnelMessage : PresentationMessageBase
    {
        public string FunnelInfo;
    }

    // 프로즌 I: 효과 발동 시 전체 전장이 얼어붙는 연출
    public class ShowFrozenBattlefieldMesage : PresentationMessageBase
    { 
    }

    /// <summary>
    /// The class names keep the Mesage spelling, so references must use it exactly.
    /// </summary>
    public class HideFrozenBattlefieldMesage : PresentationMessageBase
    {
    }

    // 로키 II의 소음. 화면 중앙에서 연출한 후 전장으로 이동됨
    public class ShowLokiNoiseToCenterMesage : PresentationMessageBase
    { 
    }

    public class HideLokiNoiseToCenterMesage : PresentationMessageBase
    {
    }
    
    public class DebugOutMessage : PresentationMessageBase
    {
        public string DebugString;
    }

    public class SetActiveLinesMessage : PresentationMessageBase
    {
        public PlayerNo PlayerNo;
        /// <summary>
        /// Per-player switch for whether that player's lines are active.
        /// </summary>
        public bool Active;
    }

    public class HideAllPopUpUIMessage : PresentationMessageBase
    {
    }
    
    public class StartTurnTimerMessage : PresentationMessageBase
    {
        public bool IsMyTurn;
        /// <summary>
        /// Turn length as a float; RestartTurnTimerMessage below carries no data and brings no new
        /// time with it.
        /// </summary>
        public float TurnTime;
    }

    public class RestartTurnTimerMessage : PresentationMessageBase
    {
    }

    public class RestartDuelMessage : PresentationMessageBase
    {
    }

    public class RecordBattleLineAttackDuelLogMessage : PresentationMessageBase
    {
        public PlayerNo PlayerNo;
        public bool IsMyLeader;
        /// <summary>
        /// Names of the attacking characters for the log entry, recorded together with the Damage
        /// dealt.
        /// </summary>
        public List<string> CharacterNameList;
        public int Damage;
    }

    public class RecordDiscardDuelLogMessage : PresentationMessageBase
    {
        public PlayerNo PlayerNo;
        public bool IsVisualized;
        public bool IsMyLeader;
        public List<string> CharacterNameList;
    }
    
    public class SetGlowMatchedSlotMessage : PresentationMessageBase
    {
        /// <summary>
        /// Matched slots per player as sets, so each slot appears at most once per side; P1Danger
        /// and P2Danger flag each side separately.
        /// </summary>
        public HashSet<SlotEnum> P1Matched;
        public HashSet<SlotEnum> P2Matched;
        public bool P1Danger;
        public bool P2Danger;
    }
}
