/*
 * Limits the inherited script recruit action to AI players. Validation fails when the duel has no
 * AI player for playerNo or when playerNo is the local player. Otherwise it defers to the base
 * check, and processing is inherited unchanged.
 */
using System;
using Newtonsoft.Json;
using EvtaRel.Data;
using EvtaRel.Duel.AI;

namespace EvtaRel.Duel.Action
{
    /// <summary>
    /// 튜토리얼에서 A.I 리크루트 용도로 사용 됩니다.
    /// 리크루트 카드를 최대한 운영된 것처럼 보이게 설정되었습니다.
    /// </summary>
    public class RecruitCharacterScriptByAI : DuelActionRecruitCharacterScript
    {
        /// <summary>
        /// Lets Json.NET rebuild the action through this constructor, matching parameters by name.
        /// </summary>
        [JsonConstructor]
        public RecruitCharacterScriptByAI(PlayerNo playerNo, SlotEnum slotEnum, string cardName, bool token, RecruitOption option = null, bool isAIAction = false, int level = 1) : base(playerNo, slotEnum, cardName, token, option, isAIAction, level)
        {
        }

        public override bool Validate(Duel duel)
        {
            var aiPlayer = duel.GetAIPlayer(playerNo);
            if (aiPlayer == null)
                return false;

            if (duel.MyPlayerNo == playerNo)
                return false;

            return base.Validate(duel);
        }
    }
}
