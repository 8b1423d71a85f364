/*
 * Debug action that gives the AI player a recruit option for one card. It wraps the card name, the
 * optional card id and the option in an AIRecruitOption and emits one SetAIRecruitOption execution
 * for aiPlayerNo.
 */
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    public class SetAIRecruitOptionScript : DuelActionBase
    {
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))] private readonly PlayerNo aiPlayerNo;
        [JsonProperty] private readonly string cardName;
        [JsonProperty] private readonly RecruitOption option;
        /// <summary>
        /// Null by default, and passed through unchanged alongside the card name.
        /// </summary>
        [JsonProperty] private readonly int? cardId;


        public SetAIRecruitOptionScript(PlayerNo playerNo, PlayerNo aiPlayerNo, string cardName, RecruitOption option, int? cardId = null) : base(playerNo)
        {
            this.aiPlayerNo = aiPlayerNo;
            this.cardName = cardName;
            this.option = option;
            this.cardId = cardId;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // A fresh wrapper is built on each Process call from the stored fields.
            var aiOption = new AIRecruitOption
            {
                CardName = cardName,
                CardId = cardId,
                Option = option
            };
            executions.Add(new SetAIRecruitOption(aiPlayerNo, aiOption));

            return executions;
        }
    }
}
