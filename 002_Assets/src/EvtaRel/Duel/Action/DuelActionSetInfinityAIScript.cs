/*
 * Debug action that configures the AI player opposite the local player. It first sets the AI
 * recruit count to multipleCount. It then adds a quick-recruit option for each entry whose card
 * can still be matched in the AI deck.
 */
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class SetInfinityAIScript : DuelActionBase
    {
        [JsonProperty] private readonly Dictionary<string, AIRecruitOption> recruitOptions;
        [JsonProperty] private readonly int multipleCount;

        public SetInfinityAIScript(PlayerNo playerNo, Dictionary<string, AIRecruitOption> recruitOptions, int multipleCount) : base(playerNo)
        {
            this.recruitOptions = recruitOptions;
            this.multipleCount = multipleCount;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // The AI side is derived from MyPlayerNo, not from the acting playerNo.
            var opponentPlayerNo = duel.MyPlayerNo;
            var aiPlayerNo = opponentPlayerNo.GetOppositePlayerNo();
            // A copy of the deck list, so matched cards can be removed without touching the deck,
            // and each deck card satisfies at most one entry. With one card X in the deck and two
            // entries for X, only the first in dictionary order gets through.
            var cards = duel.GetPlayer(aiPlayerNo).GetDeck().Cards.ToList();

            executions.Add(new SetAIRecruitCount(aiPlayerNo, multipleCount));
            foreach (var aiOption in recruitOptions)
            {
                var card = cards.Find(x => x.Name == aiOption.Value.CardName);
                if (card != null)
                {
                    // This sets IsQuickRecruit on the option object held in recruitOptions itself,
                    // and the wrapper below refers to that same object.
                    aiOption.Value.Option.IsQuickRecruit = true;

                    var newAiOption = new AIRecruitOption
                    {
                        CardName = aiOption.Value.CardName,
                        CardId = aiOption.Value.CardId,
                        Option = aiOption.Value.Option
                    };
                    
                    executions.Add(new SetAIRecruitOption(aiPlayerNo, newAiOption));
                    cards.Remove(card);
                }
            }

            return executions;
        }
    }
}
