/*
 * Base bridge for the rule-specific duel modules: it holds the current Duel and builds it from a
 * DuelParameter plus battle config, repositories, enhance and fragment tables and drop reward
 * counts. Validation and UI queries are forwarded to the static DuelProcessor and DuelCalculator
 * with that Duel filled in. Subclasses decide how actions are applied (AddDuelAction), how a duel
 * ends (Finish) and how giving up works. The default start first hands the local player's hand to
 * presentation and then queues a start action, so CreateDuel or SetDuel must run before StartDuel
 * or any query.
 */
using System;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.DuelScene;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;
using Slot = EvtaRel.Duel.Slot;
using Character = EvtaRel.Duel.Character;

namespace ClientMV
{
    /// <summary>
    /// PvP, Elimination, Adventure, Raid 등 전투규칙에 따라 달라지는 구현을 위한 브릿지
    /// </summary>
    public abstract class DuelModule : Module
    {
        /// <summary>
        /// Set by CreateDuel, SetDuel or a subclass override of CreateDuel, and null until one of
        /// them runs; the helpers below read or pass it with no null check.
        /// </summary>
        public Duel Duel { get; protected set; }

        /// <summary>
        /// Lets a caller install an already built Duel instead of building one through CreateDuel;
        /// nothing else in the module is reset.
        /// </summary>
        public void SetDuel(Duel duel)
        {
            Duel = duel;
        }

        public virtual void CreateDuel(DuelParameter duelParameter)
        {
            // The config is looked up from both the duel type and the stage ID, while the drop
            // reward counts passed below depend on the type alone.
            var battleConfig = BattleConfigFactory.CreateBattleConfig(duelParameter.Type, duelParameter.stageID);
            Duel = new Duel(duelParameter,
                DB.CardDataRepository,
                DB.TriggerDataRepository,
                DB.SynergyDataRepository,
                new CardLevelEnhanceTable(ClientMV.Data.DB.CardLevelEnhanceDataRepository.EnhanceTable),
                new TurnByCosmicFragmentTable(ClientMV.Data.DB.CosmicFragmentDropRatioDataRepository.Table), 
                battleConfig, DropRewardHelper.CreateDropRewardCount(duelParameter.Type));
        }

        public virtual void StartDuel()
        {
            // Only delegates to AddStartDuelAction; the Elimination and Infinity modules replace
            // this with their own action sequences.
            AddStartDuelAction();
        }

        public abstract void GiveUpDuel();

        public virtual bool IsValidAction(IDuelAction action)
        {
            // Validation runs against the current Duel, and the bool result is passed through
            // unchanged.
            var resultState = DuelProcessor.ValidateAction(Duel, action);
            return resultState;
        }

        public abstract void Finish(Protocol.PVPResult result, Action success, Action failed);

        public void AddStartDuelAction()
        {
            // The hand goes to presentation before the start action is queued, so its presentation
            // is added first.
            InitializeDrawMyHand();
            var my = new DuelActionStartDuel(Duel.MyPlayerNo);
            AddDuelAction(my);
        }

        public void InitializeDrawMyHand()
        {
            // Reads the card IDs already in the local player's hand; nothing is drawn here, and
            // the list is only handed to presentation.
            List<int> handCardIds = Duel.GetPlayer(Duel.MyPlayerNo).GetHand().CardIdList;
            var executions = new List<IExecution>
            {
                new InitializeHandCardExecution(handCardIds)
            };
            
            IPresentationInterpreter presentation = GameSystem.ModuleManager.Find<IPresentationInterpreter>();
            // If no IPresentationInterpreter module is registered, the null-conditional call skips
            // presentation silently.
            presentation?.AddPresentation(executions);
        }

        public abstract void AddDuelAction(IDuelAction action);

        #region UI에 필요한 함수들

        /// <summary>
        /// Like the other UI helpers in this region, this only fills in the current Duel and
        /// forwards the call; no module state changes.
        /// </summary>
        public List<Slot> GetValidatedSlotList(PlayerNo pno, int cardId)
        {
            return DuelProcessor.GetValidatedSlotList(Duel, pno, cardId);
        }
        
        public EnumDictionary<SlotEnum, int> GetRecommendRecruitMatchingSlots(PlayerNo playerNo, int cardId)
        {
            return DuelCalculator.GetRecommendRecruitMatchingSlots(Duel, playerNo, cardId);
        }

        public List<Slot> GetMovableSlotList(PlayerNo pno, SlotEnum slotEnum)
        {
            return DuelProcessor.GetMovableSlotList(Duel, pno, slotEnum);
        }

        public bool IsNonTargetingEventCardUsable(PlayerNo playerNo, int cardId)
        {
            return DuelProcessor.IsNonTargetingEventCardUsable(Duel, playerNo, cardId);
        }

        public bool IsCharacterMovable(PlayerNo playerNo, SlotEnum slotEnum)
        {
            return DuelProcessor.IsCharacterMovable(Duel, playerNo, slotEnum);
        }

        /// <summary>
        /// 지정대상 필터 트리거에서 광역형 스킬 발동시 기술 발동 가능한 범위 계산 
        /// </summary>
        /// <param name="usePlayerNo"> 스킬을 사용하는 플레이어 </param>
        /// <param name="mainTarget"> 인게임 유효대상을 지정한 슬롯 </param>
        /// <param name="cardId"> Target 필터를 가진 트리거를 가진 캐릭터 </param> 
        /// <param name="triggerData"> Target 필터를 가진 트리거 </param>
        public List<SlotEnum> GetTargettingFilterEffectRange(PlayerNo usePlayerNo, SlotEnum mainTarget, int cardId, TriggerData triggerData)
        {
            return DuelProcessor.GetTargettingFilterEffectRange(Duel, usePlayerNo, mainTarget, cardId, triggerData);
        }

        /// <summary>
        /// 스킵버튼 활성 상태에 대한 체크
        /// </summary>
        public bool CheckSkipButtonStatus(PlayerNo playerNo)
        {
            return DuelProcessor.CheckSkipButtonStatus(Duel, playerNo);
        }

        #endregion

        public Character FindCharacter(int cardId)
        {
            // Only the battlefield is searched, by card ID.
            return Duel.Battlefield.FindCharacter(cardId);
        }
    }
}
